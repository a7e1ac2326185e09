using UnityEngine;

/// <summary>
/// 本地房屋数据管理
/// </summary>
public class LocalHouseDataManager
{

    public LocalHouseDataManager()
    {

    }
}
