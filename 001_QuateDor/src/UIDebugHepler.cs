/*
 * Debug labels kept as Text objects in a static list and in a dictionary keyed by id, all of which
 * go back to EasyObjectPool on Clear. ShowWallSize first clears them and then makes every wall
 * controller redraw its 2D size.
 */
using MarchingBytes;
using System.Collections.Generic;
using QuateDor.ZHouse.Models;
using UnityEngine;
using UnityEngine.UI;

public class UIDebugHepler
{
    public static bool IsDebug = false;
    static List<Text> textCacheList = new List<Text>();
    static Dictionary<string, Text> textCacheDic = new Dictionary<string, Text>();
    /// <summary>
    /// 清除
    /// </summary>
    public static void Clear()
    {
        // Entries that are already destroyed compare equal to null and are skipped, but both
        // collections are still emptied afterwards.
        foreach (var item in textCacheList)
        {
            if (item != null)
                EasyObjectPool.instance.ReturnObjectToPool(item.gameObject);
        }
        foreach (var item in textCacheDic)
        {
            if (item.Value != null)
                EasyObjectPool.instance.ReturnObjectToPool(item.Value.gameObject);
        }
        textCacheList.Clear();
        textCacheDic.Clear();
    }
    /// <summary>
    /// 添加文本到缓存
    /// </summary>
    public static void AddTextCache(Text text)
    {
        textCacheList.Add(text);
    }

    /// <summary>
    /// 根据id获取缓存的文本
    /// </summary>
    public static Text GetTextCacheById(string id)
    {
        if (!textCacheDic.ContainsKey(id))
        {
            return null;
        }
        return textCacheDic[id];
    }

    public static void SetTextCacheById(string id,Text text)
    {
        // The indexer replaces any text already stored under the id without returning it to the
        // pool.
        textCacheDic[id] = text;
    }

    /// <summary>
    /// 显示所有墙长
    /// </summary>
    public static void ShowWallSize()
    {
        Clear();
        
        foreach (var item in Singleton<HouseDriver>.Instance.WMgr.Controllers)
        {
            var c = item.Value as WallBaseController;
            // Views are created on demand, with the drawing colour, before Update2DSize runs on
            // them.
            if (c.view == null)
            {
                var view = new WallBaseView(c.Id);
                view.SetDrawingColor();
                c.SetView(view);
            }
            c.Update2DSize();
        }
    }
}
