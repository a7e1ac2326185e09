/*
 * Quadratic Bezier curve in 2D defined by control points p0, p1 and p2. GetPointAtTime evaluates
 * it in power form, using the Ax/Ay and Bx/By coefficients for the t² and t terms and p0 as the
 * constant.
 */
using UnityEngine;

namespace QuateDor.ZHouse.Models
{
    /// <summary>
    /// 贝瑟尔曲线
    /// </summary>
    public class Bezier
    {
        public Vector2 p0;
        public Vector2 p1;
        public Vector2 p2;

        Vector2 b0 = Vector2.zero;
        Vector2 b1 = Vector2.zero;
        Vector2 b2 = Vector2.zero;

        public Bezier(Vector2 v0, Vector2 v1, Vector2 v2)
        {
            p0 = v0;
            p1 = v1;
            p2 = v2;
        }
        //Q(t) 点坐标计算公式：
        // P0.x*(1-t)^2 + P1.x*2t*(1-t)+P2.x*t^2=X;
        //P0.y*(1-t)^2 + P1.y*2t*(1-t)+P2.y*t^2=Y;

        //(P0.x-2*P1.x+P3.x)*t^2+2*(P1.x-P0.x)*t+(P0.x-X)=0;
        //(P0.y-2*P1.y+P3.y)*t^2+2*(P1.y-P0.y)*t+(P0.y-Y)=0;

        //一元二次函数求根公式如下：
        //当B^2-4*A*C大于等于0时
        //x=〔-B(+-)sqrt(B^2-4*A*C)〕/2*A
        //当B^2-4*A*C小于0 时 无解。
        //A = p0.x - 2 * p1.x + p2.x;
        //A = (p0.x - 2 * p1.x + p2.x) * t^2;
        private float Ax
        {
            get
            {
                return p0.x - 2 * p1.x + p2.x;
            }
        }
        private float Ay
        {
            get { return p0.y - 2 * p1.y + p2.y; }
        }

        //B = 2 * (p1.x - p0.x);
        private float Bx
        {
            get { return 2 * (p1.x - p0.x); }
        }
        private float By
        {
            get { return 2 * (p1.y - p0.y); }
        }

        public Vector2 GetPointAtTime(float t)
        {
            if (p0.EqualsWithEpsilonLower(b0) || p1.EqualsWithEpsilonLower(b1) || p2.EqualsWithEpsilonLower(b2))
            {
                b0 = p0;
                b1 = p1;
                b2 = p2;
            }
            // Power form of (1-t)²p0 + 2t(1-t)p1 + t²p2. Example: with p0 (0,0), p1 (1,2) and p2
            // (2,0) at t = 0.5, x = 0·0.25 + 2·0.5 + 0 = 1 and y = -4·0.25 + 4·0.5 + 0 = 1. t = 0
            // returns p0, t = 1 returns p2, and t is not clamped, so values outside 0..1
            // extrapolate.
            float t2 = t * t;
            float x = Ax * t2 + Bx * t + p0.x;
            float y = Ay * t2 + By * t + p0.y;
            return new Vector2(x, y);
        }
    }
}
