/*
 * Represents a 2D line through two points as a·x + b·y + c = 0. It is used to test whether two
 * points lie on the same side of the line, and to offset a point along the line's normal.
 */
using System;

namespace Assets.HouseAlgorithm
{
    public class SameSide
    {
        public double a;
        public double b;
        public double c;
        public Point2d start;
        public Point2d end;

        public SameSide(Point2d s, Point2d e)
        {
            start = s;
            end = e;
            // a, b and c are set only here, so changing start or end afterwards leaves them stale.
            calcLineParam(this);
        }
        private static void calcLineParam(SameSide l)
        {
            l.a = l.start.y - l.end.y;
            l.b = l.end.x - l.start.x;
            // Example: start (0,0) and end (1,0) give a = 0, b = 1, c = 0, which is the line y =
            // 0.
            l.c = l.start.x * l.end.y - l.end.x * l.start.y;
        }

        //判定两个点，是否位于直线的同一侧,以及是否位于直线上
        public int orient(Point2d p1, Point2d p2)
        {
            int ret = 0;
            double num1, num2;
            //测试p1是否位于直线上
            num1 = this.a * p1.x + this.b * p1.y + this.c;
            //如果位于直线上，返回0
            if (Math.Abs(num1) < double.Epsilon) return 0;

            //测试p2是否位于直线上
            num2 = this.a * p2.x + this.b * p2.y + this.c;
            if (Math.Abs(num2) < double.Epsilon) return 0;
            // A positive product means both values share a sign, so both points are on one side.
            num2 *= num1;
            //同侧返回1，异侧返回-1
            if (num2 > double.Epsilon) return 1;
            else return -1;
        }
        //计算直线法线单位矢量,返回沿法线偏移指定距离之后的点
        public Point2d normal(Point2d refer, double distance)
        {
            Point2d p = new Point2d(0, 0);
            double num1;
            double num2 = Math.Sqrt(a * a + b * b);
            if (num2 < double.Epsilon) return p;
            // Dividing (a, b) by its length gives the unit normal, scaled here by distance; for
            // line y = 0, refer (2,0) and distance 3 give (2,3). A zero-length line returns (0,0).
            num1 = this.a / num2 * distance;
            num2 = this.b / num2 * distance;

            p.x = refer.x + num1;

            p.y = refer.y + num2;
            return p;
        }
    }
    
    //二维点型
    public class Point2d
    {
        public double x;
        public double y;

        public Point2d(double x, double y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
