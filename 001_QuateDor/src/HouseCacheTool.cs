/*
 * Caches lists of House objects as JSON files under Application.persistentDataPath. Each house id
 * gets its own "<id>.json"; a null or empty id uses the default "houseInfo.json". Writes wrap the
 * list in HouseInfos and serialise it with JsonFx. Reads add Vector3 and house-component
 * converters before deserialising. Before a new id file is written, UpdateCache deletes the oldest
 * .json file once 20 or more exist, which bounds the number of cached files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Pathfinding.Serialization.JsonFx;
using QuateDor.ZHouse.Models;

using UnityEngine;


public class HouseCacheTool {

    /// <summary>
    /// Ends with a slash so file names can be appended directly.
    /// </summary>
    static readonly string FileDirectory = Application.persistentDataPath + "/";
    private static string _fileName = "houseInfo.json";
    //缓存文件个数限制
    static int _maxFileNumber = 20;

    /// <summary>
    /// Wrapper type that gives the house list a named root field in the JSON.
    /// </summary>
    [Serializable]
    public class HouseInfos
    {
        public List<House> Houses;
    }

    /// <summary>
    /// Runs only for a file that does not exist yet; overwriting a file does not add to the count.
    /// </summary>
    static void UpdateCache(string name)
    {
        // Existing file: nothing to evict.
        if (File.Exists(FileDirectory + name))
        {
            return;
        }
        if (!Directory.Exists(FileDirectory))
        {
            return;
        }
        // Every .json file counts, including the default cache file; the extension match is
        // case-sensitive.
        var allFiles = Directory.GetFiles(FileDirectory);
        List<string> files = new List<string>();
        foreach (var item in allFiles)
        {
            //只获取json文件
            if (Path.GetExtension(item).Equals(".json"))
            {
                files.Add(item);
            }
        }
        Debug.Log(files.Count);
        // At most one file is deleted per call; e.g. with 20 files the oldest goes, and the new
        // one brings the count back to 20.
        if (files.Count < _maxFileNumber)
        {
            return;
        }
        // Starting from now, each older last-write time replaces the candidate, leaving the least
        // recently written file.
        var time = DateTime.Now;
        var oldestFile = string.Empty;
        foreach (var item in files)
        {
            //单个json的最后修改时间
            DateTime fileTime = File.GetLastWriteTime(item);
            if (time > fileTime)
            {
                time = fileTime;
                oldestFile = item;
            }
        }
        File.Delete(oldestFile);
    }

    /// <summary>
    /// Checks by house id, not by file name.
    /// </summary>
    public static bool ExistCache(string houseId)
    {
        var name = houseId + ".json";
        if (File.Exists(FileDirectory + name))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Serialisation or write errors are logged, not thrown; eviction runs before the try block.
    /// </summary>
    public static void WriteHouseFile(string houseId, List<House> cacheHouses)
    {
        var name = _fileName;
        if (!string.IsNullOrEmpty(houseId))
        {
            name = houseId + ".json";
            UpdateCache(name);
        }
        try
        {
            // The directory is created if missing so the first write can succeed.
            if (!Directory.Exists(FileDirectory))
            {
                Directory.CreateDirectory(FileDirectory);
            }
            var houseinfos = new HouseInfos()
            {
                Houses = cacheHouses
            };
            string jsonStr = JsonWriter.Serialize(houseinfos);
            File.WriteAllText(FileDirectory + name, jsonStr);
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }

    /// <summary>
    /// Returns an empty list when the cache file does not exist.
    /// </summary>
    public static List<House> GetHouses(string houseId)
    {
        var name = _fileName;
        if (!string.IsNullOrEmpty(houseId))
        {
            name = houseId + ".json";
        }
        List<House> houses = new List<House>();
        //读取缓存，生成houses
        if (File.Exists(FileDirectory + name))
        {
            // Read and deserialisation are not wrapped in a try, so a malformed file throws to the
            // caller.
            string jsonStr = File.ReadAllText(FileDirectory + name);
            // The converters let JsonFx rebuild Vector3 values and house component types.
            var settings = new JsonReaderSettings();
            var V3Converter = new Vector3Converter();
            settings.AddTypeConverter(V3Converter);//read Vector3
            var houseConveter = new HouseComponentConverter();
            settings.AddTypeConverter(houseConveter);//read house
            var reader = new JsonReader(jsonStr, settings);
            houses = ((HouseInfos)reader.Deserialize(typeof(HouseInfos))).Houses;
        }
        return houses;
    }

    /// <summary>
    /// Takes a full file name rather than a house id; null or empty deletes the default cache file,
    /// and a missing file is ignored.
    /// </summary>
    public static void DelectCacheFile(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            name = _fileName;
        }
        if (File.Exists(FileDirectory + name))
        {
            File.Delete(FileDirectory + name);
        }

    }
}
