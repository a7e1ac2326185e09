/*
 * Keeps the controllers of house components such as doors, furniture and suspended ceilings, and
 * passes display commands to them by testing each controller for an interface or class. A single
 * draw-point controller is stored under the fixed key "----". The alignment methods move it
 * against walls, split the wall it lands on and record an undo step. An entrance door is marked by
 * appending "DOOR" to its controller key, so door checks search keys and Ids for that text.
 * Initialize must run before the door tip and the 2D root are used, and Remove keeps the current
 * level's model list in step with the controller map.
 */
using System.Collections.Generic;
using UnityEngine;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Models.Interface;
using QuateDor.ZHouse;
using QuateDor.ZHouse.Helper;
using VelnerexRuntime;

/// <summary>
/// 房屋构件管理
/// </summary>
public class HouseComponentManager : BaseManager
{
    public Dictionary<HouseComponent, IController> ComponentControllers = new Dictionary<HouseComponent, IController>();
    /// <summary>
    /// Shared root for 2D component objects. It is static, so every instance of this manager sees
    /// the same root, and each Initialize call replaces it.
    /// </summary>
    public static Transform houseComponent2D;
    /// <summary>
    /// Scratch variables reused by the display loops below. Each loop resets its own variable
    /// before iterating, and none of them holds state between calls.
    /// </summary>
    ILabel label = null;
    IDrawIcon drawIcon;
    IFurniture _furniture;
    ISize3D size3D;
    IUpdate3D create;
    public HouseComponentManager()
    {

    }
    /// <summary>
    /// 初始化
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
        houseComponent2D = new GameObject("HouseComponent2D").transform;
        // Loads the tip prefab, then replaces the field with a live copy parented under the first
        // child of the world UI root. Passing false keeps its local layout instead of its world
        // position. The tip starts hidden until ShowSetDoorLabel shows it.
        enterDoorTip = Resources.Load<GameObject>("prefab/EnterDoorTip");
        enterDoorTip = GameObject.Instantiate(enterDoorTip);
        (enterDoorTip.transform as RectTransform).SetParent(UIManager.Instance.WorldUIRoot.GetChild(0), false);
        enterDoorTip.SetActive(false);
        // SetEnterDoor runs whenever the SETENTERDOOR event is dispatched with a controller key.
        EventDispatcher.AddListener<string>("SETENTERDOOR", SetEnterDoor);
    }
    public override void Release()
    {
        base.Release();
        // Walks children from last to first so the remaining indices stay valid if handing an
        // object to the pool detaches it from the root.
        for (int i = houseComponent2D.childCount - 1; i >= 0; i--)
        {
            Singleton<ResourcesHelper>.Instance.ReturnObjectToPool(houseComponent2D.GetChild(i).gameObject);
        }
    }
    //显示隐藏标签
    public void ShowHideLabel(bool isShow)
    {
        // Only suspended-ceiling controllers are handled here, and their labels are refreshed
        // after being shown. ShowLabel covers every other labelled controller.
        foreach (var ctrl in controllers)
        {
            SuspendedCeilingController ceilting = ctrl.Value as SuspendedCeilingController;
            if (ceilting != null)
            {
                ceilting.ShowLabel(isShow);
                if (isShow)
                {
                    ceilting.UpdateLabel();
                }
            }
        }
    }

    /// <summary>
    /// 更新房间构件
    /// </summary>
    /// <param name="wallId"></param>
    public void UpdateW(string wallId)
    {
        // Every registered controller that implements IMargin recomputes its margins.
        foreach (var ctrl in controllers)
        {
            IMargin margin = ctrl.Value as IMargin;
            if (margin != null)
            {
                margin.CalculateMargin();
            }
        }
    }

    /// <summary>
    /// 参与边距计算的家具类构件控制器
    /// </summary>
    public List<BoundComponentController> GetIsMarginController()
    {
        // Returns a new list, which is empty when no bound component takes part in margin
        // calculation.
        List<BoundComponentController> result = new List<BoundComponentController>();
        foreach (var ctrl in controllers.Values)
        {
            BoundComponentController b = ctrl as BoundComponentController;
            if (b != null && b.BoundComponent.IsMarginHouseComponent())
            {
                result.Add(b);
            }
        }
        return result;
    }

    public DrawPointController GetDrawPointController()
    {
        // Returns null when nothing is registered under "----" or the entry is not a
        // DrawPointController, since the as-cast yields null.
        if (controllers.ContainsKey("----"))
        {
            return controllers["----"] as DrawPointController;
        }

        return null;
    }
    /// <summary>
    /// 显示吸附的数据
    /// </summary>
    /// <param name="worldPosition"></param>
    public void AlignDrawPoint(Vector3 worldPosition)
    {
        // The draw point controller must exist, because the result is used without a null check.
        DrawPointController drawPointController = GetDrawPointController();
      
        // The target is the mouse position plus Global3D.AlignOffset, projected through the 2D
        // camera. Its y is flattened to 0 for the alignment check.
        var position = Singleton<HouseDriver>.Instance.CMgr.Camera2D.ScreenToWorldPoint(Input.mousePosition + Global3D.AlignOffset);
        position.y = 0;


        drawPointController.AlignCheck(position);
        // After AlignCheck, a non-empty AlignId selects AlignMove. Otherwise Move receives a
        // freshly projected point whose y is not zeroed.
        if (!string.IsNullOrEmpty(drawPointController.AlignId))
        {
            drawPointController.AlignMove(position);
        }
        else
        {
            drawPointController.Move(Singleton<HouseDriver>.Instance.CMgr.Camera2D.ScreenToWorldPoint(Input.mousePosition + Global3D.AlignOffset));
        }
    }
    /// <summary>
    /// 结束吸附的数据
    /// </summary>
    public void EndAlignDrawPoint()
    {
        DrawPointController drawPointController = GetDrawPointController();
        Debug.Log("首次吸附分割墙点:"+drawPointController.AlignId );
        // Set before the availability check, so the model is flagged for adjustment whether the
        // drop is accepted or reset.
        Singleton<HouseDrawingModel>.Instance.IsNeedAdjust = true;
        // An accepted drop snaps, may split a wall and records an undo step. A rejected one puts
        // the point back via ResetPosition.
        if (drawPointController.IsAvailable())
        {
            UserGuide.Instance.GuideSecondRoom(drawPointController);
            drawPointController.AlignAvailable();
            WallBase wall = HouseHelper.House.FindCurrentLevelWall(drawPointController.AlignId);
            if (wall != null)
            {
                // Snaps to a wall end when the point is closer than half the wall thickness,
                // testing V1 first. For example, with a thickness of 0.2, a point 0.08 from V1
                // moves onto V1, while one 0.15 away stays where it is.
                if (Vector3.Distance(wall.V1.P, drawPointController.DrawPoint.Center) < Config3D.WALL_TICKNESS * 0.5f)
                {
                    drawPointController.ModifyDrawPoint(wall.V1.P);
                }
                else if (Vector3.Distance(wall.V2.P, drawPointController.DrawPoint.Center) < Config3D.WALL_TICKNESS * 0.5f)
                {
                    drawPointController.ModifyDrawPoint(wall.V2.P);
                }
            }

            // Splits the wall only when the point lies more than 0.001 from both ends. A point
            // just snapped onto an end therefore never splits the wall.
            if (wall != null && !wall.V1.P.EqualsWithEpsilonLower(drawPointController.DrawPoint.Center, 0.001f) && !wall.V2.P.EqualsWithEpsilonLower(drawPointController.DrawPoint.Center, 0.001f))
            {
                //分割墙
                PointSpiltWallCommand pointSpiltWallCommand = new PointSpiltWallCommand(wall.V1.P, wall.V2.P, drawPointController.DrawPoint.Center);
                pointSpiltWallCommand.Execute();
            }

            // The undo step is recorded for every accepted drop, whether or not a split happened.
            Singleton<HouseDriver>.Instance.UndoRedo.AddCommand(new HouseCommand());
        }
        else
        {
            drawPointController.ResetPosition();
        }

        // Cleared after either outcome, ending the new-point state in StaticPointUI.
        StaticPointUI.Instance.newPoint = false;
    }

    /// <summary>
    /// 更新吸附ID
    /// </summary>
    public void UpdateDrawPointAlignID()
    {
        // Forgets the previous snap target, rebuilds segments with true, then rechecks alignment
        // at the point's current centre so that AlignId is recomputed.
        DrawPointController drawPointController = GetDrawPointController();
        drawPointController.AlignId = null;
        drawPointController.BuildSegments(true);
        drawPointController.AlignCheck(drawPointController.DrawPoint.Center);
    }
    /// <summary>
    /// 更新吸附ID
    /// </summary>
    public void UpdateDrawPointAlignID(ref DrawPointController ctrl)
    {
        // Works on the given controller rather than the registered one. It skips rebuilding
        // segments and passes 0 as the extra AlignCheck argument.
        ctrl.AlignId = null;
        ctrl.AlignCheck(ctrl.DrawPoint.Center,0);
    }
    public void UpdateDrawPointAlignID(Vertex vector3star)
    {

        // Follows the same accept, split and undo path as EndAlignDrawPoint but does not snap to
        // wall ends. After a split it finds the vertex at the point and preselects the wall that
        // FindSecondVertexSideWall returns for vector3star and that vertex.
        DrawPointController drawPointController = GetDrawPointController();
        if (drawPointController.IsAvailable())
        {
            UserGuide.Instance.GuideSecondRoom(drawPointController);
            drawPointController.AlignAvailable();
            WallBase wall = HouseHelper.House.FindCurrentLevelWall(drawPointController.AlignId);
            if (wall != null && !wall.V1.P.EqualsWithEpsilonLower(drawPointController.DrawPoint.Center, 0.001f) && !wall.V2.P.EqualsWithEpsilonLower(drawPointController.DrawPoint.Center, 0.001f))
            {
                //分割墙
                PointSpiltWallCommand pointSpiltWallCommand = new PointSpiltWallCommand(wall.V1.P, wall.V2.P, drawPointController.DrawPoint.Center);
                pointSpiltWallCommand.Execute();
                Vertex v = HouseHelper.House.FindCurrentLevelVertex(drawPointController.DrawPoint.Center);
                if (v != null)
                {
                    WallBase wallBase = HouseHelper.House.FindSecondVertexSideWall(vector3star, v);
                    if (wallBase != null)
                    {
                        // Preselecting the wall also releases and clears any current wall
                        // controller.
                        Singleton<HouseDriver>.Instance.WMgr.PreSelectWall = wallBase;
                        if (Singleton<HouseDriver>.Instance.WMgr.CurrentWallController != null)
                        {
                            Singleton<HouseDriver>.Instance.WMgr.CurrentWallController.Release();
                            Singleton<HouseDriver>.Instance.WMgr.CurrentWallController = null;
                            Debug.Log("隐藏");
                        }

                    }
                }


            }

            Singleton<HouseDriver>.Instance.UndoRedo.AddCommand(new HouseCommand());
        }
        else
        {
            drawPointController.ResetPosition();
        }

        StaticPointUI.Instance.newPoint = false;
    }
    GameObject enterDoorTip;
    /// <summary>
    /// True when any registered key contains "DOOR", the marker that SetEnterDoor appends.
    /// </summary>
    public bool HasEnterDoor()
    {
        foreach (var id in Controllers.Keys)
        {
            if (id.Contains("DOOR"))
            {
                return true;
            }
        }
        return false;
    }
    public bool IsEnterDoor(string id)
    {
        // The id must both carry the marker and still be registered.
        return id.Contains("DOOR") && controllers.ContainsKey(id);
    }
    public void SetEnterDoor(string doorID)
    {
        // Ignored unless the key is registered. The controller is re-keyed with "DOOR" appended,
        // and the new key must resolve to an ILabel, whose label is then created and shown. Next
        // the tip is hidden, door points are recalculated, the draw point is reset and an undo
        // step is recorded.
        string key = doorID;
        if (controllers.ContainsKey(key))
        {
            ModifyId(key, key + "DOOR");
            ILabel label = (controllers[key + "DOOR"] as ILabel);
            label.CreateLable();
            label.ShowLabel(true);
            ShowSetDoorLabel(false, string.Empty, Vector3.zero);
            DoorPointUI.Instance.CalculateDoorPoint();
            Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController().ResetPosition();
            Singleton<HouseDriver>.Instance.UndoRedo.AddCommand(new HouseCommand());
            NumkeyUI.Instance.ShowSetEnterDoorBtn(!controllers[key + "DOOR"].Id.Contains("DOOR"));
        }

    }
    /// <summary>
    /// 显示设置入垂门按钮
    /// </summary>
    /// <param name="show"></param>
    /// <param name="id"></param>
    /// <param name="position"></param>
    public void ShowSetDoorLabel(bool show, string id, Vector3 position)
    {
        // Hiding ignores id and position. Showing moves the tip to the position and stores the id
        // in its GameObject name.
        this.enterDoorTip.SetActive(show);
        if (show)
        {
            enterDoorTip.transform.position = position;
            enterDoorTip.name = id;
        }
    }

    /// <summary>
    /// 更新标签
    /// </summary>
    public void UpdateLabel()
    {
        label = null;
        foreach (var ctrl in controllers)
        {
            label = ctrl.Value as ILabel;
            if (label != null)
            {
                label.UpdateLabel();
            }
        }
    }

    /// <summary>
    /// 显示隐藏标签
    /// </summary>
    /// <param name="isShow"></param>
    public void ShowLabel(bool isShow)
    {
        label = null;
        foreach (var ctrl in controllers)
        {
            label = ctrl.Value as ILabel;
            SuspendedCeilingController ceilting = ctrl.Value as SuspendedCeilingController;

            // Suspended ceilings are skipped here, because ShowHideLabel controls their labels
            // separately.
            if (ceilting == null && label != null)
            {
                label.ShowLabel(isShow);
            }
        }
    }
    public void ShowFurnitureIcon(bool isShow)
    {
        drawIcon = null;
        foreach (var ctrl in controllers)
        {
            drawIcon = ctrl.Value as IDrawIcon;
            if (drawIcon != null)
            {
                // Global3D.nextMode decides which icons show. Plan layout shows only
                // FurnitureController and TheWallFurnitureController icons, suspended-ceiling mode
                // shows only SuspendedCeilingController icons, and every other mode hides all
                // icons.
                if (Global3D.nextMode == ViewMode.PlanLayout)
                {
                    FurnitureController funCtrl = drawIcon as FurnitureController;
                    TheWallFurnitureController twfCtrl = drawIcon as TheWallFurnitureController;
                    if (funCtrl != null || twfCtrl != null)
                    {
                        drawIcon.ShowIcon(true);
                    }
                    else
                    {
                        drawIcon.ShowIcon(false);
                    }
                }
                else if (Global3D.nextMode == ViewMode.SuspendedCeiling)
                {
                    SuspendedCeilingController ceiling = drawIcon as SuspendedCeilingController;
                    if (ceiling != null)
                    {
                        drawIcon.ShowIcon(true);
                    }
                    else
                    {
                        drawIcon.ShowIcon(false);
                    }
                }
                else
                {
                    drawIcon.ShowIcon(false);
                }
            }
        }
    }
    /// <summary>
    /// 显示入户门logo
    /// </summary>
    /// <param name="isShow"></param>
    public void ShowEnterDoorLogo(bool isShow)
    {
        foreach (var constr in controllers.Values)
        {
            // Each controller whose Id contains the marker is cast to DoorBaseController and must
            // be one for the call to work.
            if (constr.Id.Contains("DOOR"))
            {
                (constr as DoorBaseController).UpdateEnterDoorLogo(isShow);
            }
        }
    }
    /// <summary>
    /// 显示家具3D显示
    /// </summary>
    /// <param name="isShow"></param>
    public void ShowFurniture3D(bool isShow)
    {
        _furniture = null;
        foreach (var ctrl in controllers)
        {
            _furniture = ctrl.Value as IFurniture;
            if (_furniture != null)
            {
                _furniture.ShowFurniture3D(isShow);
            }
        }
    }
    /// <summary>
    /// 显示有尺寸构件3D尺寸
    /// </summary>
    /// <param name="show"></param>
    public void Show3DSize(bool show)
    {
        size3D = null;
        foreach (var ctrl in controllers)
        {
            size3D = ctrl.Value as ISize3D;
            if (size3D != null)
            {
                size3D.Show3DSize(show);
            }
        }
    }
    /// <summary>
    /// 构件3d显示状态控制
    /// </summary>
    public void Update3D(bool isActive)
    {
        create = null;
        foreach (var ctrl in controllers)
        {
            create = ctrl.Value as IUpdate3D;
            if (create != null)
            {
                // Label controllers get the inverse flag, so they are shown when other components'
                // 3D is hidden, and hidden when it is shown.
                LabelController labelController = ctrl.Value as LabelController;
                if (labelController != null)
                {
                    create.Update3D(!isActive);
                }
                else
                {
                    create.Update3D(isActive);
                }
            }
        }
    }

    protected IController Create(ComponentEnum type)
    {
        // Builds a default model of the given type, wraps it in a controller and registers it. The
        // model is not added to the level here.
        HouseComponent houseComponent = HouseComponentFactory.Create(type);
        IController controller = ControllerFactory.Create(houseComponent);
        Add(controller);
        return controller;
    }
    public IController Create(HouseComponent houseComponent)
    {
        return CreateCtrl(houseComponent);
    }

    /// <summary>
    /// 根据ID创建控制器
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public IController Create(string id, ComponentEnum comType)
    {
        // Re-keys the new controller from its generated id to the supplied one, then adds its
        // model to the current level.
        IController ctrl = Create(comType);
        ModifyId(ctrl.Id, id);
        HouseHelper.House.AddComponentToCurrentLevel(ctrl.Model);
        return ctrl;
    }

    /// <summary>
    /// Registers an existing controller and adds its model to the current level in one step.
    /// </summary>
    public void AddComponent(IController controller)
    {
        Add(controller);
        HouseHelper.House.AddComponentToCurrentLevel(controller.Model);
    }

    public void Delete(string id)
    {
        // The draw point controller cannot be removed through Delete.
        if (id=="----")
        {
            return;
        }
        Remove(id);
    }

    protected override void Remove(string id)
    {
        // Unknown ids are ignored.
        if (!controllers.ContainsKey(id))
        {
            return;
        }
        IController controller = controllers[id];
        // The model leaves the current level before the controller is removed from the map.
        HouseHelper.House.RemoveComponentToCurrentLevel(controller.Model);
        // HasEnterDoor looks at all registered keys, not only this door's key. So the label is
        // destroyed for any door model whenever some key carries the marker.
        if (controller.Model.Type == ComponentEnum.DoorBase && Singleton<HouseDriver>.Instance.HMgr.HasEnterDoor())
        {
            ILabel ctrl = controller as ILabel;
            ctrl.DestroyLabel();
        }

        base.Remove(id);
    }

    public void OnDrawGizmos()
    {
        // The colour is set once. Each controller is drawn at most once, by the first of
        // BoundComponentController, CurveWallController or LabelController that it matches.
        Gizmos.color = Color.black;
        foreach (var ctrl in controllers)
        {
            BoundComponentController boundComponent= ctrl.Value as BoundComponentController;
            if (boundComponent!=null)
            {
                boundComponent.OnDrawGizmos();
            }
            else
            {
                CurveWallController curveWallController= ctrl.Value as CurveWallController;
                if (curveWallController!=null)
                {
                    curveWallController.OnDrawGizmos();
                }
                else
                {
                    LabelController labelController= ctrl.Value as LabelController;
                    if (labelController!=null)
                    {
                        labelController.OnDrawGizmos();
                    }
                }
            }
        }
    }
}
