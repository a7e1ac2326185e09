/*
 * Serializable containers for area data: one total entry and one entry per room, each holding
 * named area figures whose value and unit are kept as text.
 */
using System.Collections.Generic;
using UnityEngine;
[System.Serializable]
public class AreaSerialClass
{
    /// <summary>
    /// 面积数据
    /// </summary>
    public baseClass total;
    /// <summary>
    /// 各个房间的面积
    /// </summary>
    public List<baseClass> rooms = new List<baseClass>();
}

/// <summary>
/// This type is used both for the total and for each room; areas starts as an empty list rather
/// than null.
/// </summary>
[System.Serializable]
public class baseClass
{
    /// <summary>
    /// 房间的ID
    /// </summary>
    public string id;
    /// <summary>
    /// 房间的名称
    /// </summary>
    public string name;
    /// <summary>
    /// 房间的面积
    /// </summary>
    public List<areasClass> areas = new List<areasClass>();
}
[System.Serializable]
public class areasClass
{
    /// <summary>
    /// 房间的名称
    /// </summary>
    public string name;
    /// <summary>
    /// 面积数量
    /// </summary>
    public string value;
    /// <summary>
    /// 面积单位
    /// </summary>
    public string unit; 
}
