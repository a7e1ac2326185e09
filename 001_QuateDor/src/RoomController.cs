/*
 * Drives the 2D plan view of one room: it owns a GameObject with a mesh, renderer and collider on
 * the "LittleMap" layer, a floating name-and-area label, and a pooled set of dimension texts.
 * Assigning Model calls RefreshData, which recomputes the room's offset outlines and center,
 * re-triangulates the inner curve-wall outline into the mesh, and rewrites the label. The
 * "SpiltWall" and "CombineWall" events edit the room polygon in place, then re-derive vertex ids
 * and rebuild the mesh. Selection and editing swap materials and label colours and show or hide
 * the dimensions. Release destroys the owned objects and unregisters both listeners.
 */
using UnityEngine;
using System.Collections.Generic;
using QuateDor.ZHouse.Utils;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models.Interface;
using UnityEngine.UI;
using QuateDor.ZHouse.HouseLine;
using QuateDor.ZHouse.Data;

public class RoomController : IController, IDraw2D, ISize2D, ISelect, IEdit, ILabel
{
    private GameObject go;
    private Room room;
    private Text label;

    private Mesh mesh;
    private Renderer plane;
    public List<Vector3> meshV;
    public List<WallPointOut> meshVNew;
    protected List<Text> sizes = new List<Text>();

    public RoomController()
    {
        // No room is assigned yet, so Id returns string.Empty here and the GameObject gets an
        // empty name.
        go = new GameObject(Id, typeof(MeshFilter), typeof(MeshRenderer));
        go.layer = LayerMask.NameToLayer("LittleMap");
        go.transform.SetParent(RoomManager.room2D);
        plane = go.GetComponent<MeshRenderer>();
        plane.material = (CopyFigure.Instance.OnShowFigure == true)
            ? (Singleton<ResourcesHelper>.Instance.RoomMashOnCopyMode()) //复制优先级低于选中
            : (Singleton<ResourcesHelper>.Instance.DrawRoomMat());

        Mesh m = new Mesh();
        go.GetComponent<MeshFilter>().mesh = m;
        this.mesh = m;

        // These listeners stay registered until Release removes them, so an unreleased controller
        // keeps reacting to wall edits.
        EventDispatcher.AddListener<Vector3, Vector3, Vector3, Vector3>("SpiltWall", SpiltWall);     // 墙体分割
        EventDispatcher.AddListener<Vector3, Vector3>("CombineWall", CombineWall);
    }
    public string Id
    {
        get => room != null ? room.Id : string.Empty;
        // Does nothing while no room is set; otherwise the label is re-keyed before the room's Id
        // changes, so LabelHelper lookups by the old id still succeed.
        set
        {
            if (room != null)
            {
                LabelHelper.ModifyId(room.Id, value);
                room.Id = value;
            }
        }
    }

    public HouseComponent Model
    {
        get => room;
        // Values that are not a Room are ignored; the label is re-keyed from the previous room's
        // id to the new one before the swap.
        set
        {
            Room m = value as Room;

            if (m != null)
            {
                if (room != null) LabelHelper.ModifyId(room.Id, m.Id);
                room = m;
                RefreshData();
            }
        }
    }

    public void Release()
    {
        // The label is destroyed first because DestroyLabel looks it up by Id, which reads the
        // room.
        DestroyLabel();
        Destroy2DSize();
        GameObject.Destroy(plane.gameObject);
        GameObject.Destroy(mesh);

        EventDispatcher.RemoveListener<Vector3, Vector3, Vector3, Vector3>("SpiltWall", SpiltWall); // 墙体分割
        EventDispatcher.RemoveListener<Vector3, Vector3>("CombineWall", CombineWall);
    }

    //当分墙删除点后重新刷新数据
    public void RefreshDataAfterVertexClear()
    {
        // The room is rebuilt only when ClearUnUsingVertex reports that it removed something.
        if (room.ClearUnUsingVertex())
        {
            room.FillData();
            RefreshData();
        }
    }

    public void RefreshData()
    {
        // Center has to be computed before UpdateLabel, which positions the label at Center.
        CalculateOffset();                // 计算房间 外轮廓线
        CalculateCenter();
        RefreshRenderer();                // 刷新渲染
        UpdateLabel();                    // 标签
    }

    //房间面信息被改变时刷新房间的标签数据
    public void RefreshRoomLabelOnly()
    {
        // Rebuilds the room data, center and label without touching the mesh.
        RemakeRoomlData();
        CalculateCenter();
        UpdateLabel();
    }

    private void RemakeRoomlData()
    {
        room.FillData();
    }

    public Room Room
    {
        get => room;
    }

    public Vector3 Center { get; set; }

    public Mesh GetMesh()
    {
        return mesh;
    }

    public void SetRoomName(string name)
    {
        // Inserts a line break every 8 characters; the loop bound is re-read from the growing
        // string. For a 10-character name, 10 / 8 = 1, so one break goes at index 7 and the first
        // line holds 7 characters.
        if (name.Length > 8)
        {
            for (int i = 1; i <= name.Length / 8; i++)
            {
                name = name.Insert(8 * i - 1, "\n");
            }
        }

        room.Name = name;

        if (label)
        {
            var area = CalculateArea().ToString("F2");
            // The area is shown with two decimals in smaller grey text under the name.
            var areaAndUnit = "\n<size=15><color=#505050>面积：" + area + "㎡</color></size>";
            label.text = room.Name + areaAndUnit;
        }
    }

    public void SetRoom(string[] ids)
    {
        // Replaces the room's vertex ids, then resolves them to positions from the current level's
        // vertices before rebuilding.
        room.Vertex = ids;
        room.FillData(QuateDor.ZHouse.Helper.HouseHelper.House.GetCurrentVertexs());
        RefreshData();
    }

    public bool PointInRoom(Vector3 p)
    {
        // The three hit tests differ only in which outline they use: Polygon, InPolygon or
        // OutPolygon.
        return Extension.PointInPolygon(room.Polygon.ToArray(), p, false);
    }
    public bool PointInInRoom(Vector3 p, bool isAtLine = false)
    {
        return Extension.PointInPolygon(room.InPolygon, p, isAtLine);
    }

    public bool PointInOutRoom(Vector3 p)
    {
        return Extension.PointInPolygon(room.OutPolygon, p, false);
    }

    public Vector3 CalculateCenter()
    {
        Center = room.CalculateCenter();
        return Center;
    }

    public float CalculateArea()
    {
        return Mathf.Abs(CalArea());
    }

    /// <summary>
    /// Signed area of InPolygon on the XZ plane, as a fan of triangles from vertex 0; the sign
    /// follows the winding. For the square (0,0),(2,0),(2,2),(0,2) the terms are 4 and 4, giving 8
    /// × 0.5 = 4. Fewer than three points give 0.
    /// </summary>
    private float CalArea()
    {
        if (room.Polygon == null)
            return 0;

        float area = 0;
        for (int i = 1; i < room.InPolygon.Length - 1; i++)
        {
            area += ((room.InPolygon[i].x - room.InPolygon[0].x) * (room.InPolygon[i + 1].z - room.InPolygon[0].z) -
                     (room.InPolygon[i].z - room.InPolygon[0].z) * (room.InPolygon[i + 1].x - room.InPolygon[0].x));
        }
        return area * 0.5f;
    }

    public float CalculatePerimeter()
    {
        if (room.InPolygon == null)
            return 0;

        var perimeter = 0f;
        for (var i = 0; i < room.InPolygon.Length; i++)
        {
            // The modulo closes the loop, so the last point connects back to the first.
            var j = ((i + 1) % room.InPolygon.Length);
            perimeter += Vector3.Distance(room.InPolygon[i], room.InPolygon[j]);
        }
        return perimeter;
    }

    public float CalculateWallFaceArea()
    {
        if (room.InPolygon == null)
            return 0;

        var wallface = 0f;
        for (var i = 0; i < room.InPolygon.Length; i++)
        {
            var j = ((i + 1) % room.InPolygon.Length);
            // Each inner edge contributes its length times the fixed Config3D.WALL_HEIGHT.
            wallface += Vector3.Distance(room.InPolygon[i], room.InPolygon[j]) * Config3D.WALL_HEIGHT;
        }
        return wallface;
    }

    public void CalculateOffset()
    {
        room.CalculateOffset();
    }

    /// <summary>
    /// Assumes room.Vertex and room.Polygon share indexes. Only the first matching id is updated,
    /// and only when the vertex is found on the current level.
    /// </summary>
    public void UpdateV(string id)
    {
        for (int i = 0; i < room.Vertex.Length; i++)
        {
            if (room.Vertex[i] == id)
            {
                if (room.Polygon != null)
                {
                    Vertex v = QuateDor.ZHouse.Helper.HouseHelper.House.FindCurrentLevelVertex(id);
                    if (v != null)
                    {
                        room.Polygon[i] = v.P;
                        RefreshData();
                    }
                }

                break;
            }
        }
    }

    public void SetLineRenderer(bool select)
    {
        if (plane != null)
        {
            if (select)
            {
                plane.material = Singleton<ResourcesHelper>.Instance.RoomSelectMat();
                label.color = Config3D.RoomSelectLabelColor;
            }
            else
            {
                // The copy-mode material is used only when OnShowFigure and GetFigureState are
                // both true.
                if ((CopyFigure.Instance.OnShowFigure) && (CopyFigure.Instance.GetFigureState() == true))
                {
                    label.color = Config3D.RoomLabelColor;
                    plane.material = Singleton<ResourcesHelper>.Instance.RoomMashOnCopyMode();
                }
                else
                {
                    label.color = Config3D.RoomLabelColor;
                    plane.material = Singleton<ResourcesHelper>.Instance.DrawRoomMat();
                }
            }
        }
    }

    public void RefreshRenderer()
    {
        if (room is null || room.Polygon is null)
            return;

        // Curve wall points and offsets are refreshed first because the mesh is built from
        // InCurveWallPolygon.
        room.FillCurveWallPoints();
        room.CalculateOffset();
        if (room.InCurveWallPolygon is null || room.InCurveWallPolygon.Length < 3)
            return;

        Poly2Tri.Polygon polygon = new Poly2Tri.Polygon(room.InCurveWallPolygon.ToPolygonPoint());

        try
        {
            // If triangulation throws, the error is logged and the previous mesh is kept
            // unchanged.
            Poly2Tri.P2T.Triangulate(polygon);
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
            return;
        }

        try
        {
            PolygonExtension.Build(polygon, out Vector2[] aV, out int[] aI);
            mesh.Clear(false);
            // The 2D triangulation is lifted to the Config3D.RoomY height.
            mesh.vertices = aV.ToVector3(Config3D.RoomY);            // 调整网格的高度
            mesh.triangles = aI;
        }
        catch (System.Exception eer)
        {
            Debug.Log(eer);
            return;
        }

        mesh.RecalculateBounds();
        mesh.RecalculateNormals();
        mesh.UploadMeshData(false);

        // The collider is removed with DestroyImmediate and added again, so the new collider is
        // built from the updated mesh.
        if (go.GetComponent<MeshCollider>() != null)
        {
            GameObject.DestroyImmediate(go.GetComponent<MeshCollider>());
            go.AddComponent<MeshCollider>();
        }
        else
        {
            go.AddComponent<MeshCollider>();
        }
    }

    /// <summary>
    /// Finds the points of the split wall in the room outline, within HouseDrawingModel.Unit on x
    /// and z. The new points are inserted after whichever endpoint comes first in polygon order, or
    /// appended after the last index when the wall is the closing edge. For example, with 4 points
    /// and start at 3, end at 0, index is 4 and the points are appended in their given order.
    /// </summary>
    private void SpiltWall(Vector3 start, Vector3 end, Vector3 insert1, Vector3 insert2)
    {
        var rs = room.Polygon.FindAll((w) => { return Mathf.Abs(w.x - start.x) < HouseDrawingModel.Unit && Mathf.Abs(w.z - start.z) < HouseDrawingModel.Unit; });
        var re = room.Polygon.FindAll((w) => { return Mathf.Abs(w.x - end.x) < HouseDrawingModel.Unit && Mathf.Abs(w.z - end.z) < HouseDrawingModel.Unit; });

        int rsr = -1;
        int rer = -1;

        if (rs.Count > 0)
            rsr = room.Polygon.IndexOf(rs[0]);

        if (re.Count > 0)
            rer = room.Polygon.IndexOf(re[0]);

        if (rsr != -1 && rer != -1)
        {
            var index = 0;
            if ((rsr == 0 && rer == room.Polygon.Count - 1) || (rsr == room.Polygon.Count - 1 && rer == 0))
            {
                if (rsr > rer)
                {
                    index = rsr + 1;
                }
                else
                {
                    index = rer + 1;
                    // When the end point comes first, insert1 and insert2 are swapped so they
                    // follow polygon order; an insert2 equal to UnInitVector3 marks a single-point
                    // split and is not swapped.
                    if (!insert2.EqualsWithEpsilonLower(Config3D.UnInitVector3, 0.001f))
                    {
                        var temp = insert1;
                        insert1 = insert2;
                        insert2 = temp;
                    }
                }
            }
            else
            if (rsr < rer)
            {
                index = rsr + 1;
            }
            else
            {
                index = rer + 1;
                if (!insert2.EqualsWithEpsilonLower(Config3D.UnInitVector3, 0.001f))
                {
                    var temp = insert1;
                    insert1 = insert2;
                    insert2 = temp;
                }
            }

            // Each point is inserted only if it lies on an edge of the current outline. The second
            // point is checked after the first has already been inserted.
            if (PointOnRoomLine(insert1, room.Polygon))
            {
                room.Polygon.Insert(index, insert1);
            }
            if (!(insert2.EqualsWithEpsilonLower(Config3D.UnInitVector3, 0.001f)) && PointOnRoomLine(insert2, room.Polygon))
            {
                room.Polygon.Insert(index + 1, insert2);
            }
            // Vertex ids are re-derived from the new positions; RefreshData is not called here, so
            // the center and label are not recomputed.
            room.FillId(QuateDor.ZHouse.Helper.HouseHelper.House.GetCurrentVertexs());

            CalculateOffset();
            RefreshRenderer();
        }
    }

    private bool PointOnRoomLine(Vector3 p, List<Vector3> ptPolygon)
    {
        if (ptPolygon is null)
        {
            return false;
        }

        // Includes the closing edge from the last point back to the first.
        for (int i = 0; i < ptPolygon.Count; i++)
        {
            Vector3 p1 = ptPolygon[i];
            Vector3 p2 = ptPolygon[(i + 1) % ptPolygon.Count];
            if (MathHelper.PointInLineXZ(p1, p2, p))
                return true;
        }
        return false;
    }

    private void CombineWall(Vector3 remove1, Vector3 remove2)
    {
        // List.Contains and Remove use exact Vector3.Equals, not the Unit tolerance used in
        // SpiltWall, and Remove drops only the first occurrence.
        var r1 = room.Polygon.Contains(remove1);
        if (r1)
        {
            room.Polygon.Remove(remove1);
        }
        var r2 = room.Polygon.Contains(remove2);
        if (r2)
        {
            room.Polygon.Remove(remove2);
        }

        if (r1 || r2)
        {
            room.FillId(QuateDor.ZHouse.Helper.HouseHelper.House.GetCurrentVertexs());

            CalculateOffset();
            RefreshRenderer();
        }
    }

    private WallManager wallMgr => Singleton<HouseDriver>.Instance.WMgr;

    #region ISelect

    public bool IsSelected { get; set; }
    /// <summary>
    /// The setter discards its value; the selectable area is always the room's InPolygon.
    /// </summary>
    public Vector3[] SelectArea { get => room.InPolygon; set { } }
    public float[] SelectParamsValue { get; set; }
    public void Select()
    {
        IsSelected = true;
        Show2DSize(true);
        SetLineRenderer(true);
    }
    /// <summary>
    /// Creates one modify wall for each consecutive pair of corners, including last to first, and
    /// only when there are at least three corners.
    /// </summary>
    private void CreateSelectWall()
    {
        var ds = Room.FindCornerVertex();

        if (ds.Count > 2)
        {
            for (int i = 0; i < ds.Count; i++)
            {
                wallMgr.CreateModifyWall(IDUtils.NewId(), ds[i], ds[(i + 1) % ds.Count]);
            }
        }
    }
    public void DeSelect()
    {
        IsSelected = false;
        Show2DSize(false);
        SetLineRenderer(false);
    }
    #endregion

    #region IEdit

    public bool IsEditing { get; set; }
    public string[] EditParams { get; set; }
    public int[] EditParamsValue { get; set; }
    public void EnterEdit()
    {
        IsEditing = true;
        //打开编辑面板
        Vector3 mPosition = Singleton<HouseDriver>.Instance.CMgr.Camera2D.ScreenToWorldPoint(Input.mousePosition);
        mPosition.y = 0;
        if (Extension.PointInPolygon(LabelHelper.GetLabelBounds(label), mPosition, false))
        {
            RoomEditUI.Instance.SetRoomController(this);
        }
    }
    public bool ApplyEdit(int[] paramsValue)
    {
        // Accepts any values without applying them.
        return true;
    }
    public void ExitEdit()
    {
        // Restores the global selection state and re-shows the draw points, but only when an edit
        // was active.
        if (IsEditing)
        {
            IsEditing = false;
            DeSelect();
            SelectHelper.CanSelect = true;
            SelectHelper.currentSelection = null;
            SelectHelper.currentEdit = null;
            StaticPointUI.Instance.Show(true);
            Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController().ShowDrawPoints(true);
        }
    }

    #endregion

    #region IDraw2D

    public void Draw2D()
    {
        RefreshData();
    }

    #endregion

    #region ISize2D

    public void Create2DSize()
    {
    }
    public void Destroy2DSize()
    {
        for (var i = sizes.Count - 1; i >= 0; i--)
        {
            Singleton<ResourcesHelper>.Instance.ReturnObjectToPool(sizes[i].gameObject);
        }
        sizes.Clear();
    }
    /// <summary>
    /// Keeps one pooled text per inner edge (the first Count entries) followed by one per room
    /// vertex edge. For example, 4 inner points and 4 vertex ids need 8 texts; missing ones are
    /// created with names Id+index, and extras are returned to the pool.
    /// </summary>
    public void Update2DSize()
    {
        var vertexs = room.Vertex;
        var VCount = vertexs.Length;
        var Count = room.InPolygon.Length;  // 使用内圈墙体长度
        var size = sizes.Count;

        if (Count + VCount > size)
        {
            for (int i = size; i < Count + VCount; i++)
            {
                sizes.Add(CreateSize(Id + i.ToString()));
            }
        }
        else
        {
            for (int i = size - 1; i >= Count + VCount; i--)
            {
                Singleton<ResourcesHelper>.Instance.ReturnObjectToPool(sizes[i].gameObject);
                sizes.Remove(sizes[i]);
            }
        }

        for (int i = 0; i < room.InPolygon.Length; i++)
        {
            if (!sizes[i].gameObject.activeSelf)
            {
                sizes[i].gameObject.SetActive(true);
            }
            sizes[i].enabled = true;
            // Text i spans the inner edge from point i-1 to point i, so text 0 covers the closing
            // edge from the last point to the first.
            SizeHelper.UpdateWithColorCode(sizes[i].name, room.InPolygon[(i - 1 + Count) % Count], room.InPolygon[i], "000000");
        }

        var wallbases = QuateDor.ZHouse.Helper.HouseHelper.House.FindWallListByRoom(Room.Vertex);

        for (int i = Count; i < Count + VCount; i++)
        {
            if (!sizes[i].gameObject.activeSelf)
            {
                sizes[i].gameObject.SetActive(true);
            }
            sizes[i].enabled = true;

            string length = string.Empty;
            // Text i (for i ≥ Count) uses wall i-Count. Its length is RemarkLength × 1000, shown
            // as text; it stays empty when that wall entry is null.
            if (wallbases[i - Count] != null)   //这里的长度计算包含了墙体厚度和墙体长度的计算，如果用外围墙体来计算就只包含了墙体厚度
                length = (wallbases[(i - Count + wallbases.Count) % wallbases.Count].RemarkLength * 1000).ToString();

            // Vertex-edge texts measure room.Polygon edges and are pushed three times further out
            // than the inner ones.
            SizeHelper.Update(sizes[i].name, room.Polygon[(i - Count - 1 + room.Polygon.Count) % room.Polygon.Count], room.Polygon[(i - Count) % room.Polygon.Count], length, -Config3D.SizeOffset * 3);
        }
    }
    public void Show2DSize(bool isShow)
    {
        if (isShow)
            Update2DSize();

        if (sizes is not null && sizes.Count > 0)
        {
            for (int i = 0; i < sizes.Count; i++)
            {
                // A text reading "0" stays hidden even when showing is requested.
                if (sizes[i].text is "0")
                    SizeHelper.Show(sizes[i].name, false);
                else
                    SizeHelper.Show(sizes[i].name, isShow);
            }
        }
    }
    private Text CreateSize(string id)
    {
        var size = SizeHelper.Create(id, Vector3.zero, Vector3.zero, -Config3D.SizeOffset, false);
        size.gameObject.layer = LayerMask.NameToLayer("2D");
        size.fontSize = Config3D.FONT_SIZE;
        // Created disabled; Update2DSize enables it once it has an edge to measure.
        size.enabled = false;
        return size;
    }

    #endregion

    #region 标签

    public void CreateLable()
    {
        // The label is keyed by Id, so this must run after a room has been assigned.
        label = LabelHelper.Create(Id, room.Name, false);
        label.gameObject.layer = LayerMask.NameToLayer("UI");
        label.fontSize = 27;
        if (label)
        {
            label.color = Config3D.RoomLabelColor;
        }
    }

    public void UpdateLabel()
    {
        // The label sits at Center, lowered by the room's mesh height.
        LabelHelper.Update(Id, Center - new Vector3(0, Config3D.RoomY, 0), 0);
        if (label)
        {
            var area = CalculateArea().ToString("F2");
            var areaAndUnit = "\n<size=15><color=#505050>面积：" + area + "㎡</color></size>";
            label.text = room.Name + areaAndUnit;
        }
    }

    public void DestroyLabel()
    {
        LabelHelper.Destroy(Id);
    }

    public void ShowLabel(bool isShow)
    {
        LabelHelper.Show(Id, isShow);
    }

    #endregion


    public List<string> GetComponentIds()
    {
        List<string> ids = new List<string>();
        foreach (var component in HouseHelper.House.GetCurrentComponents())
        {
            var boundComponent = component as BoundComponent;
            if (boundComponent != null)
            {
                // A bound component belongs to the room if its center, or the midpoint of bounds
                // 0–1 or of bounds 2–3, lies inside OutPolygon.
                Vector3 center = (boundComponent.bounds[0] + boundComponent.bounds[1]) * 0.5f;
                Vector3 center2 = (boundComponent.bounds[2] + boundComponent.bounds[3]) * 0.5f;
                if (PointInOutRoom(boundComponent.Center) || PointInOutRoom(center) || PointInOutRoom(center2))
                {
                    ids.Add(boundComponent.Id);
                }
            }


            var curveWall = component as CurveWall;
            // A curve wall belongs to the room only when both endpoints lie inside OutPolygon.
            if (curveWall != null && PointInOutRoom(curveWall.V1) && PointInOutRoom(curveWall.V2))
            {
                ids.Add(curveWall.Id);
            }
        }

        return ids;
    }


    public void OnDrawGizmos()
    {
        // Draws the select, inner and outer outlines; the loop is bounded by SelectArea, which is
        // InPolygon.
        for (int i = 0; i < SelectArea.Length; i++)
        {
            int j = (i + 1) % SelectArea.Length;
            Gizmos.DrawLine(SelectArea[i], SelectArea[j]);

            Gizmos.DrawLine(room.InPolygon[i], room.InPolygon[j]);

            Gizmos.DrawLine(room.OutPolygon[i], room.OutPolygon[j]);
        }
    }
}
