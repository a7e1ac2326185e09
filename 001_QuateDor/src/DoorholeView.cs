/*
 * Draws a door-opening component with four plan line renderers and an icon placed straight at the
 * component's floor-level center. Unlike DoorBaseView.Draw2D, it applies no shift toward the wall
 * face. The prefab follows the component's center, axis and size.
 */
using UnityEngine;
using QuateDor.ZHouse.Models;


public class DoorholeView : DoorBaseView
{
    Vector3[] miniBound;
    Vector3 v1, v2;
    public DoorholeView(QuateDor.ZHouse.Models.BoundComponent boundComponent)
        : base(boundComponent)
    {
        isShowIcon = true;
        if (isShowIcon)
        {
            InitImage();
        }
    }

    public override void InitLines()
    {
        // This replaces any lines array the base set up with four fresh renderers taken from
        // ResourcesHelper, all on the "2D" layer.
        lines = new LineRenderer[4];
        for (var i = 0; i < lines.Length; ++i)
        {
            lines[i] = Singleton<ResourcesHelper>.Instance.GetLineRenderer();
            lines[i].startWidth = lines[i].endWidth = 0.02f;
            lines[i].gameObject.layer = LayerMask.NameToLayer("2D");
            lines[i].material = linesMat;
            lines[i].enabled = true;
        }
        lines[0].loop = true;
        lines[0].positionCount = 4;
        lines[0].SetPositions(new Vector3[4]);
        lines[1].loop = true;
        lines[1].positionCount = 4;
        lines[1].SetPositions(new Vector3[4]);
        lines[2].positionCount = 2;
        lines[2].loop = false;
        lines[2].SetPositions(new Vector3[2]);
        lines[3].positionCount = 2;
        lines[3].loop = false;
        lines[3].SetPositions(new Vector3[2]);
    }
    public override void Draw2D()
    {
        if (componentIcon != null)
        {
            // The icon is flattened to y = 0 and receives no wall offset.
            Vector3 centerPoint = new Vector3(boundComponent.Center.x, 0, boundComponent.Center.z);
            componentIcon.transform.position = centerPoint;
            componentIcon.transform.right = boundComponent.Axis;
            componentIcon.transform.localScale = boundComponent.Size;
            MeshHelper.SetQuadMesh(ref mesh, boundComponent.bounds);
        }
        if (prefab != null)
        {
            prefab.transform.localScale = boundComponent.Size;
            prefab.transform.position = boundComponent.Center;
            prefab.transform.right = boundComponent.Axis;
        }
    }
}
