/*
 * Models a straight virtual wall between two vertices. It works out the wall's geometry from the
 * other walls on the current level. Each endpoint is held twice: P1/P2 store vertex ids for
 * serialization, and V1/V2 hold the vertex objects. FillData and FillId convert between the two
 * forms. Length, inner and outer endpoints, and outline polygons are computed on every call. Each
 * one reads the live wall list from HouseHelper.House, finds walls that share an endpoint, and
 * shifts that endpoint along this wall's direction by half of their thickness.
 */
using System.Collections.Generic;
using DG.Tweening;
using Pathfinding.Serialization.JsonFx;
using UnityEngine;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models.Interface;
using QuateDor.ZHouse.Utils;
using Math = System.Math;

namespace QuateDor.ZHouse.Models
{
    /// <summary>
    /// 虚拟墙
    /// </summary>
    public class FictitiousWallBase : HouseComponent
    {
        /// <summary>
        /// Set by the constructor to the first endpoint ids, since the field starts empty, and
        /// changed by no other shown method; not serialized.
        /// </summary>
        [JsonIgnore] public string P1Orgin = string.Empty;
        [JsonIgnore] public string P2Orgin = string.Empty;
        [JsonIgnore] public string SplitComponentID = string.Empty;
        /// <summary>
        /// Vertex id of the first endpoint, and the form that is serialized; FillData resolves it
        /// back to V1.
        /// </summary>
        public string P1;
        [JsonIgnore] public Vertex V1;

        public string P2;
        [JsonIgnore] public Vertex V2;

        /// <summary>
        /// Copied from the drawing model's current WallThickness when the wall is constructed.
        /// </summary>
        private float _tickNess;

        public float RemarkLength;



        /// <summary>
        /// Builds a wall with an empty id and both vertices at Vertex.UnInitVector3; FillData can
        /// later swap in real vertices by P1/P2.
        /// </summary>
        public FictitiousWallBase() : this(string.Empty, Vertex.UnInitVector3, Vertex.UnInitVector3)
        {
        }

        /// <summary>
        /// Gives the wall a fresh id from IDUtils.NewId.
        /// </summary>
        public FictitiousWallBase(Vector3 v1, Vector3 v2) : this(IDUtils.NewId(), v1, v2)
        {
        }

        public FictitiousWallBase(string id, Vector3 v1, Vector3 v2) : this(id, new Vertex(string.Empty, v1),
            new Vertex(string.Empty, v2))
        {
        }

        /// <summary>
        /// Stores the vertex ids in P1/P2 and in the origin fields, and keeps the vertex objects.
        /// Thickness is read from the HouseDrawingModel singleton, which is touched whenever a wall
        /// is built.
        /// </summary>
        public FictitiousWallBase(string id, Vertex v1, Vertex v2,
            ComponentEnum type = ComponentEnum.FictitiousWallBase) :
            base(id, type)
        {
            P1 = v1.Id;
            if (string.IsNullOrEmpty(P1Orgin)) P1Orgin = P1;
            V1 = v1;
            P2 = v2.Id;
            if (string.IsNullOrEmpty(P2Orgin)) P2Orgin = P2;
            V2 = v2;
            _tickNess = Singleton<HouseDrawingModel>.Instance.WallThickness;
        }

        public float Tickness
        {
            get => _tickNess;
            set => _tickNess = value;
        }

        /// <summary>
        /// Not stored per wall: reads and writes the shared Config.WALL_HEIGHT, so setting it on
        /// one wall changes the value every wall reports.
        /// </summary>
        public float Height
        {
            get => Config.WALL_HEIGHT;
            set => Config.WALL_HEIGHT = value;
        }


        /// <summary>
        /// Walls of the current level attached to V1, filtered by this wall's direction through the
        /// level's two-argument FindWallListByVertexID.
        /// </summary>
        private List<WallBase> GetV1PointReallyPosition()
        {
            var wallList = HouseHelper.House.FindWallListByVertexID(V1.Id,GetDirection());
            return wallList;
        }



        /// <summary>
        /// 获取长度
        /// </summary>
        /// <returns>The length.</returns>
        public float GetLength()
        {
            var list = GetV1PointReallyPosition();
            var norLength = Vector3.Magnitude(V1.P - V2.P);
            // Only the first wall found at V1 counts, and half of its thickness is trimmed. For
            // example, a 3 m span with a 0.24 m wall at V1 gives 3 − 0.12 = 2.88. The V2 end is
            // used as it is.
            if (list.Count > 0) norLength -= list[0].Tickness * 0.5f;
            return norLength;
        }

        /// <summary>
        /// 获取中心点
        /// </summary>
        /// <returns>The center.</returns>
        public Vector3 GetCenter()
        {
            return (V1.P + V2.P) * 0.5f;
        }

        /// <summary>
        /// 获取方向
        /// </summary>
        /// <returns>The direction.</returns>
        public Vector3 GetDirection()
        {
            // Unit vector from V1 to V2; Unity returns zero when the endpoints coincide.
            return (V2.P-V1.P).normalized;
        }


        /// <summary>
        /// 反序列化 填充顶点数据
        /// </summary>
        /// <param name="vertex">Vertex.</param>
        public void FillData(List<Vertex> vertex)
        {
            // An endpoint whose id is empty, or is not found in the list, keeps its current vertex
            // object.
            if (vertex == null || vertex.Count == 0) return;

            Vertex v = null;
            if (!string.IsNullOrEmpty(P1))
            {
                v = vertex.FindById(P1);
                if (v != null) V1 = v;
            }

            if (!string.IsNullOrEmpty(P2))
            {
                v = vertex.FindById(P2);
                if (v != null) V2 = v;
            }
        }

        /// <summary>
        /// 根据数据查找vertex id
        /// </summary>
        /// <param name="vertex">Vertex.</param>
        public void FillId(List<Vertex> vertex)
        {
            // The reverse of FillData: vertices are matched by position and their ids adopted.
            // P1/P2 stay unchanged when no vertex matches.
            if (vertex == null || vertex.Count == 0) return;

            Vertex v = null;
            v = vertex.FindByData(V1.P);
            if (v != null) P1 = v.Id;

            v = vertex.FindByData(V2.P);
            if (v != null) P2 = v.Id;
        }

        /// <summary>
        /// 获取墙体内侧点
        /// </summary>
        /// <returns>The in point.</returns>
        public Template2<Vector3> GetInPoint()
        {
            var dir = GetDirection();

            var v1 = V1.P;
            var v2 = V2.P;

            var houseData = HouseHelper.House;
            var walls = houseData.GetCurrentWalls();
            
            // Finds the first other wall that touches V1 and is not parallel to this wall. The
            // endpoint then moves inward along dir by half of that wall's thickness.
            var w = walls.Find(wall => 
                wall.Id != Id && (V1.P.EqualsWithEpsilonLower(wall.V1.P) || V1.P.EqualsWithEpsilonLower(wall.V2.P)) &&
                !wall.GetDirection().IsParallel(dir));
            if (w != null)
            {
                v1 += dir * w.Tickness * 0.5f;
            }

            w = walls.Find(wall =>
                wall.Id != Id && (V2.P.EqualsWithEpsilonLower(wall.V1.P) || V2.P.EqualsWithEpsilonLower(wall.V2.P)) &&
                !wall.GetDirection().IsParallel(dir));
            if (w != null)
            {
               // Mirror step at V2, moving back toward V1. Example: a 4 m wall with 0.2 m crossing
               // walls at both ends gives points 0.1 m in from each end, 3.8 m apart.
               v2 -= dir * w.Tickness * 0.5f;
            }

            return new Template2<Vector3>(v1, v2);
        }

        /// <summary>
        /// 获取内部长度
        /// </summary>
        /// <returns>The in length.</returns>
        public float GetInLength()
        {
            var template2 = GetInPoint();
            return Vector3.Magnitude(template2.v1 - template2.v2);
        }

        /// <summary>
        /// 获取内墙
        /// </summary>
        /// <returns>The length by in wall.</returns>
        public float GetInWallLength2()
        {
            // Subtracts the full thickness, clamps at 0 and multiplies by 1000. For example, 2.88
            // − 0.24 = 2.64 gives 2640.
            var length = GetLength() - Tickness;
            if (length < 0) return 0;
            return length * 1000f;
        }

        /// <summary>
        /// 获取外点
        /// </summary>
        /// <returns>The out point.</returns>
        public Template2<Vector3> GetOutPoint()
        {
            var dir = GetDirection();

            var v1 = V1.P;
            var v2 = V2.P;

            var houseData = HouseHelper.House;
            var walls = houseData.GetCurrentWalls();
            // Matches walls the same way as GetInPoint, but the endpoints move outward. The
            // segment grows by half of each crossing wall's thickness.
            var w = walls.Find(wall =>
                wall.Id != Id && (V1.P.EqualsWithEpsilonLower(wall.V1.P) || V1.P.EqualsWithEpsilonLower(wall.V2.P)) &&
                !wall.GetDirection().IsParallel(dir));
            if (w != null) v1 -= dir * w.Tickness * 0.5f;

            w = walls.Find(wall =>
                wall.Id != Id && (V2.P.EqualsWithEpsilonLower(wall.V1.P) || V2.P.EqualsWithEpsilonLower(wall.V2.P)) &&
                !wall.GetDirection().IsParallel(dir));
            if (w != null) v2 += dir * w.Tickness * 0.5f;

            return new Template2<Vector3>(v1, v2);
        }



        /// <summary>
        ///     获取看到的墙体
        /// </summary>
        /// <param name="eye"></param>
        /// <returns>The can see point.</returns>
        public Template2<Vector3> GetCanSeeWallByEye(Vector3 eye)
        {
            // Pairs the corners into the two long faces. Corners 0–3 and 1–2 each join an end
            // corner to a start corner on the same side of the centre line.
            var arr = GetBoundPoints();
            var w1 = new Template2<Vector3>(arr[0], arr[3]);
            var w2 = new Template2<Vector3>(arr[1], arr[2]);

            var w1dis = MathHelper.DisPoint2Line(eye, w1.v1, w1.v2);
            var w2dis = MathHelper.DisPoint2Line(eye, w2.v1, w2.v2);

            Template2<Vector3> tmp;
            //eye点围绕线的方向，找出看到的墙体面
            if (w2dis < w1dis)
            {
                tmp = w2;
                var inroomcorssPoint = getCorssPointInOutRoom(tmp);
                // A result of Vector3.zero is treated as no point. The crossing replaces the v2
                // end only when it lies within 1.05 × Tickness of it, so distant crossings are
                // ignored.
                if (!inroomcorssPoint.EqualsWithEpsilonLower(Vector3.zero) &&
                    Vector3.Distance(inroomcorssPoint, tmp.v2) <= Tickness * 1.05f)
                    tmp.v2 = inroomcorssPoint;
            }
            else
            {
                tmp = w1;
               var inroomcorssPoint = getCorssPointInOutRoom(tmp);
                // Same rule for the other face, but it replaces the v1 end.
                if (!inroomcorssPoint.EqualsWithEpsilonLower(Vector3.zero) &&
                    Vector3.Distance(inroomcorssPoint, tmp.v1) <= Tickness * 1.05f)
                    tmp.v1 = inroomcorssPoint;
            }

            return tmp;
        }


        /// <summary>
        /// 获取看到的另一面墙体（存在于同一直线且互相平行，但反方向的叫另一面墙体）
        /// </summary>
        /// <param name="canSeeWall"></param>
        /// <param name="eye">Eye.</param>
        /// <returns>The other can see wall in same line.</returns>
        public Template2<Vector3> getOtherCanSeeWallInSameLine(Template2<Vector3> canSeeWall, Vector3 eye)
        {
            // Looks only at V1 for the first other wall that shares that point and is parallel to
            // this wall. Returns null when there is none; otherwise returns that wall's own
            // visible face for the same eye.
            var dir = GetDirection();

            var houseData = HouseHelper.House;
            var walls = houseData.GetCurrentWalls();
            var wall = walls.Find(w =>
                (w.Id != Id && (V1.P.EqualsWithEpsilonLower(w.V1.P) || V1.P.EqualsWithEpsilonLower(w.V2.P)) &&
                 w.GetDirection().IsParallel(dir)));
            if (wall == null) return null;

            var t2 = wall.GetCanSeeWallByEye(eye);
            return t2;
        }

       

        /// <summary>
        /// 判断是否为正在绘制的墙体
        /// </summary>
        /// <returns><c>true</c>, if drawing point wall was ised, <c>false</c> otherwise.</returns>
        public bool IsDrawingPointWall()
        {
            // True when either endpoint coincides with the draw-point controller's current
            // position.
            var controller = Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController();
            if (V1.P.EqualsWithEpsilonLower(controller.GetPosition()) || V2.P.EqualsWithEpsilonLower(controller.GetPosition()))
                return true;
            return false;
        }



        /// <summary>
        /// 是否为房间墙
        /// </summary>
        /// <returns><c>true</c>, if room wall was ised, <c>false</c> otherwise.</returns>
        public bool IsRoomWall()
        {
            // The wall id returned through the out parameter is discarded.
            var wallid = string.Empty;
            var isroomwall = HouseHelper.IsRoomWall(Id, out wallid);
            return isroomwall;
        }

        /// <summary>
        /// 内墙长度(用于ui显示长度)
        /// </summary>
        /// <returns>The length by in wall.</returns>
        public int GetInWallLength(bool uishow=false)
        {
            // Unlike GetInWallLength2, no thickness is removed, and negative lengths give 0. With
            // uishow the value is rounded after ×1000 (2.8804 gives 2880); otherwise the plain
            // length goes through Round2Int.
            var length = GetLength();
            if (length < 0) return 0;
            if (uishow)
                return (int)System.Math.Round(length * 1000f);
            else
                return length.Round2Int();
        }



        //v1v2取交点较近者作为canSeeWall替换V1或V2
        private Vector3 getCorssPointInOutRoom(Template2<Vector3> canSeeWall)
        {
            // Takes the first room controller whose PointInOutRoom accepts V1. With no such room
            // it returns Vector3.zero, which callers read as no point.
            RoomController room = null;
            var rm = Singleton<HouseDriver>.Instance.RMgr;
            foreach (var item in rm.Controllers)
            {
                var roomControl = item.Value as RoomController;
                if (roomControl != null && roomControl.PointInOutRoom(V1.P))
                {
                    room = roomControl;
                    break;
                }
            }

            if (room == null)
            {
                return Vector3.zero;
            }

            //作为线段和房间外部多边形相交的点
            var corsspoint = MathHelper.GetLine2PolygonIntersectionPoint(canSeeWall.v1, canSeeWall.v2,room.Room.OutPolygon.ToVector3());
            // If the segment does not cross the room's outer polygon (zero result), falls back to
            // a point one Tickness back from v2 toward v1.
            if (corsspoint.EqualsWithEpsilonLower(Vector3.zero))
            {
                corsspoint=canSeeWall.v2+(canSeeWall.v2-canSeeWall.v1).normalized*(-Tickness);
            }
            return corsspoint;
        }



        /// <summary>
        /// Gets the bound points.
        /// </summary>
        /// <returns>The bound points.</returns>
        public Vector3[] GetBoundPoints()
        {
            // Builds a rectangle around the centre line whose half-width is Config3D.WALL_TICKNESS
            // × TicknessHalf, not this wall's Tickness.
            var start = V1.P;//找到该组件的绘制开始点
            var end = V2.P;//找到该组件的绘制结束点
            var dir = (end - start).normalized;
            // Perpendicular in the XZ plane: dir rotated 90° about the Y axis.
            var normalDir = new Vector3(-dir.z, 0, dir.x);
            var ps = new List<Vector3>
            {
                end + normalDir * Config3D.WALL_TICKNESS * Config3D.TicknessHalf,
                end - normalDir * Config3D.WALL_TICKNESS * Config3D.TicknessHalf,
                start - normalDir * Config3D.WALL_TICKNESS * Config3D.TicknessHalf,
                start + normalDir * Config3D.WALL_TICKNESS * Config3D.TicknessHalf
            };
            // Forces one winding. If the turn from edge 0→1 to edge 1→2 does not point up, the
            // corner order is reversed, so the orientation does not depend on which way V1→V2
            // runs.
            if (!Vector3.Cross((ps[0] - ps[1]).normalized, (ps[1] - ps[2]).normalized).normalized
                .EqualsWithEpsilonLower(Vector3.up)) ps.Reverse();
            return ps.ToArray();
        }

        /// <summary>
        /// 外轮廓墙体
        /// </summary>
        /// <returns>The outer wall point.</returns>
        public Vector3[] GetOutWallBound()
        {
            // Widens the GetOutPoint segment by half Tickness on each side. p0 and p1 lie on the
            // +normal side, p2 and p3 on the −normal side. GetOutPoint is recomputed for each
            // corner, scanning the wall list every time.
            var normalDir = new Vector3(-this.GetDirection().z, 0, this.GetDirection().x);
            var p0 = GetOutPoint().v1 + normalDir * Tickness * 0.5f;
            var p1 = GetOutPoint().v2 + normalDir * Tickness * 0.5f;
            var p2 = GetOutPoint().v2 - normalDir * Tickness * 0.5f;
            var p3 = GetOutPoint().v1 - normalDir * Tickness * 0.5f;
            return new[]
            {
                p0,
                p1,
                p2,
                p3,
            };
        }

        /// <summary>
        /// 内轮廓墙体
        /// </summary>
        /// <returns>The in wall bound.</returns>
        public Vector3[] GetInWallBound()
        {
            // Same construction as GetOutWallBound, built on the inner endpoints from GetInPoint.
            var normalDir = new Vector3(-this.GetDirection().z, 0, this.GetDirection().x);
            var p0 = GetInPoint().v1 + normalDir * Tickness * 0.5f;
            var p1 = GetInPoint().v2 + normalDir * Tickness * 0.5f;
            var p2 = GetInPoint().v2 - normalDir * Tickness * 0.5f;
            var p3 = GetInPoint().v1 - normalDir * Tickness * 0.5f;
            return new[]
            {
                p0,
                p1,
                p2,
                p3,
            };
        }

        /// <summary>
        /// 连接其他承重墙体的墙体绘制轮廓
        /// </summary>
        /// <returns>The connect other weight wall bound.</returns>
        public Vector3[] GetConnectOtherBearingWallBound()
        {
            var normalDir = new Vector3(-this.GetDirection().z, 0, this.GetDirection().x);
            var p = GetInWallBound();
            // Starts from the inner outline. At each end that touches a bearing wall, the two
            // corners there are swapped for the outer ones, so the outline extends into that wall.
            List<WallBase> walls = HouseHelper.House.GetCurrentWalls().FindAll(wb => wb.Type == ComponentEnum.WallBaseBearing);
            foreach (var wall in walls)
            {
                if (wall.Id == Id) continue;
                if (wall.V1.P.EqualsWithEpsilonLower(V1.P) || wall.V2.P.EqualsWithEpsilonLower(V1.P))
                {
                    p[0] = GetOutPoint().v1 + normalDir * Tickness * 0.5f;
                    p[3] = GetOutPoint().v1 - normalDir * Tickness * 0.5f;
                }
                else if (wall.V1.P.EqualsWithEpsilonLower(V2.P) || wall.V2.P.EqualsWithEpsilonLower(V2.P))
                {
                    p[1] = GetOutPoint().v2 + normalDir * Tickness * 0.5f;
                    p[2] = GetOutPoint().v2 - normalDir * Tickness * 0.5f;
                }
            }

            return p;
        }

        /// <summary>
        /// 墙体边线对应的端点
        /// </summary>
        /// <returns>The wall point.</returns>
        /// <param name="isOutV1">If set to <c>true</c> is out V1.</param>
        /// <param name="isOutV2">If set to <c>true</c> is out V2.</param>
        public Template2<Vector3> GetWallPoint(bool isOutV1 = false, bool isOutV2 = false)
        {
            // Every other wall touching an end shifts that end by half of its thickness, inward by
            // default or outward when the flag is set. With several walls at one end, each
            // overwrites the previous result, so the last one in the list wins.
            var template = new Template2<Vector3>();
            template.v1 = V1.P;
            template.v2 = V2.P;
            var walls = HouseHelper.House.GetCurrentWalls();
            foreach (var wall in walls)
            {
                if (wall.Id == Id) continue;

                if (wall.V1.P.EqualsWithEpsilonLower(V1.P) || wall.V2.P.EqualsWithEpsilonLower(V1.P))
                {
                    if (isOutV1)
                        template.v1 = V1.P - GetDirection() * wall.Tickness * 0.5f;
                    else
                        template.v1 = V1.P + GetDirection() * wall.Tickness * 0.5f;
                }
                else if (wall.V1.P.EqualsWithEpsilonLower(V2.P) || wall.V2.P.EqualsWithEpsilonLower(V2.P))
                {
                    if (isOutV2)
                        template.v2 = V2.P + GetDirection() * wall.Tickness * 0.5f;
                    else
                        template.v2 = V2.P - GetDirection() * wall.Tickness * 0.5f;
                }
            }

            return template;
        }

        /// <summary>
        /// 获取墙体菱形包围盒
        /// </summary>
        /// <returns>The wall diamond bound.</returns>
        public Vector3[] GetWallDiamondBound()
        {
            // Returns a hexagon: the inner-outline corners on both sides, with the raw V2 and V1
            // points as its tips, listed in order around the shape.
            var normalDir = new Vector3(-this.GetDirection().z, 0, this.GetDirection().x);
            var p0 = GetInPoint().v1 + normalDir * Tickness * 0.5f;
            var p1 = GetInPoint().v2 + normalDir * Tickness * 0.5f;
            var p2 = V2.P;
            var p3 = GetInPoint().v2 - normalDir * Tickness * 0.5f;
            var p4 = GetInPoint().v1 - normalDir * Tickness * 0.5f;
            var p5 = V1.P;
            return new[]
            {
                p0, p1, p2, p3, p4, p5
            };
        }

      
        /// <summary>
        /// 所有关键点数据
        /// </summary>
        /// <returns>The curve wall point.</returns>
        public List<Vector3> AllCurveWallPoint()
        {
            return new List<Vector3> {V1.P, V2.P};
        }



        /// <summary>
        /// Walls are equal when their endpoints match in either order, so a reversed wall counts as
        /// equal.
        /// </summary>
        public bool Equals(WallBase other)
        {
            return V1.Equals(other.V1) && V2.Equals(other.V2) ||
                   V1.Equals(other.V2) && V2.Equals(other.V1);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override object Clone()
        {
            // Clones both vertices so the copy shares none. Thickness and eye are copied rather
            // than re-read. The copy's origin ids come from the cloned vertices' ids in the
            // constructor.
            var v1 = (Vertex) V1.Clone();
            var v2 = (Vertex) V2.Clone();
            var id = string.Copy(Id);
            return new FictitiousWallBase(id, v1, v2, Type)
            {
                V1 = v1,
                V2 = v2,
                _tickNess = _tickNess,
                eye = eye,
            };
        }

        public override string ToString()
        {
            return Id;
        }


        private static System.Predicate<WallBase> tr;

     
        /// <summary>
        /// Stored on the wall and carried over by Clone; the view methods shown here take the eye
        /// as a parameter instead.
        /// </summary>
        public Vector3 eye; //墙体视野

        /// <summary>
        /// Distance from point to the V1–V2 segment. Locals are used because the helper takes its
        /// arguments by ref.
        /// </summary>
        public float DistanceTo(ref Vector3 point)
        {
            var p1 = V1.P;
            var p2 = V2.P;
            return MathUtils.Segment3DistanceTo(ref point, ref p1, ref p2);
        }
    }
}
