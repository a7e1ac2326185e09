/*
 * Models one floor: its vertices, walls, rooms and other components, with lookups over them and
 * room detection through a graph. After loading, FillData resolves each wall and room against the
 * Vertices list. SearchRooms builds an undirected graph from vertex positions, wall edges and the
 * spans of wall-splitting components, then turns the closed paths found by DepthFirstAllPaths into
 * clockwise Room objects. SearchSingleWalls builds the graph from walls that are not room edges
 * and returns shortest paths between its dead-end vertices. Clone and CloneUsedData rebuild every
 * list from cloned elements.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Dest.Math;
using Pathfinding.Serialization.JsonFx;
using UnityEngine;
using QuateDor.DrataDex.Graphs;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Utils;
using Debug = UnityEngine.Debug;

namespace QuateDor.ZHouse.Models
{
    [System.Serializable]
    public class Level : HouseComponent
    {
        public string Name;
        public float Height;
        public List<Vertex> Vertices;
        public List<WallBase> Walls;
        public List<Room> Rooms;
        /// <summary>
        /// Components other than vertices, walls and rooms. GetComponent and
        /// RefreshGraphWithDoorEdge read this list and branch on each element's type.
        /// </summary>
        public List<HouseComponent> HouseComponents;

        /// <summary>
        /// Scratch graph that both Refresh methods clear and refill, so it reflects the lists only
        /// as of the last SearchRooms or SearchSingleWalls call; it is excluded from JSON.
        /// </summary>
        [JsonIgnore] private UndirectedSparseGraph graph;
        /// <summary>
        /// Reused across SearchRooms calls; Init is called with the freshly rebuilt graph before
        /// each search.
        /// </summary>
        private DepthFirstAllPaths _depthFirstPaths = new DepthFirstAllPaths();

        /// <summary>
        /// Each new Level gets a fresh id from IDUtils.NewId, uses that id as its Name, and takes
        /// its height from Config.WALL_HEIGHT; Clone overwrites the id afterwards.
        /// </summary>
        public Level()
            : base(IDUtils.NewId(), ComponentEnum.Level)
        {
            this.Name = this.Id;
            this.Height = Config.WALL_HEIGHT;

            this.Vertices = new List<Vertex>(50);
            this.Walls = new List<WallBase>(30);
            this.Rooms = new List<Room>(6);

            this.HouseComponents = new List<HouseComponent>(20);
            this.graph = new UndirectedSparseGraph();
        }

        /// <summary>
        /// The graph is left as is here; the next search rebuilds it.
        /// </summary>
        public void Clear()
        {
            this.Vertices.Clear();
            this.Walls.Clear();
            this.Rooms.Clear();
            this.HouseComponents.Clear();
        }

        /// <summary>
        /// 根据加载数据整理顶点信息
        /// </summary>
        public void FillData()
        {
            // Walls and then rooms resolve against Vertices, so Vertices must already be loaded.
            // Afterwards this level's Height becomes the global wall height in both Config and
            // Config3D, a step FillDataCache leaves out.
            for (var i = 0; i < this.Walls.Count; ++i)
            {
                this.Walls[i].FillData(this.Vertices);
            }

            for (var i = 0; i < this.Rooms.Count; ++i)
            {
                this.Rooms[i].FillData(this.Vertices);
            }

            //把墙体高度赋值给全局
            Config.WALL_HEIGHT=Config3D.WALL_HEIGHT = Height;
        }

        /// <summary>
        /// 只Fill内存数据 不赋值全局
        /// </summary>
        public void FillDataCache()
        {
            // Same per-wall and per-room pass as FillData, but the global wall heights in Config
            // and Config3D are not touched.
            for (var i = 0; i < this.Walls.Count; ++i)
            {
                this.Walls[i].FillData(this.Vertices);
            }

            for (var i = 0; i < this.Rooms.Count; ++i)
            {
                this.Rooms[i].FillData(this.Vertices);
            }
        }

        public void FillId()
        {
            for (var i = 0; i < this.Walls.Count; ++i)
            {
                this.Walls[i].FillId(this.Vertices);
            }

            for (var i = 0; i < this.Rooms.Count; ++i)
            {
                this.Rooms[i].FillId(this.Vertices);
            }
        }

        /// <summary>
        /// The Add methods skip items that List.Contains already finds, using each element type's
        /// equality; for components that means matching by Id.
        /// </summary>
        public void AddVertex(Vertex v)
        {
            if (!this.Vertices.Contains(v))
            {
                this.Vertices.Add(v);
            }
        }

        public void AddWall(WallBase w)
        {
            if (!this.Walls.Contains(w))
            {
                this.Walls.Add(w);
            }
        }

        public void AddRoom(Room r)
        {
            if (!this.Rooms.Contains(r))
            {
                this.Rooms.Add(r);
            }
        }

        public void AddComponent(HouseComponent c)
        {
            if (!this.HouseComponents.Contains(c))
            {
                this.HouseComponents.Add(c);
            }
        }

        public void RemoveVertex(Vertex v)
        {
            if (this.Vertices.Contains(v))
            {
                this.Vertices.Remove(v);
            }
        }

        public void RemoveWall(WallBase w)
        {
            if (this.Walls.Contains(w))
            {
                this.Walls.Remove(w);
            }
        }

        public void RemoveRoom(Room r)
        {
            if (this.Rooms.Contains(r))
            {
                this.Rooms.Remove(r);
            }
        }

        public void RemoveComponent(HouseComponent c)
        {
            if (this.HouseComponents.Contains(c))
            {
                this.HouseComponents.Remove(c);
            }
        }

        public Vertex GetVertex(string id)
        {
            for (var i = 0; i < this.Vertices.Count; ++i)
            {
                if (this.Vertices[i].Id == id)
                {
                    return this.Vertices[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Matches by position within 0.001 using EqualsWithEpsilonLower and returns the first
        /// vertex in list order, or null if none matches.
        /// </summary>
        public Vertex GetVertex(Vector3 vec)
        {
            for (var i = 0; i < this.Vertices.Count; ++i)
            {
                if (this.Vertices[i].P.EqualsWithEpsilonLower(vec, 0.001f))
                {
                    return this.Vertices[i];
                }
            }

            return null;
        }

        public WallBase GetWall(string id)
        {
            for (var i = 0; i < this.Walls.Count; ++i)
            {
                if (this.Walls[i].Id == id)
                {
                    return this.Walls[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Collects every wall whose V1 or V2 has this id, meaning the walls that meet at that
        /// vertex; the list is empty when none do.
        /// </summary>
        public List<WallBase> FindWallListByVertexID(string id)
        {
            List<WallBase> wallList = new List<WallBase>();
            for (int i = 0; i < this.Walls.Count; i++)
            {
                if (this.Walls[i].V1.Id == id || this.Walls[i].V2.Id == id)
                {
                    wallList.Add(this.Walls[i]);
                }
            }

            return wallList;
        }

        /// <summary>
        /// Like the one-argument overload, but keeps only walls whose GetDirection fails
        /// EquatableSameLine against directionLine; FindWallListByVertexIDOfSameDir below keeps
        /// exactly the other walls.
        /// </summary>
        public List<WallBase> FindWallListByVertexID(string id, Vector3 directionLine)
        {
            List<WallBase> wallList = new List<WallBase>();
            for (int i = 0; i < this.Walls.Count; i++)
            {
                if (this.Walls[i].V1.Id == id || this.Walls[i].V2.Id == id)
                {
                    //这一个函数为了 获得点所在的另外需要同步的墙
                    if (!this.Walls[i].GetDirection().EquatableSameLine(directionLine))
                    {
                        wallList.Add(this.Walls[i]);
                    }
                }
            }

            return wallList;
        }
        
        public List<WallBase> FindWallListByVertexIDOfSameDir(string id, Vector3 direction)
        {
            List<WallBase> wallList = new List<WallBase>();
            for (int i = 0; i < this.Walls.Count; i++)
            {
                if (this.Walls[i].V1.Id == id || this.Walls[i].V2.Id == id)
                {
                    //这一个函数为了 获得点所在的另外需要同步的墙
                    if (this.Walls[i].GetDirection().EquatableSameLine(direction))
                    {
                        wallList.Add(this.Walls[i]);
                    }
                }
            }

            return wallList;
        }

        /// <summary>
        /// The order of the two ids does not matter; returns the first wall joining them, or null.
        /// </summary>
        public WallBase FindWallByVertexID(string id1, string id2)
        {
            WallBase wall = null;
            for (int i = 0; i < this.Walls.Count; i++)
            {
                if ((this.Walls[i].V1.Id == id1 && this.Walls[i].V2.Id == id2) ||
                    (this.Walls[i].V1.Id == id2 && this.Walls[i].V2.Id == id1))
                {
                    wall = this.Walls[i];
                    break;
                }
            }

            return wall;
        }

        /// <summary>
        /// Pairs each id with its predecessor, wrapping around: for [a, b, c] it looks up c-a, a-b
        /// and b-c. A missing wall adds null, so the result always has vertexid.Length entries in
        /// that order.
        /// </summary>
        public List<WallBase> FindWallListByRoom(string[] vertexid)
        {
            List<WallBase> wallList = new List<WallBase>();
            for (int i = 0; i < vertexid.Length; i++)
            {
                WallBase wall =
                    FindWallByVertexID(vertexid[(i - 1 + vertexid.Length) % vertexid.Length], vertexid[i]);
                wallList.Add(wall);
            }

            return wallList;
        }

        /// <summary>
        /// Returns the wall at vertexEnd that has an endpoint closest to vertexStart. A single wall
        /// is returned as is, and no walls gives null. With several walls, both endpoints of each
        /// are measured, and the strict &lt; keeps the earlier wall on ties. Example: vertexEnd
        /// (5,0,0), vertexStart (0,0,0), wall A from vertexEnd to (0,0,3) and wall B from vertexEnd
        /// to (4,0,0): A's far end is 3 away and B's is 4, so A is returned.
        /// </summary>
        public WallBase FindSecondVertexSideWall(Vertex vertexStart, Vertex vertexEnd)
        {
            if (vertexStart == null || vertexEnd == null)
            {
                return null;
            }

            var list = this.FindWallListByVertexID(vertexEnd.Id);
            WallBase findWall = null;
            if (list.Count == 1)
            {
                findWall = list[0];
            }
            else if (list.Count > 1)
            {
                var disV1V2 = float.MaxValue;
                foreach (var wall in list)
                {
                    if (Vector3.Distance(vertexStart.P, wall.V1.P) < disV1V2)
                    {
                        findWall = wall;
                        disV1V2 = Vector3.Distance(vertexStart.P, wall.V1.P);
                    }

                    if (Vector3.Distance(vertexStart.P, wall.V2.P) < disV1V2)
                    {
                        findWall = wall;
                        disV1V2 = Vector3.Distance(vertexStart.P, wall.V2.P);
                    }
                }
            }

            return findWall;
        }

        public Room GetRoom(string id)
        {
            for (var i = 0; i < this.Rooms.Count; ++i)
            {
                if (this.Rooms[i].Id == id)
                {
                    return this.Rooms[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first room whose vertex id list contains both wall endpoints anywhere; the
        /// two ids do not need to be adjacent in the room.
        /// </summary>
        public Room FindRoomByWall(WallBase wallBase)
        {
            for (int i = 0; i < this.Rooms.Count; i++)
            {
                if (this.Rooms[i].Vertex.ToStringList().Contains(wallBase.V1.Id) &&
                    this.Rooms[i].Vertex.ToStringList().Contains(wallBase.V2.Id))
                {
                    return this.Rooms[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Uses the same test as FindRoomByWall but counts the matches, so a wall shared by two
        /// rooms gives 2.
        /// </summary>
        public int GetRoomCountByWall(WallBase wallBase)
        {
            int count = 0;
            for (int i = 0; i < this.Rooms.Count; i++)
            {
                if (this.Rooms[i].Vertex.ToStringList().Contains(wallBase.V1.Id) &&
                    this.Rooms[i].Vertex.ToStringList().Contains(wallBase.V2.Id))
                {
                    count++;
                }
            }

            return count;
        }

        public HouseComponent GetComponent(string id)
        {
            for (var i = 0; i < this.HouseComponents.Count; ++i)
            {
                if (this.HouseComponents[i].Id == id)
                {
                    return this.HouseComponents[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Finds a door or window aligned component lying at the midpoint of vertex1–vertex2 within
        /// 0.1. A CurveWall is matched by GetOrigin, other types by BoundComponent.CenterOnWall.
        /// Example: vertices (0,0,0) and (2,0,0) give the midpoint (1,0,0), so a window with
        /// CenterOnWall (1.05,0,0) matches. Returns the first match in list order, or null.
        /// </summary>
        public HouseComponent GetComponent(Vertex vertex1, Vertex vertex2)
        {
            for (var i = 0; i < this.HouseComponents.Count; ++i)
            {
                if (this.HouseComponents[i].Type.isAlignDoorOrWindow())
                {
                    var midcenter = (vertex1.P + vertex2.P) * 0.5f;

                    if (this.HouseComponents[i].Type.Equals(ComponentEnum.CurveWall))
                    {
                        CurveWall c=this.HouseComponents[i] as CurveWall;
                        if (Vector3.Distance(c.GetOrigin(),midcenter)<0.1f)
                        {
                            return this.HouseComponents[i];
                        }
                    }
                    else
                    {
                        var bounds = this.HouseComponents[i] as BoundComponent;
                        if (Vector3.Distance(bounds.CenterOnWall, midcenter) < 0.1f)
                        {
                            return this.HouseComponents[i];
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Graph for room search: one graph vertex per level vertex position and one edge per wall.
        /// It also adds an edge between two side points for each component whose DockSpiltWall
        /// returns true.
        /// </summary>
        public void RefreshGraphWithDoorEdge()
        {
            this.graph.Clear();
            foreach (var vertex in this.Vertices)
            {
                this.graph.AddVertex(vertex.P);
            }

            foreach (var wall in this.Walls)
            {
                this.graph.AddEdge(wall.V1.P, wall.V2.P);
            }

            foreach (var c in this.HouseComponents)
            {
                if (c.DockSpiltWall())
                {
                    var bComponent = c as BoundComponent;
                    Vector3 v1 = Vector3.zero, v2 = Vector3.zero;
                    if (bComponent != null)
                    {
                        // Averages bounds corners 0 and 3, then 1 and 2. Example: bounds (0,0,0),
                        // (1,0,0), (1,0,0.2), (0,0,0.2) give v1 (0,0,0.1) and v2 (1,0,0.1).
                        v1 = (bComponent.bounds[0] + bComponent.bounds[3]) * 0.5f;
                        v2 = (bComponent.bounds[1] + bComponent.bounds[2]) * 0.5f;
                        // 凸窗没有midpoint作为切割点 ，受控于墙的vertices
                        if (bComponent.Type == ComponentEnum.BayWindow &&
                            !string.IsNullOrEmpty(bComponent.AlignId)
                        )
                        {
                            // For a bay window with an AlignId, both points are projected onto a
                            // segment that runs 50 units each way from the aligned wall's V1 along
                            // its direction. This puts them on that wall's line even past the
                            // wall's ends.
                            var containWall = this.Walls.Find((w) => w.Id == bComponent.AlignId);
                            if (containWall != null)
                            {
                                var dir = containWall.GetDirection();
                                var segmentContain = new Segment3(containWall.V1.P + dir * 50f
                                    , containWall.V1.P - dir * 50f);
                                v1 = segmentContain.Project(v1);
                                v2 = segmentContain.Project(v2);
                            }
                        }
                    }
                    else
                    {
                        // A splitting component that is not a BoundComponent is read as a
                        // CurveWall and joined by its V1 and V2.
                        var curveWall = c as CurveWall;
                        v1 = curveWall.V1;
                        v2 = curveWall.V2;
                    }

                    this.graph.AddVertex(v1);
                    this.graph.AddVertex(v2);
                    this.graph.AddEdge(v1, v2);
                }
            }
        }

        /// <summary>
        /// Graph for single-wall search: every vertex position, but only walls that do not match an
        /// edge of some room. Room polygon points are compared at GetF3Vector3 precision. Points
        /// that are not level vertices are dropped before edges are formed, so a room edge can span
        /// over a dropped point.
        /// </summary>
        public void RefreshGraphWithoutRoom()
        {
            this.graph.Clear();
            var vertices = new List<Vector3>();
            foreach (var vertex in this.Vertices)
            {
                this.graph.AddVertex(vertex.P);
                vertices.Add(vertex.P.GetF3Vector3());
            }

            var roomLines = new List<Template2<Vector3>>();
            foreach (var room in this.Rooms)
            {
                var roomvertices = new List<Vector3>();
                for (int i = 0; i < room.Polygon.Count; i++)
                {
                    if (vertices.Contains(room.Polygon[i].GetF3Vector3()))
                    {
                        roomvertices.Add(room.Polygon[i].GetF3Vector3());
                    }
                }

                if (roomvertices.Count > 0)
                {
                    for (int i = 0; i < roomvertices.Count; i++)
                    {
                        // Includes the closing edge: 4 kept room vertices give the edges 0-1, 1-2,
                        // 2-3 and 3-0.
                        roomLines.Add(new Template2<Vector3>(roomvertices[i],
                            roomvertices[(i + 1) % roomvertices.Count]));
                    }
                }
            }

            foreach (var wall in this.Walls)
            {
                var b = false;
                for (int i = 0; i < roomLines.Count; i++)
                {
                    var roomLine = roomLines[i];
                    // A wall matches a room edge in either direction, with each endpoint within
                    // 0.001.
                    if ((roomLine.v1.EqualsWithEpsilonLower(wall.V1.P.GetF3Vector3(), 0.001f) &&
                         roomLine.v2.EqualsWithEpsilonLower(wall.V2.P.GetF3Vector3(), 0.001f)) ||
                        (roomLine.v2.EqualsWithEpsilonLower(wall.V1.P.GetF3Vector3(), 0.001f) &&
                         roomLine.v1.EqualsWithEpsilonLower(wall.V2.P.GetF3Vector3(), 0.001f)))
                    {
                        b = true;
                        break;
                    }
                }

                if (!b)
                {
                    this.graph.AddEdge(wall.V1.P, wall.V2.P);
                }
            }
        }

        /// <summary>
        /// Rebuilds the door-aware graph, runs the depth-first path search with this level, and
        /// logs only when the search takes over a second. Each path becomes a Room named 房间 plus
        /// its index, made clockwise by MakeCW, with ids filled from
        /// HouseHelper.House.GetCurrentVertexs rather than from this level's Vertices.
        /// </summary>
        public List<Room> SearchRooms()
        {
            this.RefreshGraphWithDoorEdge();
            Stopwatch sw = Stopwatch.StartNew();
            this._depthFirstPaths.Init(this.graph);
            this._depthFirstPaths.SearchPaths(this);
            sw.Stop();
            if (sw.ElapsedMilliseconds > 1000L)
            {
                Debug.Log("SearchPaths ElapsedMilliseconds  " + sw.ElapsedMilliseconds);
            }

            List<Room> rects = new List<Room>();
            for (var i = 0; i < this._depthFirstPaths.Paths.Count; i++)
            {
                Room r = new Room();
                r.Name = $"房间{i}";
                r.Polygon = new List<Vector3>(this._depthFirstPaths.Paths[i]);
                r.MakeCW();
                r.FillId(HouseHelper.House.GetCurrentVertexs());
                rects.Add(r);
            }

            return rects;
        }

        /// <summary>
        /// Takes the degree-1 vertices of the room-free graph, which are the dead ends of open wall
        /// chains. For every pair of them it stores the BFS shortest path under a fresh id.
        /// Example: dead ends a, b and c give the pairs a-b, a-c and b-c; a pair in separate chains
        /// has no path and is skipped. Keys are new on every call.
        /// </summary>
        public Dictionary<string, Vector3[]> SearchSingleWalls()
        {
            this.RefreshGraphWithoutRoom();
            List<Vector3> vertices = new List<Vector3>();
            foreach (var vertex in this.graph.Vertices)
            {
                if (this.graph.Degree(vertex) == 1)
                {
                    vertices.Add(vertex);
                }
            }

            List<Template2<Vector3>> combination = new List<Template2<Vector3>>();
            for (int i = 0; i < vertices.Count; i++)
            {
                for (int j = i + 1; j < vertices.Count; j++)
                {
                    combination.Add(new Template2<Vector3>(vertices[i], vertices[j]));
                }
            }

            //配对的点可能出现两条最短路径 出现第二条路径时 因为是以第一条路径为准会出现部分路径有重复
            Dictionary<string, Vector3[]> rects = new Dictionary<string, Vector3[]>();
            BreadthFirstShortestPaths bfsp = null;
            foreach (var com in combination)
            {
                bfsp = new BreadthFirstShortestPaths(this.graph, com.v1);
                if (bfsp.HasPathTo(com.v2))
                {
                    List<Vector3> path = new List<Vector3>(bfsp.ShortestPathTo(com.v2));
                    if (path.Count > 0)
                    {
                        rects.Add(IDUtils.NewId(), path.ToArray());
                    }
                }
            }

            return rects;
        }

        /// <summary>
        /// With no rooms this returns the Walls list itself, not a copy, so changing the result
        /// changes the level. Otherwise a wall counts as single when it is, by reference, in no
        /// room's currentRoomWall, which GetCurrentRoomWall refreshes before each check.
        /// </summary>
        public List<WallBase> GetSingleWalls()
        {
            List<WallBase> singleWallList = new List<WallBase>();
            if (this.Rooms.Count == 0)
            {
                return this.Walls;
            }

            foreach (var wallBase in this.Walls)
            {
                var haswall = false;
                foreach (var room in this.Rooms)
                {
                    room.GetCurrentRoomWall();
                    foreach (var roomWall in room.currentRoomWall)
                    {
                        if ((object)wallBase == (object)roomWall)
                        {
                            haswall = true;
                            break;
                        }
                    }

                    if (haswall)
                    {
                        break;
                    }
                }

                if (!haswall)
                {
                    singleWallList.Add(wallBase);
                }
            }

            return singleWallList;
        }

        /// <summary>
        /// Each vertex, wall, room and component is cloned and added through the Add methods, which
        /// drop duplicates under their equality. Name is copied only when non-empty; otherwise the
        /// copy keeps the freshly generated id its constructor set as Name, not the copied Id.
        /// </summary>
        public override object Clone()
        {
            Level level = new Level();

            level.Id = string.Copy(this.Id);
            if (!string.IsNullOrEmpty(this.Name))
            {
                level.Name = string.Copy(this.Name);
            }

            level.Height = this.Height;

            foreach (var vertex in this.Vertices)
            {
                level.AddVertex((Vertex)vertex.Clone());
            }

            foreach (var wall in this.Walls)
            {
                level.AddWall((WallBase)wall.Clone());
            }

            foreach (var room in this.Rooms)
            {
                level.AddRoom((Room)room.Clone());
            }

            foreach (var com in this.HouseComponents)
            {
                level.AddComponent((HouseComponent)com.Clone());
            }

            return level;
        }

        //仅剥离装饰物、拖动管线或者标签后
        public object CloneUsedData()
        {
            // Same steps as Clone, except that walls are copied with WallBase.CloneUsedData
            // instead of Clone.
            Level level = new Level();

            level.Id = string.Copy(this.Id);
            if (!string.IsNullOrEmpty(this.Name))
            {
                level.Name = string.Copy(this.Name);
            }

            level.Height = this.Height;

            foreach (var vertex in this.Vertices)
            {
                level.AddVertex((Vertex)vertex.Clone());
            }

            foreach (var wall in this.Walls)
            {
                level.AddWall((WallBase)wall.CloneUsedData());
            }

            foreach (var room in this.Rooms)
            {
                level.AddRoom((Room)room.Clone());
            }

            foreach (var com in this.HouseComponents)
            {
                level.AddComponent((HouseComponent)com.Clone());
            }

            return level;
        }
    }
}
