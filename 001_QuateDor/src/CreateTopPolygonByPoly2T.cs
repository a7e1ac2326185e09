/*
 * Builds the 3D shell of the current house level: vertical wall faces, the ceiling slab (top)
 * along the wall tops, the per-room floor and ceiling meshes, and floor patches under door-like
 * openings. CreateOutlLineV3List goes through every room controller, offsets each room edge by
 * half its wall or component thickness to both sides, welds and de-duplicates the offset points,
 * and merges the outer rings with PolygonFeature.Union. It then calls CreateTopV2, which turns
 * each room's inner ring into a Poly2Tri hole inside the union outline and triangulates the result
 * in CreateMesh. CreateWall and CreateRoomGroundOrCeil read RoomAreaBoundsWpo, UnionBoundsWpo and
 * _drawInsideLine, which that pass fills, so CreateOutlLineV3List has to run first. The component
 * list set by ClearDivideWallHouseComponent decides which outline points get tagged with a
 * component id.
 */
using Poly2Tri;
using System;
using System.Collections.Generic;
using UnityEngine;
using UIControl;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Helper;

public class CreateTopPolygonByPoly2T : Singleton<CreateTopPolygonByPoly2T>
{
    #region 多面数据
    /// <summary>
    /// Per-room offset points from MeshHelper.GenWallPointOut on the positive-thickness side. They
    /// are read in strides of four per polygon edge, and the first two points of each stride give
    /// the offset edge's start and end.
    /// </summary>
    private WallPointOut[] _vPointsV3Out;
    /// <summary>
    /// Same layout as _vPointsV3Out, built with the negated half thickness, so it traces the
    /// opposite face of the walls. It becomes the room's inner ring.
    /// </summary>
    private WallPointOut[] _vPointsV3Inside;

    /// <summary>
    /// Components whose centre sits on a wall edge (openings, railings, curve walls). It never
    /// holds duplicates and is passed to ResetDrawPoiny and ReMakeListV3 to tag or extend outline
    /// points.
    /// </summary>
    private readonly List<HouseComponent> _divideWallHouseComponent = new List<HouseComponent>();
    /// <summary>
    /// Room rings that CreateRoomAreaData registers during CreateTopV2. It is cleared at the start
    /// of every CreateOutlLineV3List call, and CreateRoomGroundOrCeil builds one floor or ceiling
    /// mesh per entry.
    /// </summary>
    private readonly List<List<WallPoint>> _drawInsideLine = new List<List<WallPoint>>();

    /// <summary>
    /// 得到最外轮子
    /// </summary>
    private List<Vertex> _mainPointsVertex;
    /// <summary>
    /// Result of unioning the 2D outer rings of all rooms, so that adjoining rooms give one shared
    /// outline.
    /// </summary>
    protected List<PolygonFeature> Unions;
    /// <summary>
    /// The union outlines lifted back to y = 0, with near-duplicate neighbours removed and room
    /// outer corners that lie on their edges inserted.
    /// </summary>
    protected List<Vector3[]> UnionBounds;
    /// <summary>
    /// UnionBounds as WallPointOut rings. Each point copies P0, VertexEnum and the component id
    /// from the matching room outer point, or gets P0 "no" when nothing matches.
    /// </summary>
    protected List<List<WallPointOut>> UnionBoundsWpo;
    /// <summary>
    /// One inner ring per room controller, in the order the controllers are enumerated. It feeds
    /// both the inner wall faces and the holes of the top slab.
    /// </summary>
    protected List<List<WallPointOut>> RoomAreaBoundsWpo;

    #endregion
    #region 顶部数据结构
    /// <summary>
    /// 实时顶部光照使用
    /// </summary>
    public List<GameObject> listTopRender = new List<GameObject>();

    /// <summary>
    /// 顶部根（光照使用）
    /// </summary>
    private GameObject _topPlaneLightUseRoot;
    #endregion
    #region 普通顶部数据结构
    /// <summary>
    /// Poly2Tri polygons waiting to be triangulated by CreateMesh. An entry with holes comes from a
    /// union outline that contained at least one room.
    /// </summary>
    private readonly List<ListTopPolygon> _listCreatePolygon = new List<ListTopPolygon> ();
    /// <summary>
    /// CreateTopV2 assigns the caller's list to this field, so afterwards it refers to the same
    /// object as RoomAreaBoundsWpo rather than holding a copy.
    /// </summary>
    private List<List<WallPointOut>> _roomArea = new List<List<WallPointOut>>();
    //内部区域
    private readonly List<List<WallPoint>> _roomAreaWallPoint = new List<List<WallPoint>>();
    /// <summary>
    /// One Poly2Tri polygon per room, stored with the room ring's first point. CreatePolygonV2 uses
    /// that point to test which union outline the room lies in.
    /// </summary>
    private readonly List<PolygonVector3> _roomarea = new List<PolygonVector3>();
	private readonly List<Vector3> _roomCenterAsHole = new List<Vector3>();
    #endregion

    /// <summary>
    /// Room manager taken from the HouseDriver singleton on every access. CreateOutlLineV3List
    /// enumerates its Controllers to get the room polygons.
    /// </summary>
    protected RoomManager RMgr { get { return Singleton<HouseDriver>.Instance.RMgr; } }

    /// <summary>
    /// 顶部光源的根
    /// </summary>
    public GameObject TopPlaneLightUseRoot
    {
        // CreateTopLightUse does nothing while this is null. CreateRoomGroundOrCeil and CreateMesh
        // create it on demand as a "lur" object on the Ground layer.
        get { return _topPlaneLightUseRoot; }
        set
        {
            _topPlaneLightUseRoot = value;
        }
    }

    /// <summary>
    /// 2.添加不会造成墙壁间断的构件
    /// </summary>
    /// <param name="hc"></param>
    public void AddDivideWallHouseComponent(HouseComponent hc)
    {
        // The Contains check keeps the list free of duplicates, so adding the same component again
        // has no effect.
        if (!_divideWallHouseComponent.Contains(hc))
        {
            _divideWallHouseComponent.Add(hc);
        }
    }

    /// <summary>
    /// 清除楼层对墙壁修缮有影响的构件（楼层变动调用）
    /// </summary>
    /// <param name="listCompoent"></param>
    public void ClearDivideWallHouseComponent(List<HouseComponent> listCompoent)
    {
        // The list is emptied first, so after the call it holds only qualifying components from
        // the given list and nothing from an earlier level.
        _divideWallHouseComponent.Clear();
        foreach (var houseComponent in listCompoent)
        {
            // A component is kept when ControlType() returns true. Curve walls are kept in any
            // case through the else branch.
            if (houseComponent.ControlType())
            {
                //可划分墙壁的构件加入
                AddDivideWallHouseComponent(houseComponent);
            }
            else if(houseComponent.Type == ComponentEnum.CurveWall)
            {
                AddDivideWallHouseComponent(houseComponent);
            }
        }
    }

    /// <summary>
    /// 排除外部已经存在的点
    /// </summary>
    /// <param name="list"></param>
    /// <param name="listout"></param>
    private void FindUnusePoint(ref List<Vector3> list, IList<Vector3> listout)
    {
        // Collects each point of listout, flattened to y = 0, that has no equal point in list; the
        // comparison also ignores y. Each collected point is then inserted onto the edge of list
        // it lies on. For example, with list as a 4 by 4 square starting at (0,0,0) and listout
        // holding (2,0,0), (2,0,0) is missing, so it is inserted between (0,0,0) and (4,0,0).
        var temp = new List<Vector3>();
        foreach (var vout in listout)
        {
            var vt = vout;
            // The stored point keeps y = 0, so inserted points share the plane of the union
            // outline they go into.
            vt.y = 0;
            var use = true;
            for (int i = 0; i < list.Count; i++)
            {
                var f = list[i];
                f.y = 0;
                if (f == vt)
                {
                    use = false;
                    break;
                }
            }

            if (use)
                temp.Add(vt);
        }

        // Insertion waits until the scan is done, so the comparison loop never sees a list that
        // grows under it. Points that lie on no edge are dropped by InsertList.
        foreach (var f in temp)
        {
            InsertList(ref list, f);
        }
    }

    /// <summary>
    /// 插入到集合
    /// </summary>
    /// <param name="listV3"></param>
    /// <param name="point"></param>
    private static void InsertList(ref List<Vector3> listV3, Vector3 point)
    {
        // Tests every edge of the closed ring, including the edge from the last point back to the
        // first.
        for (int i = 0; i < listV3.Count; i++)
        {
            var end = (i + 1) % listV3.Count;

            // The point is taken to be on an edge when its distance to the projection onto that
            // segment is under 0.001.
            var projectPointOnLineSegment = MathHelper.ProjectPointOnLineSegment(listV3[i], listV3[end], point);
            if (Vector3.Distance(point, projectPointOnLineSegment) < 0.001f)
            {
                // The point is inserted at the edge's end index. On the closing edge that index is
                // 0, so the point goes to the front of the list, which is still between the last
                // and first points of the ring.
                listV3.Insert(end, point);
                // Only the first matching edge gets the point, so a point on a shared corner is
                // inserted once.
                break;
            }
        }
    }

    /// <summary>
    /// 用在最外轮计算是否是墙体上的构件
    /// </summary>
    /// <param name="w"></param>
    /// <param name="p1"></param>
    /// <param name="p2"></param>
    /// <returns></returns>
    public bool FindComponent(HouseComponent w, string p1, string p2)
    {
        // Tells whether a component sits on the edge between two vertex ids. It compares the
        // component's centre with the midpoint of the two vertices in X and Z within 0.0001,
        // ignoring height. Curve walls, inner walls and every type not listed return false.
        var result = false;
        switch (w.Type)
        {
            case ComponentEnum.DoubleOpenDoor:
            case ComponentEnum.SlidingDoor:
            case ComponentEnum.MotherGateDoor:
            case ComponentEnum.PassDoor:
            case ComponentEnum.RollingShutterDoor:
            case ComponentEnum.FloorWindow:
            case ComponentEnum.SlidingWindow:
            case ComponentEnum.RotatingWindow:
            case ComponentEnum.WindowShades:
            case ComponentEnum.Doorhole:
            case ComponentEnum.DoorBase:
            case ComponentEnum.WindowBase:
            case ComponentEnum.Railing:

                // The listed types are read as BoundComponent so their Center can be compared with
                // the edge midpoint.
                var booundsCompo = w as BoundComponent;
                var posOnWall = (HouseHelper.House.FindCurrentLevelVertex(p1).P + HouseHelper.House.FindCurrentLevelVertex(p2).P) * 0.5f;
                if (Mathf.Abs(booundsCompo.Center.x - posOnWall.x) < 0.0001f && Mathf.Abs(booundsCompo.Center.z - posOnWall.z) < 0.0001f)
                {
                    result = true;
                }
                break;
            // Bay windows are matched by CenterOnWall instead of Center, so their centre point on
            // the wall line is what must meet the edge midpoint.
            case ComponentEnum.BayWindow:
                var c1 = w as BoundComponent;
                var p11 = (HouseHelper.House.FindCurrentLevelVertex(p1).P + HouseHelper.House.FindCurrentLevelVertex(p2).P) * 0.5f;
                if (Mathf.Abs(c1.CenterOnWall.x - p11.x) < 0.0001f)
                {
                    if (Mathf.Abs(c1.CenterOnWall.z - p11.z) < 0.0001f)
                    {
                        result = true;
                    }
                }
                break;
            case ComponentEnum.CurveWall:
            case ComponentEnum.InnerWall:
                break;
        }
        return result;
    }

    /// <summary>
    /// 是否是需要处理地面的构件（门洞类）
    /// </summary>
    /// <param name="w"></param>
    /// <returns></returns>
    public bool FindComponentWithCenter(HouseComponent w)
    {
        // Returns true only for door-type openings, sliding windows and railings. DoorGround gives
        // exactly these components a floor patch; other windows get none.
        var result = false;
        switch (w.Type)
        {
            case ComponentEnum.DoubleOpenDoor:
            case ComponentEnum.SlidingDoor:
            case ComponentEnum.MotherGateDoor:
            case ComponentEnum.PassDoor:
            case ComponentEnum.RollingShutterDoor:
            case ComponentEnum.SlidingWindow:
            case ComponentEnum.Doorhole:
            case ComponentEnum.DoorBase:
            case ComponentEnum.Railing:
                result = true;
                break;
            default:
                break;
        }
        return result;
    }

    /// <summary>
    /// 最外轮，只是压平，不收缩
    /// </summary>
    /// <param name="visible"></param>
    /// <param name="name"></param>
    public void CreateOutlLineV3List(bool visible, string name)
    {
        // Clearing here means a call that returns early because there is no house leaves no room
        // rings for the floor and ceiling pass.
        _drawInsideLine.Clear();
        if (HouseHelper.House == null)
        {
            return;
        }
        var wallList = HouseHelper.House.GetCurrentWalls();
        var xxComponents = HouseHelper.House.GetCurrentComponents();
        //多区域顶部使用
        var points = new List<Vector3[]>();
        // The de-duplicated outer points of all rooms joined into one list. It is used to tag
        // every union point with its vertex id and kind.
        var outLinePoints = new List<WallPointOut>();
        UnionBoundsWpo = new List<List<WallPointOut>>();
        RoomAreaBoundsWpo = new List<List<WallPointOut>>();

        //多区域轮廓不重复加点
        var otherV3 = new List<Vector3>();
        //最外轮
        foreach (var controller in RMgr.Controllers)
        {
            // _mainPointsVertex is only reassigned for RoomController values. The rest of the loop
            // body works on whatever that field holds.
            var controller1 = controller.Value as RoomController;
            if (controller1 != null)
            {
                var room = controller1.Room;
                // The room's closed vertex ring. Each consecutive pair, including last to first,
                // is one wall edge.
                _mainPointsVertex = new List<Vertex>(RoomEx.GetVertexPolygon(room));
            }


            var maxCount = _mainPointsVertex.Count;
            var outOutWpo = new List<WallPointOut>();
            var inOutWpo = new List<WallPointOut>();
            // dir keeps the direction of the last edge of non-zero length, so a zero-length edge
            // below is offset along the previous edge's direction. It stays zero if the ring
            // starts with such an edge.
            var dir = Vector3.zero;
            for (int i = 0; i < maxCount; i++)
            {
                // The modulo closes the ring. With 4 vertices, i = 3 pairs with vertex 0.
                var next = (i + 1) % maxCount;
                var v11 = _mainPointsVertex[i];
                var v22 = _mainPointsVertex[next];
                if (v11.P != v22.P)
                {
                    dir = (v22.P - v11.P).normalized;
                }

                // The default thickness applies when neither a wall nor a component is found on
                // the edge.
                var oneTickness = Config3D.WALL_TICKNESS;
                //结果1，只是pos为顶点的情况下也有构件
                //结果2，如果是组合构件的情况下也会输出多余的构件
                var wall = wallList.Find(w => w.P1 == v11.Id && w.P2 == v22.Id || w.P1 == v22.Id && w.P2 == v11.Id);
                var ctid = string.Empty;
                if (wall != null)
                {
                    oneTickness = wall.Tickness;
                }
                else
                {
                    // When no wall spans the edge, the component centred on it (door, window,
                    // railing, bay window) supplies the thickness.
                    var w = xxComponents.Find(w1 => FindComponent(w1, v11.Id, v22.Id));
                    if (w != null)
                    {
                        // Both endpoints are tagged as component points. The WallPointOut objects
                        // built below take this tag, and the de-duplication and union tagging
                        // later read it.
                        v11.VertexEnum = VertexEnum.ComponentPoint;
                        v22.VertexEnum = VertexEnum.ComponentPoint;

                        var hc = w as BoundComponent;
                        // The component id is stored on the generated points. CreateWallMeath uses
                        // it to leave the opening without a wall face.
                        ctid = w.Id;
                        if (hc != null)
                        {
                            if (hc.Type != ComponentEnum.BayWindow && hc.Type != ComponentEnum.CurveWall)
                            {
                                // Ordinary bound components use the absolute Z size as the
                                // thickness. For example, a door of depth -0.24 gives 0.24, so
                                // each side is offset by 0.12.
                                oneTickness = hc.Size.z.Abs();
                            }
                            else if(hc.Type == ComponentEnum.BayWindow)
                            {
                                // Bay windows use SizezOfWallDepend instead. Curve walls fall
                                // through both branches and keep the default wall thickness.
                                oneTickness = hc.SizezOfWallDepend;
                            }
                        }
                    }
                }
                //排除重复数据
                if (v11.P == v22.P)
                {
                    // For a zero-length edge GenWallPointOut is given an explicit direction, -dir
                    // for the outer list and dir for the inner one, since the edge itself has no
                    // direction.
                    outOutWpo.AddRange(MeshHelper.GenWallPointOut(new WallPointOut(v11.P, v11.Id, ctid, v11.VertexEnum), new WallPointOut(v22.P, v22.Id, ctid, v22.VertexEnum), Config3D.WALL_HEIGHT, oneTickness*0.5f,-dir));
                    inOutWpo.AddRange(MeshHelper.GenWallPointOut(new WallPointOut(v11.P, v11.Id, ctid, v11.VertexEnum), new WallPointOut(v22.P, v22.Id, ctid, v22.VertexEnum), Config3D.WALL_HEIGHT, oneTickness*0.5f,dir));
                }
                else
                {
                    // For a normal edge the sign of the half thickness picks the side: +half for
                    // the outer list and -half for the inner list, so the two lists lie on
                    // opposite faces of the same wall.
                    outOutWpo.AddRange(MeshHelper.GenWallPointOut(new WallPointOut(v11.P, v11.Id, ctid, v11.VertexEnum), new WallPointOut(v22.P, v22.Id, ctid, v22.VertexEnum), Config3D.WALL_HEIGHT, oneTickness*0.5f));
                    inOutWpo.AddRange(MeshHelper.GenWallPointOut(new WallPointOut(v11.P, v11.Id, ctid, v11.VertexEnum), new WallPointOut(v22.P, v22.Id, ctid, v22.VertexEnum), Config3D.WALL_HEIGHT, -oneTickness * 0.5f));
                }

            }

            _vPointsV3Out = outOutWpo.ToArray();
            _vPointsV3Inside = inOutWpo.ToArray();
            // Welding runs over maxCount * 4 points in groups of four, matching the four points
            // generated per edge, so neighbouring offset edges meet at shared corners.
            MeshHelper.WeldJoins(_vPointsV3Out, 4, maxCount * 4, true,1);
            MeshHelper.WeldJoins(_vPointsV3Inside, 4, maxCount * 4, true,1);
            var listV3 = new List<Vector3>();
            var listFind = new List<Vector3>();
            var uvalue = new List<WallPointOut>();
            var lvalue = new List<WallPointOut>();
            // Takes the first two points of each group of four, the offset edge's start and end.
            // Exact repeats are merged, so a corner shared by two edges appears once in order.
            for (int i = 0; i < _vPointsV3Out.Length; i += 4)
            {
                if (!listV3.Contains(_vPointsV3Out[i].Point))
                {
                    listV3.Add(_vPointsV3Out[i].Point);
                    uvalue.Add(_vPointsV3Out[i]);
                }
                else
                {
                    // A repeat of the point at index 0, which closes the ring, is left as it is.
                    // Only repeats of later points are merged.
                    if (listV3.IndexOf(_vPointsV3Out[i].Point) > 0)
                    {
                        // When the repeat is a component point, the stored copy is upgraded to a
                        // component point so the opening is not lost.
                        if (_vPointsV3Out[i].VertexEnum == VertexEnum.ComponentPoint)
                        {
                            uvalue[listV3.IndexOf(_vPointsV3Out[i].Point)].VertexEnum = VertexEnum.ComponentPoint;
                        }
                        else if (uvalue[listV3.IndexOf(_vPointsV3Out[i].Point)].VertexEnum == VertexEnum.ComponentPoint)
                        {
                            // When only the stored copy is a component point, it takes the
                            // repeat's P0. The merged corner then names the wall's vertex id
                            // rather than the component's.
                            uvalue[listV3.IndexOf(_vPointsV3Out[i].Point)].P0 = _vPointsV3Out[i].P0;
                        }
                    }

                }
                // The edge's end point is merged the same way, except that P0 is never copied over
                // here.
                if (!listV3.Contains(_vPointsV3Out[i + 1].Point))
                {
                    listV3.Add(_vPointsV3Out[i + 1].Point);
                    uvalue.Add(_vPointsV3Out[i + 1]);
                }
                else
                {
                    if (listV3.IndexOf(_vPointsV3Out[i + 1].Point) > 0)
                    {
                        if (_vPointsV3Out[i + 1].VertexEnum == VertexEnum.ComponentPoint)
                        {
                            uvalue[listV3.IndexOf(_vPointsV3Out[i + 1].Point)].VertexEnum = VertexEnum.ComponentPoint;
                        }
                    }
                }
            }

            // The inner ring is de-duplicated with the same rules as the outer one, so both rings
            // keep the same vertex order and tags.
            for (int j = 0; j < _vPointsV3Inside.Length; j += 4)
            {
                if (!listFind.Contains(_vPointsV3Inside[j].Point))
                {
                    listFind.Add(_vPointsV3Inside[j].Point);
                    lvalue.Add(_vPointsV3Inside[j]);
                }
                else
                {
                    if (listFind.IndexOf(_vPointsV3Inside[j].Point) > 0)
                    {
                        if (_vPointsV3Inside[j].VertexEnum == VertexEnum.ComponentPoint)
                        {
                            lvalue[listFind.IndexOf(_vPointsV3Inside[j].Point)].VertexEnum = VertexEnum.ComponentPoint;
                        }
                        else if (lvalue[listFind.IndexOf(_vPointsV3Inside[j].Point)].VertexEnum == VertexEnum.ComponentPoint)
                        {
                            lvalue[listFind.IndexOf(_vPointsV3Inside[j].Point)].P0 = _vPointsV3Inside[j].P0;
                        }
                    }

                }
                if (!listFind.Contains(_vPointsV3Inside[j + 1].Point))
                {
                    listFind.Add(_vPointsV3Inside[j + 1].Point);
                    lvalue.Add(_vPointsV3Inside[j + 1]);
                }
                else
                {
                    if (listFind.IndexOf(_vPointsV3Inside[j + 1].Point) > 0)
                    {
                        if (_vPointsV3Inside[j + 1].VertexEnum == VertexEnum.ComponentPoint)
                        {
                            lvalue[listFind.IndexOf(_vPointsV3Inside[j + 1].Point)].VertexEnum = VertexEnum.ComponentPoint;
                        }
                    }
                }
            }
            // All rooms' outer points are collected for FindUnusePoint, which puts room corners
            // back onto the union outline.
            otherV3.AddRange(listV3);
            var vresult = listV3.ToArray();
            points.Add(vresult);
            outLinePoints.AddRange(uvalue);
            // Spikes in the inner ring are snapped onto a neighbour before the ring is stored for
            // walls and holes.
            ClearCrossPoint(lvalue);
            RoomAreaBoundsWpo.Add(lvalue);
        }

        var vps = new List<PolygonFeature>();
        for (int i = 0; i < points.Count; i++)
        {
            // Points are reduced to 2D (X and Z) because the union works in the plane.
            vps.Add(new PolygonFeature(points[i].ToVector2()));
        }

        // Adjoining room rings merge into a single outline here, so walls shared by two rooms drop
        // out of the outer boundary.
        Unions = PolygonFeature.Union(vps);
        UnionBounds = new List<Vector3[]>();
        foreach (var polygonFeature in Unions)
        {
            // The union result is lifted back to 3D at height 0, so it matches the flattened room
            // points compared below.
            var tempv3 = new List<Vector3>( polygonFeature.points.ToVector3(0));
            // Walks backwards from the last point to index 1 and removes each point within 0.0001
            // of the one before it. Index 0 is never removed, and the last point is not compared
            // with the first.
            for (int i = tempv3.Count - 1; i > 0; i--)
            {
                var ibenl = (i - 1 + tempv3.Count) % tempv3.Count;
                if (Vector3.Distance(tempv3[i], tempv3[ibenl]) < 0.0001f)
                {
                    tempv3.RemoveAt(i);
                }
            }

            // Room corners lying on the union outline are put back as vertices, so the outer faces
            // can later be split wall by wall.
            FindUnusePoint(ref tempv3, otherV3);

            UnionBounds.Add(tempv3.ToArray());
        }
        //对外墙轮廓点上的墙进行了拆分，防止最后生成球体阻挡
        if (UnionBounds != null && UnionBounds.Count > 0)
        {
            foreach (var uvs in UnionBounds)
            {
                var outValueTemp = new List<WallPointOut>();
                for (int i = 0; i < uvs.Length; i++)
                {
                    // Each union point becomes a WallPointOut. Its P0, kind and component id are
                    // copied from the first room outer point at the same position.
                    var tempVps = new WallPointOut() { Point = uvs[i] };

                    for (int j = 0; j < outLinePoints.Count; j++)
                    {
                        // The outer points' heights are set to 0 in place, so the == comparison
                        // with the flattened union points can succeed.
                        outLinePoints[j].Point.y = 0;
                        if (outLinePoints[j].Point == uvs[i])
                        {
                            // tempdir is the direction from the matched room point to the next
                            // point in the joined outer list. lastDir is the direction of the
                            // union edge leaving this point.
                            var nextp = outLinePoints[(j + 1) % outLinePoints.Count].Point;
                            nextp.y = 0;
                            var tempdir = (nextp-outLinePoints[j].Point).normalized;
                            var lastDir = (uvs[(i + 1) % uvs.Length] - uvs[i]).normalized;
                            // A matched point that is not a component point passes its vertex id
                            // and kind straight through.
                            if (outLinePoints[j].VertexEnum != VertexEnum.ComponentPoint)
                            {
                                tempVps.P0 = outLinePoints[j].P0;
                                tempVps.VertexEnum = outLinePoints[j].VertexEnum;
                            }
                            else if (outLinePoints[(j + 1) % outLinePoints.Count].VertexEnum != VertexEnum.ComponentPoint)
                            {
                                // When the matched point is a component point but the next one is
                                // not, and the room edge is exactly perpendicular to the union
                                // edge, the union point takes the next point's vertex id and kind
                                // instead of the component's.
                                if (Vector3.Dot(tempdir, lastDir) == 0)
                                {
                                    tempVps.P0 = outLinePoints[(j + 1) % outLinePoints.Count].P0;
                                    tempVps.VertexEnum = outLinePoints[(j + 1) % outLinePoints.Count].VertexEnum;
                                }
                                else
                                {
                                    tempVps.P0 = outLinePoints[j].P0;
                                    tempVps.VertexEnum = outLinePoints[j].VertexEnum;
                                }
                            }else
                            {
                                tempVps.P0 = outLinePoints[j].P0;
                                tempVps.VertexEnum = outLinePoints[j].VertexEnum;
                            }
                            // The component id always comes from the matched point itself. break
                            // stops at the first match, so later equal points are ignored.
                            tempVps.ComponenetId = outLinePoints[j].ComponenetId;
                            break;
                        }
                        else
                        {
                            // A non-matching point sets the "no" marker, and a later match
                            // overwrites it. A union point with no match at all keeps P0 "no" and
                            // an empty component id, and CreateWallMeath builds a plain face for
                            // it.
                            tempVps.P0 = "no";
                            tempVps.ComponenetId = string.Empty;
                        }
                    }
                    outValueTemp.Add(tempVps);
                }

                UnionBoundsWpo.Add(outValueTemp);
            }

            // Only reached when the union produced at least one outline. CreateTopV2 builds the
            // top slab from the union rings and the per-room inner rings.
            CreateTopV2(visible, name, UnionBoundsWpo, RoomAreaBoundsWpo);
        }
    }

    /// <summary>
    /// 生成墙壁Mesh
    /// </summary>
    /// <param name="visible"></param>
    public void CreateWall(bool visible)
    {
        // Reads RoomAreaBoundsWpo and UnionBoundsWpo, so CreateOutlLineV3List must have run first
        // for the same level.
        var wallList = HouseHelper.House.GetCurrentWalls();

        // Collects every wall that received a face from the outlines. Walls left out of it get a
        // standalone wall in the last loop.
        var listfg = new List<WallBase>();
        // Inner faces, one per consecutive pair of each room ring, with the wrap from the last
        // point back to the first.
        for (int i = 0; i < RoomAreaBoundsWpo.Count; i++)
        {
            var itemv3 = RoomAreaBoundsWpo[i];

            //生成墙壁
            for (int j = 0; j < itemv3.Count; j++)
            {
                var endp = (j + 1) % itemv3.Count;
                CreateWallMeath(visible,true, wallList, itemv3[j], itemv3[endp],listfg);
            }
        }

        // Outer faces along each union outline, built the same way but with inout false, so their
        // point order and naming differ.
        for (int i = 0; i < UnionBoundsWpo.Count; i++)
        {
            var itemv3 = UnionBoundsWpo[i];
            //生成墙壁
            for (int j = 0; j < itemv3.Count; j++)
            {
                var endp = (j + 1) % itemv3.Count;
                CreateWallMeath(visible,false, wallList, itemv3[j], itemv3[endp],listfg);
            }
        }

        var strRoomName = string.Empty;
        var roomlist = HouseHelper.House.GetCurrentRooms();
        for (int i = 0; i < roomlist.Count; i++)
        {
            for (int j = 0; j < roomlist[i].Vertex.Length; j++)
            {
                // The room whose vertex ids include the first room ring's first P0 gives the name
                // for the door floor material. break only leaves the inner loop, so when several
                // rooms match, the last one wins.
                if (roomlist[i].Vertex[j] == RoomAreaBoundsWpo[0][0].P0)
                {
                    strRoomName = roomlist[i].Name;
                    break;
                }
            }
        }
        //处理地面
        DoorGround(visible, strRoomName);

        for (int i = 0; i < wallList.Count; i++)
        {
            if (!listfg.Contains(wallList[i]))
            {
                //功能墙
                if (HouseHelper.House.FindCurrentLevelVertex(wallList[i].P1) != null
                    && HouseHelper.House.FindCurrentLevelVertex(wallList[i].P2) != null)
                {
                    //是不是功能墙
                    if (wallList[i].Tickness < wallList[i].GetInLength())
                    {
                        // Walls that got no face from the outlines and whose two vertices still
                        // exist on this level are built as separate walls. This happens only when
                        // their thickness is less than GetInLength(); they are named "FGQ" plus
                        // the wall id and placed under RoomRoot.
                        Singleton<ThreeDCreatorCube>.Instance.CreateFgWall(visible, wallList[i].V1.P, wallList[i].V2.P, wallList[i].Tickness, "FGQ" + wallList[i].Id, Singleton<ThreeDCreator>.Instance.RoomRoot.transform);
                    }

                }
            }
        }
    }

    //可能有双重点情况，判断是否在直线上，并清理
    private void ClearCrossPoint(List<WallPointOut> roomAreaWpo)
    {
        // Finds fold-back points, where the previous and next points lie in the same direction,
        // and moves each one onto the nearer neighbour. For example, with prev (0,0,0), point
        // (3,0,0) and next (1,0,0), both directions are (-1,0,0) and the distances are 3 and 2, so
        // the point becomes (1,0,0). Points are changed in place in a single forward pass.
        var rpsRoom = new List<WallPointOut>();
        rpsRoom.Clear();
        for (int i = 0; i < roomAreaWpo.Count; i++)
        {
            var endp = (i + 1) % roomAreaWpo.Count;
            var benl = (i - 1 + roomAreaWpo.Count) % roomAreaWpo.Count;
            if ((roomAreaWpo[benl].Point - roomAreaWpo[i].Point).normalized == (roomAreaWpo[endp].Point - roomAreaWpo[i].Point).normalized)
            {
                if (Vector3.Distance(roomAreaWpo[benl].Point, roomAreaWpo[i].Point) <
                    Vector3.Distance(roomAreaWpo[endp].Point, roomAreaWpo[i].Point))
                {
                    roomAreaWpo[i].Point = roomAreaWpo[benl].Point;
                }
                else
                {
                    roomAreaWpo[i].Point = roomAreaWpo[endp].Point;
                }

                rpsRoom.Add(roomAreaWpo[i]);
            }
        }
    }

    private void CreateWallMeath(bool visible, bool inout,List<WallBase> listWall, WallPointOut p1, WallPointOut p2, List<WallBase> listWallfg)
    {
        // The face name joins the two P0 ids with an inside or outside prefix. The -1 to -5
        // suffixes below keep faces of different origin apart.
        var name = inout ? "inside"+p1.P0+p2.P0: "outside"+p1.P0+p2.P0;

        // If either endpoint matched no room point, a plain wall face is always built between
        // them.
        if (p1.P0.Equals("no") || p2.P0.Equals("no"))
        {
            CreateWallMesh(visible, name, p1.Point, p2.Point);

            var findWall = listWall.Find(w => w.P1 == "no" && w.P2 == "no");
            if (findWall == null)
            {
                return;
            }
            if (!listWallfg.Contains(findWall))
            {
                listWallfg.Add(findWall);
            }
        }
        //外轮上的构件 ，墙可能拆分，在AB，构件有点也在AB边框上
        else if (p1.P0.Equals( p2.P0))
        {
            // Both endpoints come from the same vertex. If either one carries a component id, the
            // span belongs to an opening and gets no face.
            if (!string.IsNullOrEmpty(p1.ComponenetId) || !string.IsNullOrEmpty(p2.ComponenetId))
                return;
            // Inner faces swap the point order. CreateWallMesh builds its quad from p1 to p2, so
            // the swap reverses the winding and with it the side the face shows on.
            if (inout)
            {
                CreateWallMesh(visible, name, p2.Point, p1.Point);
            }
            else
            {
                CreateWallMesh(visible, name, p1.Point, p2.Point);
            }
            var findWall = listWall.Find(w => w.P1 ==p2.P0 && w.P2 == p2.P0);
            if (findWall == null)
            {
                return;
            }
            if (!listWallfg.Contains(findWall))
            {
                listWallfg.Add(findWall);
            }
        }
        else
        {
            //墙壁
            var findWall = listWall.Find(w => w.P1 == p1.P0 && w.P2 == p2.P0);
            // A wall stored from p1's vertex to p2's vertex takes its mesh type from the wall's
            // own type, and it is recorded as having a face.
            if (findWall!=null)
            {

                if (inout)
                {
                    CreateWallMesh(visible, name+"-1", p2.Point, p1.Point,findWall.Type.WhichMeshType());
                }
                else
                {
                    CreateWallMesh(visible, name + "-2", p1.Point, p2.Point, findWall.Type.WhichMeshType());
                }
                if (!listWallfg.Contains(findWall))
                {
                    listWallfg.Add(findWall);
                }
            }
            else
            {
                // A second lookup with the ids reversed covers walls stored in the other
                // direction.
                findWall = listWall.Find(w => w.P1 == p2.P0 && w.P2 == p1.P0);
                if (findWall !=null)
                {
                    if (inout)
                    {
                        CreateWallMesh(visible, name + "-3", p2.Point, p1.Point, findWall.Type.WhichMeshType());
                    }
                    else
                    {
                        CreateWallMesh(visible, name + "-4", p1.Point, p2.Point, findWall.Type.WhichMeshType());
                    }
                    if (!listWallfg.Contains(findWall))
                    {
                        listWallfg.Add(findWall);
                    }
                }
                else if(inout == false)
                {
                    // On the outer side only, when no wall joins the two vertices, the segment
                    // length is compared with the distance between the source vertices, both
                    // formatted to six decimals. For example, 2.400000 equals 2.400000, so the
                    // segment spans the full original edge.
                    var tempdis = Vector3.Distance(p1.Point, p2.Point).ToString("F6");
                    var dis1 = Vector3.Distance(HouseHelper.House.FindCurrentLevelVertex(p1.P0).P, HouseHelper.House.FindCurrentLevelVertex(p2.P0).P).ToString("F6");
                    //与墙壁等长
                    if (tempdis.Equals(dis1)&& p1.VertexEnum == VertexEnum.ComponentPoint && p2.VertexEnum == VertexEnum.ComponentPoint)
                    {
                        // When both endpoints carry a component id, the second one decides,
                        // because it is looked up last.
                        BoundComponent findBoundComponent = null;
                        if (!string.IsNullOrEmpty(p1.ComponenetId))
                        {
                            findBoundComponent = HouseHelper.House.FindCurrentLevelComponent(p1.ComponenetId)
                                as BoundComponent;
                        }
                        if (!string.IsNullOrEmpty(p2.ComponenetId))
                        {
                            findBoundComponent = HouseHelper.House.FindCurrentLevelComponent(p2.ComponenetId)
                                as BoundComponent;
                        }
                        // The face is built only when the segment touches the component's
                        // bounds[0] or bounds[1] at one end without running from one of them to
                        // the other. A segment matching both, in either order, is the opening
                        // itself and gets no face; neither does a segment matching neither.
                        if (findBoundComponent != null)
                        {
                            //采用倒退的方式，单纯的靠数据点不能确保数据的可靠性
                            if (findBoundComponent.bounds[0].GetF6Vector3() == p1.Point.GetF6Vector3()
                                && findBoundComponent.bounds[1].GetF6Vector3() != p2.Point.GetF6Vector3()
                                || (findBoundComponent.bounds[0].GetF6Vector3() == p2.Point.GetF6Vector3()
                                && findBoundComponent.bounds[1].GetF6Vector3() != p1.Point.GetF6Vector3())
                                || (findBoundComponent.bounds[0].GetF6Vector3() != p1.Point.GetF6Vector3()
                                && findBoundComponent.bounds[1].GetF6Vector3() == p2.Point.GetF6Vector3())
                                || (findBoundComponent.bounds[0].GetF6Vector3() != p2.Point.GetF6Vector3()
                                && findBoundComponent.bounds[1].GetF6Vector3() == p1.Point.GetF6Vector3())
                                )
                            {
                                CreateWallMesh(visible, name + "-5", p1.Point, p2.Point);
                            }
                        }


                    }
                }
            }
        }

    }

    /// <summary>
    /// 处理门地面（得到原来的面）
    /// </summary>
    /// <param name="visible"></param>
    /// <param name="_roomname"></param>
    private void DoorGround(bool visible,string _roomname)
    {
        // Adds one floor patch for each door-type component on the current level, built from the
        // component's bounds outline.
        var houseComponent = HouseHelper.House.GetCurrentComponents();
        foreach (var houseComponent1 in houseComponent)
        {
            if (FindComponentWithCenter(houseComponent1))
            {
                var hc = houseComponent1 as BoundComponent;

                var m = Singleton<ResourcesHelper>.Instance.Room3DMat();
                // The single room name worked out in CreateWall chooses between the marked and the
                // unmarked floor material for every patch.
                if (RoomEditUI.markRoom.Contains(_roomname))
                {
                    m = GetRoomGroundMat();
                }else
                {
                    m = GetRoomGroundUnmarkHandPaintedMat();
                }
                // The patch follows the component's bounds as a line-drawn mesh with the chosen
                // material.
                var tr = Singleton<ThreeDCreator>.Instance.CreateMeshObj(visible, "doorGround" + hc.Id, hc.bounds,DrawType.Line, m,false,true);
                if (tr != null)
                {
                    if (Singleton<ThreeDCreator>.Instance.RoomRoot != null)
                    {
                        tr.SetParent(Singleton<ThreeDCreator>.Instance.RoomRoot.transform, false);
                    }
                    else
                    {
                        // RoomRoot is created first when it is missing, so the patch always ends
                        // up under the room root.
                        Singleton<ThreeDCreator>.Instance.CreateRoot();
                        tr.SetParent(Singleton<ThreeDCreator>.Instance.RoomRoot.transform, false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 生成墙壁
    /// </summary>
    /// <param name="name"></param>
    /// <param name="p1"></param>
    /// <param name="p2"></param>
    /// <param name="meshType"></param>
    private void CreateWallMesh(bool visible, string name, Vector3 p1, Vector3 p2, MeshType meshType = MeshType.CommonWall)
    {
        // Builds a vertical quad: p1 at floor level, p2 at floor level, p2 at wall height, then p1
        // at wall height; the input heights are ignored. For example, p1 (0,y,0) and p2 (3,y,0)
        // give (0,0,0), (3,0,0), (3,H,0) and (0,H,0).
        var v = new[]
                        {
                            new Vector3(p1.x,0,p1.z),
                            new Vector3(p2.x, 0, p2.z),
                            new Vector3(p2.x, Config3D.WALL_HEIGHT, p2.z),
                            new Vector3(p1.x, Config3D.WALL_HEIGHT, p1.z)
                        };
        var roomwall = Singleton<ThreeDCreator>.Instance.CreateMeshObject(name, v, meshType, DrawType.Line, true);
        
        // When the creator returns nothing, no collider or parent is set.
        if (roomwall == null)
        {
            return;
        }
        // A MeshCollider is added only if none is present, so calling this again on the same
        // object adds no second collider.
        if (roomwall.gameObject.GetComponent<MeshCollider>() == null)
        {
            roomwall.gameObject.AddComponent<MeshCollider>();
        }
        
        roomwall.SetParent(Singleton<ThreeDCreator>.Instance.RoomRoot.transform);
    }

    /// <summary>
    /// 创建阳光使用的光照
    /// </summary>
    /// <param name="visible"></param>
    public void CreateTopLightUse(bool visible)
    {
        // Needs the root filled by CreateRoomGroundOrCeil or CreateMesh; without it there is
        // nothing to combine.
        if (!_topPlaneLightUseRoot)
        {
            return;
        }

        // Merges the child meshes under the root. The MeshRenderer read next is expected to be on
        // the root after the merge; if there is none, the method stops.
        _topPlaneLightUseRoot.AddComponent<CombineMesh>().Combine(visible, true);
        var topRenderer = _topPlaneLightUseRoot.GetComponent<MeshRenderer>();
        if (!topRenderer)
        {
            return;
        }

        // Two-sided shadow casting lets the ceiling block light no matter which way its triangles
        // face.
        topRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.TwoSided;
        topRenderer.material = Singleton<ResourcesHelper>.Instance.Ceil3DMat();
        // The combined ceiling is lifted 0.05 so it does not sit exactly on the wall tops.
        _topPlaneLightUseRoot.transform.localPosition=new Vector3(0,0.05f,0);
        Singleton<ThreeDCreator>.Instance.SetWallParentParent(_topPlaneLightUseRoot.transform);
    }

    /// <summary>
    /// 实时顶部（计算原来的面 减去（镜子、门、窗户）的面）
    /// </summary>
    /// <param name="visible"></param>
    /// <param name="ceilOrground">true为顶部，false为地面</param>
    public void CreateRoomGroundOrCeil(bool visible, bool ceilOrground)
    {
        if (_topPlaneLightUseRoot == null)
        {
            _topPlaneLightUseRoot = new GameObject("lur");
            _topPlaneLightUseRoot.layer = LayerMask.NameToLayer("Ground");
        }
        // Only the ceiling pass resets listTopRender, so a floor pass in between leaves the
        // ceiling renderers listed.
        if (ceilOrground)
        {
            listTopRender.Clear();
        }

        // One mesh per room ring, named roomtop or roomground plus its index.
        for (var i = 0; i < _drawInsideLine.Count; i++)
        {
            var ss = ceilOrground ? "roomtop"+i : "roomground"+i;
            var obj = new GameObject(ss);
            var filter = obj.AddComponent<MeshFilter>();
            Mesh mesh;
            filter.mesh = mesh = new Mesh();
            Vector3[] vPoint=null;
            if (ceilOrground)
            {
                // The ceiling is placed at wall height and the floor at 0. ToVector3 also receives
                // the pass flag.
                vPoint = _drawInsideLine[i].ToVector3(ceilOrground, Config3D.WALL_HEIGHT);
            }
            else
            {
                vPoint = _drawInsideLine[i].ToVector3(ceilOrground, 0);
            }

            try
            {
                // The flag passed to CreateTriangles is the opposite of ceilOrground, so floor and
                // ceiling get different flag values for the same ring.
                var vTri = Singleton<CreatePolygonByPoly2T>.Instance.CreateTriangles(vPoint,!ceilOrground);
                
                mesh.vertices = vPoint;
                mesh.uv = MathHelper.PloygonUV(vPoint);
                mesh.triangles = vTri;
            }
            catch (Exception ex)
            {
                // When triangulation or mesh assignment throws, the error is logged and a message
                // about components overlapping wall corners is shown. This ring then gets no
                // renderer and no parent.
                Debug.Log("数据有错" + ex);
                UIPage.ShowPage<DebugShow>("模型绘制不完整，请检查构件与墙角是否穿插");
                continue;
            }

            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
            // Passing false keeps the mesh readable on the CPU after upload, which the copy and
            // the mesh combining below depend on.
            mesh.UploadMeshData(false);

            if (visible)
            {
                if (ceilOrground)
                {
                    // The copy for the lighting root is made before the renderer is added, so it
                    // has a mesh but no renderer. CreateTopLightUse later combines these copies
                    // and gives them the ceiling material.
                    var ogobj = Instantiate(obj);

                    ogobj.transform.SetParent(_topPlaneLightUseRoot.transform,false);
                    var render = obj.AddComponent<MeshRenderer>();
                    render.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.TwoSided;
                    render.material = GetRoomTopMat();
                    obj.layer = LayerMask.NameToLayer("Ground");

                    listTopRender.Add(obj);
                }
                else
                {
                    // The ring's distinct source vertex ids are used to find the room the floor
                    // belongs to.
                    var ridList = new List<string>();
                    for (int j = 0; j < _drawInsideLine[i].Count; j++)
                    {
                        if (!ridList.Contains(_drawInsideLine[i][j].VetexP0))
                        {
                            ridList.Add(_drawInsideLine[i][j].VetexP0);
                        }
                    }
                    var render = obj.AddComponent<MeshRenderer>();
                    render.material = RoomInfo(ridList);

                    obj.layer = LayerMask.NameToLayer("Ground");
                }
            }
            // Every ring's object goes under RoomRoot, whether visible or not.
            obj.transform.SetParent(Singleton<ThreeDCreator>.Instance.RoomRoot.transform, false);
        }

        //顶部绘制完毕之后再绘制天空盒
        foreach (var controller in Singleton<HouseDriver>.Instance.HMgr.Controllers)
        {
            // After all rings are built, every InnerWallController in HMgr gets SetMat called.
            var controller1 = controller.Value as InnerWallController;
            if (controller1 != null)
            {
                controller1.SetMat();
            }
        }
    }

    /// <summary>
    /// 得到地面的情况
    /// </summary>
    /// <param name="roomid"></param>
    private Material RoomInfo(List<string> roomid)
    {
        // Returns the material of the first room whose vertex ids pass ContainListString against
        // the ring's ids. If no room matches, the plain floor material is used.
        var roomlist = HouseHelper.House.GetCurrentRooms();
        foreach (var room in roomlist)
        {
            if (room.Vertex.ContainListString(roomid))
            {
                return GetGroundMat(room);
            }
        }
        return GetRoomGroundMat();
    }

    /// <summary>
    /// 获取天花板材料
    /// </summary>
    /// <returns></returns>
    private Material GetRoomTopMat()
    {
		// Depends on Global3D.nextMode, so the material follows the view mode being switched to,
		// not the current one.
		if(Global3D.nextMode == ViewMode.HandpaintedMode)
		{
			return Singleton<ResourcesHelper>.Instance.RoomTopWall3DHandPaintedMat();
		}
		return Singleton<ResourcesHelper>.Instance.RoomTopWall3DMat();
    }

    /// <summary>
    /// 获取地面材料
    /// </summary>
    /// <returns></returns>
    private Material GetRoomGroundMat()
    {
		if(Global3D.nextMode == ViewMode.HandpaintedMode)
		{
			return Singleton<ResourcesHelper>.Instance.RoomGroundHandPaintedMat();
		}
		return Singleton<ResourcesHelper>.Instance.RoomGroundMat();
    }

    /// <summary>
    /// 获取未涂贴的地面材料
    /// </summary>
    /// <returns></returns>
    private Material GetRoomGroundUnmarkHandPaintedMat()
    {
		if(Global3D.nextMode == ViewMode.HandpaintedMode)
		{
			return Singleton<ResourcesHelper>.Instance.RoomGroundUnmarkHandPaintedMat();
		}

        return Singleton<ResourcesHelper>.Instance.RoomGroundUnmarkMat();
    }

    /// <summary>
    /// 获取地面材料
    /// </summary>
    /// <returns></returns>
    private Material GetGroundMat(Room room)
    {
        // Rooms listed in RoomEditUI.markRoom use the normal floor material; all others get the
        // unmarked one.
        if (RoomEditUI.markRoom.Contains(room.Name))
        {
            return GetRoomGroundMat();
        }
        return GetRoomGroundUnmarkHandPaintedMat();
    }

    private void ReMakeListV3(ref List<WallPoint> listV3, HouseComponent _hc, bool inorout, bool outfaceuse = false)
    {
        // Looks for the outline edge that has the component's reference point strictly between its
        // ends, and inserts two new points there. For example, with the edge from (0,0,0) to
        // (4,0,0) and the reference (2,0,0), the two unit directions are (1,0,0) and (-1,0,0),
        // which sum to zero, so the edge matches.
        for (int i = 0; i < listV3.Count; i++)
        {
            var dreaw = listV3[i].Point;
            dreaw.y = 0;
            var next = listV3[(i + 1) % listV3.Count].Point;
            next.y = 0;

            // Only railings and curve walls change the outline; for any other component type the
            // loop runs without inserting anything.
            if (_hc.Type == ComponentEnum.Railing)
            {
                //内面
                BoundComponent hc = _hc as BoundComponent;
                if (!outfaceuse)
                {
                    if (inorout)
                    {
                        if (hc != null)
                        {
                            // Inner railing side: the reference is the centre of the side between
                            // bounds 2 and 3, and those two corners are inserted.
                            var temp = hc.BoundsCenterSideForRailing(2, 3);

                            var tempdir = temp - dreaw;
                            var lastdir = temp - next;

                            // An exact zero sum is needed, so the reference must lie on the
                            // segment within float exactness, between the ends and not at either
                            // end.
                            if (tempdir.normalized + lastdir.normalized != Vector3.zero)
                                continue;

                            // Both inserts use index i + 1, so the second one lands in front of
                            // the first. The ring then reads point i, bounds[3], bounds[2], next.
                            listV3.Insert(i + 1, new WallPoint(hc.bounds[2], false, _hc.Id, "no", listV3[i].NextLineTickness));
                            listV3.Insert(i + 1, new WallPoint(hc.bounds[3], false, _hc.Id, "no", listV3[i].NextLineTickness));

                            // break stops after the first edge that matches, so each call inserts
                            // at most one pair. The loop never moves on to indices that have just
                            // shifted.
                            break;
                        }
                    }
                    else
                    {
                        //外面
                        if (hc != null)
                        {
                            // Outer railing side: the test uses the centre of the side between
                            // bounds 0 and 1. The inserted points are bounds 2 and 3 pushed out by
                            // GetOutPoint using the edge's NextLineTickness.
                            var temp = hc.BoundsCenterSideForRailing(0, 1);

                            var tempdir = temp - dreaw;
                            var lastdir = temp - next;

                            if (tempdir.normalized + lastdir.normalized != Vector3.zero)
                                continue;
                            listV3.Insert(i + 1, new WallPoint(hc.GetOutPoint(hc.bounds[2], listV3[i].NextLineTickness),
                                false, _hc.Id, "no", listV3[i].NextLineTickness));

                            listV3.Insert(i + 1, new WallPoint(hc.GetOutPoint(hc.bounds[3], listV3[i].NextLineTickness),
                                false, _hc.Id, "no", listV3[i].NextLineTickness));

                            break;
                        }
                    }
                }
                else
                {
                    // With outfaceuse set, CreatePolygonV2's only call mode, the reference comes
                    // from BoundsCenterSideMeath using the edge thickness, and the pushed-out
                    // bounds 2 and 3 are inserted.
                    if (hc != null)
                    {
                        var temp = hc.BoundsCenterSideMeath(listV3[i].NextLineTickness);

                        var tempdir = temp - dreaw;
                        var lastdir = temp - next;

                        if (tempdir.normalized + lastdir.normalized != Vector3.zero)
                            continue;

                        listV3.Insert(i + 1, new WallPoint(hc.GetOutPoint(hc.bounds[2], listV3[i].NextLineTickness),
                            false, _hc.Id, "no", listV3[i].NextLineTickness));

                        listV3.Insert(i + 1, new WallPoint(hc.GetOutPoint(hc.bounds[3], listV3[i].NextLineTickness),
                            false, _hc.Id, "no", listV3[i].NextLineTickness));

                        break;
                    }
                }




            }
            else if (_hc.Type == ComponentEnum.CurveWall)
            {
                var hc = _hc as CurveWall;
                if (!outfaceuse)
                {
                    if (inorout)
                    {

                        if (hc != null)
                        {
                            // Inner curve wall side: the bounds centre is the reference, and the
                            // curve's first and last points are inserted, ending up in the order
                            // first, last after point i.
                            var temp = hc.BoundsCenter;
                            var tempdir = temp - dreaw;
                            var lastdir = temp - next;
                            if (tempdir.normalized + lastdir.normalized != Vector3.zero)
                                continue;
                            listV3.Insert(i + 1, new WallPoint(hc.points[hc.points.Length - 1], false, _hc.Id, "no", listV3[i].NextLineTickness));
                            listV3.Insert(i + 1, new WallPoint(hc.points[0], false, _hc.Id, "no", listV3[i].NextLineTickness));

                            break;
                        }
                    }
                    else
                    {


                        if (hc != null)
                        {
                            // Outer curve wall side: BoundsPointOutMesth gives two points offset
                            // by the edge thickness. Their midpoint is the reference, and both
                            // points are inserted, ending up in the order newvt[0], newvt[1].
                            var newvt = hc.BoundsPointOutMesth(listV3[i].NextLineTickness);
                            var tempnewcenter = (newvt[0] + newvt[1]) * 0.5f;
                            var tempdir = tempnewcenter - dreaw;
                            var lastdir = tempnewcenter - next;

                            if (tempdir.normalized + lastdir.normalized != Vector3.zero)
                                continue;

                            {
                                listV3.Insert(i + 1, new WallPoint(newvt[1], false, _hc.Id, "no", listV3[i].NextLineTickness));
                                listV3.Insert(i + 1, new WallPoint(newvt[0], false, _hc.Id, "no", listV3[i].NextLineTickness));
                            }
                            break;
                        }
                    }
                }
                else
                {
                    if (hc != null)
                    {
                        // The outfaceuse branch for curve walls uses the same offset points and
                        // order as the outer branch above.
                        var newvt = hc.BoundsPointOutMesth(listV3[i].NextLineTickness);
                        var tempnewcenter = (newvt[0] + newvt[1]) * 0.5f;
                        var tempdir = tempnewcenter - dreaw;
                        var lastdir = tempnewcenter - next;

                        if (tempdir.normalized + lastdir.normalized != Vector3.zero)
                            continue;

                        {
                            listV3.Insert(i + 1, new WallPoint(newvt[1], false, _hc.Id, "no", listV3[i].NextLineTickness));
                            listV3.Insert(i + 1, new WallPoint(newvt[0], false, _hc.Id, "no", listV3[i].NextLineTickness));
                        }
                        break;
                    }
                }

            }
        }
    }

    public Polygon CreatePPoint(List<WallPoint> list)
    {
        // Wraps the list form so both overloads build the polygon the same way.
        return CreatePPoint(list.ToArray());
    }

    public Polygon CreatePPoint(WallPoint[] list)
    {
        var vertexListPoly2Tri = new List<PolygonPoint>();
        for (int i = 0; i < list.Length; i++)
        {
            // Poly2Tri works in 2D, so X and Z become the polygon's coordinates and the height is
            // dropped. The index, Pointid and Dreawuse of each point are passed into the
            // PolygonPoint as well.
            vertexListPoly2Tri.Add(new PolygonPoint(list[i].Point.x, list[i].Point.z, i, list[i].Pointid, list[i].Dreawuse));
        }

        return new Polygon(vertexListPoly2Tri);
    }

    /// <summary>
    /// 创建MESH（传入参数应该是按顺时针传入）
    /// </summary>
    /// <param name="name"></param>
    /// <param name="v"></param>
    /// <returns></returns>
    public Transform CreateTopMesh(bool visible, string name, Vector3[] v)
    {
        // Builds a one-triangle mesh from the first three entries of v, since the index list is
        // fixed to 0, 1, 2. The point order therefore sets the facing.
        var obj = new GameObject(name);
        var filter = obj.AddComponent<MeshFilter>();
        Mesh mesh;
        filter.mesh = mesh = new Mesh();

        mesh.vertices = v;
        mesh.triangles = new[] { 0, 1, 2 };
        mesh.RecalculateBounds();
        mesh.RecalculateNormals();
        mesh.UploadMeshData(false);

        if (visible)
        {
            // Only the PlayerCamera view uses the inner wall material; every other mode, including
            // the default case, uses the outer wall material.
            switch (Global3D.mode)
            {
                case ViewMode.View3D:
                case ViewMode.SunshineAnalysis:
                    {
			       		var  render = obj.AddComponent<MeshRenderer>();
                        render.material = Singleton<ResourcesHelper>.Instance.OutWall3DMat();
                    }
                    break;
				case ViewMode.HandpaintedMode:
				{
					var  render = obj.AddComponent<MeshRenderer>();
                    render.material = Singleton<ResourcesHelper>.Instance.OutWall3DMat();
				}
				break;
                case ViewMode.PlayerCamera:
                    var  render1 = obj.AddComponent<MeshRenderer>();
                    render1.material = Singleton<ResourcesHelper>.Instance.InWall3DMat();
                    break;
                default:
                    var  render2 = obj.AddComponent<MeshRenderer>();
                    render2.material = Singleton<ResourcesHelper>.Instance.OutWall3DMat();
                    break;
            }

            // The layer and renderer are set only when visible. Invisible triangles still get a
            // mesh that can be combined.
            obj.layer = LayerMask.NameToLayer("OutWallLayer");
        }

        return obj.transform;
    }

    public List<ListTopPolygon> ListCreatePolygon
    {
        get
        {
            return _listCreatePolygon;
        }
    }

    /// <summary>
    /// 通过多边形数据创建顶部
    /// </summary>
    /// <param name="name"></param>
    /// <param name="list"></param>
    public void CreateTopV2(bool visible, string name, List<List<WallPointOut>> unionBoundsWpo, List<List<WallPointOut>> list)
    {
        // All per-pass room data is reset, so polygons and holes from an earlier level do not
        // carry over.
        _roomArea.Clear();
        ListCreatePolygon.Clear();
        _roomAreaWallPoint.Clear();
        _roomarea.Clear();
        _roomCenterAsHole.Clear();
        // From here on _roomArea refers to the caller's room rings themselves.
        _roomArea = list;

        foreach (var roomArea in _roomArea)
        {
            _roomAreaWallPoint.Add(roomArea.ToVector3AboutDraw());
        }
        foreach (var wallPoints in _roomAreaWallPoint)
        {
            // Room ring edges centred on a listed component get that component's id on both
            // endpoints before the room polygons are built.
            ResetDrawPoiny(wallPoints, _divideWallHouseComponent);
        }
        // Builds one hole polygon per room and registers the rings that the floor and ceiling pass
        // uses.
        CreateRoomAreaData(_roomAreaWallPoint, _divideWallHouseComponent);

        foreach (var list1 in unionBoundsWpo)
        {
            // Each union outline becomes an outer polygon, with the rooms that lie inside it added
            // as holes.
            CreatePolygonV2(visible, name, list1, _divideWallHouseComponent);
        }

        CreateMesh(visible, name);
    }

    private static void ResetDrawPoiny(List<WallPoint> listV3, List<HouseComponent> hcp)
    {

        // For each ring edge, looks for the first listed component whose centre sits on the edge's
        // midpoint. The midpoint is measured between the source vertices, not the offset points. A
        // point shared by two matching edges keeps the id from the later edge.
        for (int i = 0; i < listV3.Count; i++)
        {
            var end = (i + 1) % listV3.Count;
            var findhouse = hcp.Find(w =>
            {
                bool result = false;
                switch (w.Type)
                {
                    case ComponentEnum.CurveWall:

                        var wallt = w as CurveWall;
                        // Edges with an endpoint whose vertex id is "no" have no source vertices
                        // to measure, so they never match.
                        if (!listV3[i].VetexP0.Equals("no") && !listV3[end].VetexP0.Equals("no"))
                        {
                            var tempp = 0.5f * (HouseHelper.House.FindCurrentLevelVertex(listV3[i].VetexP0).P + HouseHelper.House.FindCurrentLevelVertex(listV3[end].VetexP0).P);

                            // A curve wall matches when the midpoint of its V1 and V2 equals the
                            // edge midpoint under Vector3 equality.
                            if (wallt != null && 0.5f * (wallt.V1 + wallt.V2) == tempp)
                                result = true;
                        }
                        break;
                    case ComponentEnum.DoubleOpenDoor:
                    case ComponentEnum.SlidingDoor:
                    case ComponentEnum.MotherGateDoor:
                    case ComponentEnum.PassDoor:
                    case ComponentEnum.RollingShutterDoor:
                    case ComponentEnum.FloorWindow:
                    case ComponentEnum.SlidingWindow:
                    case ComponentEnum.RotatingWindow:
                    case ComponentEnum.WindowShades:
                    case ComponentEnum.Doorhole:
                    case ComponentEnum.DoorBase:
                    case ComponentEnum.WindowBase:
                    case ComponentEnum.BayWindow:
                    case ComponentEnum.Railing:
                        var hcc = w as BoundComponent;
                        if (!listV3[i].VetexP0.Equals("no") && !listV3[end].VetexP0.Equals("no"))
                        {
                            var tempp = 0.5f * (HouseHelper.House.FindCurrentLevelVertex(listV3[i].VetexP0).P + HouseHelper.House.FindCurrentLevelVertex(listV3[end].VetexP0).P);

                            // Openings and railings match more loosely: their CenterOnWall only
                            // has to be within 0.1 of the edge midpoint.
                            if (Vector3.Distance(hcc.CenterOnWall, tempp) < 0.1f)
                                result = true;
                        }
                        break;
                    default:
                        break;
                }
                return result;
            });
            if (findhouse == null)
                continue;
            listV3[end].Pointid = findhouse.Id;
            listV3[i].Pointid = findhouse.Id;
            // Curve walls and railings also clear Dreawuse on both endpoints, which
            // ClearReversePoint uses to decide which of two coincident points to keep.
            if (findhouse.Type == ComponentEnum.CurveWall || findhouse.Type == ComponentEnum.Railing)
            {
                //曲线墙强制超出
                listV3[end].Dreawuse = false;
                listV3[i].Dreawuse = false;
            }
        }
    }
    private void CleanSameRoomData(List<List<WallPoint>> listV3)
    {
        for (var j = 0; j < listV3.Count; j++)
        {
            var item = listV3[j];
            var tempdir = Vector3.zero;
            var center = Vector3.zero;
            var results = new List<Vector3>();
            for (int i = 0; i < item.Count; i++)
            {
                var newdir = (item[(i + 1) % item.Count].Point - item[i].Point).normalized;
                if (i > 0)
                {
                    if (newdir != tempdir)
                    {
                        center += item[i].Point;
                        results.Add(item[i].Point);
                        tempdir = newdir;
                    }
                }
                else
                {
                    tempdir = newdir;
                    results.Add(item[i].Point);
                    center += item[i].Point;
                }
            }
            if (results.Count > 4)
            {
                if ((results[results.Count - 1] - results[results.Count - 2]).normalized ==
                    (results[0] - results[results.Count - 1]).normalized)
                {
                    results.RemoveAt(results.Count - 1);
                }
                if ((results[0] - results[results.Count - 1]).normalized ==
                    (results[1] - results[0]).normalized)
                {
                    results.RemoveAt(0);
                }
            }
            else
            {
                continue;
            }
        }
    }

    /// <summary>
    /// 处理房间数据
    /// </summary>
    /// <param name="listV3"></param>
    /// <param name="hcp"></param>
    private void CreateRoomAreaData(List<List<WallPoint>> listV3, List<HouseComponent> hcp)
    {
        // For each room ring: register it for floors and ceilings, clean it, and store its
        // Poly2Tri polygon together with its first point. That point is later tested against the
        // union outlines, so each ring must hold at least one point.
        for (int i = 0; i < listV3.Count; i++)
        {
            var _listV3Temp = listV3[i];
            // The ring object is added before cleaning. ClearReversePoint edits that same object
            // in place, so the floor and ceiling pass sees its changes.
            _drawInsideLine.Add(_listV3Temp);


            //清理掉重复的点
            ClearReversePoint(_listV3Temp);
            _listV3Temp = _listV3Temp.ClearCrossPoint();
            ClearArea(_listV3Temp);

            // The hole polygon is built from the ring after ClearCrossPoint and ClearArea.
            var result =CreatePPoint(_listV3Temp);

            if (result != null)
            {
                _roomarea.Add(new PolygonVector3(_listV3Temp[0].Point, result));
            }
        }
    }

    private void ClearArea(List<WallPoint> _listV3Temp)
    {
        // Looks for the first pair of non-adjacent ring segments for which GetIntersection reports
        // result 2, then cuts the ring at that point, handling at most one crossing per call.
        var pv30 = Vector3.zero;
        var pv31 = Vector3.zero;
        var pv32 = Vector3.zero;
        var pv33 = Vector3.zero;
        WallPoint wp1 = null;
        WallPoint wp2 = null;
        var point = Vector3.zero;
        int result = 0;
        for (int i = 0; i < _listV3Temp.Count; i++)
        {
            pv30 = _listV3Temp[i].Point;
            pv31 = _listV3Temp[(i + 1) % _listV3Temp.Count].Point;
            // j starts two segments past i, so neighbouring segments are not tested. j also stops
            // before Count - 1, so the segment from the last point back to the first is never
            // tested as the second one.
            for (int j = i + 2; j < _listV3Temp.Count - 1; j++)
            {
                pv32 = _listV3Temp[j].Point;
                pv33 = _listV3Temp[(j + 1) % _listV3Temp.Count].Point;

                point = MathMeath.GetIntersection(pv30, pv31, pv32, pv33, ref result);
                if (result == 2)
                {
                    // For each of the two segments, the endpoint nearer the crossing is chosen as
                    // a cut point.
                    if (Vector3.Distance(point, pv30) < Vector3.Distance(point, pv31))
                    {
                        wp1 = _listV3Temp[i];
                    }
                    else
                    {
                        wp1 = _listV3Temp[(i + 1) % _listV3Temp.Count];
                    }
                    if (Vector3.Distance(point, pv32) < Vector3.Distance(point, pv33))
                    {
                        wp2 = _listV3Temp[j];
                    }
                    else
                    {
                        wp2 = _listV3Temp[(j + 1) % _listV3Temp.Count];
                    }
                    break;
                }
            }
            if (result == 2)
            {
                break;
            }
        }
        if (wp1 != null && wp2 != null)
        {
            var index1 = _listV3Temp.IndexOf(wp1);
            var index2 = _listV3Temp.IndexOf(wp2);
            // When wp2 comes after wp1 in the ring, the shorter way round is cut away. When it
            // comes first, the ring is left as it is.
            if (index2 > index1)
            {
                // A gap under four means a small loop between the cut points, so indices index1 to
                // index2 - 1 are removed. For example, with index1 = 2 and index2 = 4, indices 3
                // and 2 go and wp2 stays.
                if (index2 - index1 < 4)
                {
                    for (int j = index2 - 1; j >= index1; j--)
                    {
                        _listV3Temp.RemoveAt(j);
                    }
                }
                else
                {
                    // Otherwise the ring is kept from index1 + 1 to index2, and both tails are
                    // dropped. For example, with 10 points, index1 = 1 and index2 = 7, indices 9,
                    // 8, 1 and 0 are removed, leaving the former points 2 to 7.
                    for (int j = _listV3Temp.Count - 1; j >= index2 + 1; j--)
                    {
                        _listV3Temp.RemoveAt(j);
                    }
                    for (int i = index1; i >= 0; i--)
                    {
                        _listV3Temp.RemoveAt(i);
                    }
                }
                // wp2 moves to the crossing in X and Z and keeps its height, closing the ring
                // there.
                wp2.Point = new Vector3(point.x, wp2.Point.y, point.z);
            }
            wp1 = null;
            wp2 = null;
        }
    }

    /// <summary>
    /// 清理掉重复的点
    /// </summary>
    /// <param name="_listV3Temp"></param>
    private void ClearReversePoint(List<WallPoint> _listV3Temp)
    {
        // For neighbouring points closer than 0.001, including the last and first, exactly one is
        // kept, and a point with Dreawuse false wins. For example, if the next point has Dreawuse
        // false, its reference is copied into slot j and one copy is later removed, leaving the
        // next point once.
        var temp = new List<WallPoint>();
        temp.Clear();
        for (int j = 0; j < _listV3Temp.Count; j++)
        {
            var end = (j + 1) % _listV3Temp.Count;
            if (Vector3.Distance(_listV3Temp[j].Point, _listV3Temp[end].Point) < 0.001f)
            {
                if (!_listV3Temp[end].Dreawuse)
                {
                    _listV3Temp[j] = _listV3Temp[end];
                    temp.Add(_listV3Temp[j]);
                }
                else if (!_listV3Temp[j].Dreawuse)
                {
                    _listV3Temp[end] = _listV3Temp[j];
                    temp.Add(_listV3Temp[end]);
                }
                else
                {
                    // When both points have Dreawuse set, the first of the pair is removed and the
                    // next one stays.
                    temp.Add(_listV3Temp[j]);
                }
            }
        }
        for (int z = 0; z < temp.Count; z++)
        {
            // Remove drops the first occurrence of each reference, which is why copying a point
            // over its neighbour leaves exactly one copy.
            _listV3Temp.Remove(temp[z]);
        }
    }
    private void ClearReversePoint(List<WallPointOut> _listV3Temp)
    {
        // For neighbouring points that are exactly equal, the one tagged as a component point is
        // removed. If neither is a component point, both stay.
        var temp = new List<WallPointOut>();
        temp.Clear();
        for (int j = 0; j < _listV3Temp.Count; j++)
        {
            var end = (j + 1) % _listV3Temp.Count;
            if (_listV3Temp[j].Point == _listV3Temp[end].Point)
            {
                UnityEngine.Debug.Log(_listV3Temp[j].VertexEnum+"---"+ _listV3Temp[end].VertexEnum);
                if(_listV3Temp[j].VertexEnum == VertexEnum.ComponentPoint)
                {
                    temp.Add(_listV3Temp[j]);
                }else if(_listV3Temp[end].VertexEnum == VertexEnum.ComponentPoint)
                {
                    temp.Add(_listV3Temp[end]);
                }

            }
        }
        for (int z = 0; z < temp.Count; z++)
        {
            UnityEngine.Debug.Log(temp[z].Point);
            _listV3Temp.Remove(temp[z]);
        }
    }
    /// <summary>
    /// 创建多边形
    /// </summary>
    /// <param name="list"></param>
    public void CreatePolygonV2(bool visible, string name, List<WallPointOut> list, List<HouseComponent> hcp)
    {
        // Turns one union outline into a Poly2Tri polygon with room holes. If no room lies inside
        // it, a hole-free version is built instead, with railings and curve walls written into the
        // outline.
        var listV3 = list.ToVector3AboutDraw();
        
        var listX = HouseHelper.House.GetCurrentWalls();
        // Each point's NextLineTickness comes from the wall running from this point's vertex to
        // the next one's, only in that stored direction; otherwise the default thickness is used.
        // ReMakeListV3 uses it to offset component points.
        for (int i = 0; i < listV3.Count; i++)
        {
            var tick = 0f;
            var findW = listX.Find(w =>
                    w.P1 == listV3[i].VetexP0 && w.P2 == listV3[(i + 1) % listV3.Count].VetexP0);
            if (findW != null)
            {
                tick = findW.Tickness;
            }
            else
            {
                tick = Config3D.WALL_TICKNESS;
            }
            listV3[i].NextLineTickness = tick;
        }
        ClearReversePoint(listV3);


        ResetDrawPoiny(listV3, hcp);
        var result = CreatePPoint(listV3);


        // Each room polygon whose first point passes the Contains test against this union outline
        // becomes a hole.
        foreach (var item in _roomarea)
        {
            if (Contains(list, item.Point))
            {
                if (result != null) result.AddHole(item.Polygon);
            }
        }
        // Holes is checked for null to tell whether any room polygon was added. Outlines with
        // holes go to CreateMesh as outer polygons.
        if (result != null && result.Holes != null)
        {
            ListCreatePolygon.Add(new ListTopPolygon(false, result));
        }
        else
        {
            // The fallback starts from a fresh conversion of the outline, without the
            // de-duplication and tagging done above, and sets the thickness again.
            var listV3Temp1 = list.ToVector3AboutDraw();
            for (int i = 0; i < listV3Temp1.Count; i++)
            {
                var tick = 0f;
                var findW = listX.Find(w =>
                        w.P1 == listV3Temp1[i].VetexP0 && w.P2 == listV3Temp1[(i + 1) % listV3Temp1.Count].VetexP0);
                if (findW != null)
                {
                    tick = findW.Tickness;
                }
                else
                {
                    tick = Config3D.WALL_TICKNESS;
                }
                listV3Temp1[i].NextLineTickness = tick;
            }
            for (int i = 0; i < hcp.Count; i++)
            {
                //重新计算美化顶部
                var item = hcp[i];
                // Each listed component gets a chance to insert its offset points onto the
                // outline, so railings and curve walls bulge the top slab.
                ReMakeListV3(ref listV3Temp1, item, true, true);
            }
            var poly2Tri = CreatePPoint(listV3Temp1);
            if (poly2Tri != null)
                ListCreatePolygon.Add(new ListTopPolygon(false, poly2Tri));
        }
    }

    /// <summary>
    /// 在地面上挤出
    /// </summary>
    /// <returns></returns>
    public void CreateMesh(bool visible, string name)
    {
        // Every unused polygon with holes takes in every unused polygon without holes as an extra
        // hole. Each hole-free polygon is marked Used by the first one that takes it. No
        // containment test is made.
        for (int i = 0; i < ListCreatePolygon.Count; i++)
        {
            var listOne = ListCreatePolygon[i];

            for (int j = 0; j < ListCreatePolygon.Count; j++)
            {
                if (i != j)
                {
                    var listTwo = ListCreatePolygon[j];
                    //小于外部轮廓与外部轮廓的插入（否则会造成多轮廓）
                    if (!listOne.Used && listOne.Polygon.Holes != null
                        && !listTwo.Used && listTwo.Polygon.Holes == null)
                    {
                        listTwo.Used = true;
                        ListCreatePolygon[i].Polygon.AddHole(listTwo.Polygon);
                    }
                }
            }
        }

        // Only polygons that were not taken in as holes are triangulated and turned into meshes.
        for (int i = 0; i < ListCreatePolygon.Count; i++)
        {
            if (!ListCreatePolygon[i].Used)
            {
                var p2T = ListCreatePolygon[i].Polygon;
                try
                {
                    P2T.Triangulate(p2T);//进行计算
                }
                catch (Exception ex)
                {
                    // A polygon without holes that fails to triangulate is logged and skipped.
                    if (p2T.Holes == null)
                    {
                        Debug.Log("顶部绘制出错:" + ex);
                        continue;
                    }
                    // On failure with holes, all holes are removed and added back one at a time,
                    // triangulating after each. A hole whose addition throws is removed again.
                    var vr = new List<Polygon>();
                    for (int j = 0; j < p2T.Holes.Count; j++)
                    {
                        vr.Add(p2T.Holes[j]);
                    }

                    p2T.Holes.Clear();
                    for (int j = 0; j < vr.Count; j++)
                    {
                        p2T.AddHole(vr[j]);
                        try
                        {
                            P2T.Triangulate(p2T);
                        }
                        catch (Exception ex1)
                        {
                            p2T.Holes.Remove(vr[j]);
                            Debug.Log("顶部绘制出错:" + ex1);
                        }
                    }
                    Debug.Log("顶部绘制出错,采用循环镂空测试" + ex);
                }
                // root collects the upward-wound copies used for ceiling lighting. objValue
                // collects the visible top triangles wound the other way. Both are at wall height,
                // with Poly2Tri's Y mapped to Z.
                var root = new GameObject("walltopLightUse");
                var objValue = new GameObject("walltop");
                foreach (var item in p2T.Triangles)
                {
                    Vector3[] vs = { new Vector3(item.Points[2].Xf, Config3D.WALL_HEIGHT, item.Points[2].Yf), new Vector3(item.Points[1].Xf, Config3D.WALL_HEIGHT, item.Points[1].Yf), new Vector3(item.Points[0].Xf, Config3D.WALL_HEIGHT, item.Points[0].Yf) };
                    Vector3[] vs1 = { new Vector3(item.Points[0].Xf, Config3D.WALL_HEIGHT, item.Points[0].Yf), new Vector3(item.Points[1].Xf, Config3D.WALL_HEIGHT, item.Points[1].Yf), new Vector3(item.Points[2].Xf, Config3D.WALL_HEIGHT, item.Points[2].Yf) };
                    // A triangle with at least one point marked TUse is always drawn. Vertical
                    // side faces may then be added on its edges where component ids appear.
                    if (item.Points[0].TUse || item.Points[1].TUse || item.Points[2].TUse)
                    {
                        CreateTopMesh(visible, name, vs).SetParent(objValue.transform, false);
                        CreateTopMesh(visible, name, vs1).SetParent(root.transform, false);
                        // When all three points carry component ids, no side faces are added.
                        if (!string.IsNullOrEmpty(item.Points[0].Tid)
                            && !string.IsNullOrEmpty(item.Points[1].Tid)
                            && !string.IsNullOrEmpty(item.Points[2].Tid)
                            )
                            continue;
                        if (string.IsNullOrEmpty(item.Points[0].Tid))
                        {
                            // Point 0 has no id, but points 1 and 2 do.
                            if (!string.IsNullOrEmpty(item.Points[1].Tid) && !string.IsNullOrEmpty(item.Points[2].Tid))
                            {
                                // If point 1 is marked TUse and both points have the same
                                // component, side faces go on edges 1-2 and 2-0.
                                if (item.Points[1].TUse)
                                {
                                    if (item.Points[1].Tid.Equals(item.Points[2].Tid))
                                    {
                                        //2-1
                                        CreateCompentSide(item, vs, 1, 1, 2, FindBoundComponentByTid(item.Points[1].Tid));
                                        CreateCompentSide(item, vs, 1, 2, 0, FindBoundComponentByTid(item.Points[1].Tid));
                                    }
                                }
                                else
                                {
                                    // If point 1 is not marked TUse and the two components differ,
                                    // only edge 1-2 gets a side face, using point 2's component.
                                    if (!item.Points[1].Tid.Equals(item.Points[2].Tid))
                                    {
                                        //21
                                        CreateCompentSide(item, vs, 1, 1, 2, FindBoundComponentByTid(item.Points[2].Tid));

                                    }

                                }

                            }else if (!string.IsNullOrEmpty(item.Points[1].Tid))
                            {
                                // Only point 1 carries an id, so edges 0-1 and 1-2 get side faces
                                // from its component.
                                var fbc = FindBoundComponentByTid(item.Points[1].Tid);
                                //10 12
                                CreateCompentSide(item, vs, 1, 0, 1, fbc);
                                CreateCompentSide(item, vs, 1, 1, 2, fbc);
                            }
                            else if(!string.IsNullOrEmpty(item.Points[2].Tid))
                            {
                                //02
                                //20
                                if (item.Points[2].TUse)
                                {
                                    //0 2

                                    CreateCompentSide(item, vs, 2, 0, 1, FindBoundComponentByTid(item.Points[2].Tid));
                                    // Only point 2 carries an id. Both branches build edges 0-1
                                    // and 2-0; point 2's TUse only changes the order of the two
                                    // calls.
                                    CreateCompentSide(item, vs, 2, 2, 0, FindBoundComponentByTid(item.Points[2].Tid));
                                }else
                                {
                                    //2  0
                                    CreateCompentSide(item, vs, 2, 2, 0, FindBoundComponentByTid(item.Points[2].Tid));
                                    CreateCompentSide(item, vs, 2, 0, 1, FindBoundComponentByTid(item.Points[2].Tid));
                                }
                            }
                            
                        }else if(!string.IsNullOrEmpty(item.Points[0].Tid) && !string.IsNullOrEmpty(item.Points[2].Tid))
                        {
                            //2 0
                            if (item.Points[2].TUse)
                            {
                                // Points 0 and 2 carry ids and point 1 does not. Edge 0-1 gets a
                                // side face, using point 0's component when point 2 is marked TUse
                                // and point 2's otherwise.
                                CreateCompentSide(item, vs, 0, 0, 1, FindBoundComponentByTid(item.Points[0].Tid));
                            }
                            else
                            {
                                CreateCompentSide(item, vs, 0, 0, 1, FindBoundComponentByTid(item.Points[2].Tid));
                            }
                        }
                        else if (!string.IsNullOrEmpty(item.Points[0].Tid) && !string.IsNullOrEmpty(item.Points[1].Tid))
                        {
                            //1 0
                            var fc = FindBoundComponentByTid(item.Points[0].Tid);
                            // Points 0 and 1 carry ids and point 2 does not. Edge 2-0 gets a side
                            // face only when the component draws a single face.
                            if (fc != null && fc.drawFaceCount == 1)
                            {
                                CreateCompentSide(item, vs, 0, 2, 0, fc);
                            }
                        }


                        else if (!string.IsNullOrEmpty(item.Points[0].Tid))
                        {
                            // Only point 0 carries an id, so edges 1-2 and 2-0 get side faces from
                            // its component.
                            CreateCompentSide(item, vs, 0, 1, 2, FindBoundComponentByTid(item.Points[0].Tid));
							CreateCompentSide(item, vs, 0, 2, 0, FindBoundComponentByTid(item.Points[0].Tid));
                        }
                    }
                    else if (!item.Points[0].TUse && !item.Points[1].TUse && !item.Points[2].TUse)
                    {
                        // With no point marked TUse, the triangle is considered only when all
                        // three points carry an id.
                        if (string.IsNullOrEmpty(item.Points[0].Tid) || string.IsNullOrEmpty(item.Points[1].Tid) ||
                            string.IsNullOrEmpty(item.Points[2].Tid))
                            continue;
                        var listSt = new List<string>();
                        var douStr = string.Empty;
                        InsertSringToList(listSt, item.Points[0].Tid, ref douStr);
                        InsertSringToList(listSt, item.Points[1].Tid, ref douStr);
                        InsertSringToList(listSt, item.Points[2].Tid, ref douStr);
                        // Two distinct ids mean one id appears twice. With three distinct ids,
                        // both windings are drawn; with a single shared id, nothing is drawn.
                        if (listSt.Count == 2)
                        {
                            if (!string.IsNullOrEmpty(douStr))
                            {
                                var compen = HouseHelper.House.FindCurrentLevelComponent(douStr);
                                if (compen.Type != ComponentEnum.CurveWall)
                                {
                                    var findBoundComponent = HouseHelper.House.FindCurrentLevelComponent(douStr) as BoundComponent;
                                    if (findBoundComponent != null)
                                    {
                                        // A triangle whose three corners all lie on the
                                        // component's bounds in X and Z is inside the opening's
                                        // footprint and is left out. Any other triangle is drawn
                                        // in both windings.
                                        if (!findBoundComponent.bounds.ToListVector2XZ().Contains(new Vector2(vs[0].x, vs[0].z))
                                            || !findBoundComponent.bounds.ToListVector2XZ().Contains(new Vector2(vs[1].x, vs[1].z))
                                            || !findBoundComponent.bounds.ToListVector2XZ().Contains(new Vector2(vs[2].x, vs[2].z))
                                            )
                                        {
                                            CreateTopMesh(visible, name, vs).SetParent(objValue.transform, false);
                                            CreateTopMesh(visible, name, vs1).SetParent(root.transform, false);
                                        }
                                    }
                                }
                                else
                                {
                                    var findBoundComponent = HouseHelper.House.FindCurrentLevelComponent(douStr) as CurveWall;
                                    if (findBoundComponent != null)
                                    {
                                        // When the repeated id is a curve wall, only the visible
                                        // top triangle is drawn, with no lighting copy.
                                        CreateTopMesh(visible, name, vs).SetParent(objValue.transform, false);
                                    }
                                }

                            }
                        }
                        else if (listSt.Count == 3)
                        {
                            CreateTopMesh(visible, name, vs).SetParent(objValue.transform, false);
                            CreateTopMesh(visible, name, vs1).SetParent(root.transform, false);
                        }

                    }
                }
                if (objValue.transform.childCount > 0)
                {
                    // The visible top is merged into one mesh on the Build layer, and then copied.
                    objValue.AddComponent<CombineMesh>().Combine(visible, true);
                    objValue.layer = LayerMask.NameToLayer("Build");

                    var newobj = (GameObject)Instantiate(objValue);
                    // The collider is added after the copy is made, so only the original top can
                    // be hit. The copy is moved down by wall height plus 0.1, placed on the
                    // LittleMap layer and given the wall line material.
                    objValue.AddComponent<MeshCollider>();
                    newobj.transform.position = new Vector3(0, -Config3D.WALL_HEIGHT - 0.1f, 0);
                    newobj.layer = LayerMask.NameToLayer("LittleMap");
                    newobj.GetComponent<MeshRenderer>().material = Singleton<ResourcesHelper>.Instance.WallLineMat();
                    Singleton<ThreeDCreator>.Instance.SetRootParent(objValue.transform);
                    Singleton<ThreeDCreator>.Instance.SetWallParentParent(newobj.transform);
                }
                else
                {
                    // Empty containers are destroyed so no bare objects stay in the scene.
                    Destroy(objValue);
                    objValue = null;
                }

                if (root.transform.childCount > 0)
                {
                    // The lighting copies are merged and cast shadows from both sides. The
                    // lighting root is created if needed, and the merged mesh is placed under it
                    // for CreateTopLightUse.
                    root.AddComponent<CombineMesh>().Combine(visible, true);
                    var topRender = root.GetComponent<MeshRenderer>();
                    topRender.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.TwoSided;

                    if (_topPlaneLightUseRoot == null)
                    {
                        _topPlaneLightUseRoot = new GameObject("lur");
                        _topPlaneLightUseRoot.layer = LayerMask.NameToLayer("Ground");
                    }
                    root.transform.SetParent(_topPlaneLightUseRoot.transform, false);
                }
                else
                {
                    Destroy(root);
                    root = null;
                }
            }
        }
    }
    /// <summary>
    /// 通过构件Id查找构件
    /// </summary>
    /// <param name="tid"></param>
    /// <returns></returns>
    private BoundComponent FindBoundComponentByTid(string tid)
    {
        // Returns null when the id is not found or the component is not a BoundComponent.
        // CreateCompentSide returns at once on null.
        var compen = HouseHelper.House.FindCurrentLevelComponent(tid);
        return compen as BoundComponent;
    }

    /// <summary>
    /// 生成侧面
    /// </summary>
    /// <param name="v"></param>
    /// <param name="bc"></param>
    private void CreateCompentSide(Poly2Tri.DelaunayTriangle tri, Vector3[] v, int index1, int point1, int point2, BoundComponent bc)
    {
        // Adds a vertical quad under one top-triangle edge, from v[point1] to v[point2], reaching
        // down to the floor. This happens only for opening and railing types, and only when the
        // edge is perpendicular to the component's Axis within 0.0001.
        if (bc == null)
        {
            return;
        }
        switch (bc.Type)
        {
            case ComponentEnum.DoubleOpenDoor:
            case ComponentEnum.SlidingDoor:
            case ComponentEnum.MotherGateDoor:
            case ComponentEnum.PassDoor:
            case ComponentEnum.RollingShutterDoor:
            case ComponentEnum.FloorWindow:
            case ComponentEnum.SlidingWindow:
            case ComponentEnum.RotatingWindow:
            case ComponentEnum.WindowShades:
            case ComponentEnum.Doorhole:
            case ComponentEnum.DoorBase:
            case ComponentEnum.WindowBase:
            case ComponentEnum.BayWindow:
            case ComponentEnum.Railing:
                //构件才需要排序，方向垂直
                if (Mathf.Abs(Vector3.Dot((v[point1] - v[point2]).normalized, bc.Axis)) < 0.0001f)
                {
                    var center = (v[point1] + v[point2]) * 0.5f;
                    center.y = 0;
                    // Edges whose ground midpoint equals the centre of the bounds side 1-2 or side
                    // 0-3 get no face.
                    if (bc.BoundsCenterSideForRailing(1, 2) != center
                        && bc.BoundsCenterSideForRailing(0, 3) != center
                        )
                    {
                        // The name prefix depends on whether point1 is farther from bounds[3] than
                        // from bounds[0]. In that case a component with more than one face gets
                        // "inside_" plus that distance, and one with a single face gets
                        // "outside_". For example, distances 2.5 and 0.1 with two faces give
                        // "inside_2.5".
                        var dis1 = Vector3.Distance(bc.bounds[3], v[point1]);
                        var dis2 = Vector3.Distance(bc.bounds[0], v[point1]);
                        var sv = "inside_";
                        if (dis1 > dis2)
                        {
                            if (bc.drawFaceCount > 1)
                            {
                                sv = "inside_" + dis1;
                            }
                            else
                            {
                                sv = "outside_";
                            }
                        }
                        // The quad lists top point2, top point1, then their floor projections. The
                        // name joins prefix, id, AlignId and the two edge indices, so each edge of
                        // each component gets its own object.
                        var v2 = new[]
                        {
                            v[point2],
                            v[point1],
                            new Vector3(v[point2].x, 0, v[point2].z),
                            new Vector3(v[point1].x, 0, v[point1].z),

                        };

                        var objpojb = Singleton<ThreeDCreator>.Instance.CreateMeshObject(sv + bc.Id + bc.AlignId + point1 + point2, v2, MeshType.CommonWall, DrawType.CorssLine, true);
                        objpojb.SetTransformParent(Singleton<ThreeDCreator>.Instance.RoomRoot.transform, false);
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Winding-angle test: adds up the signed angles between successive outline points as seen from
    /// the flattened test point. A square around the point gives four +90 steps, 360 in total.
    /// Points outside sum to about 0, and the opposite winding gives about -360; both return false.
    /// </summary>
    public static bool Contains(List<WallPointOut> points, Vector3 areapoint)
    {
        var v3Center = areapoint;
        v3Center.y = 0;
        float angle = 0;

        for (int i = 0; i < points.Count; i++)
        {
            var v3FromCenter = points[i].Point - v3Center;
            var v3ToCenter = points[(i + 1) % points.Count].Point - v3Center;

            // The sign of the cross product's Y tells whether the step turns one way or the other
            // around the point.
            if (Vector3.Cross(v3FromCenter.normalized, v3ToCenter.normalized).y > 0)
                angle += Vector3.Angle(v3FromCenter.normalized, v3ToCenter.normalized);
            else
                angle -= Vector3.Angle(v3FromCenter.normalized, v3ToCenter.normalized);
        }
        return (angle > 359.9 && angle < 361);
    }
    /// <summary>
    /// Collects distinct non-empty ids and records the first id seen twice. For example, A, B, A
    /// gives the list [A, B] with A as the double, and A, A, A gives [A] with A as the double.
    /// </summary>
    private void InsertSringToList(List<string> vs, string str, ref string dounbeStr)
    {
        if (string.IsNullOrEmpty(str))
            return;
        if (!vs.Contains(str))
        {
            vs.Add(str);
        }
        else
        {
            if (string.IsNullOrEmpty(dounbeStr))
            {
                dounbeStr = str;
            }
        }
    }
}
