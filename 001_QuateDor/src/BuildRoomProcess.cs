/*
 * Turns the current drawing step into rooms. Process either rebuilds the level's rooms or only
 * moves the draw point, then may push an undo command and makes the end point the next start.
 * Rebuilding converts walls and the components flagged by DockSpiltWall into integer HouseLine
 * segments, lets the room search find closed loops, and turns each loop into a Room with vertex
 * ids. Each found room is then matched against the level's rooms: matches are kept or refreshed
 * and the rest are created, replacing an old room that contains the new center when room division
 * is allowed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using IxdaDor;
using QuateDor.ZHouse;
using QuateDor.ZHouse.Data;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Utils;
using System.IO;

public class BuildRoomProcess : BaseProcess
{
    private readonly HouseDrawingModel _model = Singleton<HouseDrawingModel>.Instance;

    public BuildRoomProcess() : base(ProcessEventType.BuildRoom) { }

    /// <summary>
    /// The RebuildRoom flag, set by AutoDrawProcess, chooses between a full room search and a plain
    /// draw-point move; the size refresh and the ReBuildOutWall event run in both cases.
    /// </summary>
    public override void Process()
    {
        if (_model.RebuildRoom)
        {
            RebuildRoom();
        }
        else
        {
            Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController().ModifyDrawPoint(_model.EndPos);
        }
        Singleton<DrawModeSize>.Instance.Refresh();

        // An undo command is pushed only when the event carried no parameter, so events raised
        // with a parameter leave the undo history unchanged.
        if (GetParam() == null)
        {
            Singleton<HouseDriver>.Instance.UndoRedo.AddCommand(new HouseCommand());
        }
        // The end point becomes the start of the next segment; CreateNewRoomPrompt, which runs
        // earlier in this call, still saw the previous start.
        _model.StartPos = _model.EndPos;
        EventDispatcher.Trigger("ReBuildOutWall");
    }

    /// <summary>
    /// Runs a WallDeleteCommand for walls whose endpoints are no farther apart than the wall's
    /// thickness, e.g. a wall 0.1 long with thickness 0.24; a null or empty wall list returns at
    /// once.
    /// </summary>
    private void DeleteInvalidWall()
    {
        List<WallBase> wallBases = HouseHelper.House.GetCurrentWalls();
        if (wallBases == null || wallBases.Count == 0)
        {
            return;
        }
        for (int i = 0; i < wallBases.Count; i++)
        {
            WallBase wallBase = wallBases[i];
            if (Vector3.Distance(wallBase.V1.P, wallBase.V2.P) <= wallBase.Tickness)
            {
                WallDeleteCommand wallDeleteCommand = new WallDeleteCommand(HouseHelper.House.FindCurrentLevelWall(wallBase.Id));
                wallDeleteCommand.Execute();
            }
        }
    }

    /// <summary>
    /// Returns without changes when the current level has no controller or the room search yields
    /// null; an empty search result only moves the draw point.
    /// </summary>
    private void RebuildRoom()
    {
        LevelController lc = Singleton<HouseDriver>.Instance.LMgr.GetController(Global3D.LevelIndex);
        if (lc != null)
        {
            List<Room> roomsList = SearchRooms(lc.level);    
            if (roomsList == null)
            {
                return;
            }

            List<Room> preRooms = lc.level.Rooms;
            List<Room> deleteRooms = new List<Room>();

            if (roomsList.Count > 0)
            {
                for (int i = 0; i < roomsList.Count; i++)
                {
                    // Per found room, isnewRoom stays true unless Room.Equals matches an existing
                    // room, modifyRoom holds a match whose vertex count differs, and roomName
                    // carries the name of a replaced room.
                    bool isnewRoom = true;
                    Room modifyRoom = null;
                    Room tempRoom = roomsList[i];
                    string roomName = string.Empty;
                    for (int j = 0, jLen = preRooms.Count; j < jLen; j++)
                    {

                        bool res = tempRoom.Equals(preRooms[j]);

                        if (res)
                        {
                            // A match with a different vertex count, e.g. 4 stored vertices
                            // against 5 found, has its controller refreshed instead of being
                            // created again.
                            if (!tempRoom.Vertex.Length.Equals(preRooms[j].Vertex.Length))
                            {
                                modifyRoom = preRooms[j];
                            }
                            isnewRoom = false;
                            break;
                        }
                        else if (Global3D.canDivideRoom)
                        {
                            // When room division is allowed, an old room whose polygon contains
                            // the new room's center is treated as split: its controller is
                            // released, it leaves the level, and its name passes to the new room.
                            bool current = preRooms[j].InPolygon.PointInPolygon(tempRoom.CalculateCenter());
                            if (current && !deleteRooms.Contains(preRooms[j]))
                            {
                                deleteRooms.Add(preRooms[j]);

                                if (Singleton<HouseDriver>.Instance.RMgr.Controllers[preRooms[j].Id] != null)
                                {
                                    //删除旧房间
                                    roomName = preRooms[j].Name;
                                    RoomController rctl = Singleton<HouseDriver>.Instance.RMgr.Controllers[preRooms[j].Id] as RoomController;
                                    rctl.Release();
                                    Singleton<HouseDriver>.Instance.RMgr.Controllers.Remove(preRooms[j].Id);
                                    lc.level.Rooms.Remove(preRooms[j]);
                                }

                                // Leaves the inner loop at the first such containing room, so at
                                // most one old room is recorded per found room.
                                break;
                            }
                        }
                    }
                    

                    if (isnewRoom)
                    {
                        //提示是否为墙外绘制
                        CreateNewRoomPrompt(roomsList[i]);
                        // New rooms get a fresh id from IDUtils.NewId, then the replaced room's
                        // name or, when nothing was replaced, a name from SetRoomName.
                        roomsList[i].Id = IDUtils.NewId();
                        if (string.IsNullOrEmpty(roomName))
                        {
                            roomsList[i].Name = SetRoomName(preRooms);
                        }
                        else 
                        {
                            roomsList[i].Name = roomName;
                        }
                        // The room joins the current level before its controller is created from
                        // it, and the draw point and visible wall lines are updated afterwards.
                        HouseHelper.House.AddRoomToCurrentLevel(roomsList[i]);
                        Singleton<HouseDriver>.Instance.RMgr.Create(roomsList[i]);
                        Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController().ResetPosition();
                        Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController().UpdateCanSeeWallLine();
                        Singleton<HouseDriver>.Instance.VMgr.DeleteVertexWithOutUse();
                    }
                    else if (modifyRoom != null)
                    {
                        (Singleton<HouseDriver>.Instance.RMgr.Controllers[modifyRoom.Id] as RoomController).RefreshDataAfterVertexClear();
                        // A refreshed room changes the outline, so the outer wall rebuild is
                        // requested here as well as at the end of Process.
                        EventDispatcher.Trigger("ReBuildOutWall");
                    }
                }
                deleteRooms.Clear();
            }
            else 
            {
                // No rooms were found, so only the draw point moves to the end position.
                Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController().ModifyDrawPoint(_model.EndPos);
            }
        }
    }

    /// <summary>
    /// Returns the lowest number from 1 to count+1 not yet used after the name prefix: names
    /// {prefix1, prefix2} give prefix3, {prefix2} gives prefix1, and an empty list gives prefix1.
    /// </summary>
    public string SetRoomName(List<Room> existRooms) 
    {
        List<string> allName = new List<string>();
        string result = "房间1";
        foreach (var room in existRooms) 
        {
            allName.Add(room.Name);
        }
        for (int i = 0; i < allName.Count; i++)
        {
            if (allName.Contains("房间" + (i + 1)))
            {
                result = "房间" + (i + 2);
                continue;
            }
            else 
            {
                result = "房间" + (i + 1);
                break;
             }
        }
        return result;
    }

    private void ClearDrawPoint(Room room)
    {
    }


    /// <summary>
    /// Offers a confirmation only in draw mode, when a wall connects at the current start point and
    /// that wall's eye point lies outside the new room's polygon.
    /// </summary>
    private void CreateNewRoomPrompt(Room newRoom)
    {
        if (!HouseHelper.House.IsDrawMode() || newRoom == null)
        {
            return;
        }
        Vector3[] points = newRoom.Polygon.ToArray();
        WallBase preWall = HouseHelper.GetConnectWallByVertex(_model.StartPos);
        if (preWall == null)
        {
            return;
        }
        bool isOutWall = false;
        if (MathHelper.PointInPolygon(preWall.eye, points))
        {
            return;
        }
        // lp1 is the eye projected onto the wall seen from the eye, and v1b sits 0.01 past lp1 on
        // the side away from the eye, probing just beyond that wall.
        var cansee = preWall.GetCanSeeWallByEye(preWall.eye);
        Vector3 eye = new Vector3(-100, 0, -100);
        Vector3 lp1 = new Dest.Math.Segment3(cansee.v1, cansee.v2).Project(preWall.eye);
        Vector3 v1b = lp1 + (lp1 - preWall.eye).normalized * 0.01f;
        // The room counts as drawn outside the wall if v1b, the point 0.5 from the fixed point
        // (-100,0,-100) toward v1b, or the midpoint of those two lies inside the room polygon.
        if (MathHelper.PointInPolygon(v1b, points) || MathHelper.PointInPolygon(eye + (v1b - eye).normalized * 0.5f, points) || MathHelper.PointInPolygon((eye + v1b) * 0.5f, points))
        {
            isOutWall = true;
        }

        //点吸附时产生的墙体不提示（该处逻辑用来识别点是否吸附到墙体上才产生的墙体）
        List<WallBase> walls = HouseHelper.House.GetCurrentWalls().FindAll(wb => wb.V1.P.EqualsWithEpsilonLower(preWall.V1.P, MathUtils.Epsilon_Lower) || wb.V2.P.EqualsWithEpsilonLower(preWall.V1.P, MathUtils.Epsilon_Lower));
        // More than two walls meeting at the connected wall's V1 within Epsilon_Lower suppress the
        // prompt.
        if (walls.Count > 2)
        {
            return;
        }
        // The prompt also requires Global3D.drawindOutArea to be set.
        if (!Global3D.drawindOutArea)
        {
            return;
        }
        //判断是否在墙外绘制
        if (isOutWall)
        {
            // Cancelling calls the draw UI's Undo to take back the step, while the confirm action
            // leaves the drawing as it is.
            Action undoAction = () =>
            {
                UIManager.Instance.DrawUI.Undo();
                return;
            };
            MessageBoxUI.Instance.Display(
                string.Empty,
                "当前绘制为墙外绘制，是否继续操作？",
                () =>
                {
                    //不应该撤回，因为有滑动需求
                    return;
                },
                undoAction,
                false,
                true);
        }
    }

    /// <summary>
    /// Returns null when the room search returns null; otherwise one Room per found loop, named
    /// from its loop index and ordered clockwise with vertex ids filled.
    /// </summary>
    private List<Room> SearchRooms(Level level)
    {
        List<HouseLine> lines = new List<HouseLine>();

        //将墙体转换成HouseLine
        foreach (var wall in level.Walls)
        {
            Vector3 p0 = wall.V1.P;
            Vector3 p1 = wall.V2.P;
            lines.Add(NewHouseLine(p0, p1));
        }
        //将家具感应墙
        var componentLines = GetComponentLine(level);
        lines.AddRange(componentLines);
        //调用HouseLine.SearchRoom算法查找HouseRoom列表
        var houseRooms = QuateDor.ZHouse.HouseLine.SearchRoom.Search(lines, null);
        if (houseRooms == null)
        {
            return null;
        }
        //根据HouseRoom列表重建room
        List<Room> rooms = new List<Room>();

        for (int i = 0; i < houseRooms.Count; i++)
        {
            List<HouseLine> mainLines = houseRooms[i].Lines;
            List<Vector3> points = new List<Vector3>();
            foreach (var item in mainLines)
            {
                HousePoint t0 = item.P0;

                // Each loop line contributes its start point scaled back from integer thousandths
                // to world units, e.g. 1250 becomes 1.25, followed by any line endpoints lying
                // inside it.
                points.Add(new Vector3(t0.X / 1000.0f, 0, t0.Y / 1000.0f));
                //以线段为区间查找区间内的点
                List<Vector3> subLine = SearchSubLine(item, lines);
                if (subLine != null)
                {
                    points.AddRange(subLine);
                }
            }

            Room roomHistory = new Room();
            roomHistory.Name = "房间" + i;
            roomHistory.Polygon = points;
            // MakeCW orders the polygon before FillId maps each point to a current vertex id.
            roomHistory.MakeCW();
            FillId(roomHistory, HouseHelper.House.GetCurrentVertexs());
            rooms.Add(roomHistory);
        }
        return rooms;
    }

    /// <summary>
    /// Works on the XZ plane in integer thousandths: x 1.2344 rounds to 1.234 and becomes 1234, and
    /// the y coordinate is dropped.
    /// </summary>
    private HouseLine NewHouseLine(Vector3 p0, Vector3 p1)
    {
        double p0X = Math.Round(p0.x, 3);
        double p0Y = Math.Round(p0.z, 3);
        double p1X = Math.Round(p1.x, 3);
        double p1Y = Math.Round(p1.z, 3);
        HousePoint hp0 = new HousePoint((int)(p0X * 1000), (int)(p0Y * 1000));
        HousePoint hp1 = new HousePoint((int)(p1X * 1000), (int)(p1Y * 1000));
        return new HouseLine(hp0, hp1);
    }

    /// <summary>
    /// Rebuilds the Vertex id array with one slot per polygon point; a point matched by FindByData
    /// takes that vertex's id and is moved to the vertex's exact position if any coordinate
    /// differs, while unmatched slots stay null.
    /// </summary>
    private void FillId(Room r, List<Vertex> vertex)
    {
        if (vertex == null && r.Vertex.Length < 2)
        {
            return;
        }
        r.Vertex = new string[r.Polygon.Count];
        for (int i = 0; i < r.Polygon.Count; i++)
        {
            Vertex v = vertex.FindByData(r.Polygon[i]);
            if (v != null)
            {
                r.Vertex[i] = v.Id;

                Vector3 first = r.Polygon[i];
                Vector3 last = v.P;
                if (Mathf.Abs(first.x - last.x) > 0 || Mathf.Abs(first.y - last.y) > 0 || Mathf.Abs(first.z - last.z) > 0)
                {
                    r.Polygon[i] = v.P.Clone();
                }
            }
        }
    }

    /// <summary>
    /// Gives one line per component whose DockSpiltWall is true: bound components run from the
    /// midpoint of bounds 0 and 3 to the midpoint of bounds 1 and 2, other components use their
    /// CurveWall ends.
    /// </summary>
    private List<HouseLine> GetComponentLine(Level level)
    {
        List<HouseLine> lines = new List<HouseLine>();
        foreach (var item in level.HouseComponents)
        {
            if (item.DockSpiltWall())
            {
                BoundComponent bCom = (item as BoundComponent);
                Vector3 p0 = Vector3.zero, p1 = Vector3.zero;
                if (bCom != null)
                {
                    p0 = (bCom.bounds[0] + bCom.bounds[3]) * 0.5f;
                    p1 = (bCom.bounds[1] + bCom.bounds[2]) * 0.5f;
                    if (bCom.Type == ComponentEnum.BayWindow)
                    {
                        if (!string.IsNullOrEmpty(bCom.AlignId)) 
                        {
                            WallBase belongWall = level.Walls.Find(w => w.Id == bCom.AlignId);
                            if (belongWall != null) 
                            {
                                Vector3 direction = belongWall.GetDirection();
                                // A bay window aligned to a wall has both ends projected onto a
                                // segment through the wall's V1 along its direction, reaching 50
                                // units each way, so its line lies on the wall's line.
                                Dest.Math.Segment3 segment3 = new Dest.Math.Segment3(belongWall.V1.P + direction * 50, belongWall.V1.P - direction * 50);
                                p0 = segment3.Project(p0);
                                p1 = segment3.Project(p1);
                            }
                        }
                    }
                }
                else
                {
                    CurveWall curveWall = (item as CurveWall);
                    p0 = curveWall.V1;
                    p1 = curveWall.V2;
                }
                lines.Add(NewHouseLine(p0, p1));
            }
        }
        return lines;
    }

    /// <summary>
    /// 顺时针查找
    /// </summary>
    /// <param name="roomLine"></param>
    /// <param name="lines"></param>
    /// <returns></returns>
    private List<Vector3> SearchSubLine(HouseLine roomLine, List<HouseLine> lines)
    {
        // Collects each endpoint of the given lines that lies on roomLine but is not one of its
        // ends, without duplicates, and returns null when there are none.
        List<HousePoint> subPoints = new List<HousePoint>();
        foreach (var item in lines)
        {
            //是否已经包含
            if (!subPoints.Contains(item.P0))
            {
                //是否是端点
                bool f0 = roomLine.IsEndpoint(item.P0);
                //是否包含
                bool f1 = roomLine.Contains(item.P0);
                if (!f0 && f1)
                {
                    subPoints.Add(item.P0);
                }
            }
            //是否已经包含
            if (!subPoints.Contains(item.P1))
            {
                //是否是端点
                bool f0 = roomLine.IsEndpoint(item.P1);
                //是否包含
                bool f1 = roomLine.Contains(item.P1);
                if (!f0 && f1)
                {
                    subPoints.Add(item.P1);
                }

            }
        }
        if (subPoints.Count == 0)
        {
            return null;
        }
        //对subpoints排序
        HousePointExtension.SortDirection(subPoints, roomLine.Radian);

        // After SortDirection orders the points along roomLine.Radian, they are converted from
        // thousandths back to world units.
        List<Vector3> mainPoints = new List<Vector3>();
        foreach (var item in subPoints)
        {
            mainPoints.Add(new Vector3(item.X / 1000.0f, 0, item.Y / 1000.0f));
        }
        return mainPoints;
    }
}
