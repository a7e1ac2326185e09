/*
 * Keeps one curved wall model in step with its 2D outline and fill, its 3D object and its margin
 * rulers. Edits such as length, horizontal offset, depth, height, docking and dragging change the
 * model's end points V1 and V2 or its apex V3. They then run CalculatePoints, CalculateSelectArea,
 * CalculateMargin, RefreshRenderer and Update3D in turn. Docking state is shared across calls:
 * AlignId on the model, alignV1/alignV2, wCtrl, dock and limitDirection. Select hooks the drag
 * handlers. BeginDrag2D snapshots the model, merges the walls split around it and undocks it;
 * EndDrag2D either keeps the new dock and splits the host wall, or restores the snapshot.
 */
using System.Collections.Generic;
using Dest.Math;
using UnityEngine;
using QuateDor.ZHouse;
using QuateDor.ZHouse.Common;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Utils;
using QuateDor.ZHouse.Models.Interface;
using Extension = QuateDor.ZHouse.Models.Extension;

public class CurveWallController : IController, IDraw2D, ICreate3D, ISelect, IEdit, IAlign, IMove, IMargin, IDrag2D, IArea, IOffsetLength, IOffsetHMargin, IOffsetDepth, IOffsetHeight, IUpdate3D
{
    /// <summary>
    /// Model being controlled. Id and Update3D tolerate null, but many other members dereference it
    /// without a check, so Model must be assigned before they run.
    /// </summary>
    private CurveWall curveWall;
    /// <summary>
    /// 3D object obtained in Create3D; stays null until the model passes CheckCurveWallCanbeDraw,
    /// and is returned to the pool in Release.
    /// </summary>
    private GameObject prefab;
    /// <summary>
    /// Found under prefab and given the model once through SetUp; later calls to UpdateMesh1
    /// rebuild the mesh from the model's current points.
    /// </summary>
    private CurveWallCreator curveWallCreator;
    /// <summary>
    /// Pick rectangle built by CalculateSelectArea; OnDrawGizmos reads indices 0 to 3, and
    /// AlignMove shifts every entry by the same delta instead of rebuilding it.
    /// </summary>
    private Vector3[] selectArea;
    /// <summary>
    /// Built lazily by AlignCheck and cleared in AlignAvailable, so the next drag rebuilds it from
    /// the current walls.
    /// </summary>
    private List<AlignSegment> alignSegments;
    /// <summary>
    /// Host wall controller set by Align; AlignMove reads it, so Align must have run before a
    /// docked drag.
    /// </summary>
    private WallBaseController wCtrl;

    /// <summary>
    /// 弧形墙停靠墙体的外边线结束点
    /// </summary>
    public Vector3 alignV1;

    /// <summary>
    /// 弧形墙停靠墙体的外边线开始点
    /// </summary>
    public Vector3 alignV2;

    /// <summary>
    /// V3 at drag start; the drag target is this value plus the mouse delta, and EndDrag2D compares
    /// V3 against it to decide whether an undo step is recorded.
    /// </summary>
    Vector3 beginDragPosition;
    Vector3 endDragPosition;
    /// <summary>
    /// Clone taken in BeginDrag2D; used to find the walls connected at the old position and to
    /// restore V1, V2, V3 and AlignId after an invalid drop.
    /// </summary>
    private CurveWall oldCurveWall;

    /// <summary>
    /// 当前鼠标拖住弧形墙的世界坐标
    /// </summary>
    private Vector3 downWorldPosition;

    /// <summary>
    /// 拆分墙与弧形墙交叉的两个墙点
    /// </summary>
    public Template2<Vertex> spiltWallVertex;

    /// <summary>
    /// Looped outline of the wall footprint; set to null in Release, after which RefreshRenderer
    /// and SetLineRenderer skip their drawing.
    /// </summary>
    private LineRenderer line;
    protected GameObject background;
    /// <summary>
    /// Fill mesh rebuilt from the same polygon as the outline; created in the constructor and
    /// destroyed in Release.
    /// </summary>
    protected Mesh mesh;
    /// <summary>
    /// Set once a dock is accepted and cleared in DeAlign; while set, RefreshRenderer also
    /// refreshes the room that owns the wall.
    /// </summary>
    private bool dock;
    /// <summary>
    /// End-cap offset computed by RefreshRenderer; AlignMove shifts the host wall's ends by it, so
    /// the renderer must have run since the last geometry change.
    /// </summary>
    private Vector3 limitDirection;
    /// <summary>
    /// Ruler controller; margins[0] is shown as the horizontal offset in EditParamsValue and moved
    /// by OffsetHMargin, and margins[1] limits how far OffsetLength may grow the wall.
    /// </summary>
    protected MarginController marginCtrl;

    public CurveWallController()
    {
        // Outline takes a 0.02 width, the 2D layer and the finished-wall material;
        // worldPositionStays is false, so its local coordinates are kept under the 2D house root.
        line = ResourcesHelper.Instance.GetLineRenderer();
        line.startWidth = line.endWidth = 0.02f;
        line.gameObject.layer = LayerMask.NameToLayer("2D");
        line.loop = true; //设置是否闭合  
        line.gameObject.name = Id;
        line.transform.SetParent(HouseComponentManager.houseComponent2D, false);
        line.material = ResourcesHelper.Instance.DrawDoneWallMat();
    
        marginCtrl = new MarginWallController(new Vector2(1,0));
        // Background shows the room material on the 2D layer; its mesh is replaced with a fresh
        // one that this controller owns.
        background = ResourcesHelper.Instance.GetDoorAndWindowBg();
        background.GetComponent<MeshRenderer>().material = ResourcesHelper.Instance.DrawRoomMat();
        background.layer = LayerMask.NameToLayer("2D");
        mesh = background.GetComponent<MeshFilter>().mesh = new Mesh();
        
    }

    public CurveWall CurveWall
    {
        get { return curveWall; }
    }

    /// <summary>
    /// Draws the footprint as a closed polygon. The arc is offset by half the thickness to each
    /// side, the outer run is taken forwards and the inner run backwards, the ends are closed by
    /// intersecting the offset curve with lines through V1 and V2, and four corner points are added
    /// along the chord.
    /// </summary>
    public void RefreshRenderer()
    {
        if (line)
        {
            // Walls shorter than 0.4 are not redrawn; this early return also skips the docked room
            // refresh at the end.
            if (curveWall.GetLength() < 0.4f)
            {
                return;
            }
            //查找停靠的墙体
            if (!string.IsNullOrEmpty(curveWall.AlignId))
            {
                WallBase tempWall = HouseHelper.House.FindCurrentLevelWall(curveWall.AlignId);
                if (tempWall != null)
                {
                    curveWall.Tickness = tempWall.Tickness; //设置弧形墙与相连接墙的厚度一致
                }
                else
                {
                    curveWall.Tickness = Singleton<HouseDrawingModel>.Instance.WallThickness;
                }
            }
            else
            {
                curveWall.Tickness = Singleton<HouseDrawingModel>.Instance.WallThickness;
            }

            // Two parallel copies of the arc, half a thickness outward and inward, give the two
            // faces of the wall.
            PolygonFeature polygonFeature = new PolygonFeature(curveWall.points.ToVector2());
            PolygonFeature curveFeature0 = polygonFeature.OffsetPolygon(curveWall.Tickness * 0.5f);
            PolygonFeature curveFeature1 = polygonFeature.OffsetPolygon(-curveWall.Tickness * 0.5f);
            List<Vector3> polygon = new List<Vector3>();


            // The first and last offset points are left out here because the end points come from
            // the intersections below.
            int outerEndIndex = curveFeature0.points.Length - 1;
            for (int i = 1; i < outerEndIndex; i++)
            {
                polygon.Add(curveFeature0.points[i].ToVector3());
            }

            int outerStartIndex = 1;
            // Walking the inner copy backwards makes the polygon go once around the footprint
            // without crossing itself.
            for (int i = curveFeature1.points.Length - 2; i >= outerStartIndex; i--)
            {
                polygon.Add(curveFeature1.points[i].ToVector3());
            }

            // Index where the inner run starts. With 10 points per offset copy, each run adds 8,
            // the count is 16 and polygon[8] is the first inner point.
            int halfLength = polygon.Count / 2;
            Vector3 direct1 = (curveWall.V1 - curveWall.V2).normalized;
            // Lines through V1 and V2, shifted half a thickness along the cross direction and
            // running parallel to the chord, meet the first segments of the offset curve to close
            // each end.
            Vector3 halfP11 = curveWall.V1 + curveWall.GetCrossDirection().normalized * curveWall.Tickness * 0.5f;
            Vector3 halfP21 = curveWall.V2 + curveWall.GetCrossDirection().normalized * curveWall.Tickness * 0.5f;
            Vector3 halfP12 = halfP11 + direct1 * curveWall.Tickness;
            Vector3 halfP22 = halfP21 - direct1 * curveWall.Tickness;
            bool isIntersection = false;
            Vector3 intersectionOuter = MathMeath.GetIntersection(halfP11, halfP12,
                curveFeature0.points[1].ToVector3(), curveFeature0.points[0].ToVector3(), ref isIntersection);
            Vector3 intersectionInner = MathMeath.GetIntersection(halfP21, halfP22,
                curveFeature0.points[halfLength + 1].ToVector3(),
                curveFeature0.points[halfLength].ToVector3(), ref isIntersection);
            // isIntersection holds the result of the second GetIntersection call only, since both
            // calls share it; on success the two points are inserted and the polygon grows by 2,
            // otherwise they overwrite the first point of each run.
            if (isIntersection)
            {
                polygon.Insert(halfLength, intersectionInner);
                polygon.Insert(0, intersectionOuter);
            }
            else
            {
                polygon[0] = intersectionOuter;
                polygon[halfLength] = intersectionInner;
            }

            // The count may have changed above, so the midpoint index is taken again before more
            // points are inserted.
            halfLength = polygon.Count / 2;

            //增加停靠部分和非停靠部分的边角部分
            Vector3 directWall = curveWall.V1 - polygon[0];
            Vector3 directWall1 = curveWall.V2 - intersectionInner;
            polygon.Insert(halfLength + 1, curveWall.V2 + directWall1);
            polygon.Add(curveWall.V1 + directWall);
            halfLength = polygon.Count / 2;
            // Algebraically limitDirection = (polygon[0] − polygon[h−1]) − (V1 − V2) +
            // dir1·WALL_TICKNESS. When both end points sit at the same offset from V1 and V2, the
            // first part cancels and only dir1·WALL_TICKNESS is left.
            Vector3 direct = polygon[0] - polygon[halfLength - 1];
            Vector3 direct3 = 2 * curveWall.V1 - polygon[0] - (2 * curveWall.V2 - polygon[halfLength - 1]);
            direct1 = (curveWall.V1 - curveWall.V2).normalized;
            limitDirection = (direct - direct3) * 0.5f + direct1 * Config3D.WALL_TICKNESS;
            // These four inserts step a WALL_TICKNESS width along the chord at each end, giving
            // the outline its square shoulders.
            polygon.Insert(halfLength, polygon[halfLength] - limitDirection);
            polygon.Insert(halfLength, polygon[halfLength - 1] - direct1 * Config3D.WALL_TICKNESS);
            polygon.Insert(0, polygon[0] + direct1 * Config3D.WALL_TICKNESS);
            polygon.Add(polygon[polygon.Count - 1] + limitDirection);

            line.positionCount = polygon.Count;
            line.SetPositions(polygon.ToArray());
            // Clearing first drops the old triangles before the fill is rebuilt from the same
            // array as the outline.
            mesh.Clear();
            MeshHelper.SetPolygonMesh(ref mesh, polygon.ToArray());
        }

        if (dock)
        {
            UpdateRoomMesh();
        }
    }

    #region 设置弧形墙长度

    /// <summary>
    /// Works only when walls are connected at both ends. It moves each end by half of lengthOffset
    /// in opposite directions along the chord, shifts the whole wall along margins[1] so the growth
    /// stays inside the host, and moves the house vertices at the old ends to match.
    /// </summary>
    public void OffsetLength(float lengthOffset)
    {
        Template2<WallBase> wallBases = HouseHelper.GetConnectVertex(curveWall);
        if (wallBases.v1 != null && wallBases.v2 != null)
        {
            Debug.Log("设置弧形墙长");
            // Rejects growth larger than both margins together, less twice Component2WallOffset;
            // the comparison is made on rounded integers.
            if (
                (marginCtrl.margins[0].distance + marginCtrl.margins[1].distance - HouseDrawingModel.Component2WallOffset * 2)
                .Round2Int() < lengthOffset.Round2Int())
            {
                UIControl.UIPage.ShowPage<DebugShow>("无法超出当前墙体长度");
                return;
            }
            if (lengthOffset + curveWall.GetLength() < 0.4f)
            {
                UIControl.UIPage.ShowPage<DebugShow>("修改长度不允许太小");
                return;
            }

            Vector3 direct = curveWall.GetDirection();
            // Opposite half-steps at each end, so an offset of 0.2 moves each end by 0.1.
            Vector3 offset1 = curveWall.V1 - direct * lengthOffset * 0.5f;
            Vector3 offset2 = curveWall.V2 + direct * lengthOffset * 0.5f;

            Vector3 oldV1 = curveWall.V1;
            Vector3 oldV2 = curveWall.V2;

            // The host edge is extended by its own length at both ends, three times as long in
            // all, so projections of ends outside the original edge still fall on it.
            Segment3 segment3StickOriginal =
                new Segment3(alignV1 + (alignV1 - alignV2), alignV2 + (alignV2 - alignV1));
            // 原端点在停靠线段上的投影
            oldV1 = segment3StickOriginal.Project(oldV1);
            oldV1.y = 0;
            oldV2 = segment3StickOriginal.Project(oldV2);
            oldV2.y = 0;


            //墙体实际要偏移的距离
            Vector3 realOffsetPos = -marginCtrl.margins[1].direction * lengthOffset * 0.5f;
            // When margins[1] has less room than requested, the shift is cut back by the
            // shortfall. The shortfall is in rounded integer units and is scaled by 0.001 before
            // it is applied.
            if ((marginCtrl.margins[1].distance - HouseDrawingModel.Component2WallOffset * 2).Round2Int() <
                lengthOffset.Round2Int())
            {
                float realOffsetDistance = Mathf.Abs(lengthOffset.Round2Int()) -
                                           (marginCtrl.margins[1].distance - HouseDrawingModel.Component2WallOffset * 2).Round2Int();
                realOffsetPos = realOffsetPos + marginCtrl.margins[1].direction * realOffsetDistance*0.001f;
            }

            curveWall.V1 = offset1 - realOffsetPos;
            curveWall.V2 = offset2 - realOffsetPos;
            // The apex only takes the whole-wall shift; the chord change does not move it, and
            // CalculatePoints rebuilds the arc below.
            curveWall.V3 = curveWall.V3 - realOffsetPos;

            // 新端点在停靠线段上的投影
            Vector3 newV1New = curveWall.V1;
            newV1New.y = 0;
            Vector3 newV2New = curveWall.V2;
            newV2New.y = 0;
            newV1New = segment3StickOriginal.Project(newV1New);
            newV2New = segment3StickOriginal.Project(newV2New);
            // House vertices are found by their old projected position and moved to the new one;
            // ends that moved less than 0.001 are left alone.
            if (!oldV1.EqualsWithEpsilonLower(newV1New, 0.001f))
            {
                VertexController v1Ctrl = Singleton<HouseDriver>.Instance.VMgr.GetCtrlByValue(oldV1);
                if (v1Ctrl != null)
                {
                    v1Ctrl.VValue = newV1New;
                }
            }

            if (!oldV2.EqualsWithEpsilonLower(newV2New, 0.001f))
            {
                VertexController v2Ctrl = Singleton<HouseDriver>.Instance.VMgr.GetCtrlByValue(oldV2);
                if (v2Ctrl != null)
                {
                    v2Ctrl.VValue = newV2New;
                }
            }

            curveWall.CalculatePoints();
            CalculateSelectArea();
            CalculateMargin();
            RefreshRenderer();
            Update3D(true);
        }
    }

    #endregion

    #region 设置弧形墙水平偏移

    /// <summary>
    /// 设置弧形墙水平偏移
    /// </summary>
    /// <param name="marginOffset"></param>
    public void OffsetHMargin(float marginOffset)
    {
        // Zero is a no-op. Otherwise the wall moves along margins[0], and the move is rejected
        // when the new margin would pass the inner lengths of the two connected walls.
        if (marginOffset == 0f)
        {
            return;
        }
        Template2<WallBase> wallBases = HouseHelper.GetConnectVertex(curveWall);
        if (wallBases.v1 != null && wallBases.v2 != null)
        {
            if (marginCtrl.margins[0].distance + marginOffset + curveWall.GetLength() >
                curveWall.GetLength() + wallBases.v1.GetInLength() + wallBases.v2.GetInLength())
            {
                //墙会超出墙体
                UIControl.UIPage.ShowPage<DebugShow>("无法超出当前墙体长度");
                return;
            }
            // Clamps the margin at zero: with margins[0].distance 0.3 and an offset of −0.5, the
            // offset becomes −0.3.
            if (marginCtrl.margins[0].distance + marginOffset < 0)
                marginOffset = -marginCtrl.margins[0].distance;
            Vector3 offset = -marginCtrl.margins[0].direction * marginOffset;
            // The ruler start is moved and its distance recomputed before Offset, which moves V1,
            // V2, V3, the arc points and the house vertices.
            marginCtrl.margins[0].from += offset;
            marginCtrl.margins[0].CalDistance();
            TempSetTarget();
            Offset(offset);
            CalculateMargin();
            marginCtrl.SetMarginsRender(prefab);
            CalculateSelectArea();
        }
    }

    #endregion

    #region 设置弧形墙深度

    /// <summary>
    /// 设置深度
    /// </summary>
    /// <param name="radiusOffset"></param>
    public void OffsetDepth(float radiusOffset)
    {
        // Depth is measured as the distance from the middle arc sample to GetOrigin, the same
        // value EditParamsValue shows.
        float realRadius = Vector3.Distance(curveWall.points[(int)(curveWall.points.Length * 0.5f)], curveWall.GetOrigin());
        float newRadius = realRadius + radiusOffset;
        // Depth must stay below half the chord less 0.05; a chord of 2.0 allows at most 0.95.
        if (newRadius > curveWall.GetLength() * 0.5f - 0.05f)
        {
            UIControl.UIPage.ShowPage<DebugShow>("深度设置过大");
            return;
        }
        Vector3 newDeepV3 = curveWall.GetOrigin() + curveWall.GetCrossDirection() * newRadius;
        // V3 is placed along the cross direction from the origin; currentDeepV3 keeps the depth so
        // that CalculateDefaultP3 in Align and DeAlign reuses it.
        curveWall.V3 = newDeepV3;
        curveWall.currentDeepV3 = newRadius;
        curveWall.CalculatePoints();
        RefreshRenderer();
        CalculateSelectArea();
        Update3D(true);
    }

    #endregion

    #region 设置弧形墙高度

    public void OffsetHeight(float heighOffset)
    {
        curveWall.Height += heighOffset;
        // The shared wall height follows this wall, because getHeight resets the model to
        // Config3D.WALL_HEIGHT whenever they differ.
        Config3D.WALL_HEIGHT = curveWall.Height;
        Update3D(true);
    }

    public void SetHeigh(float heigh)
    {
        Config3D.WALL_HEIGHT = heigh;
    }
 

    #endregion

    #region 动态更改房间面积

    /// <summary>
    /// Finds the first room on the current level whose polygon holds both V1 and V2 within 0.001,
    /// refreshes that room's renderer and raises ReBuildOutWall; nothing happens when no room
    /// matches.
    /// </summary>
    public void UpdateRoomMesh()
    {
        curveWall.CalculateCenter();
        Vector3[] roomMesh = new Vector3[curveWall.pointsList.Count + 1];
        roomMesh[0] = (curveWall.V1 + curveWall.V2) * 0.5f;
        for (int i = 1; i < roomMesh.Length; i++)
        {
            roomMesh[i] = curveWall.pointsList[i - 1];
        }

        string name1 = string.Empty;
        foreach (Room room2 in HouseHelper.House.GetCurrentRooms())
        {
            int i = 0;
            for (int j = 0; j < room2.Polygon.Count; j++)
            {
                // A polygon point that matches V1 is counted and not also tested against V2, so i
                // reaches 2 only when two distinct points match the ends.
                if (curveWall.V1.EqualsWithEpsilonLower(room2.Polygon[j], 0.001f))
                {
                    i++;
                    continue;
                }
                if (curveWall.V2.EqualsWithEpsilonLower(room2.Polygon[j], 0.001f))
                {
                    i++;
                }
                if (i == 2)
                {
                    break;
                }
            }
            if (i == 2)
            {
                name1 = room2.Id;
                break;
            }
        }
        if (!string.IsNullOrEmpty(name1))
        {
            RoomController room1 = Singleton<HouseDriver>.Instance.RMgr.Controllers[name1] as RoomController;
            room1.RefreshRenderer();

            EventDispatcher.Trigger("ReBuildOutWall");
        }
    }
    #endregion

    #region 计算弧形窗面积

    /// <summary>
    /// 计算弧形窗面积
    /// </summary>
    public float OpenWindowArea()
    {
        return curveWall.OpenWindowArea();
    }

    #endregion

    #region 2D

    public void Draw2D()
    {
        CalculateSelectArea();
        RefreshRenderer();
    }

    public void Show2D(bool isShow)
    {
    }

    #endregion

    #region 数据

    public string Id
    {
        // Empty when no model is assigned; the setter is ignored in that case.
        get { return curveWall == null ? string.Empty : curveWall.Id; }
        set
        {
            if (curveWall != null)
            {
                curveWall.Id = value;
            }
        }
    }

    public HouseComponent Model
    {
        get { return curveWall; }
        set
        {
            // Values that are not a CurveWall are ignored. Update3D(false) builds the 3D object
            // hidden before RefreshData recomputes the 2D state.
            CurveWall newValue = value as CurveWall;
            if (newValue != null)
            {
                curveWall = newValue;
                Update3D(false);
                RefreshData();
            }
        }
    }

    public void Release()
    {
        // The mesh is destroyed and the three objects go back to the pool; line and prefab are
        // nulled so later refreshes skip them.
        Object.Destroy(mesh);
        ResourcesHelper.Instance.ReturnObjectToPool(background);
        ResourcesHelper.Instance.ReturnObjectToPool(line.gameObject);
        ResourcesHelper.Instance.ReturnObjectToPool(prefab);

        line = null;
        prefab = null;
    }

    public void RefreshData()
    {
        // Order matters: the arc points feed the select area, margins and renderer. dock is set
        // when AlignId is present but never cleared here.
        curveWall.CalculatePoints();
        CalculateSelectArea();
        if (!string.IsNullOrEmpty(AlignId))
        {
            CalculateMargin();
            dock = true;
        }
        RefreshRenderer();
    }

    #endregion

    #region 3D

    public GameObject Create3D()
    {
        // The object is built only for drawable models and is returned inactive; when nothing is
        // built, the returned value is whatever prefab already held, possibly null.
        if (curveWall != null && curveWall.CheckCurveWallCanbeDraw())
        {
            prefab = ResourcesHelper.Instance.CreateObj(curveWall.Type);
            curveWallCreator = prefab.GetComponentInChildren<CurveWallCreator>(true);
            if (curveWallCreator != null)
            {
                curveWallCreator.SetUp(curveWall);
            }
            prefab.gameObject.SetActive(false);
        }
        return prefab;
    }

    /// <summary>
    /// Finds the rooms that list the house vertex at V1 and returns the name of the first one whose
    /// controller reports V3 outside it, or null when none does.
    /// </summary>
    private string GetRoomName()
    {
        Vertex v = HouseHelper.House.FindCurrentLevelVertex(curveWall.V1);
        List<GameObject> controllers = new List<GameObject>();
        if (v != null)
        {
            List<Room> allCurrentLevelRoom = HouseHelper.House.GetCurrentRooms();
            for (int i = 0; i < allCurrentLevelRoom.Count; i++)
            {
                for (int j = 0; j < allCurrentLevelRoom[i].Vertex.Length; j++)
                {
                    if (allCurrentLevelRoom[i].Vertex[j] == v.Id)
                    {
                        foreach (KeyValuePair<string, IController> pair in Singleton<HouseDriver>.Instance.RMgr.Controllers)
                        {
                            if (allCurrentLevelRoom[i].Id == pair.Value.Id)
                            {
                                RoomController room = pair.Value as RoomController;
                                bool b = room.PointInRoom(curveWall.V3);
                                if (!b)
                                {
                                    return allCurrentLevelRoom[i].Name;
                                }
                            }
                        }
                    }
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Creates the 3D object lazily and rebuilds its mesh only when active. It picks wall, floor
    /// and ceiling materials by the next view mode, and uses the marked-room list to choose the
    /// floor material. It then shows or hides the object and places the rulers.
    /// </summary>
    public void Update3D(bool active)
    {
        if (curveWall == null)
        {
            return;
        }
        if (!prefab)
        {
            Create3D();
        }
        if (curveWallCreator != null && active)
        {
            curveWallCreator.UpdateMesh1();
        }
        if (prefab != null)
        {
            if (Global3D.nextMode == ViewMode.HandpaintedMode)
            {
                // The materials are set only when the CurveWall/Back child exists; the Front, Down
                // and UP children are then looked up without a check.
                if (prefab.transform.Find("CurveWall/Back") != null)
                {
                    prefab.transform.Find("CurveWall/Back").GetComponent<MeshRenderer>().material = ResourcesHelper.Instance.OutWall3DHandPaintedMat();

                    prefab.transform.Find("CurveWall/Front").GetComponent<MeshRenderer>().material = ResourcesHelper.Instance.OutWall3DHandPaintedMat();

                    MeshRenderer render1 = prefab.transform.Find("CurveWall/Down").GetComponent<MeshRenderer>();
                    if (RoomEditUI.markRoom.Contains(GetRoomName()))
                    {
                        render1.material = ResourcesHelper.Instance.RoomGroundHandPaintedMat();
                    }
                    else

                    {
                        render1.material = ResourcesHelper.Instance.RoomGroundUnmarkHandPaintedMat();
                    }
                    MeshRenderer render2 = prefab.transform.Find("CurveWall/UP").GetComponent<MeshRenderer>();
                    render2.material = ResourcesHelper.Instance.RoomTopWall3DHandPaintedMat();
                }
            }
            else
            {
                if (prefab.transform.Find("CurveWall/Back") != null)
                {
                    MeshRenderer render = prefab.transform.Find("CurveWall/Back").GetComponent<MeshRenderer>();
                    render.material = ResourcesHelper.Instance.OutWall3DMat();

                    MeshRenderer render2 = prefab.transform.Find("CurveWall/Front").GetComponent<MeshRenderer>();
                    render2.material = ResourcesHelper.Instance.OutWall3DMat();

                    MeshRenderer render3 = prefab.transform.Find("CurveWall/Down").GetComponent<MeshRenderer>();
                    if (RoomEditUI.markRoom.Contains(GetRoomName()))
                    {
                        render3.material = ResourcesHelper.Instance.RoomGroundMat();
                    }
                    else
                    {
                        render3.material = ResourcesHelper.Instance.RoomGroundUnmarkMat();
                    }
                    MeshRenderer render4 = prefab.transform.Find("CurveWall/UP").GetComponent<MeshRenderer>();
                    render4.material = ResourcesHelper.Instance.RoomTopWall3DMat();
                }
            }
            prefab.SetActive(active);
            SetPropertices();//弧形墙属性显示
            TempSetTarget();
        }
    }

    public void Destroy3D()
    {
        // Only hides the object; it stays allocated for reuse until Release.
        if (prefab)
        {
            prefab.SetActive(false);
        }
    }

    public void JustUpdateCurveMesh()
    {
        if (curveWallCreator != null)
        {
            curveWallCreator.UpdateMesh1();
        }
    }
    #endregion

    #region 选中

    /// <summary>
    /// 是否选中
    /// </summary>
    public bool IsSelected { get; set; }

    public Vector3[] SelectArea
    {
        get
        {
            return selectArea;
        }
       
    }

    public float[] SelectParamsValue
    {
        get
        {
            // Fixed pair handed to the camera's Prepare call on selection; the setter discards
            // assignments.
            return new[] { 14.14f, 7f };
        }
        set
        {
        }
    }

    public void Select()
    {
        // The early return keeps the three drag handlers from being subscribed a second time.
        if (IsSelected)
        {
            return;
        }
        IsSelected = true;
        SelectShow(true);
        SetLineRenderer(true);
        Update3D(false);
        CameraMovementDriver.Instance.Prepare(prefab, SelectParamsValue);
        MYInput.Instance.beginDrag += BeginDrag2D;
        MYInput.Instance.drag += Draging2D;
        MYInput.Instance.endDrag += EndDrag2D;
    }

    public void DeSelect()
    {
        IsSelected = false;
        SelectShow(false);
        SetLineRenderer(false);
        MYInput.Instance.beginDrag -= BeginDrag2D;
        MYInput.Instance.drag -= Draging2D;
        MYInput.Instance.endDrag -= EndDrag2D;
    }

    public void SelectShow(bool show)
    {
        // Margins are recomputed before the rulers are shown, so they match the current geometry.
        SetLineRenderer(show);
        if (this != null)
        {
            if (show)
            {
                CalculateMargin();
            }
            MarginLine(show);
        }
    }

    public void SetLineRenderer(bool select)
    {
        if (line != null)
        {
            if (select)
            {
                line.material = ResourcesHelper.Instance.SelectMat();
                line.enabled = true;
            }
            else
            {
                line.material = ResourcesHelper.Instance.DrawDoneWallMat();
                line.enabled = false;
            }
        }
    }

    #region 计算选中区域

    /// <summary>
    /// 计算选中区域
    /// </summary>
    public void CalculateSelectArea()
    {
        // The pick rectangle spans the chord, and its width is the apex-to-origin distance.
        float dis = Vector3.Distance(curveWall.V3, curveWall.GetOrigin());
        selectArea = MeshHelper.GenVertices(curveWall.V1, curveWall.V2, dis);
    }

    #endregion
    #endregion

    #region 编辑

    public bool IsEditing { get; set; }

    public string[] EditParams
    {
        get { return Config3D.CURVE_WALL_PARAMS; }
    }

    int getHeight()
    {
        // Has a side effect: when the rounded height differs from Config3D.WALL_HEIGHT, the
        // model's height is overwritten with the shared value.
        if (curveWall.Height.Round2Int() != Config3D.WALL_HEIGHT)
        {
            curveWall.Height = Config3D.WALL_HEIGHT;
            return curveWall.Height.Round2Int();
        }
        return curveWall.Height.Round2Int();
    }

    public int[] EditParamsValue
    {
        get
        {
            // Order is length, horizontal offset, depth, height, all rounded to integers.
            return new int[]
                {
                    curveWall.GetLength().Round2Int(), //长度
                    marginCtrl.margins[0].distance.Round2Int(), //水平偏移
                    Vector3.Distance(curveWall.points[(int)(curveWall.points.Length * 0.5f)], curveWall.GetOrigin()).Round2Int(), //深度
                    getHeight() //高度
                };
        }
        set
        {
        }
    }

    /// <summary>
    /// 进入编辑状态
    /// </summary>
    public void EnterEdit()
    {
        IsEditing = true;
        NumkeyUI.Instance.Display(this, 0, true);
        Update3D(true);
        SelectShow(false);
        Singleton<HouseDriver>.Instance.SwitchToMode(ViewMode.Edit, null);
    }

    /// <summary>
    /// 编辑参数值
    /// </summary>
    /// <param name="value"></param>
    public bool ApplyEdit(int[] value)
    {
        // Counts entries equal to the current values and records one undo command when any differ;
        // it writes no value back to the model. value needs at least as many entries as
        // EditParamsValue.
        bool modified = false;
        //数值发生变化
        int[] ins = EditParamsValue;
        int c = 0;
        for (int i = 0; i < ins.Length; i++)
        {
            if (ins[i] == value[i])
                c++;
        }
        if (value.Length > 0 && c != ins.Length)
            modified = true;

        if (modified)
            Singleton<HouseDriver>.Instance.UndoRedo.AddCommand(new HouseCommand());

        return modified;
    }

    /// <summary>
    /// 退出编辑模式
    /// </summary>
    public void ExitEdit()
    {
        if (IsEditing)
        {
            NumkeyUI.Instance.Close();
            Destroy3D();
            IsEditing = false;
            Singleton<HouseDriver>.Instance.SwitchToMode(ViewMode.Draw, null);
        }
    }

    #endregion

    #region 对齐

    public string AlignId
    {
        get { return curveWall.AlignId; }
        set { curveWall.AlignId = value; }
    }

    public float AlignLimit { get; set; }

    public bool IsAvailable()
    {
        // True only when docked and ComponentAlignHelper finds a room for the host wall; the
        // message is shown only in the docked case.
        bool flag = false;
        if (!string.IsNullOrEmpty(AlignId))
        {
            flag = !string.IsNullOrEmpty(ComponentAlignHelper.AlignRoomWall(AlignId));
            if (!flag)
            {
                UIControl.UIPage.ShowPage<DebugShow>("当前有房门或门洞未闭合");
            }
        }
        return flag;
    }

    /// <summary>
    /// 停靠检测
    /// </summary>
    /// <param name="worldPosition"></param>
    public void AlignCheck(Vector3 worldPosition)
    {
        if (alignSegments == null)
        {
            alignSegments = ComponentAlignHelper.BuildAlignSegments(0f);
        }
        ComponentAlignHelper.AlignWallCheck(worldPosition, alignSegments, this, this, 0.5f);
    }

    /// <summary>
    /// 执行停靠
    /// </summary>
    /// <param name="alignId"></param>
    public void Align(string alignId)
    {
        // Does nothing unless the wall has a controller. Otherwise it copies the host's thickness
        // and inner edge, centres the chord on the host wall, orders the ends by the room's vertex
        // order and rebuilds the arc with the stored depth.
        WallManager ctrl = Singleton<HouseDriver>.Instance.WMgr;
        if (ctrl.Controllers.ContainsKey(alignId))
        {
            WallBase currentWall = HouseHelper.House.FindCurrentLevelWall(alignId);
            curveWall.Tickness = currentWall.Tickness;
            Template2<Vector3> p1P2 = currentWall.GetInPoint();
            AlignId = alignId;
            alignV1 = p1P2.v1;
            alignV2 = p1P2.v2;

            wCtrl = ctrl.Controllers[AlignId] as WallBaseController;

            Vector3 middle = (curveWall.V1 + curveWall.V2) * 0.5f; //弧形墙的中点
            Vector3 projectPoint = MathHelper.ProjectPointOnLineSegment(wCtrl.Wall.V1.P, wCtrl.Wall.V2.P, middle);
            Vector3 dir = curveWall.GetDirection();
            float length = curveWall.GetLength();
            float dis = Vector3.Distance(wCtrl.Wall.V1.P, projectPoint);
            // 1.起点方向
            // 保证 弧形墙一侧（弧形墙中心到墙的x）距离大于 长度*0.5
            if (dis < length * 0.5f + AlignLimit)
            {
                projectPoint = wCtrl.Wall.V1.P + dir * (length * 0.5f + AlignLimit);
            }
            
            float dis2 = Vector3.Distance(wCtrl.Wall.V2.P, projectPoint);
            // 2.终点方向
            // 保证 弧形墙一侧（弧形墙中心到墙的x）距离大于 长度*0.5
            if (dis2 < length * 0.5f + AlignLimit)
            {
                projectPoint = wCtrl.Wall.V2.P - dir * (length * 0.5f + AlignLimit);
            }

            #region 所绘制的弧形墙是墙长度中心点对齐的

            // The chord keeps its length and is centred on the host: on a wall 4 long, a curve 2
            // long gets its ends at 1 and 3 along the wall.
            Segment2 segment2 = new Segment2(wCtrl.Wall.V1.P.ToVector2(), wCtrl.Wall.V2.P.ToVector2());
            Vector2 p11 = segment2.Center + segment2.Direction * (-length * 0.5f);
            Vector2 p12 = segment2.Center + segment2.Direction * (length * 0.5f);
            curveWall.V1 = p11.ToVector3();
            curveWall.V2 = p12.ToVector3();

            #endregion

            string roomName = ComponentAlignHelper.AlignRoomWall(alignId);
            string index1 = currentWall.P1;
            string index2 = currentWall.P2;
            Room currentRoom = HouseHelper.House.FindCurrentLevelRoom(roomName);
            if (currentRoom != null)
            {
                // When FindNextVector3 reports false for the host's P1 to P2 order, the ends are
                // swapped so the arc follows the room's vertex order.
                bool isFindNext = currentRoom.Vertex.FindNextVector3(index1, index2);
                if (!isFindNext)
                {
                    curveWall.V1 = p12.ToVector3();
                    curveWall.V2 = p11.ToVector3();
                }
            }

            curveWall.CalculateDefaultP3(curveWall.currentDeepV3);
            curveWall.CalculatePoints();
            CalculateSelectArea();
            RefreshRenderer();
        }
    }

    /// <summary>
    /// Slides a docked wall to the cursor's projection on its own chord. The move is refused when
    /// the new centre comes within half the length plus AlignLimit of either host end, each shifted
    /// by limitDirection; with length 2 and AlignLimit 0, the centre must stay more than 1 away.
    /// </summary>
    public void AlignMove(Vector3 worldPosition)
    {
        Vector3 curveV3 = MathHelper.ProjectPointOnLineSegment(curveWall.V1, curveWall.V2, worldPosition);
        float length = curveWall.GetLength();
        float dis = Vector3.Distance(wCtrl.Wall.V1.P-limitDirection, curveV3);
        if (dis < length * 0.5f + AlignLimit)
        {
            return;
        }
        float dis2 = Vector3.Distance(wCtrl.Wall.V2.P+limitDirection, curveV3);
        if (dis2 < length * 0.5f + AlignLimit)
        {
            return;
        }
        curveV3.y = 0f;
        Vector3 offset = (curveWall.V1 + curveWall.V2) * 0.5f;
        Vector3 dir = curveV3 - offset;
        // The pick rectangle is moved by the same delta as the points, not rebuilt.
        for (int i = 0; i < selectArea.Length; i++)
        {
            selectArea[i] = selectArea[i] + dir;
        }
        curveWall.OffsetPoints(dir);
        RefreshRenderer();
      
    }

    /// <summary>
    /// Confirms a dock. It clears the cached segments so the next drag rebuilds them, then shrinks
    /// and re-centres the wall if it is longer than the host allows: host length less twice
    /// Component2WallOffset and one thickness.
    /// </summary>
    public void AlignAvailable()
    {
        CalculateMargin();
        alignSegments = null;
        WallBase currentWall = HouseHelper.House.FindCurrentLevelWall(AlignId);
        if (currentWall != null)
        {
            dock = true;
            float length = currentWall.GetLength() - HouseDrawingModel.Component2WallOffset * 2-currentWall.Tickness;
            if (curveWall.GetLength() > length)
            {
                curveWall.SetLength(length);
                Vector3 projectCenter = (currentWall.V1.P + currentWall.V2.P) * 0.5f;
                AlignMove(projectCenter);
                RefreshData();
                UpdateRoomMesh();
            }
        }
    }

    /// <summary>
    /// Clears docking, lays the chord horizontally along +x about its old midpoint with the same
    /// length, rebuilds the arc with the stored depth and moves the wall under the mouse, offset by
    /// Global3D.AlignOffset.
    /// </summary>
    public void DeAlign()
    {
        dock = false;
        AlignId = string.Empty;
        alignV1 = alignV2 = Vector3.zero;
        Vector3 middle = (curveWall.V1 + curveWall.V2) * 0.5f; //弧形墙的中点
        Vector3 refAxis = Vector3.right; //默认弧形墙水平放置
        float length = curveWall.GetLength();
        Vector3 pos1 = middle + refAxis * (-length * 0.5f);
        Vector3 pos2 = middle + refAxis * (length * 0.5f);

        curveWall.V1 = pos1;
        curveWall.V2 = pos2;
        curveWall.CalculateDefaultP3(curveWall.currentDeepV3);
        curveWall.CalculatePoints();
       
        Move(Singleton<HouseDriver>.Instance.CMgr.Camera2D.ScreenToWorldPoint(Input.mousePosition + Global3D.AlignOffset));
        CalculateSelectArea();
        RefreshRenderer();
    }

    public void DrawAlignLine()
    {
    }
    #endregion

    #region 移动

    /// <summary>
    /// Places the chord midpoint at the given position on the ground plane and shifts every control
    /// point and arc point by the difference.
    /// </summary>
    public void Move(Vector3 worldPosition)
    {
        worldPosition.y = 0f;
        Vector3 centerPos = (curveWall.V1 + curveWall.V2) * 0.5f;
        Vector3 offset = worldPosition - centerPos;
        curveWall.OffsetPoints(offset);
        RefreshRenderer();
    }

    /// <summary>
    /// 停靠之后计算半径设置
    /// </summary>
    public void CalcuateAlign()
    {
        Vector3 invalidPoint = Config3D.UnInitVector3;
        Vector3 unprojectIntersectPoint = Config3D.UnInitVector3;
        // When both ends are on walls, the dock edge runs from the first wall's V1 to the second
        // wall's V2.
        Template2<WallBase> wallBases = HouseHelper.GetConnectVertex(curveWall);
        if (wallBases.v1 != null && wallBases.v2 != null)
        {
            alignV1 = wallBases.v1.V1.P;
            alignV2 = wallBases.v2.V2.P;
        }
    }

    #endregion

    #region 偏移

    /// <summary>
    /// Moves V1, V2, V3 and the arc points by the same vector without calling CalculatePoints;
    /// house vertices at the old end positions are moved to the new ones.
    /// </summary>
    public void Offset(Vector3 move)
    {
        Vector3 v1 = curveWall.V1;
        Vector3 v2 = curveWall.V2;
        Vector3 realOffset = move;
        curveWall.V1 += move;
        curveWall.V2 += move;
        curveWall.V3 += move;
        if (!v1.EqualsWithEpsilonLower(curveWall.V1, 0.001f))
        {
            VertexController v1Ctrl = Singleton<HouseDriver>.Instance.VMgr.GetCtrlByValue(v1);
            if (v1Ctrl != null)
            {
                v1Ctrl.VValue = curveWall.V1;
            }
        }
        if (!v2.EqualsWithEpsilonLower(curveWall.V2, 0.001f))
        {
            VertexController v2Ctrl = Singleton<HouseDriver>.Instance.VMgr.GetCtrlByValue(v2);
            if (v2Ctrl != null)
            {
                v2Ctrl.VValue = curveWall.V2;
            }
        }

        for (int i = 0; i < curveWall.points.Length; i++)
        {
            curveWall.points[i] = curveWall.points[i] + realOffset;
        }
        Update3D(true);
        RefreshRenderer();
    }

    #endregion

    #region 标尺

    public void MarginLine(bool isShow)
    {
        if (marginCtrl != null)
        {
            // Rulers are drawn white whenever they are shown or hidden through this path.
            marginCtrl.SetColor(Color.white);
            marginCtrl.MarginLine(isShow);
        }
    }

    /// <summary>
    /// Feeds the ruler controller a box proxy. The box is centred on the chord midpoint at half
    /// height, sized length × 0 × 0.24, aligned to the chord and nudged 0.1 along (−z, 0, x), the
    /// chord direction turned a quarter turn in the ground plane.
    /// </summary>
    public void CalculateMargin()
    {
        Vector3 position = (curveWall.V1 + curveWall.V2) * 0.5f;
        position.y = curveWall.Height * 0.5f;
        Vector3 size = new Vector3(curveWall.GetLength(), 0f, 0.24f);
        BoundComponent componentBase = new BoundComponent(string.Empty, position, size, ComponentEnum.None);
        componentBase.Axis = curveWall.GetDirection();
        componentBase.AlignId = curveWall.AlignId;
        componentBase.Id = curveWall.Id;
        Vector3 centerPos = position + new Vector3(-componentBase.Axis.z, 0f, componentBase.Axis.x) * 0.1f;
        componentBase.Center = centerPos;
        componentBase.CalculateBounds();
        marginCtrl.CalculateMargin(componentBase);
        marginCtrl.SetMarginsRender(prefab);
        TempSetTarget();
    }

    /// <summary>
    /// Resets the rotation of the end cube on the Property/Margin1 ruler; that child path must
    /// exist under the prefab.
    /// </summary>
    protected void TempSetTarget()
    {
        if (prefab)
        {
            LineRenderer[] lineRenderer = new LineRenderer[1];
            lineRenderer[0] = prefab.transform.Find("Property/Margin1").GetComponentInChildren<LineRenderer>(true);
            Transform endCube = lineRenderer[0].transform.GetChild(0);
            endCube.localRotation = Quaternion.identity;
        }
    }
#endregion

    #region 拖动

    public virtual bool CanDrag()
    {
        return true;
    }

    public void BeginDrag2D()
    {
        if (IsEditing)
        {
            return;
        }
        // The snapshot is taken before the walls are merged and the wall undocked, because both
        // steps change the model and the old state is needed for restore and undo.
        oldCurveWall = (CurveWall)curveWall.Clone();
        beginDragPosition = curveWall.V3;
        SelectShow(false);
        downWorldPosition = Singleton<HouseDriver>.Instance.CMgr.Camera2D.ScreenToWorldPoint(Input.mousePosition);
     // Merges the host wall pieces around the old position before DeAlign clears AlignId.
     CurveWallCombineWall();
        DeAlign();
        RefreshRenderer();
    }

    public void Draging2D()
    {
        if (IsEditing)
        {
            return;
        }
        Vector3 nowWorldPosition = Singleton<HouseDriver>.Instance.CMgr.Camera2D.ScreenToWorldPoint(Input.mousePosition);
        // The target follows V3 as it was at drag start plus the mouse travel since the press.
        Vector3 p = beginDragPosition + (nowWorldPosition - downWorldPosition);
        AlignCheck(p);
        // AlignId is read after AlignCheck; when it is empty the wall moves freely, otherwise it
        // slides along the host wall.
        if (string.IsNullOrEmpty(AlignId))
        {
            Move(p);
        }
        else
        {
            AlignMove(p);
        }
        RefreshRenderer();
    }


    public void EndDrag2D()
    {
        if (IsEditing)
        {
            return;
        }
        // A valid dock is kept. An undo command is recorded, and AlignAvailable runs, only when V3
        // moved more than 0.1. An invalid drop restores AlignId, V1, V2 and V3 from the snapshot.
        if (IsAvailable())
        {
            dock = true;
            RefreshRenderer();
            endDragPosition = curveWall.V3;
            if (Vector3.Magnitude(endDragPosition - beginDragPosition) > 0.1f)
            {
                CurveWallMoveCommad moveCommand = new CurveWallMoveCommad(this.curveWall);
                Singleton<HouseDriver>.Instance.UndoRedo.AddCommand(new HouseCommand());
                AlignAvailable();

            }
        }
        else
        {
            AlignId = oldCurveWall.AlignId;
            curveWall.V1 = oldCurveWall.V1;
            curveWall.V2 = oldCurveWall.V2;
            curveWall.V3 = oldCurveWall.V3;
        }
        // Both outcomes split the host wall at the current ends, refresh the room and 2D state,
        // and show the selection again.
        CurveWallSpilteWall();
        UpdateRoomMesh();
        RefreshData();
        SelectShow(true);

    }

    /// <summary>
    /// Runs only when the model reports DockSpiltWall. Ends are projected onto the host wall's
    /// line, the walls connected at the snapshot position are combined, and the vertices at the
    /// projected ends go to TestDeleteV.
    /// </summary>
    private void CurveWallCombineWall()
    {
     
        if (!curveWall.DockSpiltWall())
        {
            return;
        }
        //1.对齐墙体的两个合并点
        Vector3 orignalV1 = curveWall.V1;
        Vector3 orignalV2 = curveWall.V2;
        if (!string.IsNullOrEmpty(AlignId) && Singleton<HouseDriver>.Instance.WMgr.Controllers.ContainsKey(AlignId))
        {
            WallBase wall1 = HouseHelper.House.FindCurrentLevelWall(AlignId);
            Line3 line3 = Line3.CreateFromTwoPoints(wall1.V1.P, wall1.V2.P);
            orignalV1 = line3.Project(orignalV1);
            orignalV2 = line3.Project(orignalV2);
        }
      
        
        Template2<WallBase> wallBases = HouseHelper.GetConnectVertex(oldCurveWall);
        WallBase v1Wall = wallBases.v1;
        WallBase v2Wall = wallBases.v2;

        if (v1Wall != null && v2Wall != null)
        {
            Singleton<HouseDriver>.Instance.WMgr.CombineWall(v1Wall.V1.P, v1Wall.V2.P, v2Wall.V1.P, v2Wall.V2.P);
            HouseHelper.TestDeleteV(orignalV1);
            HouseHelper.TestDeleteV(orignalV2);
        }
    }
    /// <summary>
    /// Finds the wall that holds V1 with its y ignored and splits it at V1 and V2; the size display
    /// is refreshed even when no wall is found.
    /// </summary>
    private void CurveWallSpilteWall()
    {
        if (!curveWall.DockSpiltWall())
        {
            return;
        }
        WallBase spiltWallId = Singleton<HouseDriver>.Instance.WMgr.PointInWall(MathHelper.IgnoreYVector3(curveWall.V1));
        if (spiltWallId != null)
        {
            Vector3 orignalV1 = curveWall.V1;
            Vector3 orignalV2 = curveWall.V2;
            Singleton<HouseDriver>.Instance.WMgr.SpilteWall(spiltWallId.V1.P, spiltWallId.V2.P, orignalV1, orignalV2, this);
        }
        Singleton<DrawModeSize>.Instance.Refresh();
    }

    /// <summary>
    /// 墙体有门洞或者窗户的总面积
    /// </summary>
    /// <returns></returns>
    public float DoorAndWindowArea()
    {
        return curveWall.OpenWindowArea();

    }

    /// <summary>
    /// 墙的净面积
    /// </summary>
    /// <returns></returns>
    public float WallFaceArea()
    {
        return curveWall.FaceArea();
    }

    /// <summary>
    /// Places the dimension markers. Width runs between the end samples, pulled back half a
    /// thickness against the cross direction at half height. Tickness runs from that line's
    /// midpoint to the middle arc sample. High runs vertically from full height to the floor.
    /// </summary>
    private void SetPropertices()
    {
        if (prefab)
        {
            LineRenderer[] lineRenderer = new LineRenderer[3];
           
            lineRenderer[0] = prefab.transform.Find("Property/Width").GetComponentInChildren<LineRenderer>(true);

            Vector3 firstP = curveWall.points[0];
            Vector3 lastP = curveWall.points[CurveWall.points.Length - 1];
            firstP.y = curveWall.Height * 0.5f;
            lastP.y = curveWall.Height * 0.5f;
            Vector3 pp1 = firstP - curveWall.GetCrossDirection().normalized * curveWall.Tickness * 0.5f;
            Vector3 pp2 = lastP - curveWall.GetCrossDirection().normalized * curveWall.Tickness * 0.5f;

            lineRenderer[0].transform.Find("P1").position = pp1;
            lineRenderer[0].transform.Find("P2").position = pp2;
            Transform cube = lineRenderer[0].transform.GetChild(0);
            Vector3 startLookDir0 = SetLookAt(cube, firstP, lastP);
            cube.transform.LookAt(startLookDir0);

            Transform td = prefab.transform.Find("Property/OpenWindows");
            cube = td.GetChild(0);
            startLookDir0 = SetLookAt(cube, firstP, lastP);
            cube.transform.LookAt(startLookDir0);


            lineRenderer[1] = prefab.transform.Find("Property/Tickness").GetComponentInChildren<LineRenderer>(true);
            firstP = (pp1 + pp2) * 0.5f;
            lastP = curveWall.pointsList[(int)(CurveWall.pointsList.Count * 0.5f)] + new Vector3(0, curveWall.Height*0.5f,0);
            lineRenderer[1].transform.Find("P1").position = firstP;
            lineRenderer[1].transform.Find("P2").position = lastP;
            cube = lineRenderer[1].transform.GetChild(0);
            startLookDir0 = SetLookAt(cube, firstP, lastP);
            cube.transform.LookAt(startLookDir0);


            lineRenderer[2] = prefab.transform.Find("Property/High").GetComponentInChildren<LineRenderer>(true);
            firstP = new Vector3(firstP.x, curveWall.Height, firstP.z);
            lastP = new Vector3(firstP.x, 0, firstP.z);
            lineRenderer[2].transform.Find("P1").position = firstP;
            lineRenderer[2].transform.Find("P2").position = lastP;
            cube = lineRenderer[2].transform.GetChild(0);
            // The height cube reuses the look target computed for the Tickness cube.
            cube.transform.LookAt(startLookDir0);
        }
    }

    /// <summary>
    /// Moves target to the midpoint on the floor and returns a point one unit to the left of p1→p2.
    /// For p1 (0,0,0) and p2 (2,0,0), the target goes to (1,0,0) and (1,0,1) is returned.
    /// </summary>
    private Vector3 SetLookAt(Transform target, Vector3 p1, Vector3 p2)
    {
        Vector3 dis = (p1 + p2) * 0.5f;
        dis.y = 0;
        target.transform.position = dis;
        Vector3 dir = (p2 - p1).normalized;
        Vector3 offset = new Vector3(-dir.z, 0, dir.x) * 1;
        return target.transform.position + offset;
    }

    public void OnDrawGizmos()
    {
        // Needs CalculateSelectArea to have run, since selectArea is null before that.
        Gizmos.DrawLine(selectArea[0], selectArea[1]);
        Gizmos.DrawLine(selectArea[1], selectArea[2]);
        Gizmos.DrawLine(selectArea[2], selectArea[3]);
        Gizmos.DrawLine(selectArea[3], selectArea[0]);
    }
    #endregion
}
