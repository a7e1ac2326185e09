/*
 * Minimal serializable shape of a house JSON: levels holding walls. WallData has no fields, so
 * parsing keeps only how many walls each level has.
 */
using System.Collections.Generic;

namespace QuateDor.ZHouse.Unity.Managers
{
    /// <summary>
    /// 户型json的简要结构，用于判断户型是否有墙体
    /// </summary>
    [System.Serializable]
    public class HouseData
    {
        public List<LevelData> Levels = new List<LevelData>();
    }

    [System.Serializable]
    public class LevelData
    {
        public List<WallData> Walls = new List<WallData>();
    }

    [System.Serializable]
    public class WallData
    {
    }
}
