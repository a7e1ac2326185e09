/*
 * Turns mouse drags on draw points in the 2D plan view into new walls, and runs per-frame house
 * processing and view refresh. Each OnUpdate reads the left button: a press records the hit draw
 * point, a hold past 20 pixels starts a wall (NewCurrentWall) and stretches it
 * (UpdateCurrentWall), and the release validates it and commits or rolls it back (EndCurrentWall).
 * State lives across frames in fields (hit, selectCollider, drawState, drawNewWallState,
 * drawDirection, tempVertexChange) and in the shared HouseDrawingModel (StartPos, EndPos,
 * StartPosBeforeModify, lastWallDir). When a wall starts at an existing wall's end, the start and
 * that wall's vertex may move half a wall thickness toward the side the eye marker is on;
 * EndCurrentWall undoes this move if the wall is rejected. OnStart must run first because every
 * other method uses the helpers it creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dest.Math;
using DG.Tweening;
using UnityEngine;
using QuateDor.ZHouse;
using QuateDor.ZHouse.Common;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Models.Interface;
using QuateDor.ZHouse.UI;
using QuateDor.ZHouse.Utils;
using IxdaDor;

public class DrawMode : IMode
{
    public const string CALCULATE_CURVE = "CalculateCurve";
    /// <summary>
    /// Filled by HitPoint on a press; its collider position becomes the wall start in
    /// NewCurrentWall, and EndCurrentWall only does anything when hit.collider is set.
    /// </summary>
    private RaycastHit hit;
    private WallBaseController currentWallController;
    /// <summary>
    /// Set only when a press hits a draw point; a held button counts as a drag once the pointer is
    /// more than 20 pixels from it.
    /// </summary>
    private Vector3 lastDownPosition;
    /// <summary>
    /// Non-null from a press that hit a draw point until release; it gates UpdateCurrentWall in
    /// OnUpdate and the draw point UI refresh in OnLateUpdate.
    /// </summary>
    private Collider selectCollider;
    /// <summary>
    /// Existing vertex whose position was moved to offset the new wall's start; on a rejected wall
    /// EndCurrentWall puts it back at StartPosBeforeModify, and it is cleared after every release.
    /// </summary>
    private Vertex tempVertexChange = null;
    /// <summary>
    /// Both are false at the start of a drag; the first UpdateCurrentWall sets drawState and calls
    /// NewCurrentWall again, so the offset branch runs once drawDirection is known, and
    /// drawNewWallState stops a third call in the same drag.
    /// </summary>
    private bool drawState, drawNewWallState;
    /// <summary>
    /// Built once in PreShow with interval argument 60 and the repeat flag set; PreShow adds it to
    /// TimeHelper again each time because Hide removes all tasks.
    /// </summary>
    private TimeTask autoSaveTask;

    /// <summary>
    /// Read fresh from HouseDriver on every access, so it follows any replacement of the wall
    /// manager.
    /// </summary>
    private WallManager wMgr
    {
        get { return Singleton<HouseDriver>.Instance.WMgr; }
    }


    /// <summary>
    /// Shared drawing model; the positions of the wall in progress are kept here, not in fields of
    /// this class.
    /// </summary>
    private readonly HouseDrawingModel _model = Singleton<HouseDrawingModel>.Instance;
    /// <summary>
    /// Reloaded on each PreShow; when ObliqueDraw is 1, UpdateCurrentWall passes false as the
    /// second argument of AlignCrossPoint, and true otherwise.
    /// </summary>
    public static DrawSettingCfg drawSettingCfg;
    private WallBase preSelectWall;

    /// 绘制开始时的方向
    Vector3 drawDirection = Vector3.zero;
    private HouseProcess _houseProcess;
    private DrawAlignHelper drawAlignHelper;
    private SelectHelper selectHelper;
    private BluetoothInputController bluetoothInput;
    private DrawAngleCurve curve;
    private HouseComponentCreator comCreator;
    #region 生命周期

    /// <summary>
    /// Builds the helpers and wires input; any other method called before this would dereference
    /// null helpers. Clicks and long presses go to SelectHelper, a finished component goes straight
    /// into edit through EnterEdit, and two dispatcher events can later switch these hooks off and
    /// on.
    /// </summary>
    public void OnStart()
    {
        drawAlignHelper = new DrawAlignHelper();
        selectHelper = new SelectHelper();
        MYInput.Instance.ignoreUIName = new List<string>() { "ViewModeTitle", "ChangePlayerCamera" };
        MYInput.Instance.click = selectHelper.CheckSelect;
        MYInput.Instance.longPress = selectHelper.CheckLongPress;
        bluetoothInput = new BluetoothInputController();
        comCreator = new HouseComponentCreator();
        // The "DragEndToEdit" listener below can clear or restore this callback through
        // IsEnterEdit.
        comCreator.CreateEnd = EnterEdit;
        EventDispatcher.AddListener<bool>("DragEndToEdit", IsEnterEdit);
        _houseProcess = new HouseProcess();
        _houseProcess.Init();   // 绘制中需要对户型做处理
        EventDispatcher.AddListener<bool>("ISSHOWDRAWUI", IsShowDrawUI);
    }

    /// <summary>
    /// true detaches click and long-press handling from MYInput so taps do not select objects while
    /// the draw UI is shown; false restores the SelectHelper handlers.
    /// </summary>
    private void IsShowDrawUI(bool isShow)
    {
        if (isShow == true)
        {
            MYInput.Instance.click = null;
            MYInput.Instance.longPress = null;
        }
        else
        {
            MYInput.Instance.click = selectHelper.CheckSelect;
            MYInput.Instance.longPress = selectHelper.CheckLongPress;
        }
    }

    /// <summary>
    /// Runs the drag state machine only in Draw mode with nothing selected; house processing and
    /// the draw view update at the end run in every mode unless an early return skips them.
    /// </summary>
    public void OnUpdate()
    {
        // This return also skips _houseProcess.Process and the HouseDrawView update for the frame.
        if (CopyFigure.Instance.OnInitDrawPoint && CopyFigure.Instance.IsOpenCopyMode)
        {
            return;
        }
        if (Global3D.mode == ViewMode.Draw)
        {
            if (SelectHelper.currentSelection == null)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    //拖动绘制端点
                    if (Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController() != null)
                    {
                        // Draw points are hit-tested only while no component is being placed
                        // (Align is null); a miss leaves selectCollider and lastDownPosition as
                        // they were.
                        if (comCreator.Align == null && Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController().HitPoint(Input.mousePosition, out hit))
                        {
                            lastDownPosition = Input.mousePosition;
                            selectCollider = hit.collider;
                        }
                        if (comCreator.Align == null)
                        {
                            // Alignment points are refreshed on every press while a draw point
                            // controller exists, whether or not a point was hit.
                            Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController().SetAlignPointsOfHouse();
                        }
                    }
                }
                // Example: a press at (100,100) and a pointer at (112,116) are 20 pixels apart, so
                // nothing happens; at (113,116) the distance is about 20.6 and the drag branch
                // runs. On the press frame itself the distance is 0.
                if (Input.GetMouseButton(0) && Vector3.Distance(Input.mousePosition, lastDownPosition) > 20)
                {
                    // Returning here ends OnUpdate, so Draw2D, Flash, house processing and the
                    // view update also do not run this frame.
                    if (!UserGuide.Instance.DrawAllow())
                    {
                        return;
                    }

                    if (Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController() != null &&
                        selectCollider != null)
                    {
                        Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController().UpdateDrawPointUI();
                        _model.drawActionType = DrawActionType.MouseDraw;
                    }

                    // A wall starts only once per drag: no component is being placed, no wall is
                    // in progress, and the last press hit a collider.
                    if (comCreator.Align == null && Singleton<HouseDriver>.Instance.WMgr.CurrentWallController == null &&
                        hit.collider)
                    {
                        NewCurrentWall();
                        DoorPointUI.Instance.Clear();
                        CopyFigure.Instance.DestroyDrawTip();
                    }
                    if (selectCollider != null)
                    {
                        UpdateCurrentWall();
                    }
                    comCreator.UpdateCurrentAlignComponent();
                    // A standalone draw point being placed follows the mouse, projected into world
                    // space and flattened onto y = 0.
                    if (StaticPointUI.Instance.newPoint)
                    {
                        var pos = Singleton<HouseDriver>.Instance.CMgr.Camera2D.ScreenToWorldPoint(Input.mousePosition);
                        pos.y = 0;
                        Singleton<HouseDriver>.Instance.HMgr.AlignDrawPoint(pos);
                    }
                }
                // Release resets the per-drag flags before EndCurrentWall, so the next press
                // begins with drawState false.
                if (Input.GetMouseButtonUp(0))
                {
                    _model.drawActionType = DrawActionType.MouseDraw;
                    drawState = false;
                    selectCollider = null;
                    drawNewWallState = false;
                    // EndCurrentWall releases and clears the current controller itself when
                    // hit.collider is set, so the Release below only reaches a wall left when it
                    // did not run.
                    EndCurrentWall();
                    Singleton<HouseDriver>.Instance.WMgr.PreSelectWall = null;
                    comCreator.EndCurrentAlignComponent();
                    if (Singleton<HouseDriver>.Instance.WMgr.CurrentWallController != null)
                    {
                        Singleton<HouseDriver>.Instance.WMgr.CurrentWallController.Release();
                    }
                    drawAlignHelper.HideAlignLine();
                    if (StaticPointUI.Instance.newPoint)
                    {
                        Singleton<HouseDriver>.Instance.HMgr.EndAlignDrawPoint();
                    }
                }
                // The wall in progress and any component being placed are redrawn every frame,
                // after the input of this frame has moved them.
                if (Singleton<HouseDriver>.Instance.WMgr.CurrentWallController != null)
                {
                    Singleton<HouseDriver>.Instance.WMgr.CurrentWallController.Draw2D();
                }
                comCreator.Draw2D();
                wMgr.Flash(0.75f);
            }
        }
        _houseProcess.Process();    // 绘制中需要对户型做处理
        Singleton<HouseDrawView>.Instance.Update(); // 户型数据发生变化后需要对当前户型的面积，墙长度等信息进行更新
    }

    /// <summary>
    /// Late in the frame, refreshes the draw point UI while a draw point is dragged and MYInput
    /// reports pointer movement.
    /// </summary>
    public void OnLateUpdate()
    {
        if (Global3D.mode != ViewMode.Draw)
        {
            return;
        }
        if (MYInput.DeltaPos != Vector2.zero && selectCollider != null && Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController() != null)
        {
            Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController().UpdateDrawPointUI();
        }
    }

    /// <summary>
    /// Hide runs first, so selection is cleared and timers are removed before the wall side display
    /// and line helpers are released.
    /// </summary>
    public void OnRelease()
    {
        Hide();
        Singleton<HouseDriver>.Instance.OutInWall.Release();
        Singleton<SelectLineHelper>.Instance.Release();
        DrawPointController dpc = Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController();
        if (dpc != null)
        {
            dpc.Release();
        }
    }

    /// <summary>
    /// Shows labels and the wall side display, reloads the draw settings, and starts the autosave
    /// timer. The listener is removed before it is added, so repeated PreShow calls keep a single
    /// subscription to ReStartAutoSaveTimer.
    /// </summary>
    public void PreShow()
    {
        Singleton<HouseDriver>.Instance.HMgr.ShowLabel(true);
        Singleton<HouseDriver>.Instance.OutInWall.Show(true);
        DoorPointUI.Instance.CalculateDoorPoint();
        CopyFigure.Instance.AppearDrawTip();
        drawSettingCfg = new DrawSettingCfg();
        drawSettingCfg.Load();
        // 设计模式启动自动存档计时器
        if (autoSaveTask == null)
        {
            autoSaveTask = new TimeTask(60, true,
                   () =>
                   {
                       // Nothing is saved while the house has no walls.
                       if (Singleton<HouseDriver>.Instance.WMgr.Controllers.Count <= 0)
                           return;
                       // Saves only when the serialized house differs from the last saved JSON, so
                       // an unchanged house writes nothing; the timer is then restarted through
                       // the same event that triggers Restart.
                       if (!HouseHelper.ToJsonUsedData().Equals(Singleton<LocalHouseDataSave>.Instance.GetLastSaveJson()))
                       {
                           // 这里添加生成还原点 自动存档
                           EventDispatcher.Trigger("SAVELOCALHOUSEAUTO");
                           EventDispatcher.Trigger(HouseEvents.ReStartAutoSaveTimer);
                           Debug.Log("这里进行自动备份存档");
                       }
                   });
        }
        TimeHelper.TimeInstance.AddTask(autoSaveTask);
        EventDispatcher.RemoveListener(HouseEvents.ReStartAutoSaveTimer, autoSaveTask.Restart);
        EventDispatcher.AddListener(HouseEvents.ReStartAutoSaveTimer, autoSaveTask.Restart);
    }

    /// <summary>
    /// Dereferences the draw point controller without a null check, unlike Hide, so the house
    /// manager must already have one when Show runs.
    /// </summary>
    public void Show()
    {
        UIManager.Instance.DrawUI.gameObject.SetActive(true);
        UIManager.Instance.Names.gameObject.SetActive(true);
        UIManager.Instance.Sizes.gameObject.SetActive(true);

        DoorPointUI.Instance.Show(true);
        DoorPointUI.Instance.CalculateDoorPoint();
        Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController().ShowDrawPoints(true);
        Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController().UpdateDrawPointUI();
        SelectHelper.CanSelect = true;
        Singleton<DrawModeSize>.Instance.Refresh();
        SetRoomNameText();
        bluetoothInput.Register();
        // Wall label clicks are sent to WallLabelClick while this mode is shown.
        UIManager.Instance.DrawUI.WallLabelClick(WallLabelClick);
    }

    /// <summary>
    /// Makes every child under the Names container active again; children that are already active
    /// are left alone.
    /// </summary>
    private void SetRoomNameText()
    {
        if (UIManager.Instance.Names.gameObject.transform.childCount > 0)
        {
            for (int i = 0; i < UIManager.Instance.Names.gameObject.transform.childCount; i++)
            {
                if (!UIManager.Instance.Names.gameObject.transform.GetChild(i).gameObject.activeSelf)
                {
                    UIManager.Instance.Names.gameObject.transform.GetChild(i).gameObject.SetActive(true);
                }
            }

        }
    }

    /// <summary>
    /// Clears and blocks selection, hides draw points and the side display, and unregisters
    /// Bluetooth input. RemoveAllTask removes every TimeHelper task, the autosave timer included,
    /// which is why PreShow adds it again.
    /// </summary>
    public void Hide()
    {
        SelectHelper.ForceDeSelect();
        SelectHelper.CanSelect = false;
        if (Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController() != null)
        {
            Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController().ShowDrawPoints(false);
            Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController().ClearCanSeeWallLine();
        }
        bluetoothInput.UnRegister();
        if (curve != null)
        {
            curve.Release();
        }
        DoorPointUI.Instance.Show(false);
        Singleton<HouseDriver>.Instance.OutInWall.Show(false);
        Singleton<DrawModeSize>.Instance.Release();
        TimeHelper.TimeInstance.RemoveAllTask();
    }


    #endregion

    #region 墙体创建
    /// <summary>
    /// Aligns the wall's end against all current house vertices, with the cross point at the
    /// possibly shifted start; NewCurrentWall calls it last so it uses the final StartPos.
    /// </summary>
    private void BuildAlign()
    {
        // 每个墙线创建时 端点的对齐
        drawAlignHelper.alignCrossPoint = _model.StartPos;
        drawAlignHelper.alignPoints.Clear();
        drawAlignHelper.alignPoints.AddRange(HouseHelper.Vertex2Point());
    }
    // 拿到线起始点位置(包括开始和结束端点）落在几个有独立性的多构件（与前提是相同方向同属于一个构件）上
    private int GetStartPosInComponentlCount(List<WallBase> walls)
    {
        // Counts component vertices within 0.001 of StartPos; two coincident component vertices
        // count twice. The walls argument is not read.
        int componentCount = 0;
        List<Vector3> componentVertexs = HouseHelper.GetComponentVertexs();
        foreach (var pointPos in componentVertexs)
        {
            var distance = pointPos.DistanceToPoint(_model.StartPos);
            if (distance > 0.001f)
            {
                continue;
            }
            componentCount++;
        }
        return componentCount;
    }

    /// <summary>
    /// Counts walls whose segment passes within 0.001 of the unshifted start anywhere along its
    /// length, not only at an end. Walls are keyed by Id, so a repeated Id would make
    /// Dictionary.Add throw.
    /// </summary>
    private int GetDrawPointInWallCount(List<WallBase> walls)
    {
        int inWallCount = 0;
        var wBs = new Dictionary<string, Segment3>();
        foreach (var wallBase in walls)
        {
            wBs.Add(wallBase.Id, new Segment3(wallBase.V1.P, wallBase.V2.P));
        }
        foreach (var wb in wBs)
        {
            // A count above 1 means the original start lies on two or more wall segments.
            var distance = wb.Value.DistanceTo(_model.StartPosBeforeModify);
            if (distance > 0.001f)
            {
                continue;
            }
            inWallCount++;
        }
        return inWallCount;
    }
    // 拿到线起始点位置(包括开始和结束端点）落在几个有独立性的墙上（与前提是相同方向同属于一个墙）
    private int GetStartPosInWallCount(List<WallBase> walls)
    {
        // Counts walls touching StartPos, but compares each with only the last counted direction,
        // starting from a zero-length segment. After a wall is counted, a following collinear wall
        // adds nothing and a non-collinear one adds one. Because only the last counted direction
        // is kept, the order collinear, perpendicular, collinear counts the third wall again.
        int inWallCount = 0;
        var wBs = new Dictionary<string, Segment3>();
        foreach (var wallBase in walls)
        {
            wBs.Add(wallBase.Id, new Segment3(wallBase.V1.P, wallBase.V2.P));
        }
        Segment3 o = new Segment3(Vector3.zero, Vector3.zero);
        foreach (var wb in wBs)
        {
            var distance = wb.Value.DistanceTo(_model.StartPos);
            if (distance > 0.001f)
            {
                continue;
            }

            if (o.Direction.EquatableSameLine(wb.Value.Direction) == false)
            {
                inWallCount++;
                o = wb.Value;
            }
        }
        return inWallCount;
    }

    /// <summary>
    /// If the draw point sits on a component point of a wall in the given direction, that wall is
    /// returned and offset is forced to 0; otherwise preWallBase is returned and offset is left
    /// unchanged.
    /// </summary>
    WallBase GetComponentWallBase(DrawPointController drawPointController, List<WallBase> walls, WallBase preWallBase, Vector3 dirct, ref float offset)
    {
        var componentPointOfWallBase = drawPointController.getWallBaseOfDrawPointInComponentPoint(walls, dirct);
        if (componentPointOfWallBase != null)
        {
            offset = 0;
            return componentPointOfWallBase;
        }
        return preWallBase;
    }


    /// <summary>
    /// Starts a zero-length wall at the hit draw point. The first call of a drag (drawState false)
    /// keeps the start as it is. The second call, made by UpdateCurrentWall once a direction
    /// exists, finds the wall the start belongs to, picks a side from the eye marker, may move the
    /// start and that wall's vertex, and then builds the wall again.
    /// </summary>
    private void NewCurrentWall()
    {
        // Reset on every call; only the branches where the shifted position already has a vertex
        // set it to false.
        _model.IsNeedAdjust = true;
        // With a fictitious wall present, the selected wall id is cleared, which later skips the
        // GetWallBaseForDrawWallsInTheWall lookup.
        if (Singleton<HouseDriver>.Instance.WMgr.FictitiousWallBC != null)
        {
            _model.SelectWallId = string.Empty;
        }
        // Start and end are both set to the draw point position, so the wall starts with zero
        // length.
        _model.StartPos = _model.EndPos = hit.collider.transform.position;
        var walls = HouseHelper.House.GetCurrentWalls();
        int startPosInWallCount = GetStartPosInWallCount(walls);
        int startPosInComponentlCount = GetStartPosInComponentlCount(walls);

        // The unshifted start is kept so later offsets are measured from it and a rejected wall
        // can be put back to it.
        _model.StartPosBeforeModify = _model.StartPos;
        bool hasPrecontrolWall = false;
        if (drawState)
        {
            hasPrecontrolWall = true;
            drawState = false;
            int q0RotateTo = 0;
            WallBase precontrolWall = null;
            // The fictitious wall's own wall is preferred, matched by vertex ids in either order.
            if (Singleton<HouseDriver>.Instance.WMgr.FictitiousWallBC != null)
            {
                precontrolWall = walls.Find(w =>
               (w.V1.Id.Equals(Singleton<HouseDriver>.Instance.WMgr.FictitiousWallBC.Wall.V1.Id)
               && w.V2.Id.Equals(Singleton<HouseDriver>.Instance.WMgr.FictitiousWallBC.Wall.V2.Id)
               || (w.V2.Id.Equals(Singleton<HouseDriver>.Instance.WMgr.FictitiousWallBC.Wall.V1.Id)
               && w.V1.Id.Equals(Singleton<HouseDriver>.Instance.WMgr.FictitiousWallBC.Wall.V2.Id)))
                   );
            }

            if (precontrolWall == null)
            {
                // Fallback: the first wall with either endpoint within 0.001 of the start.
                precontrolWall = walls.Find(w => ((w.V2.P.EqualsWithEpsilonLower(_model.StartPos, 0.001f)) || (w.V1.P.EqualsWithEpsilonLower(_model.StartPos, 0.001f))));
            }
            // With no wall at the start, lastWallDir comes from the wall named by the draw point,
            // or else Vector3.right; UpdateCurrentWall measures the displayed angle from it.
            if (precontrolWall == null)
            {
                //如果是一条新线 可能会在绘制的时候角度不对 绘制完成后重新绘制已经绘制点重叠 就不正确 这里加一个判断
                var tip = Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController().GetName();
                if (!string.IsNullOrEmpty(tip))
                {
                    var wallBaseTip = HouseHelper.House.FindCurrentLevelWall(tip);
                    if (wallBaseTip != null)
                    {
                        _model.lastWallDir = wallBaseTip.GetDirection();
                    }
                    else
                    {
                        _model.lastWallDir = Vector3.right;
                    }
                }
                else
                {
                    _model.lastWallDir = Vector3.right;
                }
            }
            else
            {
                _model.lastWallDir = precontrolWall.DrawDirectionOfTrend(_model.StartPos);

                var eye = UIManager.Instance.Eye;
                // The side test runs only while the eye marker is visible, the drag is not
                // collinear with the wall, and the start touches at most one distinct wall line.
                if (eye.gameObject.activeSelf)
                {
                    if (!precontrolWall.GetDirection().GetF3Vector3().EquatableSameLine(drawDirection.GetF3Vector3()))
                    {
                        if (startPosInWallCount <= 1)  // 一条墙线绘制的时候方向修正
                        {
                            var temp = eye.position;
                            var vv = new Vector3(temp.x, 0, eye.position.z) - precontrolWall.V2.P;
                            // The sign of the product of the two cross y values says whether the
                            // drag and the eye lie on the same side of the wall's trend. Example:
                            // trend (1,0,0), drag (0,0,1) gives cross y −1; an eye toward (0,0,1)
                            // also gives −1, so the product is +1 and the side is 1; an eye toward
                            // (0,0,−1) gives +1, so it is −1. A zero product leaves 0.
                            if ((Vector3.Cross(precontrolWall.DrawDirectionOfTrend(_model.StartPos), drawDirection).y
                                * Vector3.Cross(precontrolWall.DrawDirectionOfTrend(_model.StartPos), vv.normalized).y) > 0)
                            {
                                q0RotateTo = 1;
                            }
                            else if ((Vector3.Cross(precontrolWall.DrawDirectionOfTrend(_model.StartPos), drawDirection).y
                                * Vector3.Cross(precontrolWall.DrawDirectionOfTrend(_model.StartPos), vv.normalized).y) < 0)
                            {
                                q0RotateTo = -1;
                            }
                        }
                    }
                }
            }
            // Stored so that ResetCurrentWallLine can run the side test again when the drag
            // direction changes; OnUpdate clears it on release.
            Singleton<HouseDriver>.Instance.WMgr.PreSelectWall = precontrolWall;
            float offset = 0;
            var drawPointController = Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController();
            bool spliceHandle = false;  // 构件是否存在多个偏移情况
            // When the start lies on several wall lines or segments and a wall id is selected, the
            // draw point controller supplies the wall and offset; a nonzero offset marks the
            // splice case, which skips the side-based offset below.
            if (startPosInWallCount > 1 || GetDrawPointInWallCount(walls) > 1)
            {
                if (!string.IsNullOrEmpty(_model.SelectWallId))
                {
                    precontrolWall = drawPointController.GetWallBaseForDrawWallsInTheWall(walls, ref offset);
                    if (precontrolWall != null && offset != 0)
                    {
                        spliceHandle = true;
                        Debug.Log("中间点偏移");
                    }
                }
            }

            // With no side chosen and the start on a component vertex, a wall found at that
            // component point replaces the wall with offset 0.
            if (q0RotateTo.Equals(0) && startPosInComponentlCount > 0)
            {
                q0RotateTo = 0;
                precontrolWall = GetComponentWallBase(drawPointController, walls, precontrolWall, drawDirection, ref offset);

            }

            _model.StartPosBeforeModify = _model.StartPos;
            if (spliceHandle == false)
            {
                // The side becomes a signed half wall thickness: with thickness t, side 1 gives
                // +t/2 along the trend, −1 gives −t/2, and 0 gives no shift.
                if (q0RotateTo == 1)
                {
                    offset = Config3D.WALL_TICKNESS / 2;
                }
                else if (q0RotateTo == -1)
                {
                    offset = -Config3D.WALL_TICKNESS / 2;

                }
                else if (q0RotateTo == 0)
                {
                    offset = 0;
                }

                if (precontrolWall != null)
                {
                    // The move is only attempted when the start touches at most one wall line or
                    // an offset was chosen.
                    if (startPosInWallCount <= 1 || offset != 0)
                    {
                        // Yields the wall endpoint at the start and that endpoint moved by the
                        // offset along the wall's trend.
                        var vertexValueData = ModifyVertexValue(precontrolWall, offset, precontrolWall.DrawDirectionOfTrend(_model.StartPosBeforeModify));
                        var v = Singleton<HouseDriver>.Instance.VMgr.GetByValue(vertexValueData.v1);
                        // Only vertices of the WallPoint kind are moved.
                        if (v.EqualsVertexEnum(VertexEnum.WallPoint))
                        {
                            if (offset != 0 && HouseHelper.House.IsDrawMode())
                            {
                                // Start and end move together, so the wall stays at zero length at
                                // the shifted point, and the draw point follows.
                                _model.StartPos = _model.EndPos = _model.StartPos + precontrolWall.DrawDirectionOfTrend(_model.StartPos) * offset;
                                drawPointController.ModifyDrawPoint(_model.StartPos);
                                tempVertexChange = v;
                                // If no vertex exists at the shifted spot, the model records a
                                // pending move of the old vertex id to it; otherwise the start
                                // snaps to the existing vertex and IsNeedAdjust becomes false.
                                if (HouseHelper.House.FindCurrentLevelVertex(vertexValueData.v2) == null)
                                {
                                    Debug.Log("NewCurrentWall 偏移点操作1");
                                    _model.SetModifyData(tempVertexChange.Id, vertexValueData.v2);
                                }
                                else
                                {
                                    _model.IsNeedAdjust = false;
                                    _model.StartPos = vertexValueData.v2;
                                }
                            }
                            else
                            {
                                if (precontrolWall != null)
                                {
                                    // With no offset, both values are the wall's V2, so the vertex
                                    // there is only remembered and not moved.
                                    Vector3 v1 = precontrolWall.V2.P, v2 = precontrolWall.V2.P;
                                    vertexValueData = new Template2<Vector3>(v1, v2);
                                    Vertex varOld = Singleton<HouseDriver>.Instance.VMgr.GetByValue(vertexValueData.v1);
                                    if (varOld != null)
                                    {
                                        tempVertexChange = varOld;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Splice case: the magnitude of the supplied offset is used, so the start always
                // moves forward along the wall's trend.
                var vertexValueData = ModifyVertexValue(precontrolWall, Mathf.Abs(offset), precontrolWall.DrawDirectionOfTrend(_model.StartPosBeforeModify));
                Vertex v = Singleton<HouseDriver>.Instance.VMgr.GetByValue(vertexValueData.v1);
                if (v.EqualsVertexEnum(VertexEnum.WallPoint))
                {
                    if (offset != 0 && HouseHelper.House.IsDrawMode())
                    {
                        _model.StartPos = _model.EndPos = _model.StartPos + precontrolWall.DrawDirectionOfTrend(_model.StartPos) * Mathf.Abs(offset);
                        drawPointController.ModifyDrawPoint(_model.StartPos);
                        tempVertexChange = v;
                        if (HouseHelper.House.FindCurrentLevelVertex(vertexValueData.v2) == null)
                        {
                            Debug.Log("NewCurrentWall 偏移点操作1");
                            _model.SetModifyData(tempVertexChange.Id, vertexValueData.v2);
                        }
                        else
                        {
                            _model.IsNeedAdjust = false;
                            _model.StartPos = vertexValueData.v2;
                        }
                    }
                }
            }
        }
        else
        {
            _model.StartPosBeforeModify = _model.StartPos;
        }

        // A fresh id and new Vertex objects are used, and the factory's controller replaces
        // whatever CurrentWallController held.
        Vertex start = new Vertex(_model.StartPos);
        Vertex end = new Vertex(_model.EndPos);
        WallBase wall = new WallBase(IDUtils.NewId(), start, end, ComponentEnum.WallBase);
        Singleton<HouseDriver>.Instance.WMgr.CurrentWallController = ControllerFactory.Create(wall) as WallBaseController;
        // Only the second call of a drag gives the wall the drawing color view.
        if (hasPrecontrolWall)
        {
            var view = new WallBaseView(Singleton<HouseDriver>.Instance.WMgr.CurrentWallController.Id);
            view.SetDrawingColor();
            Singleton<HouseDriver>.Instance.WMgr.CurrentWallController.SetView(view);
        }
        wMgr.SetFlashWall(null);
        // Camera control is locked from here until EndCurrentWall.
        Camera2DCtrl.unControllable = true;
        BuildAlign();
    }

    /// <summary>
    /// Returns (endpoint, endpoint + offsetDir × offset) for the wall end at StartPos, testing V2
    /// first and falling back to V1 without checking it. Example: V2 (2,0,0) equal to the start,
    /// offsetDir (0,0,1), offset 0.5 gives ((2,0,0),(2,0,0.5)).
    /// </summary>
    private Template2<Vector3> ModifyVertexValue(WallBase wallBase, float offset, Vector3 offsetDir)
    {
        Vector3 preV, currentV;
        if (wallBase.V2.P.EqualsWithEpsilonLower(_model.StartPos, 0.001f))
        {
            preV = wallBase.V2.P;
            currentV = wallBase.V2.P + offsetDir * offset;
        }
        else
        {
            preV = wallBase.V1.P;
            currentV = wallBase.V1.P + offsetDir * offset;
        }
        return new Template2<Vector3>(preV, currentV);
    }

    /// <summary>
    /// Runs each time the drag direction changes. It repeats the side test against PreSelectWall
    /// and rebuilds the start from StartPosBeforeModify, so shifts never add up, and it keeps the
    /// drag vector so the end moves along with the start.
    /// </summary>
    private void ResetCurrentWallLine()
    {
        var drawPointController = Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController();
        if (Singleton<HouseDriver>.Instance.WMgr.CurrentWallController != null
            && Singleton<HouseDriver>.Instance.WMgr.CurrentWallController.Wall != null
            && Singleton<HouseDriver>.Instance.WMgr.PreSelectWall != null)

        {
            var offsetDirection = 0;
            var walls = HouseHelper.House.GetCurrentWalls();

            var eye = UIManager.Instance.Eye;
            // Same side test as in NewCurrentWall, but without the check on how many wall lines
            // touch the start.
            if (eye.gameObject.activeSelf
                && !Singleton<HouseDriver>.Instance.WMgr.PreSelectWall.GetDirection().EquatableSameLine(drawDirection))
            {
                // 点墙线的一侧判断
                var temp = eye.position;
                var vv = new Vector3(temp.x, 0, eye.position.z) - Singleton<HouseDriver>.Instance.WMgr.PreSelectWall.V2.P;
                if ((Vector3.Cross(Singleton<HouseDriver>.Instance.WMgr.PreSelectWall.DrawDirectionOfTrend(_model.StartPos), drawDirection).y
                    * Vector3.Cross(Singleton<HouseDriver>.Instance.WMgr.PreSelectWall.DrawDirectionOfTrend(_model.StartPos), vv.normalized).y) > 0)
                {
                    offsetDirection = 1;
                }
                else if ((Vector3.Cross(Singleton<HouseDriver>.Instance.WMgr.PreSelectWall.DrawDirectionOfTrend(_model.StartPos), drawDirection).y
                    * Vector3.Cross(Singleton<HouseDriver>.Instance.WMgr.PreSelectWall.DrawDirectionOfTrend(_model.StartPos), vv.normalized).y) < 0)
                {
                    offsetDirection = -1;
                }
            }

            int startPosInWallCount = GetStartPosInWallCount(walls);
            int startPosInComponentlCount = GetStartPosInComponentlCount(walls);
            float offset = 0;
            bool spliceHandle = false;  // 构件是否存在多个偏移情况
            WallBase precontrolWall = null;
            if (startPosInWallCount > 1 || GetDrawPointInWallCount(walls) > 1)
            {
                if (!string.IsNullOrEmpty(_model.SelectWallId))
                {
                    precontrolWall = drawPointController.GetWallBaseForDrawWallsInTheWall(walls, ref offset);
                    if (precontrolWall != null && offset != 0)
                    {
                        spliceHandle = true;
                        Debug.Log("中间点偏移切换");
                    }
                }
            }

            if (offsetDirection.Equals(0) && startPosInComponentlCount > 0)
            {
                offsetDirection = 0;
                // A wall at a component point under the draw point can replace PreSelectWall and
                // reset the offset.
                Singleton<HouseDriver>.Instance.WMgr.PreSelectWall = GetComponentWallBase(drawPointController, walls, Singleton<HouseDriver>.Instance.WMgr.PreSelectWall, drawDirection, ref offset);
            }
            if (spliceHandle == false)
            {
                // Side offsets apply only when the start touches at most one wall line; otherwise
                // no branch below changes anything.
                if (startPosInWallCount <= 1)
                {
                    if (offsetDirection == 1)
                    {
                        offset = Config3D.WALL_TICKNESS / 2;
                    }
                    else if (offsetDirection == -1)
                    {
                        offset = -Config3D.WALL_TICKNESS / 2;

                    }
                    else
                    {
                        offset = 0;
                    }
                    if (offset != 0 && HouseHelper.House.IsDrawMode())
                    {
                        // The current drag vector is kept so the end can be placed the same
                        // distance from the new start.
                        var dir = _model.EndPos - _model.StartPos;

                        _model.StartPos = _model.StartPosBeforeModify + Singleton<HouseDriver>.Instance.WMgr.PreSelectWall.DrawDirectionOfTrend(_model.StartPosBeforeModify) * offset;
                        drawAlignHelper.alignCrossPoint = _model.StartPos;
                        _model.EndPos = _model.StartPos + dir;
                        var currentV = _model.StartPos;
                        drawPointController.ModifyDrawPoint(_model.EndPos);

                        // On the first shift the vertex at PreSelectWall.V2 is moved directly
                        // through its controller; later shifts record a pending move in the model,
                        // if the spot is free, and move the wall's V1.
                        if (tempVertexChange == null)
                        {
                            var varOld = Singleton<HouseDriver>.Instance.VMgr.GetByValue(Singleton<HouseDriver>.Instance.WMgr.PreSelectWall.V2.P);
                            if (varOld != null)
                            {
                                tempVertexChange = varOld;
                                (Singleton<HouseDriver>.Instance.VMgr.Controllers[varOld.Id] as VertexController).VValue = currentV;
                            }
                        }
                        else
                        {
                            if (HouseHelper.House.FindCurrentLevelVertex(currentV) == null)
                            {
                                Debug.Log("ResetCurrentWallLine 偏移点操作2");
                                _model.SetModifyData(tempVertexChange.Id, currentV);
                            }
                            Singleton<HouseDriver>.Instance.WMgr.CurrentWallController.Wall.V1.P = _model.StartPos;
                        }
                    }
                    else
                    {
                        // With no offset, the start goes back to the unshifted point and the end
                        // is collapsed onto it, and the draw point moves there too.
                        _model.StartPos = _model.StartPosBeforeModify;
                        drawAlignHelper.alignCrossPoint = _model.StartPos;
                        _model.EndPos = _model.StartPos;
                        drawPointController.ModifyDrawPoint(_model.EndPos);
                        Singleton<HouseDriver>.Instance.WMgr.CurrentWallController.Wall.V1.P = _model.StartPos;
                        Vector3 v1 = Singleton<HouseDriver>.Instance.WMgr.PreSelectWall.V2.P, v2 = Singleton<HouseDriver>.Instance.WMgr.PreSelectWall.V2.P;
                        var vertexValueData = new Template2<Vector3>(v1, v2);
                        // The vertex is put back to StartPosBeforeModify, either directly on first
                        // contact or as a pending model modification.
                        if (tempVertexChange == null)
                        {
                            var varOld = Singleton<HouseDriver>.Instance.VMgr.GetByValue(vertexValueData.v1);
                            if (varOld != null)
                            {
                                tempVertexChange = varOld;
                                (Singleton<HouseDriver>.Instance.VMgr.Controllers[varOld.Id] as VertexController).VValue = _model.StartPosBeforeModify;
                            }
                        }
                        else
                        {
                            Debug.Log("ResetCurrentWallLine 偏移点操作3");
                            _model.SetModifyData(tempVertexChange.Id, _model.StartPosBeforeModify);
                        }
                    }
                }
            }
            else
            {
                // Splice case: the same start rebuild, using the magnitude of the offset along the
                // splice wall's trend.
                if (offset != 0 && HouseHelper.House.IsDrawMode())
                {
                    var dir = _model.EndPos - _model.StartPos;

                    _model.StartPos = _model.StartPosBeforeModify + precontrolWall.DrawDirectionOfTrend(_model.StartPosBeforeModify) * Mathf.Abs(offset);
                    drawAlignHelper.alignCrossPoint = _model.StartPos;
                    _model.EndPos = _model.StartPos + dir;
                    var currentV = _model.StartPos;
                    drawPointController.ModifyDrawPoint(_model.EndPos);

                    if (tempVertexChange == null)
                    {
                        var varOld = Singleton<HouseDriver>.Instance.VMgr.GetByValue(precontrolWall.V2.P);
                        if (varOld != null)
                        {
                            tempVertexChange = varOld;
                            (Singleton<HouseDriver>.Instance.VMgr.Controllers[varOld.Id] as VertexController).VValue = currentV;
                        }
                    }
                    else
                    {
                        if (HouseHelper.House.FindCurrentLevelVertex(currentV) == null)
                        {
                            Debug.Log("ResetCurrentWallLine 切换偏移");
                            _model.SetModifyData(tempVertexChange.Id, currentV);
                        }
                        Singleton<HouseDriver>.Instance.WMgr.CurrentWallController.Wall.V1.P = _model.StartPos;
                    }
                }
            }
        }
    }

    /// <summary>
    /// When something is selected and nothing is being edited, a wall or fictitious wall selection
    /// is passed to SelectObj again. Otherwise SelectObj is called twice on the fictitious wall if
    /// it has a wall, or else on the last wall.
    /// </summary>
    public void WallLabelClick(GameObject go)
    {
        if ((go.GetComponent<CanvasGroup>()).alpha == 0)
        {
            return; //textalphaight==0，说明此时为假可选墙选择
        }

        var obj = SelectHelper.currentSelection;
        if (obj != null && SelectHelper.currentEdit == null)
        {
            var fwc = obj as FictitiousWallBaseController;
            var wc = obj as WallBaseController;
            if (fwc != null)
            {
                selectHelper.SelectObj(obj);
            }
            else if (wc != null)
            {
                selectHelper.SelectObj(obj);
            }
        }
        else
        {
            // 当前选中对象为无选中对象时 拿到上一个墙
            var fwc = Singleton<HouseDriver>.Instance.WMgr.FictitiousWallBC;
            var wc = Singleton<HouseDriver>.Instance.WMgr.LastWall();

            if (fwc != null && fwc.Wall != null)
            {
                selectHelper.SelectObj(fwc);
                selectHelper.SelectObj(fwc);
            }
            else if (wc != null)
            {
                selectHelper.SelectObj(wc);
                selectHelper.SelectObj(wc);
            }
        }
    }


    /// <summary>
    /// Projects the mouse to y = 0, snaps it with the align helper, tracks direction changes, and
    /// updates the wall end, size, draw point, length, angle and curve. The first call in a drag
    /// also runs NewCurrentWall again.
    /// </summary>
    private void UpdateCurrentWall()
    {
        if (Singleton<HouseDriver>.Instance.WMgr.CurrentWallController != null
               && Singleton<HouseDriver>.Instance.WMgr.CurrentWallController.Wall != null)
        {
            Vector3 dipPos = Singleton<HouseDriver>.Instance.CMgr.Camera2D.ScreenToWorldPoint(Input.mousePosition);
            dipPos.y = 0;
            // Oblique drawing setting 1 passes false to AlignCrossPoint; any other value passes
            // true.
            _model.EndPos = drawAlignHelper.AlignCrossPoint(dipPos, drawSettingCfg.ObliqueDraw == 1 ? false : true);
            Vector3 drawDir = (_model.EndPos - _model.StartPos).normalized;
            if (!UserGuide.Instance.IsActive())
            {
                drawAlignHelper.DrawAlignCheck(dipPos, drawDir, _model.StartPos);
            }
            // A change in the normalized direction, compared with Vector3 inequality, runs
            // ResetCurrentWallLine, so the start offset is recomputed as the drag turns.
            if (drawDirection == Vector3.zero)
            {
                drawDirection = drawDir;
            }
            else if (drawDirection != drawDir)
            {
                drawDirection = drawDir;
                // 点墙的一侧做的偏移
                ResetCurrentWallLine();
            }
            _model.EndPos = UserGuide.Instance.IsActive() ? UserGuide.Instance.GetEndPos(_model.EndPos) : _model.EndPos;
            // let EndPos move going along with drawAlignHelper.alignCross during aligning
            _model.EndPos = drawAlignHelper.AlignMousePosition(_model.StartPos, _model.EndPos, _model.HalfWallThickness);

            drawAlignHelper.DisplayCheck(_model.StartPos, _model.EndPos, _model.HalfWallThickness);
            Singleton<HouseDriver>.Instance.WMgr.CurrentWallController.Wall.V2.P = _model.EndPos;
            Singleton<HouseDriver>.Instance.WMgr.CurrentWallController.Update2DSize();
            Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController().DrawPoint.Center = _model.EndPos;
            // During the user guide the length label is not updated.
            if (!UserGuide.Instance.IsActive())
                UIManager.Instance.DrawUI.SetLength(Singleton<HouseDriver>.Instance.WMgr.CurrentWallController.Wall.GetInWallLength().ToString());
            Vector3 currentLenght = Singleton<HouseDriver>.Instance.WMgr.CurrentWallController.Wall.GetDirection();
            // Unsigned angle in whole degrees, 0 to 180, between the reference direction and the
            // wall. Example: lastWallDir (1,0,0) and a wall toward (0,0,1) show 90.
            int angle = Mathf.RoundToInt(Vector3.Angle(_model.lastWallDir, currentLenght));
            UIManager.Instance.DrawUI.SetAngle(angle.ToString());
            // Arc end points lie 0.3 units from the start along the wall and along the reference
            // direction.
            Vector3 p1 = _model.StartPos + currentLenght * 0.3f;
            Vector3 p2 = _model.StartPos + _model.lastWallDir * 0.3f;
            if (curve != null)
            {
                curve.Calculate(_model.StartPos, p1, p2, angle);
            }

            // This block runs once per drag: drawState makes NewCurrentWall take its offset
            // branch, now that drawDirection is set.
            if (!drawNewWallState)
            {
                drawState = true;
                NewCurrentWall();
                DoorPointUI.Instance.Clear();
                drawNewWallState = true;
            }
        }
    }
    #endregion

    #region 墙体结束绘制
    /// <summary>
    /// Runs on release and counts reasons to reject the wall: end or inner points inside a room
    /// (unless room division is allowed), end inside a non-furniture bound component, a wall
    /// crossing, or a too-short wall. With no errors, processing events are queued; otherwise any
    /// shifted vertex and the draw point are restored. The controller is always dropped when there
    /// was a hit.
    /// </summary>
    private void EndCurrentWall()
    {
        if (hit.collider && hit.collider.gameObject && Singleton<HouseDriver>.Instance.WMgr.CurrentWallController != null)
        {
            int error = 0;
            bool drawInWall = false;
            // Three probes are tested per room: the end, the point 0.5 units from the start toward
            // the end, and the midpoint. Inside any room is an error only when canDivideRoom is
            // false, and drawindOutArea is set for each room tested.
            foreach (var room in Singleton<HouseDriver>.Instance.RMgr.Controllers)
            {
                var ctrl = room.Value as RoomController;
                if (ctrl.PointInInRoom(_model.EndPos, true) ||       // 判断点是否在房间内
                    ctrl.PointInInRoom(_model.StartPos + (_model.EndPos - _model.StartPos).normalized * 0.5f, true) ||
                    ctrl.PointInInRoom((_model.StartPos + _model.EndPos) * 0.5f, true))
                {
                    if (Global3D.canDivideRoom == false)
                        error++;
                    Global3D.drawindOutArea = false;
                    Debug.Log("limit point in room");
                    break;
                }
                else
                {
                    Global3D.drawindOutArea = true;
                }
            }
            foreach (var mgr in Singleton<HouseDriver>.Instance.HMgr.Controllers)
            {
                var ctrl = mgr.Value as BoundComponentController;
                // Furniture is excluded, so ending on furniture is allowed.
                if (ctrl != null && ctrl.PointInComponent(_model.EndPos) && !(ctrl is FurnitureController))
                {
                    error++;
                    Debug.Log("limit point in component");
                    break;
                }
            }
            List<Segment2> segment2s = new List<Segment2>();
            // For a crossing in draw mode, the end is pulled back by one wall thickness and
            // rounded before the same-line check. Example: start (0,0,0), end (3,0,0), thickness t
            // gives (3−t,0,0) rounded.
            if (error == 0 && HouseHelper.CheckWallCross(_model.StartPos, _model.EndPos, ref segment2s))
            {
                if (HouseHelper.House.IsDrawMode())
                {
                    Vector3 oldEndPos = _model.EndPos;
                    _model.EndPos = MathUtils.RoundVector3(_model.EndPos - (_model.EndPos - _model.StartPos).normalized * _model.WallThickness);
                    DrawPointCorssType drawPointType = new DrawPointCorssType(true, DrawPointType.CreateRoomPoint);
                    if (!HouseHelper.CheckWallSameLine(_model.StartPos, _model.EndPos, segment2s, ref drawPointType))
                    {//跨墙画线
                        // The end lies on or beyond the crossed wall's outer edge:
                        // ResetEndPosition decides whether the pull-back stays.
                        if (drawPointType.EndPointOutOrIn)
                        {//终点在墙外边线上或墙内
                            ResetEndPosition(drawPointType.DrawPointType, oldEndPos);
                            Debug.Log("多墙线+墙外点" + drawPointType.DrawPointType);
                        }
                        else
                        {//终点为墙内部
                            Debug.Log("多墙线+墙内点");
                            // The end lies inside a wall: counted as an error, but drawInWall
                            // makes DrawInWall create a fictitious wall instead of rolling back.
                            error++;
                            drawInWall = true;
                            DrawInWall(_model.StartPos, oldEndPos);
                        }
                    }
                    else
                    {
                        error++;
                        Debug.Log("limit wall cross");
                    }
                }
                else
                {
                    error++;
                    Debug.Log("limit wall cross");
                }
            }
            // IsAvailable is checked last, only when nothing else failed.
            if (error == 0 && !Singleton<HouseDriver>.Instance.WMgr.CurrentWallController.IsAvailable())
            {
                error++;
                Debug.Log("limit wall lenth < wall tickness");
            }
            if (error == 0)
            {
                // Reversed, so the next wall drawn from this end measures its angle against this
                // wall.
                _model.lastWallDir = -Singleton<HouseDriver>.Instance.WMgr.CurrentWallController.Wall.GetDirection();
                Singleton<ProcessEvent>.Instance.AddEvent(ProcessEventType.ModifyVertex);
                Singleton<ProcessEvent>.Instance.AddEvent(ProcessEventType.DrawingEnd);
                Singleton<ProcessEvent>.Instance.AddEvent(ProcessEventType.BuildRoom);
                Singleton<ProcessEvent>.Instance.AddEvent(ProcessEventType.AutoDraw);
                EventDispatcher.Trigger("UserGuideNextStep");
            }
            else if (!drawInWall)
            {
                // A zero StartPosBeforeModify is treated as unset, and StartPos is used for the
                // restore instead.
                if (_model.StartPosBeforeModify != Vector3.zero)
                {
                    if (tempVertexChange != null)
                    {
                        var varOld = Singleton<HouseDriver>.Instance.VMgr.Controllers[tempVertexChange.Id] as VertexController;
                        if (varOld != null)
                        {
                            varOld.VValue = _model.StartPosBeforeModify;
                            _model.ClearModifyData();
                        }
                        tempVertexChange = null;
                    }
                    Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController().ModifyDrawPoint(_model.StartPosBeforeModify);
                }
                else
                {
                    if (tempVertexChange != null)
                    {
                        var varOld = Singleton<HouseDriver>.Instance.VMgr.Controllers[tempVertexChange.Id] as VertexController;
                        if (varOld != null)
                        {
                            varOld.VValue = _model.StartPos;
                            _model.ClearModifyData();
                        }
                        tempVertexChange = null;
                    }
                    Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController().DrawPoint.Center = _model.StartPos;
                }

            }
            else
            {
                Singleton<HouseDriver>.Instance.HMgr.EndAlignDrawPoint();
            }
            // Cleared on every release with a hit, so a later drag never restores a vertex from an
            // earlier one.
            tempVertexChange = null;
            if (Singleton<HouseDriver>.Instance.WMgr.CurrentWallController != null)
            {
                Singleton<HouseDriver>.Instance.WMgr.CurrentWallController.ReleaseView();
                Singleton<HouseDriver>.Instance.WMgr.CurrentWallController = null;
            }
            Camera2DCtrl.unControllable = false;
            if (curve != null)
            {
                curve.Show(false);
            }
        }
    }

    /// <summary>
    /// Only CrossWallPoint restores the end from before the pull-back; CommonPoint and
    /// CreateRoomPoint keep the pulled-back end.
    /// </summary>
    private void ResetEndPosition(DrawPointType drawPointType, Vector3 oldEndPos)
    {
        switch (drawPointType)
        {
            case DrawPointType.CommonPoint:
                {
                    break;
                }
            case DrawPointType.CreateRoomPoint:
                {
                    break;
                }
            case DrawPointType.CrossWallPoint:
                {
                    _model.EndPos = oldEndPos;
                    break;
                }
        }
    }

    /// <summary>
    /// Looks up vertices at the exact start and end positions; the fictitious wall, with standard
    /// thickness, is made only when both exist. The eye marker and visible wall lines are refreshed
    /// in either case.
    /// </summary>
    private void DrawInWall(Vector3 vector3Start, Vector3 vector3End)
    {
        var start = HouseHelper.House.FindCurrentLevelVertex(vector3Start);
        Singleton<HouseDriver>.Instance.HMgr.UpdateDrawPointAlignID();
        Singleton<HouseDriver>.Instance.HMgr.UpdateDrawPointAlignID(start);
        var end = HouseHelper.House.FindCurrentLevelVertex(vector3End);
        if (start != null && end != null)
        {
            Singleton<HouseDriver>.Instance.WMgr.CreateFictitiousWallHandler(start, end, Config3D.WALL_TICKNESS);
            if (SelectHelper.currentEdit != null && SelectHelper.currentEdit is FictitiousWallBaseController)
            {
                Singleton<HouseDriver>.Instance.WMgr.FictitiousWallBC.RefreshEditData();
            }
        }
        Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController().UpdateEyePosition();
        Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController().UpdateCanSeeWallLine();
    }
    #endregion
    #region 进入编辑模式
    /// <summary>
    /// true makes a finished component go into EnterEdit; false turns that off.
    /// </summary>
    private void IsEnterEdit(bool isOn)
    {
        if (isOn)
        {
            comCreator.CreateEnd = EnterEdit;
        }
        else
        {
            comCreator.CreateEnd = null;
        }
    }

    /// <summary>
    /// Ids not in the house manager's controllers, or controllers that are not ISelect, are
    /// ignored; a match is passed to SelectObj twice in a row.
    /// </summary>
    private void EnterEdit(string id)
    {
        if (Singleton<HouseDriver>.Instance.HMgr.Controllers.ContainsKey(id))
        {
            var java = Singleton<HouseDriver>.Instance.HMgr.Controllers[id];
            ISelect sel = java as ISelect;
            if (sel != null)
            {
                selectHelper.SelectObj(sel);
                selectHelper.SelectObj(sel);
            }
        }
    }
    #endregion

    #region 这个方法用作角度测绘动画展示

    /// <summary>
    /// Does nothing while no curve exists; otherwise it passes the arc's center, both end points
    /// and the angle on to the curve.
    /// </summary>
    private void CalculateCurve(Vector3 center, Vector3 p1, Vector3 p2, int angle)
    {
        if (curve != null)
        {
            curve.Calculate(center, p1, p2, angle);
        }
    }

    #endregion
}
