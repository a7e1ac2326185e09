/*
 * Keeps level controllers and looks one up by its position in the controller map. Levels are
 * created either from a given level model or as a default level.
 */
using UnityEngine;
using QuateDor.ZHouse.Models;

/// <summary>
/// 楼层管理
/// </summary>
public class LevelManager : BaseManager
{
    private LevelManager lMgr { get { return Singleton<HouseDriver>.Instance.LMgr; } }
    public LevelManager()
    {

    }
    /// <summary>
    /// 获取楼层
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public LevelController GetController(int index)
    {
        // Out-of-range indices log a message and return null. Otherwise entries are counted in
        // enumeration order, so index 2 returns the third entry.
        if (index < 0 || index > controllers.Count - 1)
        {
            Debug.Log("index out of range");
            return null;
        }
        int i = 0;
        foreach (var item in controllers)
        {
            if (i == index)
            {
                return item.Value as LevelController;
            }
            i++;
        }
        return null;
    }

    public void Create(Level level)
    {
        CreateCtrl(level);
    }
    public void Create()
    {
        CreateDefault(ComponentEnum.Level);
    }
}
