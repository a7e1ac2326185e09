/*
 * Finishes a wall-drawing gesture by reconciling the drawn segment from the shared
 * HouseDrawingModel with the walls already on the current level. Process first takes a snapshot of
 * every wall as a segment keyed by id. It may then snap the drawn end or start onto a nearby wall,
 * trying AdjustEndPos, then AdjustStartPos, then AdjustEndPosByBound. Next it sorts the stroke
 * into cases and, for each case, merges, moves vertices, splits a wall, or creates a real or
 * fictitious wall. AfterCreateWall then updates the length label. Finally AdjustWallAction hands
 * any pending adjust move, recorded in this object's fields during snapping, over to the model.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Unity;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Utils;
using IxdaDor;

/// <summary>
/// Registered for ProcessEventType.DrawingEnd. State is kept between calls: hasAdjustAction and the
/// adjust positions stay set until AdjustWallAction consumes them, while hasAdjustComplete is reset
/// at the start of every Process.
/// </summary>
public class DrawingEndProcess : BaseProcess
{
    /// <summary>
    /// 画墙数据模型
    /// </summary>
    readonly HouseDrawingModel _model = Singleton<HouseDrawingModel>.Instance;
    /// <summary>
    /// 是否已经完成自适应，防止重复自适应
    /// </summary>
    bool hasAdjustComplete = false;
    /// <summary>
    /// 是否需要做自适应移动操作
    /// 仅为满足 绘点的时候的移动操作，最后关联的墙间距交互
    /// </summary>
    bool hasAdjustAction = false;
    /// <summary>
    /// 自适应移动的起点
    /// </summary>
    Vector3 adjustActionStartPos = Vector3.zero;
    /// <summary>
    /// 自适应移动的终点
    /// </summary>
    Vector3 adjustActionEndPos = Vector3.zero;

    /// <summary>
    /// 两个墙体相连
    /// </summary>
    const float HALFNUMBER = 0.5f;
    const float ONEHALFNUMBER = 1.5f;


    /// <summary>
    /// Binds this process to the DrawingEnd event type through the base constructor.
    /// </summary>
    public DrawingEndProcess() : base(ProcessEventType.DrawingEnd) { }

    /// <summary>
    /// Entry point when a stroke ends. The order matters: snapping may move wall vertices and model
    /// positions, so the segment cache is rebuilt after it. Case analysis then keys on whether the
    /// end lands inside a wall and whether existing vertices lie on the stroke. AfterCreateWall and
    /// AdjustWallAction run only on paths that do not return early.
    /// </summary>
    public override void Process()
    {
        // The dictionary maps wall id to a segment from V1 to V2. Dictionary.Add throws if two
        // walls share an id.
        List<WallBase> walls = HouseHelper.House.GetCurrentWalls();
        Dictionary<string, Dest.Math.Segment3> segs = new();
        foreach (WallBase info in walls)
        {
            segs.Add(info.Id, new Dest.Math.Segment3(info.V1.P, info.V2.P));
        }
        hasAdjustComplete = false;
        // Snapping runs only when the model requests it and no fictitious wall controller is
        // active.
        if (_model.IsNeedAdjust && Singleton<HouseDriver>.Instance.WMgr.FictitiousWallBC == null)
        {
            AdjustNearWallVertex(walls, segs);
            // Snapping can assign new positions to wall vertices, for example drawingWall.V1.P, so
            // the cached segments are rebuilt from the same wall objects to match.
            segs.Clear();
            foreach (WallBase info in walls)
            {
                segs.Add(info.Id, new Dest.Math.Segment3(info.V1.P, info.V2.P));
            }
        }
        // Receives the start and end after any snap, because it reads the model only after
        // AdjustNearWallVertex has finished.
        Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController().GetTempEyeNewPoint(_model.StartPos, _model.EndPos);

        Vector3 startPos = _model.StartPos;
        Vector3 endPos = _model.EndPos;
        // Unity returns a zero vector when normalizing a near-zero vector, so a stroke whose start
        // equals its end yields a zero direction here.
        Vector3 dir = (endPos - startPos).normalized;
        WallBase wallBase;
        // A wall already spans exactly these two positions, so nothing new is built. Only the
        // pending vertex merge and clearing of the fictitious controller happen, and Process
        // returns before AdjustWallAction runs.
        if ((wallBase = HouseHelper.FindWall(startPos, endPos)) != null)
        {
            CombineWall();
            ClearFictitiousWallController(Singleton<HouseDriver>.Instance.WMgr);
            return;
        }
        else
        {
            //第一次画墙从已存在墙体端点开始
            if (HouseHelper.House.IsDrawMode() && Singleton<HouseDriver>.Instance.WMgr.FictitiousWallBC == null)
            {
                foreach (WallBase wall in walls)
                {
                    //从墙体端点开始 画一堵和这堵墙一样的墙直接相连
                    if (Vector3.Distance(wall.V1.P, _model.StartPos) <= _model.WallThickness * HALFNUMBER
                       && Vector3.Distance(wall.V2.P, _model.EndPos) <= _model.WallThickness * HALFNUMBER)
                    {
                        Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController().ModifyDrawPoint(wall.V2.P);
                        return;
                    }
                    else if (Vector3.Distance(wall.V1.P, _model.EndPos) <= _model.WallThickness * HALFNUMBER
                        && Vector3.Distance(wall.V2.P, _model.StartPos) <= _model.WallThickness * HALFNUMBER)
                    {
                        Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController().ModifyDrawPoint(wall.V1.P);
                        return;
                    }
                }
            }
            // Stays empty unless endPos lies strictly inside some wall; roomV1 and roomV2 keep
            // Config3D.UnInitVector3 in that case.
            string segHasPointId = string.Empty;
            Vector3 roomV1 = Config3D.UnInitVector3;
            Vector3 roomV2 = Config3D.UnInitVector3;
            //检测是否是墙体起点
            foreach (KeyValuePair<string, Dest.Math.Segment3> item in segs)
            {
                // An end within 0.001 of a segment sets RebuildRoom and hides the wall label even
                // when it sits exactly on a wall endpoint. Only an interior hit records the id.
                // Example: wall (0,0,0)-(4,0,0) and end (2,0,0) give distance 0, match neither
                // endpoint, and so are recorded. The first interior hit ends the search.
                var distance = item.Value.DistanceTo(endPos);
                if (distance < 0.001f)
                {
                    _model.RebuildRoom = true;
                    UIManager.Instance.DrawUI.ShowWallLabel(false);
                    if (!endPos.EqualsWithEpsilonLower(item.Value.P0, 0.001f) &&
                        !endPos.EqualsWithEpsilonLower(item.Value.P1, 0.001f))
                    {
                        segHasPointId = item.Key;
                        //取到锚点法向量墙体起点和终点
                        roomV1 = item.Value.P0;
                        roomV2 = item.Value.P1;
                        break;
                    }
                }
            }
            //获取锚点被哪些墙体包含
            List<Dest.Math.Segment3> pointInWalls = new List<Dest.Math.Segment3>();
            // Counts every segment passing within 0.001 of startPos, whether the start is an
            // endpoint or interior, and collects those segments for PointInWallDirCount.
            int pInWallsCount = PointInWallCount(segs, startPos, ref pointInWalls);
            WallManager wMgr = Singleton<HouseDriver>.Instance.WMgr;
            Template2<Template2<Vector3>> wallVertexs;
            WallBase lastWallBase = null;
            DrawPointController drawPointController = Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController();
            // Cleared on every stroke; only the branch that finds the hit wall parallel to the
            // stroke sets it again.
            _model.OriginalStartPos = Vector3.zero;
            // The stroke ends inside an existing wall, recorded as segHasPointId with endpoints
            // roomV1 and roomV2.
            if (!String.IsNullOrEmpty(segHasPointId))
            {
                //有相交的墙体 A-C-F A-C-B
                List<WallBase> segHasPointWalls = walls.FindAll(w =>
                {
                    return (startPos.EqualsWithEpsilonLower(w.V1.P, 0.001f) ||
                            startPos.EqualsWithEpsilonLower(w.V2.P, 0.001f)) &&
                            w.GetDirection().IsParallel(dir);
                });
                if (segHasPointWalls.Count == 2)
                {
                    // Two parallel walls meet at the start and neither is the wall the end landed
                    // in, so those two collinear walls are merged into one through
                    // WallManager.CombineWall.
                    if (segHasPointWalls[0].Id != segHasPointId && segHasPointWalls[1].Id != segHasPointId) //图7
                    {
                        wallVertexs = new Template2<Template2<Vector3>>(new Template2<Vector3>(segHasPointWalls[0].V1.P, segHasPointWalls[0].V2.P),
                            new Template2<Vector3>(segHasPointWalls[1].V1.P, segHasPointWalls[1].V2.P));
                        //新增一条墙 两个墙之间合并
                        wMgr.CombineWall(wallVertexs.v1.v1, wallVertexs.v1.v2, wallVertexs.v2.v1, wallVertexs.v2.v2);
                    }
                    else
                    {
                        //创建墙体包含的新Vertex
                        Template2<Vector3> newVertexPosition = new Template2<Vector3>(startPos, endPos);
                        // The vertex at startPos, if any, decides whether the stroke can simply
                        // drag that vertex.
                        Vertex newVertex = Singleton<HouseDriver>.Instance.VMgr.GetByValue(newVertexPosition.v1);
                        //先平移墙体 再创建新墙体连接
                        if (newVertex != null)
                        {
                            //如果起始端点pointInWalls 只有2堵墙和画出来的墙体平行 那就直接平移就好 不创建墙体
                            int wallCount = HouseHelper.House.FindWallListByVertexID(newVertex.Id).Count;
                            // With exactly two walls on the start vertex, setting the controller's
                            // VValue moves the vertex to endPos and no wall is created.
                            if (wallCount == 2)
                            {
                                (Singleton<HouseDriver>.Instance.VMgr.Controllers[newVertex.Id] as VertexController).VValue = newVertexPosition.v2;
                                Debug.Log("图7-1  平移点");
                            }
                            else
                            {
                                Debug.Log("图7-2  创建新点");
                                //需要判断起始端点存不存在某墙体上
                                Vertex isVertex = HouseHelper.House.FindCurrentLevelVertex(_model.StartPos);
                                if (isVertex != null)
                                {
                                    Singleton<HouseDriver>.Instance.HMgr.UpdateDrawPointAlignID();
                                    Singleton<HouseDriver>.Instance.HMgr.UpdateDrawPointAlignID(isVertex);
                                }
                                Singleton<HouseDriver>.Instance.HMgr.EndAlignDrawPoint();
                            }

                        }

                        Debug.Log("图7");
                    }

                }
                else if (segHasPointWalls.Count == 1)
                {
                    //用于判断创建的墙体是不是选中的房间幕墙
                    string tmpWallbaseId = string.Empty;
                    //墙体不是房间墙要重新构建房间数据
                    if (!HouseHelper.IsRoomWall(segHasPointWalls[0].V1.P,
                        segHasPointWalls[0].V2.P, out tmpWallbaseId))
                    {
                        _model.RebuildRoom = false;
                    }

                    // Splitting by dragging is allowed unless the start coincides with a vertex of
                    // a door, window, bay window or curve wall, checked below.
                    bool isSplitEdit = true;
                    //获取当前门窗的点
                    List<HouseComponent> currentCompoent = HouseHelper.House.GetCurrentComponents().FindAll(c => c.Type.isAlignDoorOrWindow());
                    List<Vector3> vertexsCompoent = new List<Vector3>();
                    //将墙体幕墙的起始点和终点记录
                    foreach (HouseComponent c in currentCompoent)
                    {
                        if (c is CurveWall)
                        {
                            CurveWall cWall = c as CurveWall;
                            vertexsCompoent.Add(cWall.V1);
                            vertexsCompoent.Add(cWall.V2);
                        }
                        else
                        {
                            BoundComponent boundComponent = c as BoundComponent;
                            if (boundComponent == null)
                            {
                                continue;
                            }
                            //飘窗，处理两块区域
                            if (c is BayWindow)
                            {
                                vertexsCompoent.AddRange(boundComponent.GetComponentVertexList(ComponentEnum.BayWindow));
                            }
                            else if (c is BoundComponent)
                            {
                                vertexsCompoent.AddRange(boundComponent.GetComponentVertexList(ComponentEnum.None));
                            }
                        }
                    }
                    //墙体起始点是门窗唯一能拆分只留一个的点
                    foreach (Vector3 vertex in vertexsCompoent)
                    {
                        // A single match within 0.001 is enough to disable drag-splitting.
                        if (vertex.EqualsWithEpsilonLower(startPos, 0.001f))
                        {
                            isSplitEdit = false;
                            break;
                        }
                    }
                    // The start lies on two or more segments, so dragging it could disturb more
                    // than one wall.
                    if (isSplitEdit && pInWallsCount >= 2)
                    {
                        //需要将墙体拆分
                        if ((roomV1 - roomV2).normalized.IsParallel(dir))
                        {
                            isSplitEdit = false;
                            _model.OriginalStartPos = startPos; //图10-1
                            Debug.Log("图10-1");
                        }
                        else
                        {
                            // Otherwise, if the segments at the start differ in direction, a new
                            // wall is created straight from start to end. The non-drag branch
                            // below then splits the hit wall.
                            int wallDirCount = PointInWallDirCount(pointInWalls);
                            if (wallDirCount >= 2)
                            {
                                isSplitEdit = false;
                                CreateWallHandler(wMgr, startPos, endPos);
                                Debug.Log("图10-2");
                            }

                        }
                    }
                    // Drag path: the vertex at startPos moves to endPos, stretching the parallel
                    // wall. Only if the hit wall is not parallel to the stroke is it then split at
                    // endPos, with room rebuild forced on.
                    if (isSplitEdit)
                    {
                        //平移墙体 新墙体长度大于等于原来墙体
                        Template2<Vector3> newPosition = new Template2<Vector3>(startPos, endPos);
                        var old = Singleton<HouseDriver>.Instance.VMgr.GetByValue(newPosition.v1);
                        if (old != null)
                        {
                            (Singleton<HouseDriver>.Instance.VMgr.Controllers[old.Id] as VertexController).VValue = newPosition.v2;
                        }

                        if (!(roomV1 - roomV2).normalized.IsParallel(dir))
                        {
                            Debug.Log("图2-1");
                            _model.RebuildRoom = true;
                            SplitWallHandler(wMgr, endPos, roomV1, roomV2);
                        }
                    }
                    else
                    {
                        // Non-drag path: split the hit wall at endPos, merge any pending vertex,
                        // and then, when both ends are now house vertices, overlay a fictitious
                        // wall from start to end with the default thickness.
                        SplitWallHandler(wMgr, endPos, roomV1, roomV2);
                        Debug.Log("图10");
                        CombineWall();

                        //拆分后创造虚拟墙体
                        var startHouseV = HouseHelper.House.FindCurrentLevelVertex(startPos);
                        var endHouseV = HouseHelper.House.FindCurrentLevelVertex(endPos);
                        if (startHouseV != null && endHouseV != null)
                        {
                            Debug.Log("图10+创建虚拟墙startPos-endPos");
                            CreateFictitiousWallHandler(wMgr,
                                startHouseV,
                                endHouseV,
                                Config3D.WALL_TICKNESS);
                            // The fictitious controller's edit data is refreshed only when the
                            // current selection is a fictitious wall controller.
                            if (SelectHelper.currentEdit != null && SelectHelper.currentEdit is FictitiousWallBaseController)
                            {
                                Singleton<HouseDriver>.Instance.WMgr.FictitiousWallBC.RefreshEditData();
                            }
                        }
                    }
                }
                else
                {
                    if (segHasPointWalls.Count == 0)
                    {
                        // No parallel wall at the start: the hit wall is split at endPos and a
                        // fresh wall joins start to end.
                        SplitWallHandler(wMgr, endPos, roomV1, roomV2);
                        CreateWallHandler(wMgr, startPos, endPos);
                        Debug.Log("图9");
                    }
                }
            }
            else
            {
                // The end is not inside any wall. npss gathers existing vertices lying within
                // 0.001 of the stroke, excluding any at start or end, with no duplicates.
                List<Vector3> npss = new List<Vector3>();
                Dest.Math.Segment3 line = new Dest.Math.Segment3(startPos, endPos);

                foreach (Vertex wps in HouseHelper.House.GetCurrentVertexs())
                {
                    Vector3 wp = wps.P;
                    if (!wp.EqualsWithEpsilonLower(startPos) && !wp.EqualsWithEpsilonLower(endPos)
                                    && line.DistanceTo(wp) < 0.001f
                                    && !npss.Contains(wp))
                    {
                        npss.Add(wp);
                    }
                }

                // No existing vertex lies along the stroke.
                if (npss.Count == 0)
                {
                    // Walls that end at startPos and run parallel to the stroke.
                    List<WallBase> startPointWalls = walls.FindAll(w => (startPos.EqualsWithEpsilonLower(w.V1.P, 0.001f)
                        || startPos.EqualsWithEpsilonLower(w.V2.P, 0.001f)) && w.GetDirection().IsParallel(dir));
                    if (startPointWalls.Count > 0)
                    {
                        //图5
                        //判断当前点还存不存在混合的墙
                        List<WallBase> roomMixingWalls = walls.FindAll(w => (startPos.EqualsWithEpsilonLower(w.V1.P, 0.001f)
                        || startPos.EqualsWithEpsilonLower(w.V2.P, 0.001f)) && !w.GetDirection().IsParallel(dir));
                        // The start also touches a wall at an angle, so the stroke forms a corner:
                        // merge the pending vertex and create a new wall.
                        if (roomMixingWalls.Count > 0)
                        {
                            CombineWall();
                            CreateWallHandler(wMgr, startPos, endPos);
                            Debug.Log("图5");
                        }
                        else
                        {
                            //图3
                            //先判断能不能绘点  不能就按照坑位拆分
                            Vertex vertx = Singleton<HouseDriver>.Instance.VMgr.GetByValue(endPos);
                            // With only parallel walls at the start and no vertex at endPos, the
                            // start vertex is dragged to endPos, so the parallel wall grows or
                            // shrinks along the stroke.
                            if (vertx == null)
                            {
                                //平移当前平行墙体 将当前平行墙体的点平移过去
                                Template2<Vector3> newPosition = new Template2<Vector3>(startPos, endPos);
                                vertx = Singleton<HouseDriver>.Instance.VMgr.GetByValue(newPosition.v1);
                                if (vertx != null)
                                {
                                    (Singleton<HouseDriver>.Instance.VMgr.Controllers[vertx.Id] as VertexController).VValue = newPosition.v2;
                                }
                                Debug.Log("图3");
                            }
                            else
                            {
                                //图11  第一种延长墙体+平移
                                //拿到起始口 和延长终点
                                Template2<Template2<Vector3>> newPoint = new Template2<Template2<Vector3>>(new Template2<Vector3>(startPointWalls[0].V1.P, startPointWalls[0].V2.P),
                                    new Template2<Vector3>(startPointWalls[0].V1.P, endPos));
                                var oldWall = HouseHelper.FindWall(newPoint.v1.v1, newPoint.v1.v2);
                                // newPoint.v2.v1 is the wall's current V1 position, so this lookup
                                // normally finds the existing vertex rather than creating one.
                                vertx = Singleton<HouseDriver>.Instance.VMgr.GetByValue(newPoint.v2.v1);
                                if (vertx == null)
                                {
                                    var controller = Singleton<HouseDriver>.Instance.VMgr.Create(newPoint.v2.v1);
                                    vertx = controller.V;
                                    HouseHelper.House.AddVertexToCurrentLevel(controller.V);
                                }
                                oldWall.P1 = vertx.Id;
                                oldWall.V1 = vertx;

                                vertx = Singleton<HouseDriver>.Instance.VMgr.GetByValue(newPoint.v2.v2);
                                if (vertx == null)
                                {
                                    var controller = Singleton<HouseDriver>.Instance.VMgr.Create(newPoint.v2.v2);
                                    HouseHelper.House.AddVertexToCurrentLevel(controller.V);
                                    vertx = controller.V;
                                }
                                oldWall.P2 = vertx.Id;
                                oldWall.V2 = vertx;
                                HouseHelper.TestDeleteV(newPoint.v1.v1);
                                HouseHelper.TestDeleteV(newPoint.v1.v2);
                                Singleton<HouseDriver>.Instance.WMgr.Controllers[oldWall.Id].RefreshData();
                                Debug.Log("图11");
                            }
                        }
                    }
                    else
                    {
                        // No parallel wall at the start, so the walls touching endPos (in any
                        // direction) decide. A wall is created if none touch it or if any of them
                        // meets the stroke at an angle.
                        startPointWalls = walls.FindAll(w => endPos.EqualsWithEpsilonLower(w.V1.P, 0.001f)
                        || endPos.EqualsWithEpsilonLower(w.V2.P, 0.001f));
                        bool isCreateWall = startPointWalls.Count > 0 ? false : true;
                        foreach (WallBase w in startPointWalls)
                        {
                            //这里判断只是检测存不存在一堵墙和当前方向垂直
                            if (!w.GetDirection().IsParallel(dir))
                            {
                                isCreateWall = true;
                            }
                        }

                        if (isCreateWall)
                        {
                            CreateWallHandler(wMgr, startPos, endPos);
                            Debug.Log("图1");
                        }
                        else
                        {
                            // Every wall at endPos is parallel, so the first one is extended back
                            // to the start. Its end at endPos moves to startPos and its other end
                            // stays. Example: wall V1=(4,0,0), V2=(8,0,0), start (2,0,0), end
                            // (4,0,0) gives a wall from (2,0,0) to (8,0,0).
                            Template2<Template2<Vector3>> newPoint;
                            //以end点存在的墙体来判断
                            if (endPos.EqualsWithEpsilonLower(startPointWalls[0].V1.P, 0.001f))
                            {
                                //断点在下边的墙体 老墙是V1 平移新点到V1
                                newPoint = new Template2<Template2<Vector3>>(
                                    new Template2<Vector3>(startPointWalls[0].V1.P, startPointWalls[0].V2.P),
                                    new Template2<Vector3>(startPos, startPointWalls[0].V2.P));
                            }
                            else
                            {
                                //断点在上边的墙体 老墙是V2 平移新点到V2
                                newPoint = new Template2<Template2<Vector3>>(
                                    new Template2<Vector3>(startPointWalls[0].V1.P, startPointWalls[0].V2.P),
                                    new Template2<Vector3>(startPointWalls[0].V1.P, startPos));
                            }
                            // Same rewiring as the extension case above: reuse or create vertices
                            // at the new ends, reassign ids and vertices, try deleting the old end
                            // vertices, then refresh the controller.
                            var oldWall = HouseHelper.FindWall(newPoint.v1.v1, newPoint.v1.v2);
                            var vertx = Singleton<HouseDriver>.Instance.VMgr.GetByValue(newPoint.v2.v1);
                            if (vertx == null)
                            {
                                var controller = Singleton<HouseDriver>.Instance.VMgr.Create(newPoint.v2.v1);
                                vertx = controller.V;
                                HouseHelper.House.AddVertexToCurrentLevel(controller.V);
                            }
                            oldWall.P1 = vertx.Id;
                            oldWall.V1 = vertx;

                            vertx = Singleton<HouseDriver>.Instance.VMgr.GetByValue(newPoint.v2.v2);
                            if (vertx == null)
                            {
                                var controller = Singleton<HouseDriver>.Instance.VMgr.Create(newPoint.v2.v2);
                                HouseHelper.House.AddVertexToCurrentLevel(controller.V);
                                vertx = controller.V;
                            }
                            oldWall.P2 = vertx.Id;
                            oldWall.V2 = vertx;
                            HouseHelper.TestDeleteV(newPoint.v1.v1);
                            HouseHelper.TestDeleteV(newPoint.v1.v2);
                            Singleton<HouseDriver>.Instance.WMgr.Controllers[oldWall.Id].RefreshData();
                            Debug.Log("图6");
                        }
                    }
                }
                else
                {//图4 上一条墙和平行当前墙 删除上一条平行墙的点和顶点
                    // Existing vertices lie along the stroke. The pending vertex merge runs first,
                    // then the stroke is handled from the last crossed vertex after
                    // npss.Sort(dir).
                    CombineWall();

                    npss.Sort(dir);
                    // Checks whether a wall already joins the last crossed vertex to endPos.
                    WallBase lastWall = HouseHelper.FindWall(npss[npss.Count - 1], endPos);
                    if (lastWall == null)
                    {
                        var houseVertex = HouseHelper.House.FindCurrentLevelVertex(endPos);
                        // No such wall, but endPos is already a vertex, so only the draw point
                        // moves there.
                        if (houseVertex != null)
                        {
                            Debug.Log("图4");
                            drawPointController.ModifyDrawPoint(houseVertex.P);

                        }
                        else
                        {
                            // No such wall and no vertex at endPos: build the missing piece from
                            // the last crossed vertex to endPos, then overlay a fictitious wall
                            // over the whole stroke when both of its ends are vertices.
                            CreateWallHandler(wMgr, npss[npss.Count - 1], endPos);
                            Debug.Log("图4");

                            //创建虚拟墙
                            var startHouseV = HouseHelper.House.FindCurrentLevelVertex(startPos);
                            var endHouseV = HouseHelper.House.FindCurrentLevelVertex(endPos);
                            if (startHouseV != null && endHouseV != null)
                            {
                                Debug.Log("图4+创建虚拟墙startPos-endPos");
                                CreateFictitiousWallHandler(wMgr,
                                    startHouseV,
                                    endHouseV,
                                    Config3D.WALL_TICKNESS);
                                if (SelectHelper.currentEdit != null && SelectHelper.currentEdit is FictitiousWallBaseController)
                                {
                                    Singleton<HouseDriver>.Instance.WMgr.FictitiousWallBC.RefreshEditData();
                                }
                            }
                        }
                    }
                    else
                    {
                        // That piece already exists, so the stroke is completed by creating a wall
                        // from start to the last crossed vertex if none is there yet.
                        lastWall = HouseHelper.FindWall(startPos, npss[npss.Count - 1]);
                        if (lastWall == null)
                        {
                            CreateWallHandler(wMgr, startPos, npss[npss.Count - 1]);
                            Debug.Log("图4-1");
                        }
                    }
                }
            }

            // Runs for every case that did not return earlier, after all walls for this stroke
            // exist.
            AfterCreateWall(startPos, endPos, drawPointController, walls, ref lastWallBase);
        }

        //处理画墙完成时的自适应移动事件
        AdjustWallAction();
    }

    /// <summary>
    /// 处理自适应当前墙体的移动逻辑
    /// </summary>
    private void AdjustWallAction()
    {
        // A move recorded by AdjustEndPos is published to the model, marked as an adjust draw-end,
        // and the local fields are reset to zero so the next stroke starts with none pending.
        if (hasAdjustAction) //需要做移动墙体事件
        {
            Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController().SetIconAndLineDisappear();
            //重置需要做移动的状态
            hasAdjustAction = false;
            //赋值自适应需要移动的起点
            _model.AdjustActionStartPos = adjustActionStartPos;
            //赋值自适应需要移动的终点
            _model.AdjustActionEndPos = adjustActionEndPos;
            Debug.Log("--自适应---");
            //赋值是不是自适应后画墙完成事件
            _model.IsNeedAdjustDrawEnd = true;
            //重置自适应需要参考的坐标点
            adjustActionStartPos = Vector3.zero;
            adjustActionEndPos = Vector3.zero;

        }
        else //不需要做移动操作
        {
            //画墙体的时候，设置墙体对应的Vertex是否会自动产生绘点
            Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController().UpdateEyePosition();
            //当前现存墙和画的墙体的flag
            Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController().UpdateCanSeeWallLine();
        }

    }

    /// <summary>
    /// 处理自动完成 自适应预设
    /// </summary>
    private void AdjustNearWallVertex(List<WallBase> walls, Dictionary<string, Dest.Math.Segment3> segs)
    {
        // Nothing can snap without walls or outside draw mode.
        if (walls.Count == 0 || !HouseHelper.House.IsDrawMode())
        {
            return;
        }
        // The three snap passes are tried in order, and each later pass runs only if the earlier
        // ones reported no snap, so at most one of the first two can apply.
        if (AdjustEndPos(walls, segs))
        {
            return;
        }
        if (AdjustStartPos(walls, segs))
        {
            return;
        }
        AdjustEndPosByBound(walls);
    }

    /// <summary>
    /// Returns true when at least one end vertex belongs to at most one wall, that is, the wall has
    /// a free end. A wall whose ends each join two walls returns false.
    /// </summary>
    private bool CheckSingleWall(WallBase _wallBase)
    {
        if (HouseHelper.House.FindWallListByVertexID(_wallBase.V1.Id).Count > 1
          && HouseHelper.House.FindWallListByVertexID(_wallBase.V2.Id).Count > 1)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 处理端点附近墙体自动吸附 并且满足两堵墙之间是垂直或平行状态 端点处理
    /// </summary>
    private bool AdjustEndPos(List<WallBase> walls, Dictionary<string, Dest.Math.Segment3> segs)
    {
        Vector3 interPoint = Vector3.zero;
        Vector3 adjustPoint = Vector3.zero;
        Vector3 nearestVertexPos = Vector3.zero;
        WallBase drawingWall = null;
        WallBase pathWall = null;
        int pointInWallsCount = 0;
        for (int i = 0; i < walls.Count; i++)
        {
            WallBase item = walls[i];
            // Rebuilt on every iteration because the line below lengthens its V2, and the next
            // wall must be tested against the unlengthened stroke.
            pathWall = new WallBase(_model.StartPos, _model.EndPos);
            // Walls exactly parallel or antiparallel to the stroke, compared as F3 vectors, cannot
            // be snapped to by intersection.
            if (item.GetDirection().GetF3Vector3() == pathWall.GetDirection().GetF3Vector3() || item.GetDirection().GetF3Vector3() == -pathWall.GetDirection().GetF3Vector3())
            {
                continue;
            }
            bool isInter = false;
            interPoint = MathMeath.GetIntersection(pathWall.V1.P.GetF3Vector3(), pathWall.V2.P.GetF3Vector3(), item.V1.P.GetF3Vector3(), item.V2.P.GetF3Vector3(), ref isInter);
            //墙体开始计算的时候已经跳过交叉情况了 但是还是保险点
            if (isInter)
            {
                continue;
            }
            // The stroke is lengthened past its end by one thickness. If both ends of the
            // lengthened stroke lie within a thickness of this wall's line, the stroke runs along
            // the wall, and snapping stops with no match.
            pathWall.V2.P += pathWall.GetDirection() * pathWall.Tickness;
            if (MathHelper.PointToLine(item.V1.P, item.V2.P, pathWall.V1.P) <= pathWall.Tickness &&
                MathHelper.PointToLine(item.V1.P, item.V2.P, pathWall.V2.P) <= pathWall.Tickness)
            {
                hasAdjustComplete = false;
                break;
            }
            //获取当前墙体是否是单独的墙

            bool isGetSinglesWall = CheckSingleWall(item);
            float distance = MathHelper.PointToLine(item.V1.P, item.V2.P, interPoint);

            if (!isGetSinglesWall)
            {
                continue;
            }
            // When the intersection lies on the wall's line, it must be within half the rounded
            // stroke thickness of the wall's nearer endpoint, or the wall is skipped.
            if (distance == 0)
            {
                if (Vector3.Distance(interPoint, item.V1.P) < Vector3.Distance(interPoint, item.V2.P))
                {
                    if (Vector3.Distance(interPoint, item.V1.P) > pathWall.Tickness.Round2Int() * HALFNUMBER)
                    {
                        continue;
                    }
                }
                else
                {
                    if (Vector3.Distance(interPoint, item.V2.P) > pathWall.Tickness.Round2Int() * HALFNUMBER)
                    {
                        continue;
                    }
                }
            }
            // Rounded lateral distance beyond half of each thickness plus a fixed margin of 50
            // rules the wall out.
            if (distance.Round2Int() > pathWall.Tickness.Round2Int() * HALFNUMBER + item.Tickness.Round2Int() * HALFNUMBER +
                50f)
            {
                continue;
            }
            // The first wall whose intersection is within half its thickness plus 0.05 of EndPos
            // is chosen. Its nearer endpoint and the number of segments passing through its V1 are
            // remembered.
            if (hasAdjustComplete == false &&
                !interPoint.EqualsWithEpsilonLower(Vector3.zero) &&
                Vector3.Distance(_model.EndPos, interPoint) <= item.Tickness * HALFNUMBER + 0.05f)
            {
                drawingWall = item;
                adjustPoint = interPoint;
                //拿到interPoint离两个阶段点那个更近
                if (Vector3.Distance(adjustPoint, item.V1.P) < Vector3.Distance(adjustPoint, item.V2.P))
                {
                    nearestVertexPos = item.V1.P;

                }
                else
                {
                    nearestVertexPos = item.V2.P;
                }
                hasAdjustComplete = true;
                List<Dest.Math.Segment3> pointInWalls = new List<Dest.Math.Segment3>();
                //同步墙体添加支持端点多个墙体删不掉 点和墙数量不统一问题
                pointInWallsCount = PointInWallCount(segs, item.V1.P, ref pointInWalls);
                break;
            }
        }
        if (hasAdjustComplete && !adjustPoint.EqualsWithEpsilonLower(Vector3.zero))
        {
            //有一特殊情况是正好 保证坐标系统要能直线互连，但是 当前有垂直墙的情况下禁止使用
            if (_model.EndPos.EqualsWithEpsilonLower(adjustPoint))
            {
                if (Vector3.Distance(adjustPoint, drawingWall.V1.P) < Vector3.Distance(adjustPoint, drawingWall.V2.P))
                {
                    adjustPoint = drawingWall.V1.P;

                }
                else
                {
                    adjustPoint = drawingWall.V2.P;
                }
            }
            _model.RebuildRoom = true;//墙自适应需要重新构建房间数据
            if (!_model.EndPos.EqualsWithEpsilonLower(adjustPoint))
            {
                // Target near the wall's V1. If V1 lies on at most one segment, V1 and EndPos both
                // move to the rounded target. Otherwise EndPos snaps to V1 when CheckRightAngle
                // allows; if not, EndPos takes the target and an adjust move toward the nearest
                // endpoint is queued.
                if (Vector3.Distance(drawingWall.V1.P, adjustPoint) <= drawingWall.Tickness)//图7
                {
                    if (pointInWallsCount <= 1)
                    {
                        drawingWall.V1.P = adjustPoint.RoundVector3();
                        _model.EndPos = adjustPoint.RoundVector3();
                    }
                    else
                    {
                        //先判断角度是不是能画
                        if (SizeHelper.CheckRightAngle(_model.EndPos, drawingWall.V1.P, true))
                        {
                            _model.EndPos = drawingWall.V1.P;
                        }
                        else
                        {
                            _model.EndPos = adjustPoint;
                            hasAdjustAction = true;
                            adjustActionStartPos = _model.EndPos;
                            adjustActionEndPos = nearestVertexPos;
                        }
                    }
                }
                else if (Vector3.Distance(drawingWall.V2.P, adjustPoint) <= drawingWall.Tickness)//图8
                {
                    List<Dest.Math.Segment3> v2InWalls = new List<Dest.Math.Segment3>();
                    // Same as the V1 case, but the segment count is taken freshly through V2.
                    if (PointInWallCount(segs, drawingWall.V2.P, ref v2InWalls) <= 1)
                    {
                        drawingWall.V2.P = adjustPoint.RoundVector3();
                        _model.EndPos = adjustPoint.RoundVector3();
                    }
                    else
                    {
                        //先判断角度是不是能画
                        if (SizeHelper.CheckRightAngle(_model.EndPos, drawingWall.V2.P, true))
                        {
                            _model.EndPos = drawingWall.V2.P;
                        }
                        else
                        {
                            _model.EndPos = adjustPoint;
                            hasAdjustAction = true;
                            adjustActionStartPos = _model.EndPos;
                            adjustActionEndPos = nearestVertexPos;
                        }
                    }
                }
                else if (Vector3.Distance(_model.EndPos, adjustPoint) <= drawingWall.Tickness)//图9
                {
                    _model.EndPos = adjustPoint;
                    var v1Distance = Vector3.Distance(adjustPoint, drawingWall.V1.P);
                    var v2Distance = Vector3.Distance(adjustPoint, drawingWall.V2.P);
                    float topDistance = 0f;
                    if (v1Distance < v2Distance)
                    {
                        nearestVertexPos = drawingWall.V1.P;
                        topDistance = v1Distance;
                    }
                    else
                    {
                        topDistance = v2Distance;
                        nearestVertexPos = drawingWall.V2.P;
                    }
                    if (topDistance < pathWall.Tickness * HALFNUMBER + drawingWall.Tickness * HALFNUMBER + 0.05f)
                    {
                        hasAdjustAction = true;
                        adjustActionStartPos = _model.EndPos;
                        adjustActionEndPos = nearestVertexPos;
                    }
                    Debug.Log("距离有点远");
                }
                else//图10
                {
                    // Otherwise the end is pushed on along the stroke by half the wall's
                    // thickness. Example: start (0,0,0), end (3,0,0), thickness 0.2 gives
                    // (3.1,0,0) before rounding.
                    _model.EndPos = (_model.EndPos + (_model.EndPos - _model.StartPos).normalized * drawingWall.Tickness * HALFNUMBER).RoundVector3();
                }
                // The draw point follows whatever EndPos the branches above produced.
                Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController().ModifyDrawPoint(_model.EndPos);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// 处理自动完成 自适应预设  自适应开始点
    /// </summary>
    private bool AdjustStartPos(List<WallBase> walls, Dictionary<string, Dest.Math.Segment3> segs)
    {
        Vector3 interPoint = Vector3.zero;
        Vector3 adjustPoint = Vector3.zero;
        WallBase basedWall = null;
        int pointInWallsCount = 0;
        for (int i = 0; i < walls.Count; i++)
        {
            WallBase item = walls[i];
            var pathWall = new WallBase(_model.StartPos, _model.EndPos);
            if (item.GetDirection().GetF3Vector3() == pathWall.GetDirection().GetF3Vector3() || item.GetDirection().GetF3Vector3() == -pathWall.GetDirection().GetF3Vector3())
            {
                continue;
            }
            bool isInter = false;
            interPoint = MathMeath.GetIntersection(pathWall.V1.P.GetF3Vector3(), pathWall.V2.P.GetF3Vector3(), item.V2.P.GetF3Vector3(), item.V1.P.GetF3Vector3(), ref isInter);
            //墙体开始计算的时候已经跳过交叉情况了 但是还是保险点
            if (isInter)
            {
                continue;
            }
            // The start is pulled back by half a thickness before the alongside test, which here
            // uses half-thickness tolerances.
            pathWall.V1.P -= pathWall.GetDirection() * pathWall.Tickness * HALFNUMBER;
            if (MathHelper.PointToLine(item.V1.P, item.V2.P, pathWall.V1.P) <= pathWall.Tickness * HALFNUMBER &&
              MathHelper.PointToLine(item.V1.P, item.V2.P, pathWall.V2.P) <= pathWall.Tickness * HALFNUMBER)
            {
                hasAdjustComplete = false;
                break;
            }
            float distance = MathHelper.PointToLine(item.V1.P, item.V2.P, _model.StartPos);
            // The start must lie off the wall's line but within half the rounded stroke thickness
            // of it.
            if (distance == 0 || distance.Round2Int() > pathWall.Tickness.Round2Int() * HALFNUMBER)
            {
                continue;
            }
            if (hasAdjustComplete == false &&
                !interPoint.EqualsWithEpsilonLower(Vector3.zero) &&
                Vector3.Distance(_model.StartPos, interPoint) <= item.Tickness * HALFNUMBER)
            {
                basedWall = item;
                adjustPoint = interPoint;
                hasAdjustComplete = true;
                List<Dest.Math.Segment3> pointInWalls = new List<Dest.Math.Segment3>();
                // Counts segments through the candidate's V2, because only V2 is considered for
                // moving the wall below.
                pointInWallsCount = PointInWallCount(segs, item.V2.P, ref pointInWalls);

            }
        }

        if (hasAdjustComplete && !adjustPoint.EqualsWithEpsilonLower(Vector3.zero))
        {
            //有一特殊情况是正好 保证坐标系统要能直线互连，但是 当前有垂直墙的情况下禁止使用
            if (_model.StartPos.EqualsWithEpsilonLower(adjustPoint))
            {
                if (Vector3.Distance(adjustPoint, basedWall.V1.P) < Vector3.Distance(adjustPoint, basedWall.V2.P))
                {
                    adjustPoint = basedWall.V1.P;

                }
                else
                {
                    adjustPoint = basedWall.V2.P;
                }
            }
            //判断抬起的时候 起始点和墙体距离在一定范围内，就直接吸附 
            _model.RebuildRoom = true;//墙自适应需要重新构建房间数据
            // Target within half a thickness of the wall's V2 and different from the start. V2
            // moves with StartPos if at most one segment passes through it; otherwise StartPos
            // simply snaps to V2.
            if (Vector3.Distance(basedWall.V2.P, adjustPoint) <= basedWall.Tickness * HALFNUMBER && !_model.StartPos.EqualsWithEpsilonLower(adjustPoint))
            {
                if (pointInWallsCount <= 1)
                {
                    basedWall.V2.P = adjustPoint.RoundVector3();
                    _model.StartPos = adjustPoint.RoundVector3();
                }
                else
                {
                    _model.StartPos = basedWall.V2.P;
                }
            }
            else if (!_model.StartPos.EqualsWithEpsilonLower(adjustPoint))
            {
                // Any other target pushes the start forward along the stroke by half the wall's
                // thickness.
                _model.StartPos = (_model.StartPos + (_model.EndPos - _model.StartPos).normalized * basedWall.Tickness * HALFNUMBER).RoundVector3();
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// 处理自动完成 自适应预设 二次处理 端点自动吸附
    /// </summary>
    /// <param name="walls"></param>
    private void AdjustEndPosByBound(List<WallBase> walls)
    {
        var space = 1f;
        if (Singleton<HouseDriver>.Instance.WMgr.FictitiousWallBC != null)
        {
            // Tolerances are a full thickness normally and half a thickness while a fictitious
            // wall is active.
            space = HALFNUMBER;
        }
        else
        {
            space = 1f;
        }
        Vector3 adjustUsedAlignPos = Vector3.zero;
        Vector3 adjustUsedEndPos = Vector3.zero;
        for (int i = 0; i < walls.Count; i++)
        {
            WallBase item = walls[i];

            // Walls flagged by IsDrawingPointWall are never snap targets.
            if (item.IsDrawingPointWall())
            {
                continue;
            }

            //自适应吸附时 如果吸附点为相连墙体的自由点 不会进行吸附

            Vertex startAdhereVertex = HouseHelper.House.FindCurrentLevelVertex(_model.StartPos);

            if (startAdhereVertex != null)
            {
                List<WallBase> startAdhereVertexWallList = HouseHelper.House.FindWallListByVertexID(startAdhereVertex.Id);

                // When the start vertex has a single wall, walls attached at that wall's other
                // vertex are skipped as targets.
                if (startAdhereVertexWallList.Count == 1)
                {
                    Vertex secondVertex = startAdhereVertexWallList[0].AnotherVertex(startAdhereVertex);

                    if (secondVertex != null && HouseHelper.House.FindWallListByVertexID(secondVertex.Id).Contains(item))
                    {
                        continue;
                    }
                }
            }

            // Per the comments below, bound points 2 and 3 form the wall's upper face and points 0
            // and 1 its lower face.
            var wallVertexPosition = item.GetBoundPoints(Vector3.zero);
            //墙体的上边段
            var wallVertexPositionPoint1 = new Template2<Vector3>(wallVertexPosition[2], wallVertexPosition[3]);
            //墙体的下边段
            var wallVertexPositionPoint2 = new Template2<Vector3>( wallVertexPosition[0], wallVertexPosition[1]);
            if (MathHelper.PointToLine(wallVertexPositionPoint1.v1, wallVertexPositionPoint1.v2, _model.EndPos) <= item.Tickness * space
            || MathHelper.PointToLine(wallVertexPositionPoint2.v1, wallVertexPositionPoint2.v2, _model.EndPos) <= item.Tickness * space)
            {
                //不在墙的上边段 优先吸附墙的端点  点到端点最短距离如果是V2对应的是下半段墙体进行吸附,V1.P对应的是上半段墙体进行吸附
                var v2distance = Vector3.Distance(item.V2.P, _model.EndPos);
                var v1distance = Vector3.Distance(item.V1.P, _model.EndPos);
                // The nearer endpoint is tried first. It wins only if it is within half a
                // thickness and the direction from it to EndPos is not collinear with the wall.
                // Then EndPos jumps to it, any fictitious controller is cleared, and the loop ends
                // without setting hasAdjustComplete.
                if (v2distance < v1distance)
                {
                    if (v2distance <= item.Tickness * space)
                    {
                        //墙体起始点和墙体端点不是垂直状态才能进行吸附 如墙体点到终点的距离小于将点的吸附距离
                        //防止拖动重合 不进行绘制
                        if (!item.GetDirection().EquatableSameLine((_model.EndPos - item.V2.P).normalized) && v2distance <= item.Tickness * HALFNUMBER)
                        {
                            _model.EndPos = item.V2.P;
                            ClearFictitiousWallController(Singleton<HouseDriver>.Instance.WMgr);
                            break;
                        }
                    }
                }
                else
                {
                    if (v1distance <= item.Tickness * space)
                    {
                        if (!item.GetDirection().EquatableSameLine((_model.EndPos - item.V1.P).normalized) && v1distance <= item.Tickness * HALFNUMBER)
                        {
                            _model.EndPos = item.V1.P;
                            ClearFictitiousWallController(Singleton<HouseDriver>.Instance.WMgr);
                            break;
                        }
                    }
                }

                //取点阶段法向量和墙体的交点
                bool isInter = false;
                // Where the wall's line meets the stroke's line. If this point is within tolerance
                // of EndPos, it becomes the aligned end and the nearer wall endpoint becomes the
                // adjust target.
                Vector3 interPoint = MathMeath.GetIntersection(item.V1.P.GetF3Vector3(),
                    item.V2.P.GetF3Vector3(),
                    _model.StartPos.GetF3Vector3(),
                    _model.EndPos.GetF3Vector3(),
                    ref isInter);
                //终点相对于墙面较近就会自动吸附墙面，显示mesh是直角状态
                if (Vector3.Distance(interPoint, _model.EndPos) <= item.Tickness * space)
                {
                    adjustUsedAlignPos = interPoint;
                    Vertex hitVertex = null;
                    if (Vector3.Distance(interPoint, item.V1.P) < Vector3.Distance(interPoint, item.V2.P))
                    {
                        hitVertex = item.V1;
                        adjustUsedEndPos = item.V1.P;
                    }
                    else
                    {
                        hitVertex = item.V2;
                        adjustUsedEndPos = item.V2.P;
                    }
                    // A target vertex shared by more than one wall marks the action as LinkPoint,
                    // and one owned by a single wall marks it as CombinePoint.
                    var hitVertxCount = HouseHelper.House.FindWallListByVertexID(hitVertex.Id).Count;
                    if (hitVertxCount > 1)
                    {
                        _model.autoDrawActionType = AutoDrawActionType.LinkPoint;
                    }
                    else if (hitVertxCount == 1)
                    {
                        _model.autoDrawActionType = AutoDrawActionType.CombinePoint;
                    }

                    hasAdjustComplete = true;

                    //不允许起始点和终点交叉 折线自适应端点交叉的时候异常
                    if (adjustUsedAlignPos.EqualsWithEpsilonLower(hitVertex.P))
                    {
                        hasAdjustComplete = false;
                        _model.EndPos = adjustUsedEndPos;
                    }
                    break;
                }
            }
        }
        // Publishes the alignment: the draw point center and EndPos take the aligned point, and
        // the model gets both positions plus the adjust draw-end flag.
        if (hasAdjustComplete)
        {
            _model.RebuildRoom = true;
            Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController().DrawPoint.Center = _model.EndPos = adjustUsedAlignPos;
            _model.AdjustActionStartPos = adjustUsedAlignPos;
            _model.AdjustActionEndPos = adjustUsedEndPos;
            _model.IsNeedAdjustDrawEnd = true;
            adjustUsedAlignPos = Vector3.zero;
            adjustUsedEndPos = Vector3.zero;
            Debug.Log("--自适应半偏移---");
        }
    }

    /// <summary>
    /// 单面墙
    /// </summary>
    /// <param name="wMgr"></param>
    /// <param name="startPos"></param>
    /// <param name="endPos"></param>
    private void CreateWallHandler(WallManager wMgr, Vector3 startPos, Vector3 endPos)
    {
        ClearFictitiousWallController(wMgr);
        string id = IDUtils.NewId();
        Template2<Vector3> newPosition = new Template2<Vector3>(startPos, endPos);
        WallBaseController wbc = wMgr.Create(id, newPosition.v1, newPosition.v2, 0, VertexEnum.WallPoint);
    }

    private void ClearFictitiousWallController(WallManager wMgr)
    {
        // The static isDrawAfterFictitiousWall flag is raised only when a fictitious controller
        // actually existed.
        if (wMgr.FictitiousWallBC != null)
        {
            HouseDrawingModel.isDrawAfterFictitiousWall = true;
            wMgr.FictitiousWallBC = null;
        }

    }

    /// <summary>
    /// Builds a fictitious wall between two existing vertices with the given thickness and a fresh
    /// id.
    /// </summary>
    private FictitiousWallBaseController CreateFictitiousWallHandler(WallManager wMgr, Vertex startPos, Vertex endPos, float thickness)
    {
        string id = IDUtils.NewId();
        return wMgr.CreateFictitious(id, startPos, endPos, thickness, VertexEnum.WallPoint);
    }

    /// <summary>
    /// 拆分墙体
    /// </summary>
    /// <param name="wMgr"></param>
    /// <param name="endPos"></param>
    private void SplitWallHandler(WallManager wMgr, Vector3 endPos, Vector3 beSpiltWall_V1, Vector3 beSpiltWall_V2)
    {
        Template2<Vector3> newPosition = new Template2<Vector3>(beSpiltWall_V1, beSpiltWall_V2);
        wMgr.SpilteWall(newPosition.v1, newPosition.v2, endPos, VertexEnum.WallPoint);

    }

    /// <summary>
    /// 返回点所在墙体 垂直方向墙的个数
    /// </summary>
    /// <param name="pointInWalls"></param>
    /// <returns></returns>
    private int PointInWallDirCount(List<Dest.Math.Segment3> pointInWalls)
    {
        int pointInWallDirCount = 0;
        for (int i = 0; i < pointInWalls.Count; i++)
        {
            for (int j = 0; j < pointInWalls.Count; j++)
            {
                if (i == j)
                {
                    continue;
                }

                if (!pointInWalls[i].Direction.EqualsWithEpsilonLower(pointInWalls[j].Direction))
                {
                    pointInWallDirCount += 1;
                }
                if (pointInWallDirCount >= 2)
                {
                    return pointInWallDirCount;
                }
            }
        }
        return pointInWallDirCount;
    }

    /// <summary>
    /// 返回点在几面墙体上
    /// </summary>
    /// <param name="segs"></param>
    /// <returns></returns>
    private int PointInWallCount(Dictionary<string, Dest.Math.Segment3> segs, Vector3 startPos, ref List<Dest.Math.Segment3> pointInWalls)
    {
        int pointInWallsCount = 0;
        foreach (var seg in segs)
        {
            //是不是该墙的起点终点在其他两个墙体相连点
            var vlu = seg.Value.DistanceTo(startPos);
            if (vlu <= 0.001f)
            {
                pointInWallsCount += 1;
                pointInWalls.Add(seg.Value);
            }
        }
        return pointInWallsCount;
    }

    private void AfterCreateWall(Vector3 startPos, Vector3 endPos, DrawPointController drawPointController, List<WallBase> walls, ref WallBase lastWallBase)
    {
        FictitiousWallBaseController fwbc = Singleton<HouseDriver>.Instance.WMgr.FictitiousWallBC;
        // The last wall reported by WallManager is passed back through the ref parameter. With
        // neither it nor a fictitious wall present there is nothing to label.
        lastWallBase = Singleton<HouseDriver>.Instance.WMgr.LastWallBase();
        if (lastWallBase == null && fwbc == null)
        {
            return;
        }
        // A fictitious wall takes precedence, so the length label shows its inner length.
        if (fwbc != null)
        {
            UIManager.Instance.DrawUI.SetLength(fwbc.Wall.GetInWallLength(false).ToString());
        }
        else
        {
            // Otherwise the last wall is selected, the draw point controller is told about the
            // current walls, and the label shows that wall's inner length; cla is not used
            // afterward.
            _model.SelectWallId = lastWallBase.Id;
            float cla = 0;
            drawPointController.GetWallBaseForDrawWallsInTheWall(walls, ref cla);//要在这里 确保lastWall被通知更新


            UIManager.Instance.DrawUI.SetLength(lastWallBase.GetInWallLength(null, false, false).ToString());

        }
    }

    /// <summary>
    /// delateVertex 该变量就是两墙合并需要删除的点
    /// </summary>
    private void CombineWall()
    {
        // Merges the two walls meeting at the pending vertex into one and deletes that vertex.
        // This happens only when exactly two walls share the vertex; the pending vertex is cleared
        // whenever it was set, merged or not.
        if (_model.delateVertex != null)
        {
            List<WallBase> delateVertexControllers = HouseHelper.House.FindWallListByVertexID(_model.delateVertex.Id);
            if (delateVertexControllers.Count == 2)
            {
                Template2<Template2<Vector3>> relatedVertex = new Template2<Template2<Vector3>>(new Template2<Vector3>(delateVertexControllers[0].V1.P, delateVertexControllers[0].V2.P),
                new Template2<Vector3>(delateVertexControllers[1].V1.P, delateVertexControllers[1].V2.P));

                Singleton<HouseDriver>.Instance.WMgr.CombineWall(relatedVertex.v1.v1, relatedVertex.v1.v2, relatedVertex.v2.v1, relatedVertex.v2.v2);

                Singleton<HouseDriver>.Instance.VMgr.Delete(_model.delateVertex.Id);

                //绘制状态下还用刷新Eye和画墙线
                DrawPointController drawPointController = Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController();
                Debug.Log("删点合并墙体");
                drawPointController.UpdateEyePosition();
                drawPointController.UpdateCanSeeWallLine();
            }
            _model.delateVertex = null;
        }
    }

}
