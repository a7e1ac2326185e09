/*
 * Tests whether point q lies on segment pi–pj, endpoints included.
 */
using System;
namespace QuateDor.ZHouse.Core
{
	public class HouseMath
	{
		//判断点是否在线段
		public static bool PointInSegment(int pix,int piy,int pjx,int pjy,int qx,int qy)
		{
			//使用线段方程判断点是否在线段上
			int a = qx - pix;
			int d = pjy - piy;
			int b = pjx - pix;
			int c = qy - piy;
			// Zero cross product means collinear; the box check keeps q between endpoints, so
			// (0,0)-(2,2) rejects (3,3).
			if (Math.Abs(a * d - b * c) == 0 && Math.Min(pix, pjx) <= qx && qx <= Math.Max(pix, pjx) && Math.Min(piy, pjy) <= qy && qy <= Math.Max(piy, pjy))
			{
				return true;
			}
			return false;
		}
	}
}
