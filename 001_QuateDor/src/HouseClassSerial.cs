/*
 * Serializable shape of an imported floor plan: design and community names, total area as text, a
 * bounding box, wall segments, room labels and fixtures. All coordinates are doubles.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class dxfClass
{
    public string DesignName;
    public string community;
    public string areaTotal;
    /// <summary>
    /// min and max are the plan's bounding corners; both start as non-null (0,0) values.
    /// </summary>
    public vec2 min = new vec2();
    public vec2 max = new vec2();

    public List<wallLineClass> wallLine = new List<wallLineClass>();
    public List<roomFagClass> roomFag = new List<roomFagClass>();
    public List<huseComponentsClass> houseComponents = new List<huseComponentsClass>();


}
[System.Serializable]
public class wallLineClass
{
    /// <summary>
    /// Each wall is the straight segment from p1 to p2, and its numeric kind is stored in type.
    /// </summary>
    public vec3 p1;
    public vec3 p2;
    /// <summary>
    /// 墙体类型的数值
    /// </summary>
    public int type;
}
[System.Serializable]
public class roomFagClass
{
    public string roomName;
    public string roomHigh;
    public string roomArea;
    public vec3 fagPos;

}
[System.Serializable]
public class huseComponentsClass
{
    /// <summary>
    /// A fixture is tagged by its type text and has a centre plus four corner points, p1 to p4.
    /// </summary>
    public string type;
    public vec3 centerPos;
    public vec3 p1;
    public vec3 p2;
    public vec3 p3;
    public vec3 p4;
}
[System.Serializable]
public class vec3
{
    public double x;
    public double y;
    public double z;
}
[System.Serializable]
public class vec2
{
    public double x;
    public double y;
}
