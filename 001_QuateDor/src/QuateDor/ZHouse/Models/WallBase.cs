/*
 * Models a straight wall between two Vertex objects. The vertex ids P1 and P2 are the serialized
 * link and V1, V2 the live vertices; FillData resolves ids to vertices after loading, and FillId
 * does the reverse by position. Most geometry queries scan the current level's walls through
 * HouseHelper.House.GetCurrentWalls for neighbours with an endpoint within 0.001 of this wall's
 * end, then trim or extend the wall by half the neighbour's thickness. GetBoundPoints builds an
 * offset outline from those neighbours, which GetCanSeeWallByEye and GetInWallLength use together
 * with the eye field and the inwallare flag to pick the face a viewer sees.
 */
using Pathfinding.Serialization.JsonFx;
using System;
using System.Collections.Generic;
using UnityEngine;
using QuateDor.ZHouse;
using QuateDor.ZHouse.Data;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Utils;

// 墙
namespace QuateDor.ZHouse.Models
{
    public class WallBase : HouseComponent, IEquatable<WallBase>
    {
        /// <summary>
        /// Vertex ids saved with the wall. V1 and V2 are excluded from JSON and are recovered from
        /// these ids by FillData.
        /// </summary>
        public string P1;
        public string P2;
        /// <summary>
        /// Ids of the vertices given at construction. The field initializer makes them empty, so
        /// the constructor's checks always pass and these start equal to P1 and P2.
        /// </summary>
        [JsonIgnore]
        public string P1Orgin = string.Empty;
        [JsonIgnore]
        public string P2Orgin = string.Empty;

        [JsonIgnore]
        public Vertex V1;

        [JsonIgnore]
        public Vertex V2;

        /// <summary>
        /// Starts as the WallThickness of HouseDrawingModel at construction time; Clone copies it.
        /// </summary>
        private float _tickNess;
        public float RemarkLength;//组件测量墙厚的备注距离赋值

        //墙体分割关系
        //存放分割墙体，分割墙体的id
        [JsonIgnore]
        public string SplitComponentID = string.Empty;

        /// <summary>
        /// Records which side of the wall the eye is on relative to the chosen neighbour.
        /// GetBoundPoints sets it, and the eye-based GetCanSeeWallByEye reads it to decide which
        /// face distance counts as left.
        /// </summary>
        private bool inwallare = true;

        public WallBase() : this(string.Empty, Vertex.UnInitVector3, Vertex.UnInitVector3)
        {
        }

        /// <summary>
        /// Gets a new id from IDUtils; the two vertices get empty ids.
        /// </summary>
        public WallBase(Vector3 v1, Vector3 v2) : this(QuateDor.ZHouse.Utils.IDUtils.NewId(), v1, v2)
        {
        }

        public WallBase(string id, Vector3 v1, Vector3 v2) : this(id, new Vertex(string.Empty, v1), new Vertex(string.Empty, v2), ComponentEnum.WallBase)
        {
        }

        public WallBase(string id, Vertex v1, Vertex v2, ComponentEnum type = ComponentEnum.WallBase) : base(id, type)
        {
            P1 = v1.Id;
            if (string.IsNullOrEmpty(this.P1Orgin))
            {
                this.P1Orgin = this.P1;
            }
            V1 = v1;
            P2 = v2.Id;
            if (string.IsNullOrEmpty(this.P2Orgin))
            {
                this.P2Orgin = this.P2;
            }
            V2 = v2;

            this._tickNess = Singleton<HouseDrawingModel>.Instance.WallThickness;

        }

        public float Tickness
        {
            get { return this._tickNess; }
            set { this._tickNess = value; }
        }

        /// <summary>
        /// Reads and writes the static Config.WALL_HEIGHT, so setting it on one wall changes the
        /// height every wall reports.
        /// </summary>
        public float Height
        {
            get { return Config.WALL_HEIGHT; }
            set { Config.WALL_HEIGHT = value; }
        }

        public float GetLength()
        {
            return Vector3.Magnitude(V1.P - V2.P);
        }

        public Vector3 GetCenter()
        {
            return (V1.P + V2.P) * 0.5f;
        }

        //方向为v1-->v2
        public Vector3 GetDirection()
        {
            return (V2.P - V1.P).normalized;
        }

        /// <summary>
        /// 从墙的端点point沿墙指向另一端的方向
        /// </summary>
        public Vector3 DrawDirectionOfTrend(Vector3 point)
        {
            // Returns the direction pointing away from point: V2 to V1 when point is V2 (within
            // the default epsilon), otherwise V1 to V2, even for points not on the wall.
            return V2.P.EqualsWithEpsilonLower(point) ? -GetDirection() : GetDirection();
        }

        public void FillData(List<Vertex> vertex)
        {
            // A null or empty list leaves the vertices unchanged.
            if (vertex == null)
                return;
            if (vertex.Count == 0)
                return;
            Vertex T = null;
            if (!string.IsNullOrEmpty(P1))
            {
                T = vertex.FindById(P1);
                //预防v1，v2保存，丢失的情况
                if (T != null)
                {
                    V1 = T;
                }
            }
            if (!string.IsNullOrEmpty(P2))
            {
                T = vertex.FindById(P2);
                if (T != null)
                {
                    V2 = T;
                }
            }
        }
        public void FillId(List<Vertex> vertex)
        {
            if (vertex == null)
                return;
            if (vertex.Count == 0)
                return;
            Vertex T = null;
            // Matches vertices by position, so an id changes only when some listed vertex lies at
            // that end's point.
            T = vertex.FindByData(V1.P);
            if (T != null)
            {
                P1 = T.Id;
            }

            T = vertex.FindByData(V2.P);
            if (T != null)
            {
                P2 = T.Id;
            }
        }

        public Template2<Vector3> GetMiddlePoint()
        {
            // Raw centreline endpoints, with no adjustment for neighbours.
            Vector3 v1 = V1.P;
            Vector3 v2 = V2.P;
            return new Template2<Vector3>(v1, v2);
        }
        public Template2<Vector3> GetInPoint()
        {
            Vector3 dir = GetDirection();
            Vector3 v1 = V1.P;
            Vector3 v2 = V2.P;
            var list = HouseHelper.House.GetCurrentWalls();

            // Finds the first other wall that shares V1 and is not parallel. Collinear
            // continuations are skipped so they do not shorten the wall.
            WallBase wb = list.Find(
              (w) =>
              {
                  return ((w.Id != this.Id)
                      && ((Extension.EqualsWithEpsilonLower(V1.P, w.V1.P, 0.001f))
                      || (Extension.EqualsWithEpsilonLower(V1.P, w.V2.P, 0.001f))
                      ) && (!Extension.IsParallel(w.GetDirection(), dir)));
              }
             );
            if (wb != null)
            {
                // Pulls the V1 end inward by half the neighbour's thickness. E.g. wall
                // (0,0,0)-(4,0,0) with 0.24-thick perpendicular walls at both ends becomes
                // (0.12,0,0)-(3.88,0,0).
                v1 = v1 + dir * wb.Tickness * 0.5f;
            }

            wb = list.Find(
               (w) =>
               {
                   return ((w.Id != this.Id)
                       && ((Extension.EqualsWithEpsilonLower(V2.P, w.V1.P, 0.001f))
                       || (Extension.EqualsWithEpsilonLower(V2.P, w.V2.P, 0.001f))
                       ) && (!Extension.IsParallel(w.GetDirection(), dir)));
               }
              );
            if (wb != null)
            {

                // Same trim at the V2 end, against the wall direction.
                v2 = v2 - dir * wb.Tickness * 0.5f;
            }

            return new Template2<Vector3>(v1, v2);
        }
        public float GetInLength()
        {
            Template2<Vector3> InWallPoint = GetInPoint();
            // Clear length between the trimmed ends, which is 3.76 in the example above.
            return Vector3.Magnitude(InWallPoint.v1 - InWallPoint.v2);

        }

        public float GetInWallLength2()
        {
            // Removes half of the wall's own thickness at each end, multiplies by 1000 and clamps
            // at zero. E.g. length 3 and thickness 0.24 give 2760.
            float LeftLength = GetLength() - Tickness;
            if (LeftLength < 0)
                return 0;
            return LeftLength * 1000;
        }

        /// <summary>
        /// Mirror of GetInPoint: an end touching a non-parallel wall is pushed outward by half that
        /// wall's thickness, e.g. (0,0,0)-(4,0,0) becomes (-0.12,0,0)-(4.12,0,0).
        /// </summary>
        public Template2<Vector3> GetOutPoint()
        {
            Vector3 dir = GetDirection();
            Vector3 v1 = V1.P;
            Vector3 v2 = V2.P;
            var list = HouseHelper.House.GetCurrentWalls();

            WallBase wb = list.Find(
              (w) =>
              {
                  return ((w.Id != this.Id)
                      && ((Extension.EqualsWithEpsilonLower(V1.P, w.V1.P, 0.001f))
                      || (Extension.EqualsWithEpsilonLower(V1.P, w.V2.P, 0.001f))
                      ) && (!Extension.IsParallel(w.GetDirection(), dir)));
              }
             );
            if (wb != null)
            {
                v1 = v1 - dir * wb.Tickness * 0.5f;
            }

            wb = list.Find(
               (w) =>
               {
                   return ((w.Id != this.Id)
                       && ((Extension.EqualsWithEpsilonLower(V2.P, w.V1.P, 0.001f))
                       || (Extension.EqualsWithEpsilonLower(V2.P, w.V2.P, 0.001f))
                       ) && (!Extension.IsParallel(w.GetDirection(), dir)));
               }
              );
            if (wb != null)
            {

                v2 = v2 + dir * wb.Tickness * 0.5f;
            }

            return new Template2<Vector3>(v1, v2);
        }


        /// <summary>
        /// 按给定的点，求可见墙面
        ///
        /// </summary>
        /// <param name="eye"></param>
        public Template2<Vector3> GetCanSeeWallByEye(Vector3 eye)
        {
            // The initial eye position means there is no viewpoint yet, so the centreline is
            // returned.
            if (Extension.EqualsWithEpsilonLower(eye, Config3D.EyeInitVector3, 0.001f))
            {
                return new Template2<Vector3>(V1.P, V2.P);
            }
            // The corners come back as the V1 and V2 corners on one side, followed by the V2 and
            // V1 corners on the other side.
            Vector3[] boundpoins = GetBoundPoints(eye);
            Template2<Vector3> left = new Template2<Vector3>(boundpoins[0], boundpoins[1]);
            Template2<Vector3> right = new Template2<Vector3>(boundpoins[2], boundpoins[3]);
            float seadistancel = 0f;
            float seadistancer = 0f;
            // With inwallare set, the face nearer the eye wins. Otherwise the labels swap and the
            // farther face is taken.
            if (inwallare)
            {
                seadistancel = MathHelper.DisPoint2Line(eye, left.v1, left.v2);
                seadistancer = MathHelper.DisPoint2Line(eye, right.v1, right.v2);
            }
            else
            {
                seadistancel = MathHelper.DisPoint2Line(eye, right.v1, right.v2);
                seadistancer = MathHelper.DisPoint2Line(eye, left.v1, left.v2);
            }

            Template2<Vector3> location = null;
            // Ties go to the left face.
            if (seadistancer < seadistancel)
            {
                location = right;
                // Clips the chosen face where it crosses a room outline, if the crossing is close
                // enough. In both branches the adjusted corner is the one at the V1 end, because
                // right runs from V2's corner to V1's.
                Vector3 point = getCorssPointInOutRoom(location);
                // Vector3.zero means no crossing was found. A crossing more than Tickness times
                // Config3D.TicknessMultiple from the corner is ignored.
                if (!Extension.EqualsWithEpsilonLower(point, Vector3.zero, 0.001f)
                    && Vector3.Distance(point, location.v2) <= Tickness * Config3D.TicknessMultiple)
                {
                    // Writes into the Template2 that holds the bound corners, so the face returned
                    // is the clipped one.
                    location.v2 = point;
                }

            }
            else
            {
                location = left;
                Vector3 point = getCorssPointInOutRoom(location);
                if (!Extension.EqualsWithEpsilonLower(point, Vector3.zero, 0.001f)
                    && Vector3.Distance(point, location.v1) <= Tickness * Config3D.TicknessMultiple)
                {
                    location.v1 = point;
                }
            }
            return location;
        }



        /// <summary>
        /// 按照房间求墙可见面
        /// </summary>
        /// <param name="roomDependon"></param>
        /// <returns></returns>
        private Template2<Vector3> GetCanSeeWallByEye(Room roomDependon)
        {

            // Uses the stored eye field, not a parameter, so inwallare is refreshed from that
            // field.
            Vector3[] boundpoins = GetBoundPoints(eye);
            Template2<Vector3> left = new Template2<Vector3>(boundpoins[0], boundpoins[1]);
            Vector3 leftpoint = (boundpoins[0] + boundpoins[1])*0.5f;
            Template2<Vector3> right = new Template2<Vector3>(boundpoins[2], boundpoins[3]);
            Vector3 rightpoint = (boundpoins[2] + boundpoins[3]) * 0.5f;
            // Picks the face whose midpoint lies inside the room polygon, checking left first. If
            // neither midpoint is inside, the centreline is returned.
            if (Extension.PointInPolygon(roomDependon.Polygon.ToArray(), leftpoint, false))
            {
                return left;
            }
            else if (Extension.PointInPolygon(roomDependon.Polygon.ToArray(), rightpoint, false))
            {
                return right;
            }
            else
            {
                return new Template2<Vector3>(V1.P, V2.P);
            }

        }

        /// <summary>
        /// 获取相同线段(V1,V2)组成的墙的可见面
        /// 用以界面上显示景深
        /// </summary>
        /// <param name="eye"></param>
        /// <returns></returns>
        public Template2<Vector3> getOtherCanSeeWallInSameLine(Template2<Vector3> canSeeWall, Vector3 eye)
        {

            Vector3 dir = GetDirection();
            WallBase wb;
            var list = HouseHelper.House.GetCurrentWalls();
            // Looks only at V1 and, unlike GetInPoint, wants a parallel wall, i.e. a collinear
            // continuation of this wall.
            wb = list.Find(
             (w) =>
             {
                 return ((w.Id != this.Id)
                     && ((Extension.EqualsWithEpsilonLower(V1.P, w.V1.P, 0.001f))
                     || (Extension.EqualsWithEpsilonLower(V1.P, w.V2.P, 0.001f))
                     ) && (Extension.IsParallel(w.GetDirection(), dir)));
             }
            );
            // Null when this wall has no collinear continuation at V1.
            if (wb == null)
                return null;

            // The neighbour's own visible face for the same eye.
            var canSeeWall2 = wb.GetCanSeeWallByEye(eye);
            return canSeeWall2;
        }


        public bool IsDrawingPointWall()
        {
            DrawPointController Controller = Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController();
            // True when either end is within 0.001 of the draw point controller's position.
            if (Extension.EqualsWithEpsilonLower(V1.P, Controller.GetPosition(), 0.001f) || Extension.EqualsWithEpsilonLower(V2.P, Controller.GetPosition(), 0.001f))
            {
                return true;
            }
            return false;
        }

        public bool IsRoomWall()
        {
            string roomid = string.Empty;
            // The room id found by HouseHelper is discarded; only the yes or no answer is
            // returned.
            bool ret = HouseHelper.IsRoomWall(Id, out roomid);
            return ret;
        }

        public int GetInWallLength(Room roomDependon = null, bool uishow = false, bool useDefaultRoom = false)
        {
            // Outside draw mode the length is the centreline length minus the wall's own
            // thickness, clamped at zero. uishow multiplies it by 1000 and rounds to an integer,
            // e.g. 2.7604 becomes 2760.
            if (!HouseHelper.House.IsDrawMode())
            {
                float LeftLength = GetLength() - Tickness;
                if (LeftLength < 0)
                    return 0;
                if (uishow)
                {

                    return (int)Math.Round(LeftLength * 1000);
                }
                else
                {
                    // Without uishow, the clamped value goes through Round2Int unscaled.
                    return LeftLength.Round2Int();
                }
            }
            {
                // This block runs only in draw mode, because the branch above always returns.
                Template2<Vector3> wallpoints;
                if (IsDrawingPointWall())
                {
                    DrawPointController Controller = Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController();
                    // When eye is still the initial value or zero, it is taken from the
                    // controller's eye position and stored on the wall, so later calls reuse it.
                    if (Extension.EqualsWithEpsilonLower(eye, Config3D.EyeInitVector3, 0.001f) ||
                        Extension.EqualsWithEpsilonLower(eye, Vector3.zero, 0.001f))
                    {
                        this.eye = Controller.GetEyePosition();
                    }

                    wallpoints = GetCanSeeWallByEye(eye);
                }
                else
                {
                    // Faces are chosen in this order: an explicit room; then, with useDefaultRoom,
                    // the room of the wall found by the same vertex ids; then the eye.
                    if (roomDependon == null)
                    {
                        if (useDefaultRoom)
                        {
                            WallBase wallbase = HouseHelper.House.FindWallByVertexID(P1, P2);
                            if (wallbase != null)
                            {
                                roomDependon = HouseHelper.House.FindRoomByWall(wallbase);
                                if (roomDependon != null)
                                {
                                    wallpoints = GetCanSeeWallByEye(roomDependon);
                                }
                                else
                                {
                                    wallpoints = GetCanSeeWallByEye(eye);
                                }
                            }
                            else
                            {
                                wallpoints = GetCanSeeWallByEye(eye);
                            }
                        }
                        else
                        {
                            wallpoints = GetCanSeeWallByEye(eye);
                        }
                    }
                    else
                    {
                        wallpoints = GetCanSeeWallByEye(roomDependon);
                    }
                }
                // In draw mode the length is that of the visible face, not clamped and not reduced
                // by thickness.
                float LeftLength = Vector3.Distance(wallpoints.v1, wallpoints.v2);
                if (uishow)
                {

                    return (int)Math.Round(LeftLength * 1000);
                }
                else
                {
                    return LeftLength.Round2Int();
                }
            }
        }

        private Vector3 getCorssPointInOutRoom(Template2<Vector3> canSeeWall)
        {
            RoomController roController = null;

            RoomManager _roomManager = Singleton<HouseDriver>.Instance.RMgr;
            // Takes the first room whose polygon contains V1 exactly but not V2, and whose
            // PointInOutRoom accepts V1.
            foreach (var item in _roomManager.Controllers)
            {
                RoomController controller = item.Value as RoomController;
                if (controller != null && controller.Room.Polygon.Contains(V1.P) && !controller.Room.Polygon.Contains(V2.P) && controller.PointInOutRoom(V1.P))
                {
                    roController = controller;
                    break;
                }
            }
            if (roController == null)
            {
                // Vector3.zero signals that no room was found; callers test for it.
                return Vector3.zero;
            }
            // Crossing of the face with the room's outer outline at floor height.
            Vector3 outpoint = MathHelper.GetLine2PolygonIntersectionPoint(canSeeWall.v1, canSeeWall.v2, roController.Room.OutPolygon.ToVector3(0f));
            if (Extension.EqualsWithEpsilonLower(outpoint, Vector3.zero, 0.001f))
            {
                // With no crossing, falls back to the point one thickness back from v2 toward v1,
                // e.g. v1 (0,0,0), v2 (3,0,0) and thickness 0.24 give (2.76,0,0).
                outpoint = canSeeWall.v2 + (canSeeWall.v2 - canSeeWall.v1).normalized * -Tickness;
            }
            return outpoint;
        }

        /// <summary>
        /// 计算墙（含其他墙）按给定点输入墙的边界点
        /// </summary>
        /// <param name="eyevector3"></param>
        /// <returns></returns>
        public Vector3[] GetBoundPoints(Vector3 eyevector3)
        {
            Vector3 lefpoint = V1.P;
            Vector3 rightpoint = V2.P;
            // Each slot pair holds a neighbour's far endpoint in [0] and its half thickness in the
            // y of [1]; UnInitVector3 in [0] marks an empty slot. The left slots belong to V1 and
            // the right slots to V2.
            Vector3[] left1 = new Vector3[] { Config3D.UnInitVector3, Vector3.zero };
            Vector3[] left2 = new Vector3[] { Config3D.UnInitVector3, Vector3.zero };
            Vector3[] right1 = new Vector3[] { Config3D.UnInitVector3, Vector3.zero };
            Vector3[] right2 = new Vector3[] { Config3D.UnInitVector3, Vector3.zero };
            // Last neighbour seen at each end and its half thickness, used for the offset
            // polyline.
            Vector3 leftpos = Config3D.UnInitVector3;
            Vector3 rightpos = Config3D.UnInitVector3;
            float leftdis = 0;
            float rightdis = 0;
            List<WallBase> wallList = HouseHelper.House.GetCurrentWalls();
            foreach (var item in wallList)
            {
                // Skips this wall and any wall whose two vertex ids are the same.
                if (item.V1.Id == item.V2.Id)
                    continue;
                if (item.Id == this.Id) continue;
                // With a zero eye the scan stops once both ends have a neighbour. Otherwise it
                // continues until all four slots are filled.
                if (eyevector3.Equals(Vector3.zero))
                {
                    if (!Extension.EqualsWithEpsilonLower(leftpos, Config3D.UnInitVector3, 0.001f) &&
                        !Extension.EqualsWithEpsilonLower(rightpos, Config3D.UnInitVector3, 0.001f))
                        break;

                }
                else if (!Extension.EqualsWithEpsilonLower(left1[0], Config3D.UnInitVector3, 0.001f)
                        && !Extension.EqualsWithEpsilonLower(left2[0], Config3D.UnInitVector3, 0.001f)
                        && !Extension.EqualsWithEpsilonLower(right1[0], Config3D.UnInitVector3, 0.001f)
                        && !Extension.EqualsWithEpsilonLower(right2[0], Config3D.UnInitVector3, 0.001f))
                {
                    break;
                }
                if (Extension.EqualsWithEpsilonLower(item.V1.P, lefpoint, 0.001f))
                {
                    // Unity's approximate Vector3 equality is used here, so only walls running
                    // exactly along or against this one count as parallel.
                    if (item.GetDirection() != GetDirection() && item.GetDirection() != -GetDirection())
                    {
                        // The first non-parallel neighbour at V1 fills left1. A second one fills
                        // left2 only if it is at 90 degrees to this wall.
                        if (Extension.EqualsWithEpsilonLower(left1[0], Config3D.UnInitVector3, 0.001f))
                        {
                            left1[0] = item.V2.P;
                            left1[1] = item.Tickness * 0.5f * Vector3.up;
                        }
                        else if (Extension.EqualsWithEpsilonLower(left2[0], Config3D.UnInitVector3, 0.001f))
                        {
                            if (Extension.EqualsWithEpsilonLower(Vector3.Angle(item.GetDirection().GetF3Vector3(), GetDirection().GetF3Vector3()), 90f))
                            {
                                left2[0] = item.V2.P;
                                left2[1] = item.Tickness * 0.5f * Vector3.up;
                            }
                        }
                        // leftpos is overwritten by each non-parallel neighbour at V1, so the last
                        // one found wins. The continue skips the V2 tests for that wall.
                        leftpos = item.V2.P;
                        leftdis = item.Tickness * 0.5f;
                        continue;
                    }
                }
                else if (Extension.EqualsWithEpsilonLower(item.V2.P, lefpoint, 0.001f))
                {
                    if (item.GetDirection() != GetDirection() && item.GetDirection() != -GetDirection())
                    {
                        if (Extension.EqualsWithEpsilonLower(left1[0], Config3D.UnInitVector3, 0.001f))
                        {
                            left1[0] = item.V1.P;
                            left1[1] = item.Tickness * 0.5f * Vector3.up;
                        }
                        else if (Extension.EqualsWithEpsilonLower(left2[0], Config3D.UnInitVector3, 0.001f))
                        {
                            if (Extension.EqualsWithEpsilonLower(Vector3.Angle(item.GetDirection().GetF3Vector3(), GetDirection().GetF3Vector3()), 90f))
                            {
                                left2[0] = item.V1.P;
                                left2[1] = item.Tickness * 0.5f * Vector3.up;
                            }
                        }
                        leftpos = item.V1.P;
                        leftdis = item.Tickness * 0.5f;
                        continue;
                    }
                }
                // The V2 end is handled the same way, filling right1, right2 and rightpos.
                if (Extension.EqualsWithEpsilonLower(item.V1.P, rightpoint, 0.001f))
                {
                    if (item.GetDirection() != GetDirection() && item.GetDirection() != -GetDirection())
                    {
                        if (Extension.EqualsWithEpsilonLower(right1[0], Config3D.UnInitVector3, 0.001f))
                        {
                            right1[0] = item.V2.P;
                            right1[1] = item.Tickness * 0.5f * Vector3.up;
                        }
                        else if (Extension.EqualsWithEpsilonLower(right2[0], Config3D.UnInitVector3, 0.001f))
                        {
                            if (Extension.EqualsWithEpsilonLower(Vector3.Angle(item.GetDirection().GetF3Vector3(), GetDirection().GetF3Vector3()), 90f))
                            {
                                right2[0] = item.V2.P;
                                right2[1] = item.Tickness * 0.5f * Vector3.up;
                            }
                        }
                        rightpos = item.V2.P;
                        rightdis = item.Tickness * 0.5f;
                        continue;

                    }
                }
                else if (Extension.EqualsWithEpsilonLower(item.V2.P, rightpoint, 0.001f))
                {
                    if (item.GetDirection() != GetDirection() && item.GetDirection() != -GetDirection())
                    {
                        if (Extension.EqualsWithEpsilonLower(right1[0], Config3D.UnInitVector3, 0.001f))
                        {
                            right1[0] = item.V1.P;
                            right1[1] = item.Tickness * 0.5f * Vector3.up;
                        }
                        else if (Extension.EqualsWithEpsilonLower(right2[0], Config3D.UnInitVector3, 0.001f))
                        {
                            if (Extension.EqualsWithEpsilonLower(Vector3.Angle(item.GetDirection().GetF3Vector3(), GetDirection().GetF3Vector3()), 90f))
                            {
                                right2[0] = item.V1.P;
                                right2[1] = item.Tickness * 0.5f * Vector3.up;
                            }
                        }
                        rightpos = item.V1.P;
                        rightdis = item.Tickness * 0.5f;
                        continue;
                    }
                }
            }

            if (!eyevector3.Equals(Vector3.zero))
            {
                // With a viewpoint, the neighbours used are the matched pair from
                // FindRightPolygonLine, not the last ones seen.
                Vector3[] points = FindRightPolygonLine(left1, left2, right1, right2, lefpoint, rightpoint, eyevector3);
                if (points != null)
                {
                    leftpos = points[0];
                    rightpos = points[1];
                    // The half thicknesses come back in the y of the last two entries.
                    leftdis = points[2].y;
                    rightdis = points[3].y;
                    Vector3 vdir = (rightpoint - lefpoint).GetF3Vector3().normalized;
                    Vector3 v1dir = (leftpos - lefpoint).GetF3Vector3().normalized;
                    Vector3 vedir = (eyevector3 - lefpoint).GetF3Vector3().normalized;
                    // The y sign of a cross product tells which side of this wall a point lies on.
                    // Equal signs mean the left neighbour and the eye are on the same side.
                    if (Vector3.Cross(v1dir, vdir).y * Vector3.Cross(vedir, vdir).y > 0)
                    {
                        inwallare = true;
                    }
                    else
                    {
                        inwallare = false;
                    }
                }
            }

            // Builds the open polyline [left neighbour end,] V1, V2 [, right neighbour end] with
            // one offset per segment. Neighbour segments use the neighbours' half thicknesses and
            // the wall segment uses half its own thickness, once negative and once positive.
            List<float> diss = new List<float>();
            List<float> diss2 = new List<float>();
            List<Vector3> vectors = new List<Vector3>();
            if (!Extension.EqualsWithEpsilonLower(leftpos, Config3D.UnInitVector3, 0.001f))
            {
                vectors.Add(leftpos);
                diss.Add(-leftdis);
                diss2.Add(leftdis);
            }
            // E.g. with neighbours at both ends each list has four points and three offsets; with
            // none it has two points and the single offset -Tickness/2 or +Tickness/2.
            vectors.Add(lefpoint);
            diss.Add(-Tickness * 0.5f);
            diss2.Add(Tickness * 0.5f);
            vectors.Add(rightpoint);
            if (!Extension.EqualsWithEpsilonLower(rightpos, Config3D.UnInitVector3, 0.001f))
            {
                vectors.Add(rightpos);
                diss.Add(-rightdis);
                diss2.Add(rightdis);
            }

            PolygonFeature pc = new PolygonFeature(vectors.ToVector2());
            // Each offset result is keyed by the 2D input points, so only V1 and V2 are looked up.
            Dictionary<Vector2, Template2<Vector2>> roompoints = pc.TempOffsetPolygonNoClose(diss.ToArray());
            Dictionary<Vector2, Template2<Vector2>> roompoints2 = pc.TempOffsetPolygonNoClose(diss2.ToArray());
            // Corner order is positive side at V1, positive side at V2, negative side at V2,
            // negative side at V1, going once around the wall.
            List<Vector3> points2 = new List<Vector3>()
            {
                roompoints2[lefpoint.ToVector2()].v1.ToVector3(0),
                roompoints2[rightpoint.ToVector2()].v1.ToVector3(0),
                roompoints[rightpoint.ToVector2()].v1.ToVector3(0),
                roompoints[lefpoint.ToVector2()].v1.ToVector3(0)
            };
            return points2.ToArray();
        }

        /// <summary>
        /// Finds one neighbour at each end leaving in the same direction (normalized directions
        /// equal within 0.001). It returns [left far end, right far end, up*left half thickness,
        /// up*right half thickness], or null when no such pair exists.
        /// </summary>
        private Vector3[] FindRightPolygonLine(Vector3[] leftleft1, Vector3[] leftleft2, Vector3[] rightright1, Vector3[] rightright2, Vector3 left, Vector3 right, Vector3 eyevector3)
        {
            Vector3[] points = null;
            if (!Extension.EqualsWithEpsilonLower(leftleft1[0], Config3D.UnInitVector3, 0.001f)
                && !Extension.EqualsWithEpsilonLower(leftleft2[0], Config3D.UnInitVector3, 0.001f)
                && !Extension.EqualsWithEpsilonLower(rightright1[0], Config3D.UnInitVector3, 0.001f)
                && !Extension.EqualsWithEpsilonLower(rightright2[0], Config3D.UnInitVector3, 0.001f))
            {
                Vector3[] temppoints = null;
                // With two neighbours at V1, the one on the eye's side of this wall is used, and
                // its partner at V2 must point the same way.
                Vector3 veleftleft1 = (leftleft1[0] - left).GetF3Vector3().normalized;
                Vector3 veright = (right - left).GetF3Vector3().normalized;
                Vector3 veeye = (eyevector3 - left).GetF3Vector3().normalized;
                //求得墙体内部的角点 temppoints
                if (Vector3.Cross(veleftleft1, veright).y * Vector3.Cross(veeye, veright).y > 0)
                {
                    temppoints = leftleft1;
                }
                else
                {
                    temppoints = leftleft2;
                }
                if (Extension.EqualsWithEpsilonLower((rightright1[0] - right).GetF3Vector3().normalized, (temppoints[0] - left).GetF3Vector3().normalized, 0.001f))
                {
                    points = new Vector3[] { temppoints[0], rightright1[0], Vector3.up * temppoints[1].y, Vector3.up * rightright1[1].y };
                }
                else if (Extension.EqualsWithEpsilonLower((rightright2[0] - right).GetF3Vector3().normalized, (temppoints[0] - left).GetF3Vector3().normalized, 0.001f))
                {
                    points = new Vector3[] { temppoints[0], rightright2[0], Vector3.up * temppoints[1].y, Vector3.up * rightright2[1].y };
                }
                else { points = null; }

            }
            else if (!Extension.EqualsWithEpsilonLower(leftleft2[0], Config3D.UnInitVector3, 0.001f))
            {
                // Only V1 has two neighbours here, so each of them is compared against right1.
                points = new Vector3[4];
                if (Extension.EqualsWithEpsilonLower((leftleft1[0] - left).GetF3Vector3().normalized, (rightright1[0] - right).GetF3Vector3().normalized, 0.001f))
                {
                    points = new Vector3[] { leftleft1[0], rightright1[0], Vector3.up * leftleft1[1].y, Vector3.up * rightright1[1].y };
                }
                else if (Extension.EqualsWithEpsilonLower((leftleft2[0] - left).GetF3Vector3().normalized, (rightright1[0] - right).GetF3Vector3().normalized, 0.001f))
                {
                    points = new Vector3[] { leftleft2[0], rightright1[0], Vector3.up * leftleft2[1].y, Vector3.up * rightright1[1].y };
                }
                else
                {
                    points = null;
                }
            }
            else if (!Extension.EqualsWithEpsilonLower(rightright2[0], Config3D.UnInitVector3, 0.001f))
            {
                // Only V2 has two neighbours here, so each of them is compared against the single
                // V1 neighbour.
                points = new Vector3[4];
                if (Extension.EqualsWithEpsilonLower((rightright1[0] - right).GetF3Vector3().normalized, (leftleft1[0] - left).GetF3Vector3().normalized, 0.001f))
                {
                    points = new Vector3[] { leftleft1[0], rightright1[0], Vector3.up * leftleft1[1].y, Vector3.up * rightright1[1].y };
                }
                else
                if (Extension.EqualsWithEpsilonLower((rightright2[0] - right).GetF3Vector3().normalized, (leftleft1[0] - left).GetF3Vector3().normalized, 0.001f))
                {
                    points = new Vector3[] { leftleft1[0], rightright2[0], Vector3.up * leftleft1[1].y, Vector3.up * rightright2[1].y };
                }
                else
                {
                    points = null;
                }

            }
            else if (!Extension.EqualsWithEpsilonLower(leftleft1[0], Config3D.UnInitVector3, 0.001f) &&
                      !Extension.EqualsWithEpsilonLower(rightright1[0], Config3D.UnInitVector3, 0.001f))
            {
                // With one neighbour per end, the two are taken as a pair without checking their
                // directions.
                points = new Vector3[4];
                points = new Vector3[] { leftleft1[0], rightright1[0], Vector3.up * leftleft1[1].y, Vector3.up * rightright1[1].y };
            }
            // Also null when no end, or only one end, has a neighbour.
            return points;
        }

        /// <summary>
        /// 得到外墙的角点
        /// </summary>
        /// <returns></returns>
        public Vector3[] GetOutWallBound()
        {
            // Normal in the XZ plane, (-z, 0, x) of the direction.
            Vector3 wallnormal = new Vector3(-GetDirection().z, 0, GetDirection().x);
            // Corners sit at the outward-extended ends, offset half the wall's own thickness to
            // each side. Order is +normal at V1, +normal at V2, -normal at V2, -normal at V1.
            Vector3 v1leftTop = GetOutPoint().v1 + wallnormal * Tickness * 0.5f;
            Vector3 v2leftTop = GetOutPoint().v2 + wallnormal * Tickness * 0.5f;

            Vector3 v2rightDown = GetOutPoint().v2 - wallnormal * Tickness * 0.5f;
            Vector3 v1rightDown = GetOutPoint().v1 - wallnormal * Tickness * 0.5f;
            return new Vector3[] { v1leftTop, v2leftTop, v2rightDown, v1rightDown };

        }

        /// <summary>
        /// 得到内墙的角点
        /// </summary>
        /// <returns></returns>
        public Vector3[] GetInWallBound()
        {
            Vector3 wallnormal = new Vector3(-GetDirection().z, 0, GetDirection().x);
            // Same rectangle, built on the trimmed inner ends from GetInPoint.
            Vector3 v1leftTop = GetInPoint().v1 + wallnormal * Tickness * 0.5f;
            Vector3 v2leftTop = GetInPoint().v2 + wallnormal * Tickness * 0.5f;

            Vector3 v2rightDown = GetInPoint().v2 - wallnormal * Tickness * 0.5f;
            Vector3 v1rightDown = GetInPoint().v1 - wallnormal * Tickness * 0.5f;
            return new Vector3[] { v1leftTop, v2leftTop, v2rightDown, v1rightDown };
        }



        /// <summary>
        /// 有承重墙的情况
        /// </summary>
        /// <returns></returns>
        public Vector3[] GetConnectOtherBearingWallBound()
        {
            Vector3 wallnormal = new Vector3(-GetDirection().z, 0, GetDirection().x);
            Vector3[] checknum = GetInWallBound();
            // Only bearing walls count as neighbours here.
            List<WallBase> wblist = HouseHelper.House.GetCurrentWalls().FindAll((wb) => { return wb.Type == ComponentEnum.WallBaseBearing; });
            foreach (var item in wblist)
            {
                if (item.Id == this.Id) continue;
                if (Extension.EqualsWithEpsilonLower(item.V1.P, V1.P, 0.001f) || Extension.EqualsWithEpsilonLower(item.V2.P, V1.P, 0.001f))
                {
                    // A bearing wall at V1 replaces both V1 corners with the outward-extended
                    // ones; a bearing wall at V2 does the same for the V2 corners below.
                    checknum[0] = GetOutPoint().v1 + wallnormal * Tickness * 0.5f;
                    checknum[3] = GetOutPoint().v1 - wallnormal * Tickness * 0.5f;
                    continue;
                }
                if (Extension.EqualsWithEpsilonLower(item.V1.P, V2.P, 0.001f) || Extension.EqualsWithEpsilonLower(item.V2.P, V2.P, 0.001f))
                {
                    checknum[1] = GetOutPoint().v2 + wallnormal * Tickness * 0.5f;
                    checknum[2] = GetOutPoint().v2 - wallnormal * Tickness * 0.5f;
                    continue;
                }
            }
            return checknum;
        }
        /// <summary>
        /// 得到墙的中线起终点
        /// </summary>
        /// <returns></returns>
        public Template2<Vector3> GetWallPoint(bool isOutV1 = false, bool isOutV2 = false)
        {

            Template2<Vector3> vtemp = new Template2<Vector3>();
            vtemp.v1 = V1.P;
            vtemp.v2 = V2.P;
            List<WallBase> wblist = HouseHelper.House.GetCurrentWalls();
            // Any neighbour counts, parallel or not, and the last matching wall in the list
            // decides each end.
            foreach (var item in wblist)
            {
                if (item.Id == this.Id) continue;
                if (Extension.EqualsWithEpsilonLower(item.V1.P, V1.P, 0.001f)
                    || Extension.EqualsWithEpsilonLower(item.V2.P, V1.P, 0.001f))
                {
                    // isOutV1 extends V1 backward by half the neighbour's thickness; otherwise V1
                    // is trimmed inward by the same amount.
                    if (isOutV1)
                    { vtemp.v1 = V1.P - GetDirection() * item.Tickness * 0.5f; }
                    else
                    { vtemp.v1 = V1.P + GetDirection() * item.Tickness * 0.5f; }
                    continue;

                }
                if (Extension.EqualsWithEpsilonLower(item.V1.P, V2.P, 0.001f)
                    || Extension.EqualsWithEpsilonLower(item.V2.P, V2.P, 0.001f))
                {
                    if (isOutV2)
                    { vtemp.v2 = V2.P + GetDirection() * item.Tickness * 0.5f; }
                    else
                    { vtemp.v2 = V2.P - GetDirection() * item.Tickness * 0.5f; }
                    continue;
                }
            }
            return vtemp;
        }

        public Vector3[] GetWallDiamondBound()
        {
            Vector3 wallnormal = new Vector3(-GetDirection().z, 0, GetDirection().x);
            // Hexagon: the two inner corners on the +normal side, the centreline end V2, the two
            // inner corners on the -normal side, then V1, so each end comes to a point.
            Vector3 v1point = GetInPoint().v1 + wallnormal * Tickness * 0.5f;
            Vector3 v2point = GetInPoint().v2 + wallnormal * Tickness * 0.5f;

            Vector3 v3point = V2.P;
            Vector3 v4point = GetInPoint().v2 - wallnormal * Tickness * 0.5f;

            Vector3 v5point = GetInPoint().v1 - wallnormal * Tickness * 0.5f;
            Vector3 v6point = V1.P;
            return new Vector3[] { v1point, v2point, v3point, v4point, v5point, v6point };

        }

        /// <summary>
        /// 获取该墙的两个端点
        /// </summary>
        /// <returns></returns>
        public List<Vector3> AllCurveWallPoint()
        {
            List<Vector3> ret = new List<Vector3>();
            ret.Add(V1.P);
            ret.Add(V2.P);

            return ret;
        }

        /// <summary>
        /// two walls are the same when the two endings are same
        /// regardless of dir(direction)
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(WallBase other)
        {
            return (V1.Equals(other.V1) && V2.Equals(other.V2)) || (V1.Equals(other.V2) && V2.Equals(other.V1));
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override object Clone()
        {
            // Cloned vertices mean the copy shares no endpoint objects with this wall; thickness
            // and eye are carried over.
            Vertex v1 = (Vertex)V1.Clone();
            Vertex v2 = (Vertex)V2.Clone();
            string id = string.Copy(Id);
            WallBase ret = new WallBase(id, v1, v2, Type) { V1 = v1, V2 = v2, _tickNess = _tickNess, eye = this.eye };
            return ret;
        }

        public object CloneUsedData()
        {
            Vertex v1 = (Vertex)V1.Clone();
            Vertex v2 = (Vertex)V2.Clone();
            string id = string.Copy(Id);
            // Same as Clone, but eye keeps its default of zero.
            WallBase ret = new WallBase(id, v1, v2, Type) { V1 = v1, V2 = v2, _tickNess = _tickNess };
            return ret;
        }

        public override string ToString()
        {
            return Id;
        }

        public float DistanceTo(ref Vector3 point)
        {
            Vector3 v1 = V1.P;
            Vector3 v2 = V2.P;


            // Distance from point to the V1-V2 segment.
            return MathUtils.Segment3DistanceTo(ref point, ref v1, ref v2);
        }

        public Vertex AnotherVertex(Vertex vertex)
        {
            // Compares by vertex id and returns null when the vertex is at neither end.
            if (V1.Id == vertex.Id) return V2;
            else if (V2.Id == vertex.Id) return V1;

            return null;
        }

        /// <summary>
        /// Viewpoint used by the room-based GetCanSeeWallByEye and by GetInWallLength in draw mode.
        /// It is zero by default and set lazily from the draw point controller.
        /// </summary>
        public Vector3 eye;
        private static Predicate<WallBase> tt;


    }


}
