/*
 * Draws a component purely as one closed outline on the 2D layer, with no icon. Draw2D copies the
 * component's bounds points straight into that line.
 */
using UnityEngine;
using QuateDor.ZHouse.Models;

public class InnerWallView : BoundComponentView
{
    public InnerWallView(BoundComponent boundComponent)
        : base(boundComponent)
    {
    }

    public override void InitLines()
    {
        // One looped renderer with four zeroed positions replaces any base lines.
        lines = new LineRenderer[1];

        lines[0] = Singleton<ResourcesHelper>.Instance.GetLineRenderer();
        lines[0].startWidth = lines[0].endWidth = 0.02f;
        lines[0].gameObject.layer = LayerMask.NameToLayer("2D");
        lines[0].loop = true;
        lines[0].material = linesMat;
        lines[0].enabled = true;

        if (lines[0])
        {
            lines[0].positionCount = 4;
            lines[0].SetPositions(new Vector3[4]);
        }
    }

    public override void Draw2D()
    {
        // The bounds array is written as-is on every redraw.
        lines[0].SetPositions(boundComponent.bounds);
    }
}
