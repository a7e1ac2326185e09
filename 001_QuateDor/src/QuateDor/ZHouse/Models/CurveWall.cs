/*
 * Models a curved wall as a circular arc through a start point V1, an end point V2 and an apex V3,
 * and builds the polylines used to draw it. The constructors place V3 on the perpendicular through
 * the chord midpoint. CalculatePoints then runs CalculateCenter, which rebuilds the inner and
 * outer arc lists and the circle centre, and derives points from the inner list. Methods that move
 * V1, V2 or V3 end by rebuilding these lists, and BoundsCenter, BoundsPointOutMesth and
 * CheckCurveWallCanbeDraw read the resulting points array. Areas come from a Circle fitted through
 * the three points.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Pathfinding.Serialization.JsonFx;
using System.Globalization;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Utils;

namespace QuateDor.ZHouse.Models
{
    public class CurveWall : HouseComponent, Interface.IArea
    {
        public Vector3 V1; //起点
        public Vector3 V2; //终点
        public Vector3 V3;//内圆点位置
        /// <summary>
        /// Set by the constructor to the distance from the chord midpoint to V3. With the default
        /// apex this is a quarter of the chord length, e.g. 1 for a chord of length 4. It is not
        /// serialized, and Clone copies it.
        /// </summary>
        [JsonIgnoreAttribute]
        public float currentDeepV3;//v3到V1V2的距离

        /// <summary>
        /// Id of a straight wall on the current level. When it is set, SetLength pivots the
        /// endpoints about that wall's midpoint and DockSpiltWall returns true.
        /// </summary>
        public string AlignId;

        public float WHeight;
        public float W2Floor;
        public float WMargin;

        /// <summary>
        /// Drawn arc points, rebuilt from pointsList by CalculatePoints and shifted in place by
        /// OffsetPoints. The constructor builds them before any other method can run.
        /// </summary>
        [JsonIgnoreAttribute]
        public Vector3[] points;
        /// <summary>
        /// Inner arc polyline from CalculateCenter, ordered from the inner V1 end through the apex
        /// to the inner V2 end.
        /// </summary>
        [JsonIgnoreAttribute]
        public List<Vector3> pointsList;
        /// <summary>
        /// Outer arc polyline with the same ordering, built on the same circle centre at the outer
        /// radius.
        /// </summary>
        [JsonIgnoreAttribute]
        public List<Vector3> pointsListOut;

        /// <summary>
        /// Written only by the parameterless CalculateDefaultP3, as a quarter of the chord length.
        /// </summary>
        [JsonIgnoreAttribute]
        public float innerDiameter;

        [JsonIgnoreAttribute]
        public bool haveAlighWall = false;
        /// <summary>
        /// Copy of Tickness taken at the start of each CalculateCenter.
        /// </summary>
        [JsonIgnoreAttribute]
        public float Ticknesstemp;

        /// <summary>
        /// Field initializers run before the constructor body, so CalculatePoints in the
        /// constructor already sees this thickness taken from HouseDrawingModel.
        /// </summary>
        public float Tickness = HouseDrawingModel.Instance.WallThickness; //墙体厚度
        public float Height = Config.WALL_HEIGHT;// 高度
        [JsonIgnoreAttribute]
        public int POINT_COUNT = 11;

        /// <summary>
        /// Default wall: a chord of length Config.CurveWallSize.x along the x axis, centred at z =
        /// -100.
        /// </summary>
        public CurveWall() : this(new Vector3(-(Config.CurveWallSize.x * 0.5f), 0f, -100f), new Vector3(Config.CurveWallSize.x * 0.5f, 0f, -100f))
        {

        }
        public CurveWall(Vector3 v1, Vector3 v2) : this(string.Empty, v1, v2)
        {
            
        }
        /// <summary>
        /// The order matters: V3 needs V1 and V2, currentDeepV3 needs V3, and CalculatePoints needs
        /// all three.
        /// </summary>
        public CurveWall(string id, Vector3 v1, Vector3 v2) : base(id, ComponentEnum.CurveWall)
        {
            V1 = v1;
            V2 = v2;
            CalculateDefaultP3();
            currentDeepV3 = Vector3.Distance(GetOrigin(), V3);
            CalculatePoints();
        }
        /// <summary>
        /// Circle centre of the inner arc, rewritten by each CalculateCenter.
        /// </summary>
        [JsonIgnoreAttribute] public Vector3 CurewallCenter = Vector3.zero;

        /// <summary>
        /// 获取V1处内墙坐标
        /// </summary>
        /// <param name="_tickness"></param>
        /// <returns></returns>
        [JsonIgnoreAttribute]
        public Vector3 V1InsideWall(float _tickness)
        {
            // Moves V1 half the given thickness against the cross direction. Passing Tickness
            // gives the first point of pointsList.
            return V1 - GetCrossDirection() * _tickness * 0.5f;
        }
        /// <summary>
        /// 获取V2处内墙坐标
        /// </summary>
        /// <param name="_tickness"></param>
        /// <returns></returns>
        [JsonIgnoreAttribute]
        public Vector3 V2InsideWall(float _tickness)
        {
            return V2 - GetCrossDirection() * _tickness * 0.5f;
        }


        /// <summary>
        /// Shifts the wall in the horizontal plane only, dropping the y of the argument, then
        /// rebuilds all point lists.
        /// </summary>
        public void RestPosition(Vector3 vector3)
        {
            V1 += new Vector3(vector3.x, 0, vector3.z);
            V2 += new Vector3(vector3.x, 0, vector3.z);
            V3 += new Vector3(vector3.x, 0, vector3.z);
            CalculatePoints();

        }
        public Vector3 GetDirection()
        {
            return (V2 - V1).normalized;
        }
        public Vector3 GetCrossDirection()
        {
            var _direction = GetDirection();
            // Rotates the chord direction a quarter turn in the XZ plane, e.g. (1,0,0) gives
            // (0,0,1). V3 lies on this side when its depth is positive.
            return new Vector3(-_direction.z, 0, _direction.x);
        }
        public Vector3 GetOrigin()
        {
            return (V1 + V2) * 0.5f;
        }
        public float GetLength()
        {
            return Vector3.Magnitude(V1 - V2);
        }
        public void SetLength(float length)
        {
            // Does nothing unless the wall is aligned to another wall.
            if (!string.IsNullOrEmpty(AlignId))
            {
                var alignWall = HouseHelper.House.FindCurrentLevelWall(AlignId);
                var tmpV3 = (alignWall.V1.P + alignWall.V2.P) * 0.5f;
                // Signed depth of V3 along the cross direction. It is read before V1 and V2 move,
                // because both the origin and the cross direction depend on them.
                var deep = Vector3.Dot(V3 - GetOrigin(), GetCrossDirection());
                // Each endpoint keeps its direction from the aligned wall's midpoint and is placed
                // length/2 from it, e.g. length 4 puts both ends 2 away.
                V1 = tmpV3 + (V1 - tmpV3).normalized * length * 0.5f;
   
                V2 = tmpV3 + (V2 - tmpV3).normalized * length * 0.5f;
                // Rebuilds V3 at the saved depth from the new chord, so the arc keeps its bulge.
                CalculateDefaultP3(deep);
                CalculatePoints();
            }
        }
        /// <summary>
        /// 偏移
        /// </summary>
        /// <param name="offset"></param>
        public void OffsetPoints(Vector3 offset)
        {
            // Unlike RestPosition, this moves along all three axes.
            V1 += offset;
            V2 += offset;
            V3 += offset;
            // Shifts the existing points array instead of regenerating it, so points must already
            // be built.
            for (int i = 0; i < points.Length; i++)
            {
                points[i] += offset;
            }
            // Rebuilds pointsList, pointsListOut and the centre from the moved V1, V2 and V3.
            CalculateCenter();
        }
        /// <summary>
        /// 计算V3变换过来的初始距离
        /// </summary>
        public void CalculateDefaultP3()
        {
            var length = GetLength();
            // Default bulge: a chord from (-2,0,0) to (2,0,0) has length 4, so innerDiameter is 1
            // and V3 = (0,0,1).
            innerDiameter = length * 0.25f;
            V3 = GetOrigin() + GetCrossDirection() * innerDiameter;
        }

        public void CalculateDefaultP3(float deep)
        {
            // Places V3 at a signed depth along the cross direction. SetLength uses this to
            // restore a saved bulge.
            V3 = GetOrigin() + GetCrossDirection() * deep;
        }

        public void CalculatePoints()
        {
            CalculateCenter();
            // points is derived from the inner list by passing half of Config3D.WALL_TICKNESS
            // along the cross direction to OffsetToVector3.
            points = pointsList.OffsetToVector3(GetCrossDirection() * Config3D.WALL_TICKNESS * 0.5f);
        }
        /// <summary>
        /// 开门窗总面积
        /// </summary>
        /// <returns></returns>
        public float OpenWindowArea()
        {
            // Returns zero, so FaceArea subtracts nothing for openings.
            var area = 0f;

            return area;
        }
        /// <summary>
        /// 计算面积
        /// </summary>
        /// <returns></returns>
        public float Area()
        {
            var area = 0f;
            // Fits a circle through the three points projected to 2D, then multiplies its
            // CalcCurve value between V1 and V2 by Height.
            var placeArc = new Circle(V1.ToVector2(), V2.ToVector2(), V3.ToVector2());
            area = placeArc.CalcCurve(V1.ToVector2(), V2.ToVector2()) * Height;
            return area;
        }
        /// <summary>
        /// 计算墙体面积
        /// </summary>
        /// <returns></returns>
        public float FaceArea()
        {
            // Subtracts the chord rectangle (length times Height) and the openings from Area.
            return Area() - GetLength() * Height - OpenWindowArea();
        }
        /// <summary>
        /// 计算开门窗产生的面积
        /// </summary>
        /// <returns></returns>
        public float DoorAndWindowArea()
        {
            return OpenWindowArea();
        }
        /// <summary>
        /// 计算墙体面积
        /// </summary>
        /// <returns></returns>
        public float WallFaceArea()
        {
            return FaceArea();
        }

        public override object Clone()
        {
            var tempId = string.Copy(Id);
            var clone = new CurveWall(tempId, V1, V2);
            // The constructor computed a default apex, so this wall's V3 overwrites it before the
            // lists are rebuilt.
            clone.V3 = V3;
            clone.Tickness = Tickness;
            clone.Height = Height;
            clone.currentDeepV3 = currentDeepV3;
            // Rebuilds the clone's point lists with the copied V3 and thickness.
            clone.CalculatePoints();
            if (!string.IsNullOrEmpty(AlignId))
            {
                clone.AlignId = string.Copy(AlignId);
            }
            return clone;
        }
        public override bool DockSpiltWall()
        {
            // An aligned curved wall reports that it docks onto a split wall.
            return !string.IsNullOrEmpty(AlignId);
        }

        /// <summary>
        /// 弧能否生成：两端不重合，弧顶不在弦上，点都有效
        /// </summary>
        public bool CheckCurveWallCanbeDraw()
        {
            // Rejects a zero-length chord, an apex on the chord line (no circle passes through
            // three collinear points) and a missing or one-point points array.
            if (GetLength() < MathUtils.Epsilon_Lower || MathHelper.DisPoint2Line(V3, V1, V2) < MathUtils.Epsilon_Lower || points == null || points.Length < 2)
            {
                return false;
            }
            foreach (var p in points)
            {
                // Rejects NaN or infinite x or z coordinates in points.
                if (!float.IsFinite(p.x) || !float.IsFinite(p.z))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 计算曲墙内外中心点
        /// </summary>
        [JsonIgnoreAttribute]
        public void CalculateCenter()
        {
            Ticknesstemp = Tickness;
            pointsList = new List<Vector3>();
            pointsListOut = new List<Vector3>();

            Vector3 InsideV1 = V1; //内墙V1点
            // The inner endpoints and apex are the centreline points moved half a thickness
            // against the cross direction. The outer endpoints are the inner ones moved a full
            // thickness back toward it.
            InsideV1 = InsideV1 - GetCrossDirection() * Tickness * 0.5f;

            Vector3 InsideV2 = V2; //内墙V2点
            InsideV2 = InsideV2 - GetCrossDirection() * Tickness * 0.5f;

            Vector3 InsideV3 = V3; //内墙V3点
            InsideV3 = InsideV3 - GetCrossDirection() * Tickness * 0.5f;
            pointsList.Add(InsideV3);

            Vector3 OutV1 = InsideV1 + (GetCrossDirection() * Tickness); //外墙V1点
            Vector3 OutV2 = InsideV2 + (GetCrossDirection() * Tickness);//外墙V2点

            // Circumradius for an apex on the chord's perpendicular bisector: with equal sides s
            // from the apex to each end and apex-to-chord height h, R = s*s/(2h). E.g. half chord
            // 2 and height 1 give s*s = 5 and R = 2.5.
            float jarcl = 0.5f * Vector3.Magnitude(InsideV1 - InsideV3) * Vector3.Magnitude(InsideV2 - InsideV3) / Vector3.Magnitude((InsideV2 + InsideV1) * 0.5f - InsideV3);
            // The centre lies R from the apex, toward and through the chord midpoint. In the
            // example above it sits 1.5 beyond the chord.
            CurewallCenter = InsideV3 + jarcl * ((InsideV2 + InsideV1) * 0.5f - InsideV3).normalized;
            // The outer radius is the distance from the outer V1 to the same centre, so both arcs
            // are concentric.
            float outjarcl = Vector3.Distance(OutV1, CurewallCenter);
            // The outer apex lies along the cross direction from the centre, at the outer radius.
            Vector3 OutV3 = CurewallCenter + GetCrossDirection() * outjarcl;

            pointsListOut.Add(OutV3);

            // Angles in degrees subtended at the centre by the inner and outer chords. Half of
            // each covers one side of the apex.
            var innerangle = Vector3.Angle(InsideV1 - CurewallCenter, InsideV2 - CurewallCenter);
            var outangle = Vector3.Angle(OutV1 - CurewallCenter, OutV2 - CurewallCenter);

            float innreratio = innerangle * 0.5f;
            float outratio = outangle * 0.5f;

            // Number of whole 10-degree steps that fit in each half-angle.
            float ischeckint = innreratio / 10;
            float ischeckout = outratio / 10;

            int polygonNumber = 0;
            int polygonNumberOut = 0;
            // Truncates to the integer part by cutting the invariant-culture text at the decimal
            // point, e.g. 5.313 becomes 5 and 9 stays 9.
            if (ischeckint.ToString(CultureInfo.InvariantCulture).Contains(".")) //如果为小数，则对1的小时部分再除10，向下取整。
            {
                polygonNumber = int.Parse(ischeckint.ToString(CultureInfo.InvariantCulture).Substring(0, ischeckint.ToString(CultureInfo.InvariantCulture).IndexOf(".", StringComparison.Ordinal)));
            }
            else//如果为整数，则直接就可以除十
            {
                polygonNumber = int.Parse(ischeckint.ToString(CultureInfo.InvariantCulture));
            }
            if (ischeckout.ToString(CultureInfo.InvariantCulture).Contains(".")) //如果为小数，则对1的小时部分再除10，向下取整。
            {
                polygonNumberOut = int.Parse(ischeckout.ToString(CultureInfo.InvariantCulture).Substring(0, ischeckout.ToString(CultureInfo.InvariantCulture).IndexOf(".", StringComparison.Ordinal)));
            }
            else//如果为整数，则直接就可以除十
            {
                polygonNumberOut = int.Parse(ischeckout.ToString(CultureInfo.InvariantCulture));
            }
            // Each step rotates the apex vector about the vertical axis by another 10 degrees in
            // both directions. One rotation is appended and the other prepended, so the list stays
            // ordered along the arc with the apex in the middle.
            for (var i = 0; i < polygonNumber; i++)
            {
                var q = Quaternion.AngleAxis((i + 1) * 10, new Vector3(0, 1, 0)) * (InsideV3 - CurewallCenter); //逆时针旋转
                var k = Quaternion.AngleAxis((i + 1) * 10, new Vector3(0, -1, 0)) * (InsideV3 - CurewallCenter);

                Vector3 cc = q + CurewallCenter;
                pointsList.Add(cc);
                Vector3 dc = k + CurewallCenter;
                pointsList.Insert(0, dc);
            }
            for (var i = 0; i < polygonNumberOut; i++)
            {
                var q = Quaternion.AngleAxis((i + 1) * 10, new Vector3(0, 1, 0)) * (OutV3 - CurewallCenter); //逆时针旋转
                var k = Quaternion.AngleAxis((i + 1) * 10, new Vector3(0, -1, 0)) * (OutV3 - CurewallCenter);
                Vector3 aa = q + CurewallCenter;
                pointsListOut.Add(aa);
                Vector3 bb = k + CurewallCenter;
                pointsListOut.Insert(0, bb);
            }
            // The endpoints close the lists, giving 2n+3 points for n steps; a half-angle of 53.13
            // degrees gives n = 5 and 13 points. Because n is floored, the last rotated point
            // never passes the endpoint.
            pointsList.Add(InsideV2);
            pointsList.Insert(0, InsideV1);
            pointsListOut.Add(OutV2);
            pointsListOut.Insert(0, OutV1);


        }


        [JsonIgnoreAttribute]
        public Vector3 BoundsCenter
        {
            get
            {
                // Midpoint of the first and last drawn points, flattened to y = 0. It needs a
                // non-empty points array.
                var tempVector3 = (points[0] + points[points.Length - 1]) * 0.5f;
                tempVector3.y = 0.0f;
                return tempVector3;
            }
        }
        [JsonIgnoreAttribute]
        public Vector3[] BoundsPointOutMesth(float wallthickness)
        {

            var direction = GetDirection().normalized;
            var Crossdirection = new Vector3(-direction.z, 0, direction.x);
            // Shifts both end points by the full given thickness along the cross direction, not by
            // half as elsewhere.
            var crossTicknessOffset = Crossdirection * wallthickness;
            Vector3[] tempTwoPoints = new Vector3[2];
            tempTwoPoints[0] = points[0] + crossTicknessOffset;
            tempTwoPoints[0].y = 0.0f;
            tempTwoPoints[1] = points[points.Length - 1] + crossTicknessOffset;
            tempTwoPoints[1].y = 0.0f;
            return tempTwoPoints;
        }

    }
}
