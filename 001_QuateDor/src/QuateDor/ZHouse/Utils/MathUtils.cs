/*
 * Collects float helpers: angle constants, two tolerances, conversion of lengths to integer
 * thousandths with optional snapping to steps of five, clamping, point-to-segment distance and
 * rounding of vectors to three decimals.
 */
using System;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Utils;
using UnityEngine;
namespace QuateDor.ZHouse.Utils
{
    /// <summary>
    /// 数学相关扩展工具包
    /// </summary>
    public static class MathUtils
    {
        public const float Pi = 3.14159265F;

        /// <summary>
        /// 度到弧度
        /// <para>1度 = 0.01745329 弧度</para>
        /// </summary>
        public const float Deg2Rad = 0.01745329F;

        /// <summary>
        /// 弧度到度
        /// <para>1弧度 = 57.29578 度</para>
        /// </summary>
        public const float Rad2Deg = 57.29578F;

        /// <summary>
        /// Tolerance MathMeath uses to treat coordinate differences as zero.
        /// </summary>
        public const float Epsilon = 0.00001F;

        /// <summary>
        /// Looser tolerance, used by BuildRoomProcess when comparing wall endpoints.
        /// </summary>
        public const float Epsilon_Lower = 0.001f;

        /// <summary>
        /// 转换成整数数值
        /// </summary>
        public static int Round2Int(this float value, bool round = false)
        {
            // Scales to thousandths and rounds with Math.Round's default rule, which sends exact
            // halves to the even integer.
            var result = (int)Math.Round(value * 1000f);
            if (round)
            {
                var sign = result < 0 ? -1 : 1;
                result *= sign;
                // With round set, the last digit of the absolute value snaps: 0 to 3 go down to
                // the ten, 7 to 9 up to the next ten, 4 to 6 to the five; 1.237 gives 1240 and
                // -1.234 gives -1235.
                var modu = result % 10;
                //考虑到正负问题，反向计算
                var changeValue = 10 - modu;

                if (changeValue > 6)
                {
                    result -= modu;
                }
                else if (changeValue < 4)
                {
                    result += changeValue;
                }
                else
                {
                    result += changeValue - 5;
                }
                result *= sign;
            }
            return result;
        }

        /// <summary>
        /// Values below min return min at once, so when min exceeds max the min check wins; the int
        /// overload follows the same rule.
        /// </summary>
        public static float Clamp(float value, float min, float max)
        {
            if (value < min)
            {
                value = min;
                return value;
            }

            if (value > max)
            {
                value = max;
            }
            return value;
        }

        public static int Clamp(int value, int min, int max)
        {
            if (value < min)
            {
                value = min;
                return value;
            }

            if (value > max)
            {
                value = max;
            }
            return value;
        }

        /// <summary>
        /// 上下截取，只截取0~1范围的值
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static float Clamp01(float value)
        {
            if (value < 0F)
                return 0F;
            else if (value > 1F)
                return 1F;
            else
                return value;
        }

        /// <summary>
        /// Scratch vectors shared by every Segment3DistanceTo call and overwritten by each call.
        /// </summary>
        private static Vector3 _tmpCenter;
        private static Vector3 _tmpDirection;
        private static Vector3 _tmpValue;
        private static Vector3 _tmpA;

        /// <summary>
        /// 点到线段的距离(以X轴Z轴计算为平面上，Y轴不在计算点内)
        /// </summary>
        /// <param name="point"></param>
        /// <param name="segmentP0"></param>
        /// <param name="segmentP1"></param>
        public static float Segment3DistanceTo(ref Vector3 point, ref Vector3 segmentP0, ref Vector3 segmentP1)
        {
            // Projects the point onto the segment's line as an offset th from the midpoint, then
            // clamps to the nearer end once th reaches half the length either way.
            _tmpCenter = 0.5F * (segmentP0 + segmentP1);
            _tmpDirection = (segmentP1 - segmentP0);//AB向量
            float dist = _tmpDirection.magnitude;//等于获取AB之间的距离
            // A zero-length segment gives an infinite inverse and a NaN direction, so both
            // comparisons with th fail and the distance to segmentP0 is returned.
            float invLength = 1F / dist;
            _tmpDirection *= invLength;
            float segmentHalfLenght = 0.5F * dist;//AB之间距离的一半
            _tmpValue = point - _tmpCenter;
            float th = _tmpDirection.Dot(_tmpValue);//_tmpDirection(AB)列向量 _tmpValue(CM)列向量 向量点积再基于角度参数化返回两个端点的距离
            // Example: P0 (0,0,0), P1 (4,0,0) and point (1,0,3) give th -1 within plus or minus 2,
            // closest point (1,0,0), distance 3; point (6,0,0) gives th 4 and distance 2 to P1.
            if (-segmentHalfLenght < th)
            {
                if (th < segmentHalfLenght)
                {
                    _tmpA = _tmpCenter + th * _tmpDirection;
                }
                else
                {
                    _tmpA = segmentP1;
                }
            }
            else
            {
                _tmpA = segmentP0;
            }
            float sqrLen = (_tmpA - point).sqrMagnitude;
            return Mathf.Sqrt(sqrLen);
        }

        //浮点数保留三位小数
        public static Vector3 RoundVector3(this Vector3 point)
        {
            // Vector3 is a struct, so the caller's value stays unchanged and the rounded copy is
            // returned; e.g. 1.2346 becomes 1.235.
            point.x = (float)Math.Round(point.x, 3);
            point.y = (float)Math.Round(point.y, 3);
            point.z = (float)Math.Round(point.z, 3);
            return point;
        }
    }
}
