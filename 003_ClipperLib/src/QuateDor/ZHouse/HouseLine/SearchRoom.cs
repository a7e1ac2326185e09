/*
 * Finds rooms by turning every wall into a band ten units wide, merging the bands, and reading the
 * outlines of the merged shape and of the holes inside it. Search flattens the walls into one
 * endpoint list where the wall at index i uses slots 2i and 2i+1, and LocationRoom relies on that
 * pairing to find each point's neighbours. LocationRoom builds a star of half-walls around every
 * distinct endpoint, inflates and unions them with Clipper, then snaps each contour vertex back to
 * the nearest endpoint. The first outline returned is taken as the outer boundary, and Search
 * turns the rest into closed rooms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuateDor.ZHouse.Data;
using QuateDor.ZHouse.Data.HouseJson;
using ClipperLib;


namespace QuateDor.ZHouse.HouseLine
{
    public class SearchRoom
    {
        /// <summary>
        /// Flattens the walls into endpoint pairs, gets the outlines from LocationRoom and turns
        /// each outline into a loop of HouseLine edges.
        /// </summary>
        public static List<QuateDor.ZHouse.Data.HouseRoom> Search(List<QuateDor.ZHouse.Data.HouseLine> lines, QuateDor.ZHouse.Data.HouseRoom outBound = null)
        {
            // Fewer than three walls cannot enclose a room, so null comes back; null also comes
            // back when LocationRoom finds no outline.
            if (lines == null || lines.Count <= 2)
                return null;
            Int32 thickness;
            List<IntPoint> lines2 = new List<IntPoint>();
            foreach (var line in lines)
            {
                // P0 goes to the even slot and P1 to the odd slot right after it; LocationRoom
                // finds a point's partner by flipping between these two slots.
                lines2.Add(new IntPoint((long)((JsonVector2)line.P0).X, (long)((JsonVector2)line.P0).Y));
                lines2.Add(new IntPoint((long)((JsonVector2)line.P1).X, (long)((JsonVector2)line.P1).Y));
            }
            // Bands reach half of this (5) on each side of a wall, and a contour vertex must lie
            // under 10 units (Manhattan) from an endpoint to be kept.
            thickness = 10;
            List<List<IntPoint>> room_list = LocationRoom(lines2, thickness);
            if (room_list == null || room_list.Count == 0)
                return null;

            List<QuateDor.ZHouse.Data.HouseRoom> rooms = new List<QuateDor.ZHouse.Data.HouseRoom>();
            foreach (var room in room_list)
            {
                QuateDor.ZHouse.Data.HouseRoom item = new QuateDor.ZHouse.Data.HouseRoom();
                item.Lines = new List<QuateDor.ZHouse.Data.HouseLine>();
                for (int j = 0; j < room.Count; j++)
                {
                    var p1 = room[j];
                    // The modulo wraps the last corner back to the first, so 4 corners yield 4
                    // edges and the room comes out closed.
                    var p2 = room[(j + 1) % room.Count];
                    item.Lines.Add(new QuateDor.ZHouse.Data.HouseLine(new HousePoint((Int32)p1.X, (Int32)p1.Y), new HousePoint((Int32)p2.X, (Int32)p2.Y)));
                }
                rooms.Add(item);
            }
            // The first outline is handed to the caller when outBound is given and is dropped from
            // the list either way, so a plan yielding a single outline returns an empty list.
            if (outBound != null)
                outBound.Lines = rooms[0].Lines;
            rooms.RemoveAt(0);
            return rooms;
        }

        /// <summary>
        /// One distinct endpoint: idx is its slot in the endpoint list and cross holds the slots of
        /// the far ends of every wall meeting there.
        /// </summary>
        public class StPointCross
        {
            public int idx;
            public List<int> cross = new List<int>();
        }


        /// <summary>
        /// Direction from pO to pA in degrees within [0, 360), with Y negated: (0,0) to (0,-10)
        /// gives 90, and (0,0) to (0,10) gives -90, raised to 270.
        /// </summary>
        static public double calcThelta(IntPoint pO, IntPoint pA)
        {
            double angle = Math.Atan2((double)(-(pA.Y - pO.Y)), (double)(pA.X - pO.X)) * 180 / Math.PI;
            if (angle < 0)
                angle += 360;
            return angle;
        }

        /// <summary>
        /// Integer midpoint; the division truncates, so (0,0) and (5,3) give (2,1).
        /// </summary>
        static public IntPoint calcCenter(IntPoint p1, IntPoint p2)
        {
            return new IntPoint((p1.X + p2.X) / 2, (p1.Y + p2.Y) / 2);
        }

        /// <summary>
        /// Manhattan distance, not straight-line: (0,0) to (3,4) gives 7.
        /// </summary>
        static public Double DISTANCE_PP(IntPoint a, IntPoint b)
        {
            return Math.Abs(a.Y - b.Y) + Math.Abs(a.X - b.X);
        }

        /// <summary>
        /// Returns outlines built only from input endpoints, the first being the outer contour of
        /// the merged walls, or null when none survives. vec_point must hold points in segment
        /// pairs.
        /// </summary>
        static List<List<IntPoint>> LocationRoom(List<IntPoint> vec_point, int thickness)
        {
            // Keeps the first slot of each distinct coordinate; the pairwise check is quadratic in
            // the point count.
            List<int> idx_point = new List<int>();
            for (int i = 0; i < vec_point.Count; i++)
            {
                bool valid = true;
                for (int j = 0; j < idx_point.Count; j++)
                {
                    if (vec_point[i].X == vec_point[idx_point[j]].X && vec_point[i].Y == vec_point[idx_point[j]].Y)
                    {
                        valid = false;
                        break;
                    }
                }

                if (valid)
                {
                    idx_point.Add(i);
                }
            }

            List<StPointCross> vec_point_corss = new List<StPointCross>(idx_point.Count);

            for (int i = 0; i < idx_point.Count; i++)
            {
                vec_point_corss.Add(new StPointCross());
            }

            for (int i = 0; i < idx_point.Count; i++)
            {
                vec_point_corss[i].idx = idx_point[i];

                // Steps two slots at a time: a match at the start slot records the end slot and
                // vice versa, so each wall touching the point adds one neighbour.
                for (int j = 0; j < vec_point.Count; j += 2)
                {
                    if (vec_point[vec_point_corss[i].idx].X == vec_point[j].X && vec_point[vec_point_corss[i].idx].Y == vec_point[j].Y)
                    {
                        vec_point_corss[i].cross.Add(j + 1);
                    }
                    if (vec_point[vec_point_corss[i].idx].X == vec_point[j+1].X && vec_point[vec_point_corss[i].idx].Y == vec_point[j+1].Y)
                    {
                        vec_point_corss[i].cross.Add(j);
                    }
                }
            }

            for (int i = 0; i < vec_point_corss.Count; i++)
            {
                // Reorders neighbours as smallest angle, largest angle, then the rest in input
                // order. With one neighbour min_idx equals max_idx, so that slot is listed twice.
                double MIN_Theta = double.MaxValue;
                double MAX_Theta = double.MinValue;
                double cur_theta = 0;
                int min_idx = -1, max_idx = -1;
                for (int j = 0; j < vec_point_corss[i].cross.Count; j++)
                {
                    cur_theta = calcThelta(vec_point[vec_point_corss[i].idx], vec_point[vec_point_corss[i].cross[j]]);
                    if (cur_theta > MAX_Theta)
                    {
                        MAX_Theta = cur_theta;
                        max_idx = vec_point_corss[i].cross[j];
                    }
                    if (cur_theta < MIN_Theta)
                    {
                        MIN_Theta = cur_theta;
                        min_idx = vec_point_corss[i].cross[j];
                    }
                }

                List<int> vec_theta_sum = new List<int>();
                if (min_idx > -1)
                {
                    vec_theta_sum.Add(min_idx);
                }
                if (max_idx > -1)
                {
                    vec_theta_sum.Add(max_idx);
                }

                for (int j = 0; j < vec_point_corss[i].cross.Count; j++)
                {
                    if (vec_point_corss[i].cross[j] != max_idx && vec_point_corss[i].cross[j] != min_idx)
                    {
                        vec_theta_sum.Add(vec_point_corss[i].cross[j]);
                    }
                }
                vec_point_corss[i].cross.Clear();
                vec_point_corss[i].cross.AddRange(vec_theta_sum);
            }

            //计算中点坐标
            List<List<IntPoint>> rt_room = new List<List<IntPoint>>();
            for (int i = 0; i < vec_point_corss.Count; i++)
            {
                // For each neighbour the path goes from the point to the midpoint of that wall and
                // back, so every wall is covered by the stars at its two ends, each reaching
                // halfway.
                List<IntPoint> subj = new List<IntPoint>();
                for (int j = 0; j < vec_point_corss[i].cross.Count; j++)
                {
                    subj.Add(vec_point[vec_point_corss[i].idx]);
                    subj.Add(calcCenter(vec_point[vec_point_corss[i].idx], vec_point[vec_point_corss[i].cross[j]]));
                }
                ClipperOffset outer_offset = new ClipperOffset(2.0, 0.25);
                // Integer division gives 5 for both the miter limit and the outward offset, making
                // each arm a band 10 wide centred on the wall.
                outer_offset.MiterLimit = thickness / 2;
                outer_offset.AddPath(subj, JoinType.jtMiter, EndType.etClosedPolygon);
                List<List<IntPoint>> vvvv = new List<List<IntPoint>>();
                outer_offset.Execute(ref vvvv, thickness / 2);
                rt_room.AddRange(vvvv);
            }
            //室-轮廓获取
            int nSizeT = rt_room.Count;
            if (nSizeT < 1)
                return null;

            // Unions all bands under the non-zero rule into a PolyTree of outer contours and the
            // holes inside them; the holes are the rooms.
            Clipper cAll = new Clipper();
            for (int i = 0; i < nSizeT; i++)
            {
                cAll.AddPath(rt_room[i], PolyType.ptSubject, true);
            }
            cAll.AddPath(rt_room[nSizeT - 1], PolyType.ptClip, true);
            PolyTree Poly = new PolyTree();
            cAll.Execute(ClipType.ctUnion, Poly, PolyFillType.pftNonZero);
            List<List<IntPoint>> rt_bound = new List<List<IntPoint>>();
            PolyNode polynode = Poly.GetFirst();
            // The first node visited is offset by 10 / -2 = -5 and every later one by 10 / 2 = 5,
            // moving each contour half a wall back toward the wall centre lines before snapping.
            int dif_thickness = -2;
            while (polynode != null)
            {
                ClipperOffset outer_offset = new ClipperOffset(2.0, 0.25);
                outer_offset.MiterLimit = 25;
                outer_offset.AddPath(polynode.Contour, JoinType.jtMiter, EndType.etClosedPolygon);
                List<List<IntPoint>> vvvv = new List<List<IntPoint>>();
                outer_offset.Execute(ref vvvv, thickness / dif_thickness);
                dif_thickness = 2;

                List<IntPoint> poly_bound = new List<IntPoint>();
                for (int i = 0; i < vvvv.Count; i++)
                {
                    for (int j = 0; j < vvvv[i].Count; j++)
                    {
                        double dist_value;
                        double min_dist_value = double.MaxValue;
                        int min_idx = -1;
                        // Snaps each offset vertex to the nearest distinct endpoint by Manhattan
                        // distance, dropping it unless that distance is under thickness: a vertex
                        // at (103,98) is 5 from a corner at (100,100) and becomes (100,100). Two
                        // vertices snapping to one endpoint both add it.
                        for (int k = 0; k < idx_point.Count; k++)
                        {
                            dist_value = DISTANCE_PP(vvvv[i][j], vec_point[idx_point[k]]);
                            if (dist_value < min_dist_value)
                            {
                                min_dist_value = dist_value;
                                min_idx = k;
                            }
                        }

                        if (min_idx > -1 && min_dist_value < thickness)
                        {
                            poly_bound.Add(vec_point[idx_point[min_idx]]);
                        }
                    }
                }
                // A contour whose vertices all fail the distance test adds no outline.
                if (poly_bound.Count != 0)
                {
                    rt_bound.Add(poly_bound);
                }
                polynode = polynode.GetNext();
            }

            if (rt_bound.Count <= 0)
                return null;

            return rt_bound;
        }
    }
}
