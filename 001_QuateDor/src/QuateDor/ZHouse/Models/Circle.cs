/*
 * Represents a 2D circle by center and radius. It is built directly or as the circumcircle of
 * three points, and it provides points by angle, the perimeter, and the arc length between two
 * points.
 */
using System;
using UnityEngine;
using QuateDor.ZHouse.Utils;

namespace QuateDor.ZHouse.Models
{
/// <summary>
/// 圆的构件
/// </summary>
public class Circle
{
    public Vector2 center;  //圆心
    public float radius;    //半径

    public Circle(Vector2 center, float radius)
    {
        this.center = center;
        this.radius = radius;
    }

    public Circle(Vector2 v0, Vector2 v1, Vector2 v2)
    {
        var a = v0 - v2;
        var b = v1 - v2;
        var aa = Vector2.Dot(a, a);
        var ab = Vector2.Dot(a, b);
        var bb = Vector2.Dot(b, b);

        // div is the Gram determinant of a and b. Near zero, the points are collinear and the
        // constructor returns with center (0,0) and radius 0. Example (1,0), (0,1), (0,0): div 1,
        // v (0.5,0.5), radius about 0.707.
        var div = aa * bb - ab * ab;
        if(Math.Abs(div) < 1e-5f)//三点共线
        {
            LogUtils.Log("三点共线");
            return;
        }

        var x = 0.5f / div;
        var xa = x * bb * (aa - ab);
        var xb = x * aa * (bb - ab);

        var v = xa * a + xb * b;

        center = v2 + v;
        radius = v.magnitude;
    }

    public Vector2 Eval(float t)
    {
        return Eval(t, radius);
    }
    public Vector2 Eval(float t, float radius)
    {
        return new Vector2(center.x + (float)(radius * Math.Cos(t)), 
                           center.y + (float)(radius * Math.Sin(t)));
    }

    /// <summary>
    /// 周长
    /// </summary>
    /// <returns></returns>
    public float CalcPerimeter()
    {
        return 2 * Mathf.PI * radius;
    }

    public float CalcCurve(Vector2 v1, Vector2 v2)
    {
        var a = v1 - center;
        var b = v2 - center;
        // Clamp keeps rounding error out of Acos's domain. The result is the shorter arc: the
        // angle in radians times the radius.
        var cos = (float)Math.Acos(MathUtils.Clamp(Vector2.Dot(a.normalized, b.normalized), -1, 1));
        return cos * radius;
    }

    public void Draw()
    {
        for (int i = 0; i < 360; i += 2)
        {
            float t = i * Mathf.Deg2Rad;
            DebugHelper.Instance.CreatePoint(Eval(t));
        }
    }
}
}
