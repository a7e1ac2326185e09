using System.IO;
using UnityEngine;

/// <summary>
/// The app's cached files under persistentDataPath/ZhouseData.
/// </summary>
public static class FileCache
{
    public static string CacheRoot
    {
        get { return Application.persistentDataPath + "/ZhouseData"; }
    }

    /// <summary>
    /// Deletes one cached file; a missing file or empty path is ignored.
    /// </summary>
    public static void DelFileDataCache(string path)
    {
        if (!string.IsNullOrEmpty(path) && File.Exists(path))
        {
            File.Delete(path);
        }
    }

    /// <summary>
    /// Deletes every cached file; showTip tells the user when done.
    /// </summary>
    public static void DelUserAllFileCache(bool showTip)
    {
        if (Directory.Exists(CacheRoot))
        {
            Directory.Delete(CacheRoot, true);
        }
        if (showTip)
        {
            UIControl.UIPage.ShowPage<DebugShow>("缓存已清除");
        }
    }

    /// <summary>
    /// The path of dir/name when that file exists, else null.
    /// </summary>
    public static string HavModuleData(string dir, string name)
    {
        string path = dir + "/" + name;
        return File.Exists(path) ? path : null;
    }
}
