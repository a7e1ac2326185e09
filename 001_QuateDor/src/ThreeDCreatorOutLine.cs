/*
 * Draws one closed 0.01-wide line through the given vertices. The line is parented under
 * ThreeDCreator's Parent when one exists, so clearing that root removes it. The material is a copy
 * of the shared wall-line material, so tinting it leaves the shared one unchanged.
 */
using UnityEngine;

/// <summary>
/// 三维模型的描边：沿墙面网格的轮廓画一圈线，随三维根物体一起清除
/// </summary>
public class ThreeDCreatorOutLine : Singleton<ThreeDCreatorOutLine>
{
    public void CreateOutLine(Vector3[] vertices, Color color)
    {
        GameObject parent = Singleton<ThreeDCreator>.Instance.Parent;
        LineRenderer line = new GameObject("OutLine").AddComponent<LineRenderer>();
        if (parent != null)
        {
            line.transform.SetParent(parent.transform, false);
        }
        line.loop = true;
        line.startWidth = line.endWidth = 0.01f;
        line.material = new Material(Singleton<ResourcesHelper>.Instance.WallLineMat());
        line.material.color = color;
        line.positionCount = vertices.Length;
        line.SetPositions(vertices);
    }
}
