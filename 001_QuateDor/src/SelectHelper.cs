/*
 * Handles picking in the house editor. A 2D click tests its point against each controller's
 * SelectArea to select a component, wall or room, and a second click on the same selection enters
 * edit mode. A long press offers deletion behind a confirmation box, and a 3D click selects
 * furniture by raycast. The selection state (currentSelection, currentEdit, currentFurniture,
 * CanSelect) is static and shared. Each path that changes it also toggles the draw-point and
 * door-point displays, StaticPointUI, and whether the 2D or 3D camera takes input.
 */
using QuateDor.ZHouse;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Models.Interface;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VelnerexRuntime;

public class SelectHelper
{
    /// <summary>
    /// When false, CheckSelect clears the selection instead of picking and CheckLongPress does
    /// nothing. SelectObj sets it false on entering edit mode.
    /// </summary>
    public static bool CanSelect = false;
    public static ISelect currentSelection = null;//选中构件接口
    public static IEdit currentEdit = null;//编辑构件接口 

    /// <summary>
    /// Scratch reference reused by the CheckSelect loops.
    /// </summary>
    private ISelect checkSelectTemp = null;
    private Camera eventCamera;
    /// <summary>
    /// Managers are read from the HouseDriver singleton on each access, not cached.
    /// </summary>
    private HouseComponentManager comMgr
    {
        get { return Singleton<HouseDriver>.Instance.HMgr; }
    }
    private WallManager wallMgr
    {
        get { return Singleton<HouseDriver>.Instance.WMgr; }
    }
    private RoomManager roomMgr
    {
        get { return Singleton<HouseDriver>.Instance.RMgr; }
    }

    /// <summary>
    /// Unlike CheckDeSelect, this has no camera-tween guard and does not call ExitEdit. Draw points
    /// return only when nothing is being edited, and the 3D furniture is dropped without restoring
    /// 3D camera input.
    /// </summary>
    public static void ForceDeSelect()
    {
        if (currentSelection != null)
        {
            currentSelection.DeSelect();
            if (Global3D.mode != ViewMode.PlanLayout && Global3D.mode != ViewMode.SuspendedCeiling)
            {
                StaticPointUI.Instance.Show(true);
            }
            if (currentEdit == null)
            {
                SelectHideDrawPoint(false);
            }
            currentSelection = null;
            Camera2DCtrl.unControllable = false;
        }

        if (currentFurniture != null)
        {
            if (currentFurniture is ISelect3D)
            {
                (currentFurniture as ISelect3D).DeSelect3D();
            }
            currentFurniture = null;
        }
    }

    /// <summary>
    /// 2D click handler; in PlanLayout any 3D furniture selection is cleared first.
    /// </summary>
    public void CheckSelect()
    {

        if (Global3D.mode == ViewMode.PlanLayout)
            DeCheckSelect3D();

        if (!CanSelect)
        {
            CheckDeSelect();
            return;
        }

        // The click is projected through Camera2D and flattened to y = 0 before the polygon tests.
        Vector3 worldP = Singleton<HouseDriver>.Instance.CMgr.Camera2D.ScreenToWorldPoint(Input.mousePosition);
        worldP.y = 0f;

        bool select1 = false;
        bool select2 = false;
        bool select3 = false;

        // Components are searched first, then walls, then rooms, stopping at the first manager
        // with a hit. In PlanLayout and SuspendedCeiling walls and rooms are skipped, so only
        // components can be picked.
        select1 = CheckSelect(worldP, comMgr);  //先在构件中检索
        if (!select1 && Global3D.mode != ViewMode.PlanLayout && Global3D.mode != ViewMode.SuspendedCeiling)
        {
            // 选中构件时，不检查墙体和房间
            select2 = CheckSelect(worldP, wallMgr); //再在墙体中检索
            if (!select2)
            {
                // 选中墙体时，不检查房间
                select3 = CheckSelect(worldP, roomMgr);//最后再检索房间
            }
        }

        //取消当前选择
        if (!select1 && !select2 && !select3)
        {
            // A click on empty space drops the selection, leaves edit mode, and restores the draw
            // points and 2D camera input. It does nothing when currentSelection is already null.
            if (currentSelection != null)
            {
                currentSelection.DeSelect();
                if (Global3D.mode != ViewMode.PlanLayout && Global3D.mode != ViewMode.SuspendedCeiling)
                {
                    StaticPointUI.Instance.Show(true);
                }
                currentSelection = null;
                Debug.Log(" currentSelection = null");
                if (currentEdit != null)
                {
                    currentEdit.ExitEdit();
                    currentEdit = null;
                }
                if (currentEdit == null)
                {
                    SelectHideDrawPoint(false);
                }

                //解除动态打开相机控制权的方法
                Camera2DCtrl.unControllable = false;
            }
        }
    }

    /// <summary>
    /// Ignored while the CameraAnim tween runs. Otherwise it clears the 2D selection, edit mode and
    /// 3D furniture selection and gives input back to both cameras.
    /// </summary>
    public static void CheckDeSelect()
    {
        if (!DG.Tweening.DOTween.IsTweening(Singleton<HouseDriver>.Instance.CMgr.CameraAnim))
        {
            if (currentSelection != null)
            {
                currentSelection.DeSelect();
                if (Global3D.mode != ViewMode.PlanLayout)
                {
                    StaticPointUI.Instance.Show(true);
                }

                currentSelection = null;
            }

            if (currentEdit != null)
            {
                currentEdit.ExitEdit();
                currentEdit = null;
            }
            if (currentEdit == null)
            {
                SelectHideDrawPoint(false);
            }

            DeCheckSelect3D();

            //为了取消边缘显示
            Camera2DCtrl.unControllable = false;
        }
    }

    /// <summary>
    /// A long press starts deletion only when no user guide is active, selection is allowed and
    /// nothing is being edited.
    /// </summary>
    public void CheckLongPress()
    {
        if (UserGuide.Instance.IsActive())
        {
            return;
        }

        if (!CanSelect)
            return;
        if (currentEdit != null)
            return;

        Vector3 worldP = Singleton<HouseDriver>.Instance.CMgr.Camera2D.ScreenToWorldPoint(Input.mousePosition);
        worldP.y = 0f;
        CheckDelete(worldP);
    }

    /// <summary>
    /// Uses the same component, wall, room order as selection. The delete itself runs only in the
    /// confirmation callback, which finds the model by id on the current level, executes the delete
    /// command and then records a HouseCommand for undo.
    /// </summary>
    void CheckDelete(Vector3 worldP)
    {
        //先构件
        string result = CheckDelete(worldP, comMgr);
        if (Global3D.mode == ViewMode.PlanLayout || Global3D.mode == ViewMode.SuspendedCeiling)
            return;
        if (string.IsNullOrEmpty(result))
        {
            //再墙
            result = CheckDelete(worldP, wallMgr);
            if (string.IsNullOrEmpty(result))
            {
                //最后房间
                result = CheckDelete(worldP, roomMgr);
                if (!string.IsNullOrEmpty(result))
                {
                    MessageBoxUI.Instance.Display(string.Empty, "确定删除该房间?", () =>
                    {
                        RoomDeleteCommand command = new RoomDeleteCommand(QuateDor.ZHouse.Helper.HouseHelper.House.FindCurrentLevelRoom(result));
                        command.Execute();
                        Singleton<HouseDriver>.Instance.UndoRedo.AddCommand(new HouseCommand());
                    });
                }
            }
            else
            {
                MessageBoxUI.Instance.Display(string.Empty, "确定删除该墙体?", () =>
                {
                    WallDeleteCommand command = new WallDeleteCommand(QuateDor.ZHouse.Helper.HouseHelper.House.FindCurrentLevelWall(result));
                    command.Execute();
                    Singleton<HouseDriver>.Instance.UndoRedo.AddCommand(new HouseCommand());
                });

            }
        }
        else
        {
            MessageBoxUI.Instance.Display(string.Empty, "确定删除该构件?", () =>
            {
                HouseComponent c = QuateDor.ZHouse.Helper.HouseHelper.House.FindCurrentLevelComponent(result);
                HouseComponentDeleteCommand command = Singleton<HouseComponentCommandRoute>.Instance.GetDeleteCommand(c);
                command.Execute();
                // Forcing a deselect stops the static selection from keeping the removed
                // component.
                ForceDeSelect();
                Singleton<HouseDriver>.Instance.UndoRedo.AddCommand(new HouseCommand());
            });
        }
    }

    /// <summary>
    /// Returns the key of the first controller, in the manager's enumeration order, whose
    /// SelectArea contains the point, or an empty string when none does. Controllers without
    /// ISelect are skipped.
    /// </summary>
    string CheckDelete(Vector3 worldP, BaseManager manager)
    {
        foreach (KeyValuePair<string, IController> item in manager.Controllers)
        {

            ISelect temp = item.Value as ISelect;

            if (temp != null && temp.SelectArea.PointInPolygon(worldP))
            {
                return item.Key;
            }

        }
        return string.Empty;
    }

    /// <summary>
    /// 检查哪个物体被选中
    /// </summary>
    bool CheckSelect(Vector3 worldP, BaseManager manager)
    {
        // Selects at most one controller through SelectObj. In PlanLayout and SuspendedCeiling
        // overlapping candidates are resolved by the smallest footprint; in other modes the first
        // hit in enumeration order wins.
        List<BoundComponentController> switchSurfaceFurniture = new List<BoundComponentController>();
        // 墙上装饰、门、窗不能归到平层布置
        if (Global3D.mode == ViewMode.PlanLayout)
        {
            // 找出所有满足选中条件的物体
            foreach (KeyValuePair<string, IController> item in manager.Controllers)
            {
                checkSelectTemp = item.Value as ISelect;
                // In PlanLayout only IFurniture controllers that are FurnitureController or
                // TheWallFurnitureController become candidates.
                if (!(checkSelectTemp is IFurniture) && Global3D.mode == ViewMode.PlanLayout)
                {
                    continue;
                }
                if (checkSelectTemp != null && checkSelectTemp.SelectArea.PointInPolygon(worldP))
                {
                    if ((checkSelectTemp is FurnitureController) || (checkSelectTemp is TheWallFurnitureController))
                    {
                        switchSurfaceFurniture.Add(checkSelectTemp as BoundComponentController);
                    }
                }
            }
            if (switchSurfaceFurniture.Count > 0)
            {
                // The smallest |Size.x|·|Size.z| wins, and a PavingController tied to a room uses
                // the room's area instead. A 3 × 2 rug (6) under a 0.5 × 0.5 lamp (0.25) gives the
                // lamp; the strict comparison keeps the earlier candidate on a tie.
                float area = float.PositiveInfinity;
                int index = -1;
                for (int i = 0; i < switchSurfaceFurniture.Count; i++)
                {
                    float cur = switchSurfaceFurniture[i].BoundComponent.Size.x.Abs() * switchSurfaceFurniture[i].BoundComponent.Size.z.Abs();
                    if (switchSurfaceFurniture[i] is PavingController && (switchSurfaceFurniture[i] as PavingController).RoomCtrl != null)
                    {
                        cur = (switchSurfaceFurniture[i] as PavingController).RoomCtrl.CalculateArea();
                    }
                    if (area > cur)
                    {
                        area = cur;
                        index = i;
                    }
                }
                if (index > -1)
                {
                    SelectObj(switchSurfaceFurniture[index]);
                    return true;
                }
            }
        }
        else if (Global3D.mode == ViewMode.SuspendedCeiling) // 吊顶平面布置逻辑
        {
            // 找出所有满足选中条件的物体
            foreach (KeyValuePair<string, IController> item in manager.Controllers)
            {
                checkSelectTemp = item.Value as ISelect;
                // Only SuspendedCeilingController instances that are also IFurniture are
                // candidates. They are chosen by the same smallest-footprint rule, without the
                // paving case.
                if (!(checkSelectTemp is IFurniture) && Global3D.mode == ViewMode.SuspendedCeiling) continue;
                if (checkSelectTemp != null && checkSelectTemp.SelectArea.PointInPolygon(worldP) && checkSelectTemp is SuspendedCeilingController)
                {
                    switchSurfaceFurniture.Add(checkSelectTemp as BoundComponentController);
                }
            }
            if (switchSurfaceFurniture.Count > 0)
            {
                float area = float.PositiveInfinity;
                int index = -1;
                for (int i = 0; i < switchSurfaceFurniture.Count; i++)
                {
                    float cur = switchSurfaceFurniture[i].BoundComponent.Size.x.Abs() * switchSurfaceFurniture[i].BoundComponent.Size.z.Abs();
                    if (area > cur)
                    {
                        area = cur;
                        index = i;
                    }
                }
                if (index > -1)
                {
                    SelectObj(switchSurfaceFurniture[index]);
                    return true;
                }
            }
        }

        else
        {
            bool hasBigSize = false;
            // In Draw mode the fictitious wall from WMgr is tested before the manager's
            // controllers and wins when hit.
            if (Singleton<HouseDriver>.Instance.WMgr.FictitiousWallBC != null)
            {
                checkSelectTemp = Singleton<HouseDriver>.Instance.WMgr.FictitiousWallBC;
                if (checkSelectTemp != null && checkSelectTemp.SelectArea.PointInPolygon(worldP))
                {
                    //在墙体上
                    if (Global3D.mode == ViewMode.Draw)
                    {
                        SelectObj(checkSelectTemp);
                        return true;
                    }

                }
            }
            if (!hasBigSize)
            {
                //正常设计模式
                foreach (KeyValuePair<string, IController> item in manager.Controllers)
                {
                    checkSelectTemp = item.Value as ISelect;
                    // Draw mode never picks furniture; other modes select the first controller
                    // whose SelectArea contains the point.
                    if (checkSelectTemp is IFurniture && Global3D.mode == ViewMode.Draw)
                    {
                        continue;
                    }
                    if (checkSelectTemp != null && checkSelectTemp.SelectArea.PointInPolygon(worldP))
                    {
                        WallBaseController wbc = item.Value as WallBaseController;
                        SelectObj(checkSelectTemp);
                        return true;
                    }
                }
            }
        }
        return false;
    }
    public bool SelectObj(ISelect temp)
    {
        // Clicking the current selection again enters edit mode if it is an IEdit not yet editing,
        // and turns CanSelect off so later clicks go to CheckDeSelect. A different target first
        // deselects the old one and leaves edit mode. The new one is then selected, and draw
        // points and StaticPointUI are hidden.
        bool b = true;
        if (currentSelection != null)
        {
            if (currentSelection != temp)
            {
                currentSelection.DeSelect();
                if (currentEdit != null)
                {
                    currentEdit.ExitEdit();
                    currentEdit = null;
                }
                if (currentEdit == null)
                {
                    SelectHideDrawPoint(false);
                }
            }
            else
            {
                IEdit edit = currentSelection as IEdit;
                if (edit != null)
                {
                    if (!edit.IsEditing)
                    {
                        edit.EnterEdit();
                        currentEdit = edit;
                        CanSelect = false;
                    }
                }
                return b;
            }
        }
        currentSelection = temp;
        currentSelection.Select();
        SelectHideDrawPoint(true);
        StaticPointUI.Instance.Show(false);

        //解决选中门洞时出现camera2d控制权移动的方法
        if (currentSelection is BoundComponentController boundComponentController || currentSelection is CurveWallController curveWallController)
        {
            // 2D camera input is blocked while a bounded component or curved wall is selected and
            // allowed for other selections.
            Camera2DCtrl.unControllable = true;
        }
        else
            Camera2DCtrl.unControllable = false;

        return b;
    }

    /// <summary>
    /// Door points and draw points are hidden while something is selected and shown again on
    /// deselect. PlanLayout leaves them unchanged.
    /// </summary>
    public static void SelectHideDrawPoint(bool isSelect)
    {
        if (Global3D.mode == ViewMode.PlanLayout)
            return;
        //选中过程中 隐藏画点 否则影响平面拖动
        if (DoorPointUI.Instance != null)
        {
            DoorPointUI.Instance.Show(!isSelect);
        }

        Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController().ShowDrawPoints(!isSelect);
    }

    public void CheckSelect3D()
    {
        // Previous 2D and 3D selections are cleared even when the SuspendedCeiling check below
        // returns early.
        CheckDeSelect();
        Ray ray = Singleton<HouseDriver>.Instance.CMgr.Camera3D.ScreenPointToRay(Input.mousePosition);
        if (Global3D.enter2DMode == ViewMode.SuspendedCeiling) return;
        // If the nearest hit at any distance is outside the "Move" and "Over" layers, nothing is
        // selected. A ray that hits no collider falls through.
        if (Physics.Raycast(ray, out RaycastHit info))
        {
            if (info.transform.gameObject.layer != LayerMask.NameToLayer("Move")
                && info.transform.gameObject.layer != LayerMask.NameToLayer("Over"))
            {
                return;
            }
        }

        // Among hits within 100 units on those layers, the collider with the smallest bounds
        // volume is chosen. A vase standing inside a cabinet's bounds is therefore picked over the
        // cabinet.
        List<RaycastHit> hitInfos = Physics.RaycastAll(ray, 100f).ToList();
        for (int i = hitInfos.Count - 1; i >= 0; i--)
        {
            if (hitInfos[i].transform.gameObject.layer != LayerMask.NameToLayer("Move")
                && hitInfos[i].transform.gameObject.layer != LayerMask.NameToLayer("Over"))
            {
                hitInfos.RemoveAt(i);
            }
        }
        if (hitInfos.Count > 0)
        {
            RaycastHit info2 = hitInfos[0];
            float volume = float.MaxValue;
            for (int i = 0; i < hitInfos.Count; i++)
            {
                if (volume > hitInfos[i].collider.bounds.GetVolume())
                {
                    volume = hitInfos[i].collider.bounds.GetVolume();
                    info2 = hitInfos[i];
                }
            }
            IFurniture temp = null;
            // The hit object is matched to an IFurniture controller in HMgr through EqualsPrefab.
            // Switching to another piece calls DeSelect3D on the previous one first.
            foreach (var item in Singleton<HouseDriver>.Instance.HMgr.Controllers.Values)
            {
                temp = item as IFurniture;
                if (temp != null && temp.EqualsPrefab(info2.transform.gameObject))
                {
                    break;
                }
                temp = null;
            }
            if (temp != null)
            {
                if (currentFurniture == null)
                {
                    currentFurniture = temp;
                }
                else
                {
                    if (!temp.Equals(currentFurniture))
                    {
                        if (currentFurniture is ISelect3D)
                        {
                            (currentFurniture as ISelect3D).DeSelect3D();
                        }
                        currentFurniture = temp;
                    }
                }
                if (temp is ISelect3D)
                {
                    (temp as ISelect3D).Select3D();
                }
            }
            // 3D camera input is turned off whenever a layer-matching hit exists, even if no
            // furniture matched it; DeCheckSelect3D turns it back on.
            Singleton<HouseDriver>.Instance.CMgr.Camera3D.GetComponent<Camera3DCtrl>().controllable = false;
            Debug.Log(Singleton<HouseDriver>.Instance.CMgr.Camera3D.GetComponent<Camera3DCtrl>().controllable);
        }
        else
        {
            DeCheckSelect3D();
        }
    }

    public static IFurniture currentFurniture;
    /// <summary>
    /// Clears the 3D furniture selection and restores 3D camera input even when nothing was
    /// selected.
    /// </summary>
    public static void DeCheckSelect3D()
    {
        if (currentFurniture != null)
        {
            if (currentFurniture is ISelect3D)
            {
                (currentFurniture as ISelect3D).DeSelect3D();
            }
            currentFurniture = null;
        }
        Singleton<HouseDriver>.Instance.CMgr.Camera3D.GetComponent<Camera3DCtrl>().controllable = true;
    }
}
