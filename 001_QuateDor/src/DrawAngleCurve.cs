/*
 * Draws an angle marker from two points around a centre: an eight-point arc and a red text label
 * showing the angle in degrees, placed just off the chord. The line renderer is built once in the
 * constructor. The label is registered with SizeHelper under the id "curveLabel" and is rebuilt
 * lazily by CreateLabel after Release drops it. That lets Show and Calculate still work after a
 * Release.
 */
using UnityEngine;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;
using UnityEngine.UI;

public class DrawAngleCurve
{
    public Vector3[] points;
    public const int POINT_COUNT = 8;

    LineRenderer line;
    Circle circle;

    Text label;

    public DrawAngleCurve()
    {
        line = Singleton<ResourcesHelper>.Instance.GetLineRenderer();
        line.startWidth = line.endWidth = 0.02f;
        line.gameObject.layer = LayerMask.NameToLayer("2D");
        line.loop = false;
        line.material = Singleton<ResourcesHelper>.Instance.AngleMat();
        line.enabled = false;
        line.positionCount = POINT_COUNT;
        line.name = "curve";

        CreateLabel();
    }

    public void Show(bool show)
    {
        CreateLabel();

        line.enabled = show;

        label.enabled = show;
    }

    public void Calculate(Vector3 center, Vector3 p1, Vector3 p2, int angle)
    {
        // Equal endpoints give no arc to draw, so the marker is hidden.
        if (p1 == p2)
        {
            Show(false);
            return;
        }

        Show(true);

        label.text = angle + "°";


        //夹角号显示
        Vector3 vv = (p2 - p1).normalized;
        // The ray starts at the chord midpoint and points along the chord direction turned a
        // quarter turn in the XZ plane, (x,z) to (-z,x). The label sits 0.3 units out along it.
        Ray ray = new Ray((p1 + p2) * 0.5f, new Vector3(-vv.z, 0, vv.x));
        SizeHelper.Update("curveLabel", ray.GetPoint(0.3f));

        points = EvalPoints(center, p1, p2, POINT_COUNT);
        line.SetPositions(points);
    }

    public Vector3[] EvalPoints(Vector3 center, Vector3 v1, Vector3 v2, int pointLength)
    {
        Vector3[] points = new Vector3[pointLength];
        // With pointLength 8, part is 1/7, so the six interior points sit at 1/7 to 6/7 of the way
        // from v1 to v2. Slerp runs on vectors taken relative to center, so the points follow an
        // arc around it, not the straight chord.
        float part = 1.0f / (pointLength - 1);
        points[0] = v1;
        points[pointLength - 1] = v2;
        for (int i = 1; i < pointLength - 1; i++)
        {
            float offset = part * i;
            Vector3 v = Vector3.Slerp(v1 - center, v2 - center, offset) + center;
            points[i] = v;
        }
        return points;
    }

    public void Release()
    {
        // Only the reference is dropped. The next Show or Calculate creates a new label through
        // CreateLabel.
        label = null;
    }

    void CreateLabel()
    {
        if (label == null)
        {
            label = SizeHelper.Create("curveLabel", new Vector3(-100, 0, -100));
            label.color = Color.red;
            label.fontSize = 20;
        }
    }
}
