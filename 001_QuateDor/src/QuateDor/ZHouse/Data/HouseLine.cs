using System;
using System.Collections.Generic;
using QuateDor.ZHouse.Core;

namespace QuateDor.ZHouse.Data
{
    /// <summary>
    /// 户型线段，从P0到P1
    /// </summary>
    public class HouseLine
    {
        public HousePoint P0;
        public HousePoint P1;

        public HouseLine(HousePoint p0, HousePoint p1)
        {
            P0 = p0;
            P1 = p1;
        }

        /// <summary>
        /// 线段方向的弧度
        /// </summary>
        public double Radian
        {
            get { return Math.Atan2(P1.Y - P0.Y, P1.X - P0.X); }
        }

        public bool IsEndpoint(HousePoint p)
        {
            return P0.Equals(p) || P1.Equals(p);
        }

        /// <summary>
        /// 点是否在线段上（含端点）
        /// </summary>
        public bool Contains(HousePoint p)
        {
            return HouseMath.PointInSegment(P0.X, P0.Y, P1.X, P1.Y, p.X, p.Y);
        }
    }

    public class HouseRoom
    {
        public List<HouseLine> Lines;
    }
}
