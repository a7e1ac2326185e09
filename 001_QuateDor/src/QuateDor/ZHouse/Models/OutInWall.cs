/*
 * Builds outline point lists for drawing the walls of the current level of HouseHelper.House.
 * BuildWall clears the old lists, refreshes each room's data, asks each room's controller to
 * refresh its renderer, and then fills the room and single-wall outlines, in that fixed order.
 * Outer room outlines are the union of the rooms' OutCurveWallPolygon. Inner outlines are each
 * room's InCurveWallPolygon as is. Single walls are offset outward and inward by half their
 * thickness.
 */
using System.Collections.Generic;
using UnityEngine;
using Pathfinding.Serialization;
using QuateDor.DrataDex.Graphs;
using QuateDor.ZHouse.Helper;

namespace QuateDor.ZHouse.Models
{
    public class OutInWall
    {
        public List<UnityEngine.Vector3[]> roomOutWallPoints;//表示房间外扩墙
        public List<UnityEngine.Vector3[]> roomInWallPoints;//表示房间内缩墙
        public List<UnityEngine.Vector3[]> outSingleWallPoints;//单墙外扩墙
        public List<UnityEngine.Vector3[]> inSingleWallPoints;//单墙内缩墙

        public OutInWall()
        {
            this.outSingleWallPoints = new List<Vector3[]> { };
            this.inSingleWallPoints = new List<Vector3[]> { };
            this.roomInWallPoints = new List<Vector3[]> { };
            this.roomOutWallPoints = new List<Vector3[]> { };
        }

        public void BuildWall()
        {
            
            this.Clear();
            // With no house loaded, every list stays empty.
            if (HouseHelper.House == null)
            {
                return;
            }
            // 房间重新排序
            this.RemakeRoomPolygon();
            // 偏移房间墙体
            this.RemakeRoomOffset();
            // 偏移拼合房间墙体
            this.BuilidRoomWall();


            this.BuilidSingleWall();

        }

        public void Clear()
        {
            this.roomInWallPoints.Clear();
            this.outSingleWallPoints.Clear();
            this.inSingleWallPoints.Clear();
            this.roomOutWallPoints.Clear();
        }



        private void RemakeRoomPolygon()
        {
            var rooms = HouseHelper.House.GetCurrentRooms();

            foreach (var room in rooms)
            {
                room.FillData();
            }
        }

        private void RemakeRoomOffset()
        {
            var rooms = HouseHelper.House.GetCurrentRooms();

            foreach (var room in rooms)
            {
                // Each room's controller is found by room id in
                // HouseDriver.Instance.RMgr.Controllers and cast to RoomController.
                var controller = HouseDriver.Instance.RMgr.Controllers[room.Id] as RoomController;
                controller.RefreshRenderer();
            }
        }

        private void BuilidRoomWall()
        {
            List<Vector3[]> outPolygon = new List<Vector3[]>();
            //根据内外缩点组 建立多边形
            List<Vector3[]> inPolygon = new List<Vector3[]>();
            //根据内外缩点组 建立多边形

            var rooms = HouseHelper.House.GetCurrentRooms();
            foreach (var room in rooms)
            {
                // A room missing either curve-wall polygon is skipped, so it adds neither an outer
                // nor an inner outline.
                if (room.OutCurveWallPolygon == null || room.InCurveWallPolygon == null)
                {
                    continue;
                }

                // Polygons are flattened with ToVector2, passed through PolygonFeature and lifted
                // back with ToVector3(0), so every outline lies at height 0.
                var tempout = new PolygonFeature(room.OutCurveWallPolygon.ToVector2());
                if (tempout != null)
                {
                    outPolygon.Add(tempout.points.ToVector3(0));
                }

                var tempin = new PolygonFeature(room.InCurveWallPolygon.ToVector2());
                if (tempin != null)
                {
                    inPolygon.Add(tempin.points.ToVector3(0));
                }
            }

            //外墙的拼凑
            var outpolys = new List<PolygonFeature>();
            for (int i = 0; i < outPolygon.Count; i++)
            {
                outpolys.Add(new PolygonFeature(outPolygon[i].ToVector2()));
            }

            // Union merges overlapping outer polygons, so there can be fewer outer outlines than
            // rooms. The inner list is then replaced by inPolygon rather than appended to.
            var groupOutPolygon = PolygonFeature.Union(outpolys);
            for (var i = 0; i < groupOutPolygon.Count; i++)
            {
                var points = groupOutPolygon[i].points.ToVector3(0);
                this.roomOutWallPoints.Add(points);
            }

            //内墙的直接拼凑
            this.roomInWallPoints = inPolygon;
        }


        /// <summary>
        /// 对于只有一边墙，找不到对应的墙时，直接是通过单墙进行外扩和内缩
        /// </summary>
        private void BuilidSingleWall()
        {
            // Each entry is a point path along an open wall chain, produced by
            // Level.SearchSingleWalls.
            Dictionary<string, Vector3[]> singleWallPolygon = HouseHelper.House.GetCurrentLevel().SearchSingleWalls();

            foreach (KeyValuePair<string, Vector3[]> pair in singleWallPolygon)
            {
                List<float> widths = new List<float>();
                List<float> inwidths = new List<float>();
                var currentpoly = new PolygonFeature(pair.Value.ToVector2());
                // For each pair of consecutive path points, a WallBase found between them adds one
                // width per segment of AllCurveWallPoint. Otherwise a CurveWall adds one width per
                // segment of its points. Widths are half the thickness, positive outward and
                // negative inward; for example, Tickness 0.24 gives 0.12 and -0.12.
                for (var i = 0; i < pair.Value.Length - 1; i++)
                {
                    WallBase wallBase = HouseHelper.FindWall(pair.Value[i], pair.Value[i + 1]);
                    if (wallBase != null)
                    {
                        var p = wallBase.AllCurveWallPoint();
                        for (int j = 0; j < p.Count-1; j++)
                        {
                            widths.Add(wallBase.Tickness * 0.5f );
                            inwidths.Add(-wallBase.Tickness * 0.5f);
                        }
                    }
                    else
                    {
                        CurveWall curveWall = HouseHelper.FindCurveWall(pair.Value[i], pair.Value[i + 1]);
                        if (curveWall != null)
                        {
                            // Either orientation adds points.Length - 1 widths of the same value,
                            // one per curve segment.
                            if (curveWall.V1.EqualsWithEpsilonLower(pair.Value[i], 0.001f))
                            {
                                for (var j = 0; j < curveWall.points.Length - 1; j++)
                                {
                                    widths.Add(curveWall.Tickness * 0.5f);
                                    inwidths.Add(-curveWall.Tickness * 0.5f);
                                }
                                
                            }
                            else
                            {
                                for (var j = curveWall.points.Length-1; j >0; j--)
                                {
                                    widths.Add(curveWall.Tickness * 0.5f);
                                    inwidths.Add(-curveWall.Tickness * 0.5f);
                                }
                            }
                        }
                    }
                }

                
                // OffsetPolygonNoClose shifts the open path by the per-segment widths, producing
                // the outer and inner sides that are stored at height 0.
                var polygon = currentpoly.OffsetPolygonNoClose(widths.ToArray());
                var invertpolygon = currentpoly.OffsetPolygonNoClose(inwidths.ToArray());
                outSingleWallPoints.Add(polygon.points.ToVector3(0));
                inSingleWallPoints.Add(invertpolygon.points.ToVector3(0));
            }
        }




    }
}
