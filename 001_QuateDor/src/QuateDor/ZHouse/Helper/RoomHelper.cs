/*
 * Reduces a room's ordered ring of vertex ids to the points where its wall outline changes
 * direction, merging collinear runs. A second variant also splits where wall thickness changes,
 * and the file also computes room centers. Both reducers look vertices up on the current level
 * through HouseHelper.House. They treat a vertex joined by fewer than two walls as the end of a
 * dead-end wall and carry that in the skiped flag, so such a point is kept instead of being merged
 * away. CalculateRoomCenter works on a Room polygon, while the two remaining helpers read the
 * center already held by a RoomController.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Models.Interface;

namespace QuateDor.ZHouse.Helper
{
    public static class RoomHelper
    {
        // 下标第一使用，不用变
        private const int FRISTINDEX = 0;

        /// <summary>
        /// 查找墙面不交叉分割点（判断共线情况）
        /// </summary>
        /// <param name="vertexStr"></param>
        /// <returns></returns>
        public static List<Vector3> FindIWallNoCrossSpiltPoint(string[] vertexStr)
        {
            // Kept points in order; the last entry ends the current straight run and may be
            // replaced as the run grows.
            List<Vector3> vs = new List<Vector3>();
            Vertex v = null;
            Vector3 verticalVector = Vector3.zero;
            Vector3 newVector = Vector3.zero;
            // True when the last kept point is a dead-end wall end, so the next collinear point is
            // appended instead of overwriting it.
            bool skiped = false;
            for (int i = 0; i < vertexStr.Length; i++)
            {
                v = HouseHelper.House.FindCurrentLevelVertex(vertexStr[i]);
                // Ids not found on the current level are skipped without affecting the run.
                if (v == null) continue;
                if (vs.Count < 1)
                {
                    vs.Add(v.P);
                    if (HouseHelper.House.FindWallListByVertexID(vertexStr[i]).Count < 2)
                    {
                        skiped = true;
                    }
                }
                else
                {
                    // 记录最后一个点
                    newVector = (v.P - vs[vs.Count - 1]).GetF3Vector3().normalized;

                    // 第一次检测到，直接将向量位置放入，把向量记录起来
                    if (verticalVector == Vector3.zero)
                    {
                        // Reached for the second kept point, and again while the run direction is
                        // still zero, e.g. when the first two points coincide and normalize to the
                        // zero vector.
                        verticalVector = (v.P - vs[FRISTINDEX]).GetF3Vector3().normalized;
                        vs.Add(v.P);
                        if (HouseHelper.House.FindWallListByVertexID(vertexStr[i]).Count < 2)
                        {
                            skiped = true;
                        }
                    }
                    // 判断方向向量是否相同
                    else if (verticalVector.EqualsWithEpsilonLower(newVector))
                    {
                        // 1、如果方向相同，判断此点是否是断头墙拆分点
                        // 2、如果是，则把这个点更新到前一个点
                        // 3、如果不是，则看它上一个点是否是断头墙拆分点（如果sikp为true就是不更新）
                        // 4、如果是，不动，结束
                        // 5、如果不是，则更新点，把方向向量换成现在的方向向量
                        if (HouseHelper.House.FindWallListByVertexID(vertexStr[i]).Count > 1)
                        {
                            // Worked example: take A(0,0,0), B(1,0,0) and C(2,0,0), each on two
                            // walls. A and B are kept with run direction +x. C has the same
                            // direction and skiped is false, so C overwrites B and the result is
                            // [A, C].
                            if (skiped)
                            {
                                // The previous point ends a dead-end wall, so it stays and this
                                // point starts a new entry; the flag clears because this vertex is
                                // shared by two walls.
                                vs.Add(v.P);
                                skiped = false;
                            }
                            else
                            {
                                vs[vs.Count - 1] = v.P;
                            }
                        }
                        else if (skiped)
                        {
                            // Consecutive dead-end points on one line are all kept.
                            vs.Add(v.P);
                        }
                        else
                        {
                            // A dead-end point continuing the run replaces the last point and then
                            // marks itself as a kept dead end.
                            verticalVector = (v.P - vs[vs.Count - 1]).GetF3Vector3().normalized;
                            vs[vs.Count - 1] = v.P;
                            skiped = true;
                        }
                    }
                    else
                    {
                        // The direction changed, so this vertex is a corner: it is appended and
                        // starts a new run.
                        verticalVector = (v.P - vs[vs.Count - 1]).GetF3Vector3().normalized;
                        vs.Add(v.P);
                        if (HouseHelper.House.FindWallListByVertexID(vertexStr[i]).Count < 2)
                        {
                            skiped = true;
                        }
                    }
                }
            }
            return vs;
        }

        /// <summary>
        /// 查找墙面不交叉分割点（判断共线情况，面墙体厚度不同情况）
        /// </summary>
        /// <param name="_vertexStr"></param>
        /// <returns></returns>
        public static List<LessPointWall> FindIWallNoCrossSpiltPointWall(string[] _vertexStr)
        {
            // 补充每一个顶点的厚度信息（查找此房间中所构成的顶点是否存在两端墙体厚度不一致的情况）
            List<LessPointWall> lessPointWallCode = new List<LessPointWall>();
            // 返回值
            List<LessPointWall> lessPointWall = new List<LessPointWall>();
            // First pass builds one LessPointWall per id. Each holds the thickness of the walls to
            // the next and previous ids, with -1 marking a missing wall, and the direction from
            // the previous vertex. Indices wrap, so with four ids, j = 0 pairs with 1 and 3.
            for (int j = 0; j < _vertexStr.Length; j++) {
                LessPointWall t_lPointWall = new LessPointWall(HouseHelper.House.FindCurrentLevelVertex(_vertexStr[j]));
                // 根据v.id查找对应的墙体
                WallBase nextWall = HouseHelper.House.FindWallByVertexID(_vertexStr[j], _vertexStr[(j + 1) % _vertexStr.Length]);
                WallBase preWall = HouseHelper.House.FindWallByVertexID(_vertexStr[j], _vertexStr[(j - 1 + _vertexStr.Length) % _vertexStr.Length]);

                if (nextWall != null) {
                    t_lPointWall.nextWallThickness = nextWall.Tickness;
                }
                else {
                    t_lPointWall.nextWallThickness = -1;
                }

                if (preWall != null) {
                    t_lPointWall.preWallThickness = preWall.Tickness;
                }
                else {
                    t_lPointWall.preWallThickness = -1;
                }
                // If this vertex or its predecessor is not on the current level, the still empty
                // result is returned; every id is a predecessor once, so any missing id empties
                // the result.
                if (HouseHelper.House.FindCurrentLevelVertex(_vertexStr[j]) == null || HouseHelper.House.FindCurrentLevelVertex(_vertexStr[(j - 1 + _vertexStr.Length) % _vertexStr.Length]) == null) {
                    return lessPointWall;
                }
                t_lPointWall.drawDirection = (HouseHelper.House.FindCurrentLevelVertex(_vertexStr[j]).P - HouseHelper.House.FindCurrentLevelVertex(_vertexStr[(j - 1 + _vertexStr.Length) % _vertexStr.Length]).P).normalized;
                lessPointWallCode.Add(t_lPointWall);
            }


            // 查找墙面不交叉分割点（判断共线情况，面墙体厚度不同情况）
            Vertex v = null;
            Vector3 verticalVector = Vector3.zero;
            Vector3 newVector = Vector3.zero;
            // 上一个点分割点
            LessPointWall preDPoint = new LessPointWall();

            bool skiped = false;
            // Second pass uses the same run merging as FindIWallNoCrossSpiltPoint, except that a
            // collinear point whose preceding wall thickness differs is appended instead of
            // merged. Each entry therefore also marks a thickness change.
            for (int i = 0; i < lessPointWallCode.Count; i++)
            {
                // 当前顶点的状态（墙体厚度状态：wallType，方向状态：drawDirect）
                LessPointWall curDPoint = lessPointWallCode[i];
                v = curDPoint.vertex;
                if (v == null) continue;
                if (lessPointWall.Count < 1)
                {
                    lessPointWall.Add(curDPoint);
                    preDPoint = curDPoint;
                    if (HouseHelper.House.FindWallListByVertexID(v.Id).Count < 2)
                    {
                        skiped = true;
                    }
                }
                else
                {
                    // 记录最后一个点
                    newVector = (v.P - preDPoint.vertex.P).GetF3Vector3().normalized;
                    // 第一次检测到，直接将向量位置放入，把向量记录起来
                    if (verticalVector == Vector3.zero)
                    {
                        verticalVector = (v.P - lessPointWall[FRISTINDEX].vertex.P).GetF3Vector3().normalized;
                        lessPointWall.Add(curDPoint);
                        preDPoint = curDPoint;
                        if (HouseHelper.House.FindWallListByVertexID(v.Id).Count < 2)
                        {
                            skiped = true;
                        }
                    }
                    // 判断方向向量是否相同
                    else if (verticalVector.EqualsWithEpsilonLower(newVector))
                    {
                        // 1、如果方向相同，判断此点是否是断头墙拆分点
                        // 2、如果是，则把这个点更新到前一个点
                        // 3、如果不是，则看它上一个点是否是断头墙拆分点（如果sikp为true就是不更新）
                        // 4、如果是，不动，结束
                        // 5、如果不是，则更新点，把方向向量换成现在的方向向量
                        if (HouseHelper.House.FindWallListByVertexID(v.Id).Count > 1)
                        {
                            if (skiped)
                            {
                                lessPointWall.Add(curDPoint);
                                // The run direction is reset to the direction arriving at the
                                // previous kept point.
                                verticalVector = preDPoint.drawDirection;
                                preDPoint = curDPoint;
                                skiped = false;
                            }
                            else
                            {
                                // Merge only when the wall before this vertex matches the wall
                                // before the last kept point in thickness; thicknesses of 0.24 and
                                // 0.12 keep both points.
                                if (curDPoint.preWallThickness.EqualsWithEpsilonLower(preDPoint.preWallThickness))
                                {
                                    lessPointWall[lessPointWall.Count - 1] = curDPoint;
                                    preDPoint = curDPoint;
                                }
                                else 
                                {
                                    // 此时墙体厚度不同，则直接添加 
                                    lessPointWall.Add(curDPoint);
                                    preDPoint = curDPoint;
                                    skiped = false;
                                }                
                            }
                        }
                        else if (skiped)
                        {
                            lessPointWall.Add(curDPoint);
                            preDPoint = curDPoint;
                        }
                        else
                        {
                           //验证不同厚度墙体的情况 
                           if (curDPoint.preWallThickness != preDPoint.preWallThickness) 
                           {
                                // A dead-end point whose preceding wall thickness differs is kept
                                // as its own entry.
                                lessPointWall.Add(curDPoint);
                                preDPoint = curDPoint;
												skiped = true;
                           }
                           else 
                           {
                                verticalVector = (v.P - lessPointWall[lessPointWall.Count - 1].vertex.P).GetF3Vector3().normalized;
                                lessPointWall[lessPointWall.Count - 1] = curDPoint;
                                preDPoint = curDPoint;
                                skiped = true;
                           }
                        }
                    }
                    else
                    {
                        verticalVector = (v.P - lessPointWall[lessPointWall.Count - 1].vertex.P).GetF3Vector3().normalized;
                        lessPointWall.Add(curDPoint);
                        preDPoint = curDPoint;
                        if (HouseHelper.House.FindWallListByVertexID(v.Id).Count < 2)
                        {
                            skiped = true;
                        }
                    }
                }
                // After the last vertex, the last kept point is dropped if the current run points
                // the same way as the edge arriving at the first entry and the thicknesses match.
                // In that case it lies inside the straight run that closes the ring.
                if (i == lessPointWallCode.Count - 1 && verticalVector.EqualsWithEpsilonLower(lessPointWall[0].drawDirection)) {
                    if (lessPointWall[0].preWallThickness.EqualsWithEpsilonLower(lessPointWall[lessPointWall.Count - 1].preWallThickness))
                    {
                        lessPointWall.RemoveAt(lessPointWall.Count - 1);
                    }
                }
            }
            return lessPointWall;
        }

        public static Vector3 CalculateRoomCenter(Room room)
        {
            // A null or empty polygon gives the zero vector.
            if (room.Polygon == null || room.Polygon.Count == 0)
                return Vector3.zero;

            Vector3 center;
            var polyCenter = new Dest.Math.Polygon2(room.Polygon.ToArray().ToVector2());
            // For a convex outline (tolerance 1E-05) the vertex average lies inside it: (0,0,0),
            // (2,0,0), (2,0,2) and (0,0,2) average to (1,0,1).
            if (polyCenter.IsConvex(1E-05f))
            {
                var sum = room.Polygon[0];
                var length = room.Polygon.Count;
                for (int i = 1; i < length; i++)
                    sum += room.Polygon[i];
                center = sum / length;
            }
            else
            {
                // The vertex average of a concave outline can fall outside the room, so
                // CalculateRectInPolygon is used instead.
                center = room.Polygon.ToArray().CalculateRectInPolygon();
            }

            return center;
        }

        /// <summary>
        /// 获得第一个房间的位置
        /// </summary>
        /// <returns></returns>
        public static Vector3 GetFirstRoomCenter(out RoomController roomCtrl)
        {
            // Returns the zero vector and a null roomCtrl when there are no controllers.
            Vector3 firstCenter = Vector3.zero;
            roomCtrl = null;

            if (Singleton<HouseDriver>.Instance.RMgr.Controllers != null &&
                Singleton<HouseDriver>.Instance.RMgr.Controllers.Count > 0)
            {
                // Takes the first value in the collection's enumeration order, cast to
                // RoomController.
                roomCtrl = (RoomController)
                    Singleton<HouseDriver>.Instance.RMgr.Controllers.Values.ToList()[0];
            }

            if (roomCtrl != null)
            {
                firstCenter = roomCtrl.Center;
            }

            return firstCenter;
        }

        public static Vector3 GetRoomCenter(this RoomController rCtrl)
        {
            Vector3 roomCenter = Vector3.zero;
            // Extension form: a null controller yields the zero vector instead of throwing.
            if (rCtrl != null)
            {
                roomCenter = rCtrl.Center;
            }
            return roomCenter;
        }
    }
}
