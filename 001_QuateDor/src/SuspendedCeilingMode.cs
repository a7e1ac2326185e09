/*
 * Lets the user drag suspended-ceiling pieces onto the 2D plan while the view is in ceiling mode,
 * and draws a triangulated outline mesh for the room bounds. The catalogue panel raises an event
 * when a drag starts. DragCreateComponent answers it by building the piece and keeping it in
 * currentAlignthe. OnUpdate moves that piece with the pointer once a press has travelled far
 * enough. On release, EndCurrentAlignComponent adds the piece and records it for undo. If the
 * piece is unavailable, it then shows a message and deletes the piece again. Show and Hide switch
 * the ceiling panel and the label layers on and off.
 */
using UnityEngine;
using Poly2Tri;
using System.Linq;
using QuateDor.ZHouse;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Models.Interface;
using QuateDor.ZHouse.Data;
using QuateDor.ZHouse.UI;
using VelnerexRuntime;

public class SuspendedCeilingMode : TopMode
{
    /// <summary>
    /// Screen position of the latest left press, used as the origin of the 20-pixel drag threshold
    /// in OnUpdate.
    /// </summary>
    private Vector3 lastDownPosition;
    private SelectHelper selectHelper;
    /// <summary>
    /// Piece being dragged. DragCreateComponent sets it and EndCurrentAlignComponent clears it;
    /// while it is null, OnUpdate neither moves nor draws anything.
    /// </summary>
    private IAlign currentAlignthe;
    private ILabel currentAlabel;
    /// <summary>
    /// Holds only the most recent mesh object built by SetRenderer; Hide destroys it.
    /// </summary>
    private GameObject go;
    /// <summary>
    /// Filled by ExecuteOp and read by SetRenderer, so ExecuteOp must run before SetRenderer.
    /// </summary>
    protected Vector3[] unionBoundsMeshV;
    protected int[] unionBoundsMeshTriangle;
    public void OnLateUpdate() { }
    public void OnRelease() { }
    public override void OnStart()
    {
        base.OnStart();
        boundsSize.Release();
        boundsSize = null;
        selectHelper = new SelectHelper();
        // Raised by SuspendedCeilingUI when a drag begins on a catalogue icon, carrying the enum
        // value parsed from the button's name.
        EventDispatcher.AddListener<ComponentEnum>("DRAG_CREATE_SwitchSuspendedCeiling", DragCreateComponent);
    }

    private void DragCreateComponent(ComponentEnum type)
    {
        var component = HouseComponentFactory.Create(type);
        var controller = ControllerFactory.Create(component);
        // A piece is kept only if a controller was made, the type is not WallBase or Room, and the
        // controller implements IAlign; otherwise currentAlignthe keeps its earlier value.
        if (controller != null && type != ComponentEnum.WallBase && type != ComponentEnum.Room)
        {
            var align = controller as IAlign;
            if (align != null)
            {
                currentAlignthe = align;
            }
        }
    }
    public override void OnUpdate()
    {
        if (Global3D.mode != ViewMode.SuspendedCeiling)
        {
            return;
        }
        if (Input.GetMouseButtonDown(0))
        {
            lastDownPosition = Input.mousePosition;
        }
        // The piece follows the pointer only after the press has moved more than 20 pixels, so a
        // plain click does not shift it.
        if (Input.GetMouseButton(0) && Vector3.Distance(Input.mousePosition, lastDownPosition) > 20)
        {
            UpdateCurrentAlignComponent();
        }
        // After release, EndCurrentAlignComponent clears currentAlignthe, so the Draw2D call below
        // is skipped for that frame.
        if (Input.GetMouseButtonUp(0))
        {
            if (currentAlignthe == null)
            {
                return;
            }
            EndCurrentAlignComponent();
        }
        if (currentAlignthe != null)
        {
            var draw = currentAlignthe as IDraw2D;
            draw.Draw2D();
        }
    }
    #region 添加吊顶
    /// <summary>
    /// 拖拽结束时添加构件
    /// </summary>
    private void EndCurrentAlignComponent()
    {
        if (currentAlignthe != null)
        {
            var currentAlignthe_new = currentAlignthe as SuspendedCeilingController;
            if (currentAlignthe_new != null)
            {
                // This step runs before the availability check, so a rejected piece is first added
                // and recorded in SuspendedUndoRedo, and then deleted below.
                SuspendedCeilingHandle(currentAlignthe_new);
                if (currentAlignthe_new.IsAvailableFurniture() == false)
                {
                    bool isInRoom = true;
                    // Each of the four corner child positions is mapped to a room key by
                    // PointInRoom; every room whose key matches any corner is checked.
                    var signleHorV1 = currentAlignthe_new.Prefab().Find("SquareCeiling-corner1").position;
                    var signleHorV2 = currentAlignthe_new.Prefab().Find("SquareCeiling-corner2").position;
                    var signleHorV3 = currentAlignthe_new.Prefab().Find("SquareCeiling-corner3").position;
                    var signleHorV4 = currentAlignthe_new.Prefab().Find("SquareCeiling-corner4").position;
                    var pointJson1 = HouseHelper.PointInRoom(signleHorV1);
                    var pointJson2 = HouseHelper.PointInRoom(signleHorV2);
                    var pointJson3 = HouseHelper.PointInRoom(signleHorV3);
                    var pointJson4 = HouseHelper.PointInRoom(signleHorV4);

                    foreach (var kv in Singleton<HouseDriver>.Instance.RMgr.Controllers)
                    {
                        if (kv.Key == pointJson1 || kv.Key == pointJson2 || kv.Key == pointJson3 || kv.Key == pointJson4)
                        {
                            RoomController roomModel = kv.Value as RoomController;
                            // j wraps to 0 on the last vertex so the closing edge is tested too;
                            // with 4 vertices, i=3 pairs with vertex 0.
                            for (int i = 0, len = roomModel.Room.CullInPolygon().Length; i < len; i++)
                            {
                                var j = i + 1;
                                if (i + 1 == roomModel.Room.CullInPolygon().Length)
                                {
                                    j = 0;
                                }
                                // An edge shorter than 2 marks the room as too small. The break
                                // leaves only this edge loop, so other matching rooms are still
                                // checked.
                                if (Vector3.Distance(roomModel.Room.CullInPolygon()[i], roomModel.Room.CullInPolygon()[j]) < 2)
                                {
                                    isInRoom = false;
                                    UIControl.UIPage.ShowPage<DebugShow>("当前房间无法放置吊顶构件，建议在大于2米的房间进行尝试。");
                                    break;
                                }
                            }
                        }
                    }
                    // If no matching room had a short edge, the piece is taken to lie outside the
                    // room.
                    if (isInRoom)
                    {
                        UIControl.UIPage.ShowPage<DebugShow>("您当前放置的吊顶已超出房间范围！");
                    }
                    // The rejected piece is removed and the selection cleared, and a HouseCommand
                    // goes onto the main UndoRedo; camera control is then re-enabled.
                    var cmd = Singleton<HouseComponentCommandRoute>.Instance.GetDeleteCommand(currentAlignthe_new.BoundComponent);
                    cmd.Execute();
                    SelectHelper.ForceDeSelect();
                    Singleton<HouseDriver>.Instance.UndoRedo.AddCommand(new HouseCommand());
                    Camera2DCtrl.unControllable = false;
                }
            }
        }
        currentAlignthe = null;
    }

    private void SuspendedCeilingHandle(SuspendedCeilingController suspendedceilingcontroller)
    {
        // Aligns the piece, makes it the current selection, registers it with HMgr and pushes a
        // create command onto SuspendedUndoRedo, a history separate from UndoRedo.
        var component = currentAlignthe as IController;
        currentAlignthe.AlignAvailable();
        SelectHelper.currentSelection = suspendedceilingcontroller;
        suspendedceilingcontroller.Select();
        Singleton<HouseDriver>.Instance.HMgr.AddComponent(component);
        var cmd = Singleton<HouseComponentCommandRoute>.Instance.GetCreateCommand(component.Model);
        Singleton<HouseDriver>.Instance.SuspendedUndoRedo.AddCommand(cmd);
    }

    private void UpdateCurrentAlignComponent()
    {
        if (currentAlignthe == null)
        {
            return;
        }
        // The pointer is offset by Global3D.AlignOffset, then converted through the 2D camera;
        // AlignCheck runs before Move, and labels refresh when the piece implements ILabel.
        var mousePosition = Singleton<HouseDriver>.Instance.CMgr.Camera2D.ScreenToWorldPoint(Input.mousePosition + Global3D.AlignOffset);
        currentAlignthe.AlignCheck(mousePosition);
        currentAlignthe.Move(Singleton<HouseDriver>.Instance.CMgr.Camera2D.ScreenToWorldPoint(Input.mousePosition + Global3D.AlignOffset));
        var align = currentAlignthe as ILabel;
        if (align != null)
        {
            align.UpdateLabel();
        }
    }
    #endregion

    public void PreShow() { }

    public override void Show()
    {
        base.Show();
        SelectHelper.CanSelect = true;
        UIManager.Instance.SuspendedCeilingUI.gameObject.SetActive(true);
        // Hides the HMgr labels, hides the room labels and turns on the HMgr ShowHideLabel layer;
        // Hide reverses the last two calls.
        Singleton<HouseDriver>.Instance.HMgr.ShowLabel(false);
        Singleton<HouseDriver>.Instance.RMgr.ShowHideLabel(false);
        Singleton<HouseDriver>.Instance.HMgr.ShowHideLabel(true);
    }

    public override void Hide()
    {
        base.Hide();
        UIManager.Instance.SuspendedCeilingUI.gameObject.SetActive(false);
        if (go != null)
        {
            DestroyImmediate(go);
        }
        SelectHelper.CanSelect = false;
        Singleton<HouseDriver>.Instance.RMgr.ShowHideLabel(true);
        Singleton<HouseDriver>.Instance.HMgr.ShowHideLabel(false);
    }

    protected override void ExecuteOp()
    {
        // The outer union ring becomes a polygon, each inPoints ring becomes a hole, and Poly2Tri
        // fills the area between them.
        var poly = new Polygon(union.points.ToPolygonPoint());
        foreach (var inp in inPoints)
        {
            poly.AddHole(new Polygon(inp.ToPolygonPoint()));
        }
        P2T.Triangulate(poly);
        Vector2[] verts;
        int[] triangles;
        poly.Build(out verts, out triangles);
        // The 2D vertices are lifted onto the Config3D.Wall2DY plane.
        unionBoundsMeshV = verts.ToVector3(Config3D.Wall2DY);
        unionBoundsMeshTriangle = triangles;
        SetRenderer();
    }

    protected override void SetRenderer()
    {
        var mat = new Material(Singleton<ResourcesHelper>.Instance.DrawDoneWallMat());
        // Each call creates a new GameObject with its own copy of the material.
        go = new GameObject("SuspendedCeiling");
        go.AddComponent<MeshRenderer>().material = mat;
        var mesh = go.AddComponent<MeshFilter>().mesh = new Mesh();
        mesh.vertices = unionBoundsMeshV;
        mesh.triangles = unionBoundsMeshTriangle;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        // Passing false keeps the CPU-side mesh data readable after upload.
        mesh.UploadMeshData(false);
    }
}
