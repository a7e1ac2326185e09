/*
 * Holds a floor-plan room as an ordered ring of vertex ids and derives its geometry from them.
 * FillData turns the ids into the point list Polygon, and MakeCW then puts ids and points into the
 * same clockwise order. CalculateOffset is the main outline pipeline. It collects curve-wall
 * pieces into CurveWallPolygon, with matching offset arrays at the same indices, and builds
 * per-point half-thickness offsets from the straight walls. It then offsets and unions everything
 * into the inner and outer outlines. The rest of the file compares rooms by ids or by corner
 * geometry, finds the room's walls and corners, and stores named area values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace QuateDor.ZHouse.Models
{
    /// <summary>
    /// A house component of kind ComponentEnum.Room; consecutive entries of Vertex, wrapping from
    /// last to first, are treated as the room's edges throughout this class.
    /// </summary>
    public class Room : HouseComponent, IEquatable<Room> {
        /// <summary>
        /// Chains down to the full constructor with an empty id and an empty id array.
        /// </summary>
        public Room() : this(String.Empty) {
        }

        public Room(string id) : this(id, new string[]{ }) {
        }

        /// <summary>
        /// Starts every list and outline as empty so later Clear and Add calls need no null checks.
        /// Polygon, InPolygonWithOutCurve, the two curve-wall outlines and currentRoomWall stay
        /// null until they are computed.
        /// </summary>
        public Room(string id, string[] ids) : base(id, ComponentEnum.Room) {
            // Keeps a reference to the caller's array rather than a copy, so MakeCW's in-place
            // reversal is also seen through that array.
            Vertex = ids;

            InPolygon = new Vector3[] {};
            OutPolygon = new Vector3[] {};

            outOffset = new List<float>();
            inOffset = new List<float>();

            CurveWallPolygon = new List<CurveWallDependOn>();
            outCurveOffset = new List<float[]>();
            inCurveOffset = new List<float[]>();
        }

        #region Member Attributions

        public string Name;

        private string[] _vertex;

        public string[] Vertex {
            get => _vertex;
            set => _vertex = value;
        }

        /// <summary>
        /// Points resolved from Vertex by FillData. Ids that can't be resolved are skipped, so
        /// Polygon can be shorter than Vertex and index i of one need not match index i of the
        /// other.
        /// </summary>
        [Pathfinding.Serialization.JsonFx.JsonIgnore] public List<Vector3> Polygon;

        /// <summary>
        /// Outer outline: the straight-wall ring offset outward by half of each wall's thickness,
        /// set by CalculateOffset.
        /// </summary>
        [Pathfinding.Serialization.JsonFx.JsonIgnore] public Vector3[] OutPolygon;

        /// <summary>
        /// Inner outline from the same ring offset inward; CalculateOffset builds it from the same
        /// inputs as InPolygonWithOutCurve.
        /// </summary>
        [Pathfinding.Serialization.JsonFx.JsonIgnore] public Vector3[] InPolygon;

        [Pathfinding.Serialization.JsonFx.JsonIgnore] public Vector3[] InPolygonWithOutCurve;

        [Pathfinding.Serialization.JsonFx.JsonIgnore] public List<CurveWallDependOn> CurveWallPolygon; //这只是一个中间变量，不是序列化的数据

        /// <summary>
        /// First polygon of the union of the outer outline with every curve-wall piece offset to
        /// the outside.
        /// </summary>
        [Pathfinding.Serialization.JsonFx.JsonIgnore] public Vector3[] OutCurveWallPolygon;

        [Pathfinding.Serialization.JsonFx.JsonIgnore] public Vector3[] InCurveWallPolygon;

        [Pathfinding.Serialization.JsonFx.JsonIgnore] public List<WallBase> currentRoomWall; //用于渲染

        /// <summary>
        /// Per-point signed offsets filled by FillCurveWallPoints: inner entries are negative half
        /// thicknesses and outer entries are positive.
        /// </summary>
        private List<float> inOffset;
        private List<float> outOffset;
        /// <summary>
        /// One offset array per CurveWallPolygon entry; entry i here belongs to
        /// CurveWallPolygon[i], so both must be appended and cleared together.
        /// </summary>
        private List<float[]> outCurveOffset;
        private List<float[]> inCurveOffset;
        #endregion

        #region Member Methods

        /// <summary>
        /// Rebuilds Polygon by looking up each id in the given list, in id order, and skips ids
        /// with no match. The early return happens only when the list is null and there are fewer
        /// than two ids.
        /// </summary>
        public void FillData(List<Vertex> vertex) {
            if (vertex == null && Vertex.Length < 2) {
                return;
            }

            Polygon = new List<Vector3>();
            Vertex v = null;
            for (int i = 0; i < Vertex.Length; i++) {
                v = vertex.FindById(Vertex[i]);
                if (v != null) {
                    Polygon.Add(v.P);
                }
            }
            // Called after the rebuild so that ids and points share clockwise order before any
            // offset work reads them.
            MakeCW();
        }

        /// <summary>
        /// Same as the overload above, except that ids are resolved against the current level of
        /// the house.
        /// </summary>
        public void FillData() {
            if (_vertex == null && _vertex.Length < 2) {
                return;
            }

            Polygon = new List<Vector3>();
            Vertex v = null;
            for (int i = 0; i < _vertex.Length; i++) {
                v = Helper.HouseHelper.House.FindCurrentLevelVertex(_vertex[i]);
                if (v != null) {
                    Polygon.Add(v.P);
                }
            }
            MakeCW();
        }

        //根据Polygon内部坐标生成Id数组的方法
        public void FillId(List<Vertex> vertex) {
            if (vertex == null && Vertex.Length < 2) {
                return;
            }

            Vertex = new string[Polygon.Count];
            for (int i = 0; i < Polygon.Count; i++) {
                Vertex v = vertex.FindByData(Polygon[i]);
                if (v != null) {
                    Vertex[i] = (v.Id);
                }
            }
        }

        /// <summary>
        /// Keeps, in their original order, only the ids found on the current level, and keeps only
        /// the first copy of a repeated id. Returns true when the length changed; for example
        /// ["a","b","a","x"] with "x" unknown becomes ["a","b"] and returns true.
        /// </summary>
        public bool ClearUnUsingVertex() {
            var l = Vertex.Length;
            var newVertexList = new List<string>();
            for (int i = 0; i < Vertex.Length; i++) {
                // default here is null, since the lookup returns a reference type.
                if (Helper.HouseHelper.House.FindCurrentLevelVertex(Vertex[i]) != default && !newVertexList.Contains(Vertex[i])) {
                    newVertexList.Add(Vertex[i]);
                }
            }

            Vertex = newVertexList.ToArray();

            if (l == Vertex.Length) {
                return false;
            }
            else {
                return true;
            }
        }

        /// <summary>
        /// Builds the ring of straight-wall points with one inner and one outer offset per point,
        /// and ignores curve walls. Both ref lists are replaced with new lists, so anything the
        /// caller had put in them is dropped.
        /// </summary>
        public List<Vector3> FillCurveWallPointsWithOutCurveWall(ref List<float> _outOffset, ref List<float> _inOffset) {
            List<Vector3> palPoints = new List<Vector3>();
            if (Polygon == null) {
                return palPoints;
            }

            palPoints.AddRange(Polygon);

            var pointCount = palPoints.Count;
            List<Vector3> res = new List<Vector3>();
            _outOffset = new List<float>();
            _inOffset = new List<float>();
            // Starting thickness, used for edges without a wall until a wall is met.
            var tickness = Singleton<HouseDrawingModel>.Instance.WallThickness;
            // j trails i by one, so the first edge is the closing edge from the last point to the
            // first. With four points the edges are (3,0), (0,1), (1,2) and (2,3).
            for (int i = 0, j = pointCount - 1; i < pointCount; j = i, i++) {
                var pi = palPoints[j];
                var pj = palPoints[i];
                var cd = (pj - pi).normalized; //计算当前直线方向

                var wall = Helper.HouseHelper.FindWall(pi, pj);
                if (wall != null) {
                    var rr = wall.AllCurveWallPoint();
                    // The wall's point list is reversed when the wall runs against the edge, so
                    // its points go from pi toward pj.
                    if (wall.GetDirection().EqualsWithEpsilonLower(cd)) {
                    }
                    else {
                        rr.Reverse();
                    }

                    // Every point except the last in the oriented list is added, each with its own
                    // offset pair, so res and both offset lists keep the same length.
                    for (int k = 0; k < rr.Count - 1; k++) {
                        res.Add(rr[k]);
                        _outOffset.Add(wall.Tickness * 0.5f);
                        _inOffset.Add(-wall.Tickness * 0.5f);
                        // Carries this wall's thickness forward to later edges that have no wall.
                        tickness = wall.Tickness;
                    }
                }
                else {
                    // With no wall, only the edge's start point is added, using the carried
                    // thickness.
                    res.Add(pi);
                    _outOffset.Add(tickness * 0.5f);
                    _inOffset.Add(-tickness * 0.5f);
                }
            }

            return res;
        }


        /// <summary>
        /// Like FillCurveWallPointsWithOutCurveWall, but it also looks for a curve wall on edges
        /// without a straight wall. It fills the member offset lists and CurveWallPolygon instead
        /// of ref parameters, and clears them first because it only appends.
        /// </summary>
        public List<Vector3> FillCurveWallPoints() {
            List<Vector3> palPoints = new List<Vector3>();
            if (Polygon == null) {
                return palPoints;
            }

            palPoints.AddRange(Polygon);

            var pointCount = palPoints.Count;
            List<Vector3> res = new List<Vector3>();
            outOffset = new List<float>();
            inOffset = new List<float>();
            inCurveOffset.Clear();
            outCurveOffset.Clear();
            CurveWallPolygon.Clear();
            var tickness = Singleton<HouseDrawingModel>.Instance.WallThickness;
            var lastIndex = 0;
            for (int i = 0, j = 0; i < pointCount; j = i, i++) {
                // The previous index is wrapped by adding pointCount before %, because C# % keeps
                // the sign; with i = 0 and 4 points this gives 3.
                lastIndex = (i - 1 + pointCount) % pointCount;
                var pi = palPoints[lastIndex];
                var pj = palPoints[i];
                var cd = (pj - pi).normalized; //计算当前直线方向

                var wall = Helper.HouseHelper.FindWall(pi, pj);
                if (wall != null) {
                    var rr = wall.AllCurveWallPoint();
                    if (wall.GetDirection().EqualsWithEpsilonLower(cd)) {
                    }
                    else {
                        rr.Reverse();
                    }

                    for (int k = 0; k < rr.Count - 1; k++) {
                        res.Add(rr[k]);
                        outOffset.Add(wall.Tickness * 0.5f);
                        inOffset.Add(-wall.Tickness * 0.5f);
                        tickness = wall.Tickness;
                    }
                }
                else {
                    var curveWall = Helper.HouseHelper.FindCurveWall(pi, pj);
                    if (curveWall != null) {
                        //判断圆弧墙的方向是不是墙的朝外或朝内的方向
                        var sameDirection = true;
                        //找出该圆弧墙关联的墙的两个顶点
                        var v1 = Helper.HouseHelper.House.FindCurrentLevelWall(curveWall.AlignId).P1;
                        var v2 = Helper.HouseHelper.House.FindCurrentLevelWall(curveWall.AlignId).P2;
                        //判断两个顶点排列所组成的边是否与房间的某边逆时针或顺时针
                        //如果与房间的某边逆时针
                        if (!this.Vertex[(this.Vertex.ToList().IndexOf(v1) + 1) % this.Vertex.ToList().Count].Equals(v2)) {
                            var cache = v1;
                            v1 = v2;
                            v2 = cache;
                        }

                        // After that swap, this test fails only for the wrapping pair. With v1 = d
                        // and v2 = a, index 3 is not below index 0, so the else branch handles it.
                        if (this.Vertex.ToList().IndexOf(v1) < this.Vertex.ToList().IndexOf(v2)) {
                            //符合房间与关联墙的逆时针&&如果圆弧墙的方向不是墙的内侧
                            var wallRight = curveWall.GetCrossDirection();
                            // This is the aligned wall's direction in room order. If its cross
                            // direction differs from the curve wall's, sameDirection becomes false
                            // and pi and pj are swapped. Vector3 != in Unity is an approximate
                            // comparison.
                            var realWallCenterRight = Helper.HouseHelper.House.FindCurrentLevelVertex(v2).P - Helper.HouseHelper.House.FindCurrentLevelVertex(v1).P;
                            var realCrossRight = realWallCenterRight.normalized.GetCrossDirection();
                            if (wallRight != realCrossRight) //e.g. (x,z),x==(0,1)&&z==(0,-1) 使用相反的数据
                            {
                                sameDirection = false;
                                var cache = pj;
                                pj = pi;
                                pi = cache;
                            }
                        }
                        else {
                            //不符合房间与关联墙的逆时针
                            var cache = v1;
                            // The wrapping case: the pair is swapped back and tested in reverse
                            // order, and the reference direction is taken as v1 minus v2.
                            v1 = v2;
                            v2 = cache;
                            //顺时针确认
                            if (this.Vertex.ToList().IndexOf(v1) < this.Vertex.ToList().IndexOf(v2)) {
                                //符合房间与关联墙的顺时针&&如果圆弧墙的方向不是墙的内侧
                                var wallRight = curveWall.GetCrossDirection();
                                var realWallCenterRight = Helper.HouseHelper.House.FindCurrentLevelVertex(v1).P - Helper.HouseHelper.House.FindCurrentLevelVertex(v2).P;
                                var realCrossRight = realWallCenterRight.normalized.GetCrossDirection();
                                if (wallRight != realCrossRight) //e.g. (x,z),x==(0,1)&&z==(0,-1) 使用相反的数据
                                {
                                    sameDirection = false;
                                    var cache2 = pj;
                                    pj = pi;
                                    pi = cache2;
                                }
                            }
                        }

                        // These local inOffset and outOffset arrays hide the fields of the same
                        // names, which is why the per-edge offsets below are written through this.
                        var c = curveWall.points.Length;
                        Vector3[] curveWallVertex = new Vector3[c];
                        float[] inOffset = new float[c];

                        float[] outOffset = new float[c];

                        if (sameDirection) {
                            // The arc is walked from the end that matches the edge start, and the
                            // matching end point is added to res.
                            if (curveWall.V1.EqualsWithEpsilonLower(pi)) {
                                res.Add(pi);
                                for (var l = 0; l < curveWall.points.Length; l++) {
                                    curveWallVertex[l] = curveWall.points[l];
                                    outOffset[l] = curveWall.Tickness * 0.5f; //为什么这里不用-1，而墙的偏移只有一边要用-1
                                    inOffset[l] = -curveWall.Tickness * 0.5f - 0.001f; //为解决，在绘制两段圆弧墙的中间与水平的交界处出现第三种颜色的错误
                                }
                            }
                            else {
                                res.Add(pj);
                                for (var l = curveWall.points.Length - 1; l >= 0; l--) {
                                    curveWallVertex[l] = curveWall.points[l];
                                    outOffset[l] = curveWall.Tickness * 0.5f; //为什么这里不用-1，而墙的偏移只有一边要用-1
                                    inOffset[l] = -curveWall.Tickness * 0.5f - 0.001f; //为解决，在绘制两段圆弧墙的中间与水平的交界处出现第三种颜色的错误
                                }
                            }
                        }
                        else {
                            // When the curve is flipped, its V2 must match pj. Otherwise the edge
                            // adds nothing to res, to the offset lists or to CurveWallPolygon.
                            if (curveWall.V2.EqualsWithEpsilonLower(pj)) {
                                res.Add(pj);
                                for (var l = curveWall.points.Length - 1; l >= 0; l--) {
                                    curveWallVertex[l] = curveWall.points[l];
                                    outOffset[l] = curveWall.Tickness * 0.5f; //为什么这里不用-1，而墙的偏移只有一边要用-1
                                    inOffset[l] = -curveWall.Tickness * 0.5f - 0.001f; //为解决，在绘制两段圆弧墙的中间与水平的交界处出现第三种颜色的错误
                                }
                            }
                            else {
                                continue;
                            }
                        }

                        //修BUG
                        inOffset[inOffset.Length - 1] = -inOffset[inOffset.Length - 1];
                        // The piece and its two offset arrays are added together, which keeps the
                        // index alignment that CalculateOffset depends on.
                        CurveWallPolygon.Add(new CurveWallDependOn(sameDirection, curveWallVertex));
                        this.inCurveOffset.Add(inOffset);
                        this.outCurveOffset.Add(outOffset);
                    }
                    else {
                        res.Add(pi);
                    }

                    // One offset pair for the single point this edge added to res, using the
                    // carried straight-wall thickness.
                    this.outOffset.Add(tickness * 0.5f);
                    this.inOffset.Add(-tickness * 0.5f);
                }
            }

            return res;
        }


        /// <summary>
        /// Tries each consecutive pair of points as a curve-wall edge, wrapping last to first;
        /// three items give the pairs (0,1), (1,2) and (2,0).
        /// </summary>
        public void SetCureWallPoints(List<LessPointWall> lessPointWalls) {
            for (int i = 0; i < lessPointWalls.Count; i++) {
                FillCureWallPoints(lessPointWalls[i].vertex.P, lessPointWalls[(i + 1) % lessPointWalls.Count].vertex.P);
            }
        }


        /// <summary>
        /// Adds one curve-wall piece for the edge v1 to v2, decided by the same orientation rules
        /// as FillCurveWallPoints, and does nothing if no curve wall joins the two points.
        /// </summary>
        public void FillCureWallPoints(Vector3 v1, Vector3 v2) {
            CurveWall curveWall = Helper.HouseHelper.FindCurveWall(v1, v2);
            if (curveWall != null) {
                //判断圆弧墙的方向是不是墙的朝外或朝内的方向
                var sameDirection = true;
                //找出该圆弧墙关联的墙的两个顶点
                var alignV1 = Helper.HouseHelper.House.FindCurrentLevelWall(curveWall.AlignId).P1;
                var alignV2 = Helper.HouseHelper.House.FindCurrentLevelWall(curveWall.AlignId).P2;
                //判断两个顶点排列所组成的边是否与房间的某边逆时针或顺时针
                //如果与房间的某边逆时针
                if (!this.Vertex[(this.Vertex.ToList().IndexOf(alignV1) + 1) % this.Vertex.ToList().Count].Equals(alignV2)) {
                    var cache = alignV1;
                    alignV1 = alignV2;
                    alignV2 = cache;
                }

                if (this.Vertex.ToList().IndexOf(alignV1) < this.Vertex.ToList().IndexOf(alignV2)) {
                    //符合房间与关联墙的逆时针&&如果圆弧墙的方向不是墙的内侧
                    var wallCross = curveWall.GetCrossDirection();
                    var realCross = (Helper.HouseHelper.House.FindCurrentLevelVertex(alignV2).P - Helper.HouseHelper.House.FindCurrentLevelVertex(alignV1).P).normalized.GetCrossDirection();
                    if (wallCross != realCross) //e.g. (x,z),x==(0,1)&&z==(0,-1) 使用相反的数据
                    {
                        sameDirection = false;
                        var cache = v2;
                        v2 = v1;
                        v1 = cache;
                    }
                }
                else {
                    //不符合房间与关联墙的逆时针
                    var cache = alignV1;
                    alignV1 = alignV2;
                    alignV2 = cache;
                    //顺时针确认
                    if (this.Vertex.ToList().IndexOf(alignV1) < this.Vertex.ToList().IndexOf(alignV2)) {
                        //符合房间与关联墙的顺时针&&如果圆弧墙的方向不是墙的内侧
                        var curveWallCross = curveWall.GetCrossDirection();
                        var realCross = (Helper.HouseHelper.House.FindCurrentLevelVertex(alignV1).P - Helper.HouseHelper.House.FindCurrentLevelVertex(alignV2).P).normalized.GetCrossDirection();
                        if (curveWallCross != realCross) //e.g. (x,z),x==(0,1)&&z==(0,-1) 使用相反的数据
                        {
                            sameDirection = false;
                            var cache2 = v2;
                            v2 = v1;
                            v1 = cache2;
                        }
                    }
                }

                var pointCount = curveWall.points.Length;
                Vector3[] curveWallPoints = new Vector3[pointCount]; //墙角点序列
                float[] _inOffset = new float[pointCount]; //墙角点朝内偏移序列
                float[] _outOffset = new float[pointCount]; //墙角点朝外偏移序列

                //如果墙角点方向和圆弧墙方向相同，则正序遍历，反之倒序遍历
                if (sameDirection) {
                    if (curveWall.V1.EqualsWithEpsilonLower(v1)) {
                        for (var index = 0; index < curveWall.points.Length; index++) {
                            curveWallPoints[index] = curveWall.points[index];
                            _outOffset[index] = curveWall.Tickness * 0.5f; //为什么这里不用-1，而墙的偏移只有一边要用-1
                            _inOffset[index] = -curveWall.Tickness * 0.5f - 0.001f; //为解决，在绘制两段圆弧墙的中间与水平的交界处出现第三种颜色的错误
                        }
                    }
                    else {
                        for (var index = curveWall.points.Length - 1; index >= 0; index--) {
                            // The reversed copy maps index k to Length-1-k, so three points
                            // [p0,p1,p2] are stored as [p2,p1,p0]. The offsets are constant, so
                            // their order doesn't matter.
                            curveWallPoints[curveWall.points.Length - 1 - index] = curveWall.points[index];
                            _outOffset[index] = curveWall.Tickness * 0.5f; //为什么这里不用-1，而墙的偏移只有一边要用-1
                            _inOffset[index] = -curveWall.Tickness * 0.5f - 0.001f; //为解决，在绘制两段圆弧墙的中间与水平的交界处出现第三种颜色的错误
                        }
                    }
                }
                else {
                    if (curveWall.V2.EqualsWithEpsilonLower(v2)) {
                        for (var index = curveWall.points.Length - 1; index >= 0; index--) {
                            curveWallPoints[index] = curveWall.points[index];
                            _outOffset[index] = curveWall.Tickness * 0.5f; //为什么这里不用-1，而墙的偏移只有一边要用-1
                            _inOffset[index] = -curveWall.Tickness * 0.5f - 0.001f; //为解决，在绘制两段圆弧墙的中间与水平的交界处出现第三种颜色的错误
                        }
                    }
                }

                //修BUG
                _inOffset[_inOffset.Length - 1] = -_inOffset[_inOffset.Length - 1];
                // Appended in step, so CurveWallPolygon[i], inCurveOffset[i] and outCurveOffset[i]
                // describe the same arc.
                CurveWallPolygon.Add(new CurveWallDependOn(sameDirection, curveWallPoints));
                this.inCurveOffset.Add(_inOffset);
                this.outCurveOffset.Add(_outOffset);
            }
        }

        /// <summary>
        ///     填充WallPoints
        /// </summary>
        public Vector3[] FillWallPoints() {
            // Builds the straight-wall ring and offsets it inward by the negative half
            // thicknesses. With fewer than three points InPolygonWithOutCurve is not touched and
            // may still be null or hold an older result.
            List<float> outer = new List<float>();
            List<float> inner = new List<float>();
            var cureWallWithOutCurveDataList = FillCurveWallPointsWithOutCurveWall(ref outer, ref inner);

            if (cureWallWithOutCurveDataList.Count >= 3) {
                PolygonFeature innerRawPoly = new PolygonFeature(cureWallWithOutCurveDataList.ToVector2());
                var inPolygon = innerRawPoly.OffsetPolygon(inner.ToArray(), false);
                InPolygonWithOutCurve = inPolygon.points.ToVector3();
            }

            return InPolygonWithOutCurve;
        }

        /// <summary>
        /// One point per LessPointWall, offset by half of its nextWallThickness when that is
        /// positive. Otherwise the last positive thickness is reused, or, before any has been seen,
        /// the first wall at that vertex or the drawing default. Thicknesses [0.24, 0, 0.12] give
        /// outer offsets [0.12, 0.12, 0.06]. Unlike the other builders, this one appends to the
        /// caller's lists.
        /// </summary>
        public List<Vector3> FillCurveWallPointsWithLPWall(List<LessPointWall> lessPointWalls, ref List<float> _outOffset, ref List<float> _inOffset) {
            List<Vector3> palPoints = new List<Vector3>();
            float beforeNextThickness = -1f;
            int count = lessPointWalls.Count;
            for (int i = 0; i < count; i++) {
                if (lessPointWalls[i].nextWallThickness > 0) {
                    palPoints.Add(lessPointWalls[i].vertex.P);
                    _outOffset.Add(lessPointWalls[i].nextWallThickness * 0.5f);
                    _inOffset.Add(-lessPointWalls[i].nextWallThickness * 0.5f);
                    beforeNextThickness = lessPointWalls[i].nextWallThickness;
                }
                else {
                    palPoints.Add(lessPointWalls[i].vertex.P);
                    // After this lookup beforeNextThickness is set, so later zero entries reuse it
                    // instead of looking up again.
                    if (beforeNextThickness < 0) {
                        var wallLst = Helper.HouseHelper.House.FindWallListByVertexID(lessPointWalls[i].vertex.Id);

                        if (wallLst.Count > 0) {
                            beforeNextThickness = wallLst[0].Tickness;
                        }
                        else {
                            beforeNextThickness = Singleton<HouseDrawingModel>.Instance.WallThickness;
                        }

                        _outOffset.Add(beforeNextThickness * 0.5f);
                        _inOffset.Add(-beforeNextThickness * 0.5f);
                    }
                    else {
                        _outOffset.Add(beforeNextThickness * 0.5f);
                        _inOffset.Add(-beforeNextThickness * 0.5f);
                    }
                }
            }

            return palPoints;
        }

        /// <summary>
        /// Recomputes all outlines from the ids. It returns early, keeping earlier results, when no
        /// LessPointWall is found. Curve pieces must be gathered before the loop below reads them
        /// by index.
        /// </summary>
        public void CalculateOffset() {
            List<float> outer = new List<float>();
            List<float> inner = new List<float>();
            List<LessPointWall> lessPointWalls = Helper.RoomHelper.FindIWallNoCrossSpiltPointWall(Vertex);
            if (lessPointWalls.Count < 1) return;
            // Cleared first because FillCureWallPoints only appends; without this a second call
            // would add duplicate pieces.
            CurveWallPolygon.Clear();
            inCurveOffset.Clear();
            outCurveOffset.Clear();
            SetCureWallPoints(lessPointWalls);
            var cureWallWithOutCurveDataList = FillCurveWallPointsWithLPWall(lessPointWalls, ref outer, ref inner);
            if (cureWallWithOutCurveDataList.Count >= 3) {
                PolygonFeature innerRawPoly = new PolygonFeature(cureWallWithOutCurveDataList.ToVector2());
                var inPolygon = innerRawPoly.OffsetPolygon(inner.ToArray(), false);
                if (inPolygon != null) {
                    InPolygonWithOutCurve = inPolygon.points.ToVector3();
                }
            }

            // The straight ring is offset both ways, and those outlines seed the two lists that
            // are unioned with the curve pieces.
            if (cureWallWithOutCurveDataList.Count >= 3) {
                PolygonFeature rawPoly = new PolygonFeature(cureWallWithOutCurveDataList.ToVector2());
                List<PolygonFeature> outCurveWallLst = new List<PolygonFeature>();
                List<PolygonFeature> inCurveWallLst = new List<PolygonFeature>();
                var outPolygon = rawPoly.OffsetPolygon(outer.ToArray(), false);
                var inPolygon = rawPoly.OffsetPolygon(inner.ToArray(), false);
                if (outPolygon != null) {
                    OutPolygon = outPolygon.points.ToVector3();
                    outCurveWallLst.Add(outPolygon);
                }

                if (inPolygon != null) {
                    InPolygon = inPolygon.points.ToVector3();
                    inCurveWallLst.Add(inPolygon);
                }

                //遍历圆弧墙形成的多边形集合,依次计算出他们的外偏多边形和内偏多边形
                for (var index = 0; index < CurveWallPolygon.Count; index++) {
                    var curveWall = new PolygonFeature(CurveWallPolygon[index].CurveWallPointVector3s.ToVector2());

                    // For a curve in room direction, its outer offset joins the outer outline and
                    // its inner offset the inner one. For a flipped curve the roles swap, so its
                    // outer offset joins the inner outline.
                    if (CurveWallPolygon[index].insideOrOut) {
                        outCurveWallLst.Add(curveWall.OffsetPolygon(outCurveOffset[index], true));
                        inCurveWallLst.Add(curveWall.OffsetPolygon(inCurveOffset[index], false));
                    }
                    else {
                        inCurveWallLst.Add(curveWall.OffsetPolygon(outCurveOffset[index], true));
                        outCurveWallLst.Add(curveWall.OffsetPolygon(inCurveOffset[index], false));
                    }
                }

                // Only the first polygon of each union is kept, and the field keeps its previous
                // value when the union is null or empty.
                var outCurveWallResult = PolygonFeature.Union(outCurveWallLst);
                if (outCurveWallResult != null && outCurveWallResult.Count > 0) {
                    OutCurveWallPolygon = outCurveWallResult[0].points.ToVector3();
                }

                var inCurveWallResult = PolygonFeature.Union(inCurveWallLst);
                if (inCurveWallResult != null && inCurveWallResult.Count > 0) {
                    InCurveWallPolygon = inCurveWallResult[0].points.ToVector3();
                }
            }
        }

        public void _CalculateOffset() {
        }

        /// <summary>
        ///     填充InPolygon
        /// </summary>
        public Vector3[] CullInPolygon() {
            // Offsets the straight-wall ring inward, then reduces it to corner points with
            // FindCornerPoint. A null result is passed on as null and an empty one is returned
            // unchanged.
            Vector3[] wallPoint = FillWallPoints();

            if (wallPoint == null) return null;
            var iCount = wallPoint.Length;
            if (wallPoint.Length == 0) {
                return wallPoint;
            }

            List<Vector3> res = new List<Vector3>(wallPoint);
            res = FindCornerPoint(res);

            return res.ToArray();
        }

        /// <summary>
        /// Returns Vector3.zero for an empty room. A convex room gets the mean of its points, so a
        /// square at (0,0,0), (2,0,0), (2,0,2), (0,0,2) gives (1,0,1). A concave room is handed to
        /// PolygonInRect instead.
        /// </summary>
        public Vector3 CalculateCenter() {
            Vector3 center = Vector3.zero;
            if (Polygon == null || Polygon.Count == 0) return center;
            if (Polygon.ToArray().IsConvex()) {
                Vector3 value = Polygon[0];
                int l = Polygon.Count;
                for (int i = 1; i < l; i++) {
                    value += Polygon[i];
                }

                center = value / l;
            }
            else {
                center = PolygonInRect.CalculateRectInPolygon(Polygon.ToArray());
            }

            return center;
        }

        /// <summary>
        /// Reuses the existing list if there is one. For each edge i to (i+1) % n it takes the
        /// first wall joining the two ids in either direction. Edges with no wall are skipped, so
        /// the list can be shorter than Vertex.
        /// </summary>
        public void GetCurrentRoomWall() {
            if (currentRoomWall != default) {
                currentRoomWall.Clear();
            }
            else {
                currentRoomWall = new List<WallBase>();
            }

            var totalWall = Helper.HouseHelper.House.GetCurrentWalls();
            for (int i = 0; i < Vertex.Length; i++) {
                var j = (i + 1) % Vertex.Length;
                var wall = totalWall.Find(w => (w.P1 == Vertex[i] && w.P2 == Vertex[j]) || (w.P1 == Vertex[j] && w.P2 == Vertex[i]));
                if (wall != null) {
                    currentRoomWall.Add(wall);
                }
            }
        }

        /// <summary>
        /// 房间内轮廓偏移offset（负值向内收缩）
        /// </summary>
        public Vector3[] OffsetPolygon(float offset) {
            // Offsets InPolygon by one uniform amount and gives an empty array when the offset
            // yields nothing.
            return new PolygonFeature(InPolygon.ToVector2()).OffsetPolygon(offset)?.points.ToVector3() ?? new Vector3[0];
        }

        /// <summary>
        /// Only Polygon's winding is tested, but Vertex is reversed with it so ids and points keep
        /// the same order. Both are reversed in place by swapping from the ends inward; with five
        /// entries 0 and 4 swap, 1 and 3 swap, and 2 stays.
        /// </summary>
        public void MakeCW() {
            if (Polygon == null || Polygon.Count == 0) return;
            if (Polygon.IsCCW()) {
                for (int i = 0; i < Vertex.Length / 2; i++) {
                    var tempW = Vertex[i];
                    Vertex[i] = Vertex[Vertex.Length - i - 1];
                    Vertex[Vertex.Length - i - 1] = tempW;
                }

                for (int i = 0; i < Polygon.Count / 2; i++) {
                    var tempP = Polygon[i];
                    Polygon[i] = Polygon[Polygon.Count - i - 1];
                    Polygon[Polygon.Count - i - 1] = tempP;
                }
            }
        }

        #endregion

        /// <summary>
        /// Copies id, name, ids and points into a new Room; computed outlines and offsets are not
        /// copied, so the clone starts with empty or null ones. Polygon must be non-null here,
        /// because the foreach over it would throw otherwise.
        /// </summary>
        public override object Clone() {
            Room r = new Room(String.Copy(this.Id));
            if (!String.IsNullOrEmpty(this.Name))
                r.Name = String.Copy(this.Name);
            r.Vertex = new string[this.Vertex.Length];
            Array.Copy(this.Vertex, r.Vertex, this.Vertex.Length);
            r.Polygon = new List<Vector3>();
            foreach (Vector3 p in Polygon)
                r.Polygon.Add(p);
            return r;
        }

        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// If the other room has no Polygon, its points are rebuilt from its ids and compared by
        /// corner geometry, with the longer list passed first; this room's Polygon must then be
        /// set. Otherwise only the ids are compared, ignoring order, so [a,b,c] equals [c,a,b].
        /// </summary>
        public bool Equals(Room other) {
            if (other == null)
                return false;
            //如果两个房间都只有ids的情况下
            if (other.Polygon == null) {
                List<Vector3> oP = Extension3D.GetRoomPoint(other.Vertex);
                int oC = oP.Count;

                if (Polygon.Count >= oC)
                    return this.PolygonEqual(Polygon, oP);
                else
                    return this.PolygonEqual(oP, Polygon);
            }
            else {
                if (this.Vertex.Length != other.Vertex.Length) return false;

                return VertexEqual(this.Vertex.ToStringList(), other.Vertex.ToStringList());
            }
        }

        /// <summary>
        /// Checks only that each id of the second list occurs in the first; order and repeat counts
        /// are not compared.
        /// </summary>
        private bool VertexEqual(List<String> vertexID1, List<string> vertexID2) {
            foreach (var item in vertexID2) {
                if (vertexID1.Contains(item) == false) {
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        ///     找出所有角的节点,如果任意三点不在同一方向和同一直线则添加进来
        /// </summary>
        /// <param name="wallPoint"></param>
        private List<Vector3> FindCornerPoint(List<Vector3> wallPoint) {
            // Keeps each point whose outgoing direction, toward the next point with wrap-around,
            // differs from the previous outgoing direction, so only corners remain. Zero
            // directions from repeated points are skipped. The first point is always added, then
            // removed at the end if the closing direction equals the first direction. For M(1,0),
            // B(2,0), C(2,2), D(0,2), A(0,0) the result is [B, C, D, A].
            Vector3 prevDirection = Vector3.zero;
            Vector3 firstVector = Vector3.zero;
            List<Vector3> vector3s = new List<Vector3>();
            Vector3 firstDirection = Vector3.zero;
            for (int i = 0; i < wallPoint.Count; i++) {
                var direction = (wallPoint[(i + 1) % wallPoint.Count].GetF3Vector3() - wallPoint[i].GetF3Vector3()).normalized;
                if (i == 0) {
                    vector3s.Add(wallPoint[i]);
                    prevDirection = direction;
                    firstDirection = direction;
                }
                else if (i == wallPoint.Count - 1) {
                    if (direction == prevDirection && direction != Vector3.zero) {
                        prevDirection = direction;
                        if (prevDirection == firstDirection) {
                            vector3s.RemoveAt(0);
                        }
                    }
                    else if (direction != prevDirection && direction != Vector3.zero) {
                        vector3s.Add(wallPoint[i]);
                        prevDirection = direction;
                        if (prevDirection == firstDirection) {
                            vector3s.RemoveAt(0);
                        }
                    }
                }
                else {
                    // The second branch covers a ring that starts with zero-length steps, so the
                    // first real direction becomes both the previous and the first direction.
                    if (direction != prevDirection && direction != Vector3.zero && prevDirection != Vector3.zero) {
                        vector3s.Add(wallPoint[i]);
                        prevDirection = direction;
                    }
                    else if (direction != prevDirection && prevDirection == Vector3.zero && direction != Vector3.zero) {
                        prevDirection = direction;
                        firstDirection = direction;
                    }
                }
            }

            return vector3s;
        }

        /// <summary>
        /// The same corner walk as FindCornerPoint, but over the ids resolved on the current level,
        /// returning the Vertex objects. Direction is current minus next here, which is consistent
        /// within the walk, so the same corners are found. Every id must resolve, because a null
        /// lookup is dereferenced.
        /// </summary>
        public List<Vertex> FindCornerVertex() {
            Vector3 prevDirection = Vector3.zero;
            Vector3 firstVector = Vector3.zero;
            List<Vertex> vector3s = new List<Vertex>();
            Vector3 firstDirection = Vector3.zero;
            for (int i = 0; i < this.Vertex.Length; i++) {
                var currentV = Helper.HouseHelper.House.FindCurrentLevelVertex(this.Vertex[i]);
                var nextV = Helper.HouseHelper.House.FindCurrentLevelVertex(this.Vertex[(i + 1) % this.Vertex.Length]);
                var direction = (currentV.P.GetF3Vector3() - nextV.P.GetF3Vector3()).normalized;
                if (i == 0) {
                    vector3s.Add(currentV);
                    prevDirection = direction;
                    firstDirection = direction;
                }
                else if (i == this.Vertex.Length - 1) {
                    if (direction == prevDirection && direction != Vector3.zero) {
                        prevDirection = direction;
                        if (prevDirection == firstDirection) {
                            vector3s.RemoveAt(0);
                        }
                    }
                    else if (direction != prevDirection && direction != Vector3.zero) {
                        vector3s.Add(currentV);
                        prevDirection = direction;
                        if (prevDirection == firstDirection) {
                            vector3s.RemoveAt(0);
                        }
                    }
                }
                else {
                    if (direction != prevDirection && direction != Vector3.zero && prevDirection != Vector3.zero) {
                        vector3s.Add(currentV);
                        prevDirection = direction;
                    }
                    else if (direction != prevDirection && prevDirection == Vector3.zero && direction != Vector3.zero) {
                        prevDirection = direction;
                        firstDirection = direction;
                    }
                }
            }

            return vector3s;
        }

        /// <summary>
        /// Both lists are reduced to corners, and the counts must match. Each corner of lessPoint
        /// must match some corner of morePoint by position, and the edges leaving the two corners
        /// must have the same angle in whole degrees or angles 180 apart. For example 90 and -90
        /// count as a match, so opposite windings still compare equal.
        /// </summary>
        private bool PolygonEqual(List<Vector3> morePoint, List<Vector3> lessPoint) {
            int sameCount = 0;

            morePoint = FindCornerPoint(morePoint);
            lessPoint = FindCornerPoint(lessPoint);

            if (morePoint.Count != lessPoint.Count)
                return false;
            for (int i = 0; i < lessPoint.Count; i++) {
                Vector3 s = lessPoint[i];
                for (int j = 0; j < morePoint.Count; j++) {
                    Vector3 b = morePoint[j];

                    if (s.EqualsWithEpsilonLower(b)) {
                        var s1 = lessPoint[(i + 1) % lessPoint.Count];
                        var s2 = morePoint[(j + 1) % morePoint.Count];
                        int x1 = Mathf.RoundToInt(Mathf.Atan2(s1.z - s.z, s1.x - s.x) * Mathf.Rad2Deg);
                        int x2 = Mathf.RoundToInt(Mathf.Atan2(s2.z - b.z, s2.x - b.x) * Mathf.Rad2Deg);
                        if (Math.Abs(x1 - x2) == 0 || Math.Abs(x1 - x2) == 180) {
                            sameCount++;
                            break;
                        }
                    }
                }
            }

            // True only when every corner of the smaller list found a match.
            return sameCount == lessPoint.Count;
        }
    }

    /// <summary>
    /// 此类可以保存多种计算的面积
    /// </summary>
    public class RoomArea {
        public string id;

        public string name;

        /// <summary>
        /// Filled by callers with several area values; the constructor starts it empty so Add works
        /// at once.
        /// </summary>
        public List<Area> areas;

        public RoomArea() {
            areas = new List<Area>();
        }
    }

    /// <summary>
    /// One named area value with its unit text.
    /// </summary>
    public class Area {
        public string name;
        public float value;
        public string unit;

        public Area(string name, float value, string unit) {
            this.name = name;
            this.value = value;
            this.unit = unit;
        }

        public void SetValue(float v) {
            this.value = v;
        }

        public void SetUnit(string u) {
            this.unit = u;
        }

        /// <summary>
        /// Rounds to two decimals by scaling by 100, rounding to an integer and scaling back;
        /// 3.14159 becomes 314 and then about 3.14.
        /// </summary>
        public void Format() {
            value = (int) System.Math.Round(value * 100) * 0.01f;
        }

        public override string ToString() {
            // Two decimals followed directly by the unit with no space; value 3.14 with unit "m2"
            // gives "3.14m2".
            return value.ToString("F2") + unit;
        }
    }

    public static class RoomEx {
        /// <summary>
        /// Resolves the room's ids on the current level in order, skipping any that are not found.
        /// A null id array or one with fewer than three ids gives an empty array.
        /// </summary>
        public static Vertex[] GetVertexPolygon(this Room room) {
            Vertex[] ret = new Vertex[]{};
            List<Vertex> rs = new List<Vertex>();
            if (room.Vertex != null && room.Vertex.Length > 2) {
                for (int i = 0; i < room.Vertex.Length; i++) {
                    var index = Helper.HouseHelper.House.FindCurrentLevelVertex(room.Vertex[i]);

                    if (index != null) {
                        rs.Add(index);
                    }
                }

                ret = rs.ToArray();
            }

            return ret;
        }
    }
}
