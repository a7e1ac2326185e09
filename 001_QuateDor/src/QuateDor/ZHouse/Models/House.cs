/*
 * The root of a saved house: a list of levels plus a current-level index. Most queries and edits
 * are forwarded to Levels[index] with no bounds check, so they throw if the list is empty or the
 * index is out of range. FillData, FillDataCache and FillId each call the level method of the same
 * name on every level in order. AddLevel makes the new level current, and Clear resets the house
 * to one empty current level. ResetVerticesEnum recomputes vertex roles from the components that
 * split walls.
 */
using System;
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;
using UnityEngine;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Utils;

namespace QuateDor.ZHouse.Models
{
    [Serializable]
    public class House
    {
        private string time;
        private int index;

        private string id;
        /// <summary>
        /// The value 2.1 marks draw mode; see IsDrawMode.
        /// </summary>
        public float Version; //版本号 1.1 ,2.0 

        public float RotationCompass;
        public List<Level> Levels;

        public House()
        {
            id = string.Empty;
            RotationCompass = -1;
            Levels = new List<Level>();
        }

        public string Id
        {
            get => id;
            set => id = value;
        }

        public string Time
        {
            get => time;
            set => time = value;
        }

        public bool IsDrawMode()
        {
            // Exact float comparison with 2.1f, so only a value stored from the same float literal
            // matches.
            return Version == 2.1f;
        }

        public void FillData()
        {
            for (var i = 0; i < Levels.Count; i++) Levels[i].FillData();
        }

        public void FillDataCache()
        {
            for (var i = 0; i < Levels.Count; i++) Levels[i].FillDataCache();
        }

        public void FillId()
        {
            for (var i = 0; i < Levels.Count; i++) Levels[i].FillId();
        }

        /// <summary>
        /// 清除所有对象
        /// </summary>
        public void Clear()
        {
            // Each level is cleared before the list is emptied. A fresh Level is then added, which
            // AddLevel makes current at index 0.
            foreach (var vLevel in Levels)
            {
                vLevel.Clear();
            }
            Levels.Clear();
            AddLevel(new Level());
        }


        [JsonIgnore]
        public int LevelIndex
        {
            get => index;
            set
            {
                // Out-of-range values are logged and ignored, and the previous index stays. For
                // example, with 2 levels, setting 2 changes nothing.
                if (value < 0 || value >= Levels.Count)
                {
                    LogUtils.Log("error level index");
                    return;
                }

                index = value;
            }
        }

        public void AddLevel(Level level)
        {
            // Uses Level's equality through Contains, so adding the same level twice only logs.
            if (Levels.Contains(level))
            {
                LogUtils.Log(level + " has exist!!!");
                return;
            }

            Levels.Add(level);

            // The newly added level always becomes the current one.
            index = Levels.Count - 1;
        }

        /// <summary>
        /// The add and remove methods below all act on Levels[index] and do not check the index.
        /// </summary>
        public void AddVertexToCurrentLevel(Vertex vertex)
        {
            Levels[index].AddVertex(vertex);
        }

        public void AddWallToCurrentLevel(WallBase wall)
        {
            Levels[index].AddWall(wall);
        }

        public void AddRoomToCurrentLevel(Room room)
        {
            Levels[index].AddRoom(room);
        }

        public void AddComponentToCurrentLevel(HouseComponent component)
        {
            Levels[index].AddComponent(component);
        }

        public void RemoveVertexToCurrentLevel(Vertex vertex)
        {
            Levels[index].RemoveVertex(vertex);
        }

        public void RemoveWallToCurrentLevel(WallBase wall)
        {
            Levels[index].RemoveWall(wall);
        }

        public void RemoveRoomToCurrentLevel(Room room)
        {
            Levels[index].RemoveRoom(room);
        }

        public void RemoveComponentToCurrentLevel(HouseComponent component)
        {
            Levels[index].RemoveComponent(component);
        }

        /// <summary>
        /// 读档后恢复顶点类型：分割墙的构件两端处为ComponentPoint，其余为WallPoint
        /// </summary>
        public void ResetVerticesEnum()
        {
            // For each level, collects the ends of every component that splits a wall. Each vertex
            // is then marked ComponentPoint if it lies near one of those ends, and WallPoint
            // otherwise.
            foreach (var level in Levels)
            {
                var ends = new List<Vector3>();
                foreach (var c in level.HouseComponents)
                {
                    if (!c.DockSpiltWall())
                    {
                        continue;
                    }
                    // Curve walls contribute their two end positions directly.
                    var curve = c as CurveWall;
                    if (curve != null)
                    {
                        ends.Add(curve.V1);
                        ends.Add(curve.V2);
                        continue;
                    }
                    // Any other splitting component must be a BoundComponent, or the cast throws.
                    // Its ends are centre ± half its width along Axis; Abs keeps the offset
                    // pointing along Axis even when Size.x is negative.
                    var bound = (BoundComponent)c;
                    var half = bound.Axis * Math.Abs(bound.Size.x) * 0.5f;
                    var wall = level.Walls.Find(w => w.Id == bound.AlignId);
                    foreach (var p in new[] { bound.Center - half, bound.Center + half })
                    {
                        var dir = wall == null ? Vector3.zero : wall.GetDirection();
                        // With an aligned wall, each end is projected onto that wall's centre
                        // line. For example, a wall from the origin along +x and an end at (1.5,
                        // 0, 0.1) give (1.5, 0, 0). Without an aligned wall, the raw end is kept.
                        ends.Add(wall == null ? p : wall.V1.P + dir * Vector3.Dot(p - wall.V1.P, dir));
                    }
                }
                foreach (var v in level.Vertices)
                {
                    // Compares positions ignoring y, within a tolerance of 0.01.
                    v.VertexEnum = ends.Exists(e => e.IgnoreYVector3().EqualsWithEpsilonLower(v.P.IgnoreYVector3(), 0.01f)) ? VertexEnum.ComponentPoint : VertexEnum.WallPoint;
                }
            }
        }

        public Level FindCurrentLevel()
        {
            return Levels[index];
        }

        //通过Id查找当前楼层的vertex
        public Vertex FindCurrentLevelVertex(string id)
        {
            return Levels[index].GetVertex(id);
        }

        public Vertex FindCurrentLevelVertex(Vector3 value)
        {
            return Levels[index].GetVertex(value);
        }

        //通过Id查找当前楼层的wall
        public WallBase FindCurrentLevelWall(string id)
        {
            return Levels[index].GetWall(id);
        }

        //通过vertex寻找关联墙体
        public List<WallBase> FindWallListByVertexID(string id)
        {
            return Levels[index].FindWallListByVertexID(id);
        }

        public List<WallBase> FindWallListByVertexID(string id,Vector3 directionLine)
        {
            return Levels[index].FindWallListByVertexID(id,directionLine);
        }
        
        /// <summary>
        /// 找到包含顶点且方向与directionLine相同（平行）的所有墙
        /// </summary>
        /// <param name="id"></param>
        /// <param name="directionLine"></param>
        /// <returns></returns>
        public List<WallBase> FindWallListByVertexIDOfSameDir(string id, Vector3 directionLine)
        {
            return Levels[index].FindWallListByVertexIDOfSameDir(id, directionLine);
        }

        public WallBase FindWallByVertexID(string id1, string id2)
        {
            return Levels[index].FindWallByVertexID(id1, id2);
        }

        //通过vertex寻找墙的房间数据
        public List<WallBase> FindWallListByRoom(string[] vertexid)
        {
            return Levels[index].FindWallListByRoom(vertexid);
        }

        //找到第二顶点指向第一顶点的墙体
        public WallBase FindSecondVertexSideWall(Vertex vertexStart, Vertex vertexEnd)
        {
            return Levels[index].FindSecondVertexSideWall(vertexStart, vertexEnd);
        }


        /// <summary>
        /// 通过该点查找墙体
        /// </summary>
        /// <param name="point"></param>
        /// <param name="wallBases"></param>
        /// <returns></returns>
        public WallBase FindCurrentLevelWallByPoint(Vector3 point, List<WallBase> wallBases)
        {
            // Returns the first wall with either endpoint at point, or null.
            foreach (var wallBase in wallBases)
            {
                if (wallBase.V1.P.EqualsWithEpsilonLower(point) ||
                    wallBase.V2.P.EqualsWithEpsilonLower(point))
                    return wallBase;
            }

            return null;
        }

        //通过该点查找墙体 多个墙体则返回较窄墙体,并且墙体方向和direction有偏差
        public WallBase FindCurrentLevelWallByPoint(Vector3 point, List<WallBase> wallBases,Vector3 direction)
        {
            // wall keeps the thinnest non-parallel match. _wall remembers the last parallel match
            // and is returned only when no non-parallel wall touches the point.
            WallBase wall = null;
            WallBase _wall = null;
            foreach (var wallBase in wallBases)
            {
                if (wallBase.V1.P.EqualsWithEpsilonLower(point) ||
                    wallBase.V2.P.EqualsWithEpsilonLower(point))
                {
                    // Uses Unity's approximate Vector3 inequality against the direction and its
                    // negation. For example, a wall along −x counts as parallel to (1, 0, 0).
                    if (direction != wallBase.GetDirection() && direction != -wallBase.GetDirection())
                    {
                        if (wall == null)
                            wall = wallBase;
                        else
                        {
                            // Strictly thinner only, so on equal thickness the earlier wall is
                            // kept.
                            if (wall.Tickness > wallBase.Tickness)
                            {
                                wall = wallBase;
                            }
                        }
                    }
                    else
                    {
                        _wall = wallBase;
                    }
                }
            }

            if (wall != null)
            {
                return wall;
            }

            return _wall;
        }

        //通过Id查找当前楼层的room
        public Room FindCurrentLevelRoom(string id)
        {
            return Levels[index].GetRoom(id);
        }

        /// <summary>
        /// 通过wall查找room
        /// </summary>
        /// <param name="wallBase"></param>
        /// <returns></returns>
        public Room FindRoomByWall(WallBase wallBase)
        {
            return Levels[index].FindRoomByWall(wallBase);
        }

        /// <summary>
        /// 根据墙体获取房间数量
        /// </summary>
        /// <param name="wallBase"></param>
        /// <returns></returns>
        public int GetRoomCountByWall(WallBase wallBase)
        {
            return Levels[index].GetRoomCountByWall(wallBase);
        }

        //通过Id查找当前楼层的component
        public HouseComponent FindCurrentLevelComponent(string id)
        {
            return Levels[index].GetComponent(id);
        }

        public HouseComponent FindCurrentLevelComponent(Vertex vertex1,
            Vertex vertex2)
        {
            return Levels[index].GetComponent(vertex1, vertex2);
        }

        //获取或者设置当前层高
        public float GetCurrentHeight()
        {
            return Levels[index].Height;
        }

        public void SetCurrentHeight(float height)
        {
            Levels[index].Height = height;
        }

        public Level GetCurrentLevel()
        {
            return Levels[index];
        }

        public List<Vertex> GetCurrentVertexs()
        {
            return Levels[index].Vertices;
        }

        public List<WallBase> GetCurrentWalls()
        {
            return Levels[index].Walls;
        }

        public List<Room> GetCurrentRooms()
        {
            return Levels[index].Rooms;
        }

        public List<HouseComponent> GetCurrentComponents()
        {
            return Levels[index].HouseComponents;
        }

        public House Clone()
        {
            var house = new House();
            house.id = string.Copy(id);
            house.Version = Version;
            house.RotationCompass = RotationCompass;

            // Each level is cloned, and the current index is carried over.
            foreach (var level in Levels) house.Levels.Add((Level) level.Clone());
            house.index = index;

            return house;
        }

        public House CloneUsedData()
        {
            var house = new House();
            house.id = string.Copy(id);
            house.Version = Version;
            house.RotationCompass = RotationCompass;

            // Uses each level's CloneUsedData. The index is not copied, so the copy's current
            // level is the first one.
            foreach (var level in Levels) house.Levels.Add((Level) level.CloneUsedData());

            return house;
        }
    }
}
