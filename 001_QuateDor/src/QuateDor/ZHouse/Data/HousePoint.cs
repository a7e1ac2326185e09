using System;
using System.Collections.Generic;
using QuateDor.ZHouse.Data.HouseJson;

namespace QuateDor.ZHouse.Data
{
    /// <summary>
    /// 户型点，单位毫米
    /// </summary>
    public struct HousePoint : IEquatable<HousePoint>
    {
        public int X;
        public int Y;

        public HousePoint(int x, int y)
        {
            X = x;
            Y = y;
        }

        public bool Equals(HousePoint other)
        {
            return X == other.X && Y == other.Y;
        }

        public override bool Equals(object obj)
        {
            return obj is HousePoint && Equals((HousePoint)obj);
        }

        public override int GetHashCode()
        {
            return X * 397 ^ Y;
        }

        public static explicit operator JsonVector2(HousePoint p)
        {
            return new JsonVector2 { X = p.X, Y = p.Y };
        }
    }

    public static class HousePointExtension
    {
        /// <summary>
        /// 按方向（弧度）排序
        /// </summary>
        public static void SortDirection(List<HousePoint> points, double radian)
        {
            double cos = Math.Cos(radian), sin = Math.Sin(radian);
            points.Sort((a, b) => (a.X * cos + a.Y * sin).CompareTo(b.X * cos + b.Y * sin));
        }
    }
}
