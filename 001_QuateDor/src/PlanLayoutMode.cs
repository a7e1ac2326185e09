/*
 * Top-down mode for placing furniture. A drag-create event builds a component and its controller
 * and makes it current. While the left button is held and has moved more than 20 pixels, the
 * current item follows the mouse and aligns itself. On release it is either added to the house
 * manager with an undoable create command or released. ExecuteOp triangulates the inherited union
 * outline into a mesh object, and Show and Hide switch the layout UI and that object.
 */
using QuateDor.ZHouse.Models;
using UnityEngine;
using QuateDor.ZHouse.Models.Interface;
using Poly2Tri;

public class PlanLayoutMode : TopMode
{
    Vector3 lastDownPosition;
    SelectHelper selectHelper;

    /// <summary>
    /// The item currently being dragged in. It is null when nothing is being placed, and
    /// EndCurrentAlignComponent resets it to null.
    /// </summary>
    IAlign currentAlignthe = null;

    /// <summary>
    /// Mesh object made by SetRenderer and destroyed in Hide.
    /// </summary>
    GameObject go;
    protected Vector3[] unionBoundsMeshV;
    protected int[] unionBoundsMeshTriangle;
    public PlanLayoutMode()
    {
    }

    public override void OnStart()
    {
        base.OnStart();
        // This mode drops the inherited bounds view by releasing it and setting it to null.
        boundsSize.Release();
        boundsSize = null;

        selectHelper = new SelectHelper();
        // The event carries the ComponentEnum of the item to create.
        EventDispatcher.AddListener<ComponentEnum>("DRAG_CREATE_FURNITURE", DragCreateComponent);
    }

    public override void OnUpdate()
    {
        // Input is ignored unless the global view mode is PlanLayout.
        if (Global3D.mode != ViewMode.PlanLayout)
            return;

        if (Input.GetMouseButtonDown(0))
        {
            lastDownPosition = Input.mousePosition;
        }
        if (Input.GetMouseButton(0))
        {
            // The 20-pixel threshold lets a press without a real drag leave the item where it is.
            if (Vector3.Distance(Input.mousePosition, lastDownPosition) > 20f)
            {
                UpdateCurrentAlignComponent();
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            // Releasing the button with nothing current ends the frame early.
            if (currentAlignthe == null)
            {
                return;
            }

            EndCurrentAlignComponent();
        }

        // Redrawn every frame while an item is being placed.
        if (currentAlignthe != null)
        {
            (currentAlignthe as QuateDor.ZHouse.Models.Interface.IDraw2D).Draw2D();
        }
    }
    /// <summary>
    /// Works on currentAlignthe rather than the parameter. Paving is committed only when
    /// IsAvailable passes, and otherwise it is released and deleted from the house manager by Id.
    /// Any other furniture is committed unconditionally. Committing means AlignAvailable,
    /// AddComponent and pushing a create command onto LayoutUndoRedo.
    /// </summary>
    private void FurnitureHandle(FurnitureController furnitureController)
    {
        if (currentAlignthe is PavingController)
        {
            if ((currentAlignthe as PavingController).IsAvailable())
            {
                currentAlignthe.AlignAvailable();
                Singleton<HouseDriver>.Instance.HMgr.AddComponent(currentAlignthe as IController);
                Singleton<HouseDriver>.Instance.LayoutUndoRedo.AddCommand(Singleton<HouseComponentCommandRoute>.Instance.GetCreateCommand((currentAlignthe as IController).Model));
            }
            else
            {
                (currentAlignthe as PavingController).Release();
                Singleton<HouseDriver>.Instance.HMgr.Delete((currentAlignthe as PavingController).Id);
            }
        }
        else
        {
            var ic = currentAlignthe as IController;
            currentAlignthe.AlignAvailable();
            Singleton<HouseDriver>.Instance.HMgr.AddComponent(ic);
            Singleton<HouseDriver>.Instance.LayoutUndoRedo.AddCommand(Singleton<HouseComponentCommandRoute>.Instance.GetCreateCommand(ic.Model));
        }
        UIManager.Instance.LayoutUI.ShowComponentUI(true);
    }

    /// <summary>
    /// A wall-mounted item is committed the same way only when it is available, and otherwise it is
    /// released. The component UI is shown again in both cases.
    /// </summary>
    private void TheWallFurnitureHandle(TheWallFurnitureController theWallFurnitureController)
    {
        if (theWallFurnitureController.IsAvailable())
        {
            Debug.Log("添加家居成功");
            currentAlignthe.AlignAvailable();
            IController ic = currentAlignthe as IController;
            Singleton<HouseDriver>.Instance.HMgr.AddComponent(ic);
            Singleton<HouseDriver>.Instance.LayoutUndoRedo.AddCommand(Singleton<HouseComponentCommandRoute>.Instance.GetCreateCommand(ic.Model));
        }
        else
        {
            theWallFurnitureController.Release();
        }
        UIManager.Instance.LayoutUI.ShowComponentUI(true);
    }

    /// <summary>
    /// Items that are neither FurnitureController nor TheWallFurnitureController are dropped
    /// without being committed or released.
    /// </summary>
    private void EndCurrentAlignComponent()
    {
        if (currentAlignthe != null)
        {
            FurnitureController f = currentAlignthe as FurnitureController;
            if (f != null)
            {
                FurnitureHandle(f);
            }
            else
            {
                TheWallFurnitureController f2 = currentAlignthe as TheWallFurnitureController;
                if (f2 != null)
                {
                    TheWallFurnitureHandle(f2);
                }
            }
        }
        currentAlignthe = null;
    }
    private void UpdateCurrentAlignComponent()
    {
        if (currentAlignthe == null)
            return;

        // Mouse position plus Global3D.AlignOffset, converted to world space by the 2D camera. The
        // item first aligns and moves to this point.
        Vector3 alignSold = Singleton<HouseDriver>.Instance.CMgr.Camera2D.ScreenToWorldPoint(Input.mousePosition + Global3D.AlignOffset);
        currentAlignthe.AlignCheck(alignSold);
        currentAlignthe.Move(Singleton<HouseDriver>.Instance.CMgr.Camera2D.ScreenToWorldPoint(Input.mousePosition + Global3D.AlignOffset));

        // Wall items check alignment again and pick one move. AlignMove is used when an align
        // target id is set, BoundAlignMove when bound alignment is active, and a plain Move
        // otherwise.
        if (currentAlignthe is TheWallFurnitureController)//挂墙
        {
            currentAlignthe.AlignCheck(alignSold);
            if (!string.IsNullOrEmpty(currentAlignthe.AlignId))
            {
                currentAlignthe.AlignMove(alignSold);
            }
            else if ((currentAlignthe as IBoundAlign) != null && (currentAlignthe as IBoundAlign).IsBoundAlign)
            {
                (currentAlignthe as IBoundAlign).BoundAlignMove(Singleton<HouseDriver>.Instance.CMgr.Camera2D.ScreenToWorldPoint(Input.mousePosition + Global3D.AlignOffset));
            }
            else
            {
                currentAlignthe.Move(Singleton<HouseDriver>.Instance.CMgr.Camera2D.ScreenToWorldPoint(Input.mousePosition + Global3D.AlignOffset));
            }
        }
    }
    /// <summary>
    /// The model and controller are created for every type. Walls, rooms and controllers that are
    /// not IAlign never become the current item.
    /// </summary>
    private void DragCreateComponent(ComponentEnum type)
    {
        var component = HouseComponentFactory.Create(type);
        var iController = ControllerFactory.Create(component);
        if (iController != null && type != ComponentEnum.WallBase && type != ComponentEnum.Room)
        {
            var align = iController as IAlign;
            if (align != null)
            {
                currentAlignthe = align;
            }
        }
    }
    /// <summary>
    /// Triangulates the union outline with Poly2Tri and builds vertex and index arrays. The
    /// vertices are lifted to three times Config3D.Wall2DY before SetRenderer makes the mesh.
    /// </summary>
    protected override void ExecuteOp()
    {
        var polygon = new Polygon(union.points.ToPolygonPoint());
        P2T.Triangulate(polygon);
        Vector2[] v;
        int[] t;
        PolygonExtension.Build(polygon, out v, out t);
        unionBoundsMeshV = v.ToVector3(Config3D.Wall2DY * 3f);
        unionBoundsMeshTriangle = t;
        SetRenderer();
    }

    public override void Show()
    {
        base.Show();
        SelectHelper.CanSelect = true;
        UIManager.Instance.LayoutUI.gameObject.SetActive(true);
        Singleton<HouseDriver>.Instance.HMgr.ShowLabel(false);
        Singleton<HouseDriver>.Instance.HMgr.ShowFurnitureIcon(true);
        EventDispatcher.Trigger<bool>("ShowSwitchHandPaintedModeBtn", true);
    }
    /// <summary>
    /// Destroys the mesh object from SetRenderer and turns off selection and the hand-painted mode
    /// button.
    /// </summary>
    public override void Hide()
    {
        base.Hide();
        UIManager.Instance.LayoutUI.gameObject.SetActive(false);

        if (go != null)
            GameObject.DestroyImmediate(go);

        SelectHelper.CanSelect = false;
        EventDispatcher.Trigger<bool>("ShowSwitchHandPaintedModeBtn", false);

    }
    /// <summary>
    /// Each call makes a new GameObject and a new material copied from DrawDoneWallMat, so changes
    /// to this material leave the shared one alone.
    /// </summary>
    protected override void SetRenderer()
    {
        Material mat = new Material(Singleton<ResourcesHelper>.Instance.DrawDoneWallMat());
        go = new GameObject("PlanLayout");
        MeshRenderer mr = go.AddComponent<MeshRenderer>();
        mr.material = mat;
        MeshFilter mf = go.AddComponent<MeshFilter>();
        Mesh mesh = new Mesh();
        mf.mesh = mesh;
        var m = mesh;
        m.vertices = unionBoundsMeshV;
        m.triangles = unionBoundsMeshTriangle;
        m.RecalculateNormals();
        m.RecalculateBounds();
        // Passing false keeps the mesh data readable on the CPU after upload.
        m.UploadMeshData(false);
    }
}
