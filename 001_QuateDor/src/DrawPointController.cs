/*
 * Drives the marker where the next wall starts and the "eye" that marks which side of the current
 * wall the drawing faces. It also draws a line for the stretch of wall that can be seen from the
 * eye. The model's Center and the point transform hold the same position, and most setters write
 * both. Config3D.UnInitVector3 marks the point as not yet placed. The side choice lives in the
 * static HouseDrawingModel.IsDrawWallRight. Most updates find the wall ending at the point with
 * GetDrawPointWall, then call UpdateEyePosition and ShowEye, and both end in UpdateCanSeeWallLine.
 * Alignment, drag handlers and wall-splitting helpers round out the controller.
 */
using UnityEngine;
using QuateDor.ZHouse.Models;
using Dest.Math;
using System.Linq;
using UnityEngine.UI;
using System.Collections.Generic;
using QuateDor.ZHouse.UI;
using System.Linq.Expressions;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models.Interface;
using System;
using DG.Tweening;

/// <summary>
/// 起始点管理器
/// </summary>
public class DrawPointController : IController, IAlign, IDrag2D, IMargin, ISelect
{
    /// <summary>
    /// Endpoints of the wall the point is aligned to, set by Align. When both are equal, as after
    /// DeAlign zeroes them, AlignMove does nothing.
    /// </summary>
    public Vector3 alignV1; //对齐点1
    public Vector3 alignV2; //对齐点2

    /// <summary>
    /// Built lazily by BuildSegments and reset to null by ResetPosition and AlignAvailable, so the
    /// next AlignCheck rebuilds it from the current walls.
    /// </summary>
    protected List<AlignSegment> alignSegments; //传递线段.

    /// <summary>
    /// World distance of the eye from the wall centre, measured along the wall's perpendicular. It
    /// is also the offset of each side icon from the wall line.
    /// </summary>
    private float defaultEyeDistance = 0.8f;//眼睛到点的距离


    private Transform point; //起始点
    private Transform eye; //起始点点眼睛(视线)
    private Animator rightEyeIconAnim;//向左看的图标
    private Animator leftEyeIconAnim;//向右看的图标
    private Transform switchEyeTip;//切换定位眼提示
    private Transform canSeeWallLine;//可看到的墙的边线
    /// <summary>
    /// Shared drawing state. StartPos, EndPos, StartPosBeforeModify, SelectWallId and WallThickness
    /// are all read from here.
    /// </summary>
    private readonly HouseDrawingModel model = Singleton<HouseDrawingModel>.Instance;
    /// <summary>
    /// Drag anchors: during a drag the target is beginDragPosition plus how far the mouse has moved
    /// in world space since downWorldPosition.
    /// </summary>
    private Vector3 beginDragPosition;
    private Vector3 downWorldPosition;
    /// <summary>
    /// Null until Model is assigned. Methods that dereference it, such as GetPosition, ResetInit
    /// and the Modify methods, need a model set first.
    /// </summary>
    protected DrawPoint drawPoint;

    /// <summary>
    /// Looks up the scene objects and wires the clicks: a double click opens the thickness
    /// settings, and each eye icon selects its side. It also subscribes BuildRoomInit to
    /// "BUILDROOM". Release undoes the subscription and returns the point to its pool.
    /// </summary>
    public DrawPointController()
    {
        // Passing true to GetComponentInChildren also finds inactive children, so the lookups
        // succeed while the UI is hidden.
        point = UIManager.Instance.Points.GetComponentInChildren<Image>(true).gameObject.transform;
        UIEvent.Get<DoubleClick>(point.gameObject).action = go =>
        {
            UIManager.Instance.InitUI<WallTicknessSettingUI>().ForceDisplay();
        };
        point.localScale = new Vector3(1, 1, 1);

        eye = UIManager.Instance.Eye.GetComponentInChildren<Image>(true).gameObject.transform;
        eye.localScale = new Vector3(1, 1, 1);

        rightEyeIconAnim = eye.Find("RightEyeIcon").GetComponent<Animator>();
        UIEvent.Get<Click>(rightEyeIconAnim.gameObject).action = SelectRightEye;

        leftEyeIconAnim = eye.Find("LeftEyeIcon").GetComponent<Animator>();
        UIEvent.Get<Click>(leftEyeIconAnim.gameObject).action = SelectLeftEye;

        switchEyeTip = eye.Find("SwitchEyeTip");
        // At this moment drawPoint is still null, so the GetDrawPointWall call inside falls back
        // to point.position. canSeeWallLine is not assigned yet either, so UpdateCanSeeWallLine
        // fetches it for itself.
        ShowSwitchEyeTip(false);

        EventDispatcher.AddListener<RoomController>("BUILDROOM", BuildRoomInit);

        canSeeWallLine = UIManager.Instance.CanSeeWallLine.GetComponentInChildren<LineRenderer>(true).gameObject.transform;
        canSeeWallLine.localScale = new Vector3(1, 1, 1);
        canSeeWallLine.gameObject.SetActive(false);

        //进入别的模式隐藏移动眼睛和起始点.
        if (!HouseHelper.House.IsDrawMode())
        {
            eye.gameObject.SetActive(false);
            canSeeWallLine.gameObject.SetActive(false);
        }
    }

    //眼睛左右状态
    private bool IsRight
    {
        // Stored on the model as a static, so every controller instance reads and writes the same
        // side choice.
        get { return HouseDrawingModel.IsDrawWallRight; }
        set { HouseDrawingModel.IsDrawWallRight = value; }
    }

    public DrawPoint DrawPoint
    {
        get { return drawPoint; }
    }

    public Transform Eye
    {
        get { return eye; }
        set { eye = value; }
    }

    //通过一个坐标找到最近的墙体
    public WallBase GetDrawPointWall()
    {
        // Finds the wall whose V2 lies on the draw point, which is the wall that ends there. A
        // wall that only starts at the point is not returned. When a temporary fictitious wall
        // exists, FindSecondVertexSideWall on its endpoints is tried first. If that object has no
        // Wall, or drawPoint is null, the manager's FictitiousWallBC is cleared as a side effect.
        WallBase wall = null;
        //如果为临时虚墙,先判断虚墙内的包含关系
        WallManager wMgr = HouseDriver.Instance.WMgr;
        if (wMgr.FictitiousWallBC != null)
        {
            if (wMgr.FictitiousWallBC.Wall != null && drawPoint != null)
            {
                wall = HouseHelper.House.FindSecondVertexSideWall(wMgr.FictitiousWallBC.Wall.V1, wMgr.FictitiousWallBC.Wall.V2);
            }
            else
            {
                wMgr.FictitiousWallBC = null;
            }
        }
        if (wall == null)
        {
            List<WallBase> walls = HouseHelper.House.GetCurrentWalls();
            if (drawPoint != null)
            {
                // Uses a 0.001 tolerance. Find returns the first match in list order, so when two
                // walls end on the same vertex the earlier one wins.
                wall = walls.Find(w => w.V2.P.EqualsWithEpsilonLower(drawPoint.Center, 0.001f));
            }
            else
            {
                // Before a model is assigned, the transform position stands in for
                // drawPoint.Center.
                wall = walls.Find(w => w.V2.P.EqualsWithEpsilonLower(point.position, 0.001f));
            }
        }
        return wall;
    }

    //拖拽线上任一点,计算出眼睛的情形. true:眼睛在右边
    public void GetTempEyeNewPoint(Vector3 startPoint, Vector3 endPoint)
    {
        // Sets the eye beside a temporary wall between the two points, without creating a real
        // wall. The perpendicular (-dz, 0, dx) turns the direction a quarter turn in the XZ plane.
        // Example: for direction (1,0,0) and centre (2,0,0), tempV is (0,0,1), so a right-side eye
        // lands at (2,0,-0.8) and a left-side eye at (2,0,0.8).
        WallBase tempWall = new WallBase(startPoint, endPoint);

        Vector3 centerPointOfWall = MathHelper.GetCenterPoint(tempWall.V1.P, tempWall.V2.P);

        Vector3 tempV = new Vector3(-tempWall.GetDirection().z, 0, tempWall.GetDirection().x);

        //新的眼睛位置
        if (IsRight)
        {
            eye.position = centerPointOfWall - (tempV * defaultEyeDistance);
        }
        else
        {
            eye.position = centerPointOfWall + (tempV * defaultEyeDistance);
        }
    }

    /// <summary>
    /// 射线检测到默认绘制点
    /// </summary>
    public bool HitPoint(Vector3 mousePosition, out RaycastHit hit)
    {
        hit = new RaycastHit();
        // The ray reaches at most 100 units and hits only the "2D" layer. A hit counts only if the
        // collider's object is named "DrawPoint".
        if (Physics.Raycast(HouseDriver.Instance.CMgr.Camera2D.ScreenPointToRay(mousePosition), out hit, 100, 1 << LayerMask.NameToLayer("2D")))
        {
            if (hit.collider.gameObject.name == "DrawPoint")
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 起始点回归默认位置
    /// </summary>
    public void ResetPosition()
    {
        // Moves the model and transform to the unplaced sentinel. ModifyDrawPoint,
        // ModifyDrawPointOnly, AdjustPoint and ShowEye all check for this value and back off.
        drawPoint.Center = Config3D.UnInitVector3;
        point.position = Config3D.UnInitVector3;
        //平铺图 平铺绘制点
        StaticPointUI.Instance.Show(true);
        //户型吸附点清空
        if (AlignPointsOfHouse != null)
        {
            AlignPointsOfHouse.Clear();
        }
        if (alignSegments != null)
        {
            alignSegments = null;
        }
        ShowEye(false);
    }

    /// <summary>
    /// 复制隐藏绘制图标
    /// </summary>
    public void ResetPositionOnCopy()
    {
        // Outside copy mode this returns without touching the point. In copy mode it hides the
        // point, swaps the static point UI for the copy variant and deletes any DrawTip instance.
        if (!CopyFigure.Instance.IsOpenCopyMode)
        {
            return;
        }

        drawPoint.Center = Config3D.UnInitVector3;
        point.position = Config3D.UnInitVector3;
        //平铺图 平铺绘制点
        StaticPointUI.Instance.Show(false);
        StaicPointOncopy.instance.Show(true);

        Transform drawTip = UIManager.Instance.WorldUIRoot.transform.Find("Dynamic/DrawTip(Clone)");
        if (drawTip != null)
        {
            UnityEngine.Object.Destroy(drawTip.gameObject);
        }
    }

    /// <summary>
    /// 鼠标松开场景时隐藏
    /// </summary>
    public void ShowDrawPoints(bool isShow)
    {
        // A request to show the markers while the next mode is not Draw hides both the eye and the
        // point instead.
        if (isShow && Global3D.nextMode != ViewMode.Draw)
        {
            eye.gameObject.SetActive(false);
            point.gameObject.SetActive(false);
            return;
        }
        if (point == null)
        {
            return;
        }
        point.gameObject.SetActive(isShow);
        ShowEye(isShow);
    }

    /// <summary>
    /// 吸附点动态添加上去后,绘制点同步更改位置
    /// </summary>
    public void ModifyDrawPoint(Vector3 p)
    {
        // An unplaced point stays unplaced, so this only moves a point that something else has
        // already positioned.
        if (point.position.EqualsWithEpsilonLower(Config3D.UnInitVector3, 0.001f))
        {
            return;
        }
        
        // Runs before the move and highlights the wall that ends at the new position p.
        CalculateFlashWall(point.position, p);

        drawPoint.Center = p;
        point.position = p;
        ShowEye(true);
    }

    //ectrl退出绘制,不显示眼睛
    public void ModifyDrawPointOnly(Vector3 vector3)
    {
        // Same as ModifyDrawPoint but skips ShowEye, so the eye keeps whatever visibility it
        // already had.
        if (point.position.EqualsWithEpsilonLower(Config3D.UnInitVector3, 0.001f))
        {
            return;
        }

        CalculateFlashWall(point.position, vector3);

        drawPoint.Center = vector3;
        point.position = vector3;
    }

    /// <summary>
    ///实现红点偏移Offset的移动
    /// </summary>
    public void ModifyDrawPointOffset(Vector3 offset,bool  showeye = true)
    {
        // Shifts the model centre, the transform and model.EndPos by the same offset so the three
        // stay consistent.
        drawPoint.Center += offset;
        point.position +=offset;
        model.EndPos+=offset;
        ShowEye(showeye);
    }

    /// <summary>
    /// 调整起始点(如果绘制点在空白处,将绘制点定位到上一个墙对应的vertex),以便后续操作
    /// </summary>
    public void AdjustPoint()
    {
        // Applies only to a placed point. If no wall ends at the point, it snaps to V2 of the last
        // wall in the list through ModifyDrawPoint. That call also highlights that wall and
        // re-evaluates the eye.
        if (!point.position.EqualsWithEpsilonLower(Config3D.UnInitVector3, 0.001f))
        {
            List<WallBase> walls = HouseHelper.House.GetCurrentWalls();
            WallBase drawPointWall = GetDrawPointWall();
            if (drawPointWall == null && walls.Count > 0)
            {
                ModifyDrawPoint(walls[walls.Count-1].V2.P);
            }
        }
    }

    /// <summary>
    /// 获取绘制点位置
    /// </summary>
    public Vector3 GetPosition()
    {
        // Reads the model rather than the transform. The two can differ between a model change and
        // RefreshData.
        return drawPoint.Center;
    }

    /// <summary>
    /// 获取绘制点名
    /// </summary>
    public string GetName()
    {
        return point.name;
    }

    /// <summary>
    ///  计算虚墙,将对应墙体hightlight
    /// </summary>
    public void CalculateFlashWall(Vector3 s, Vector3 d)
    {
        WallManager mgr = HouseDriver.Instance.WMgr;
        WallBaseController flashWall = null;
        var walls = HouseHelper.House.GetCurrentWalls();
        // Selects walls whose end vertex V2 lies within 0.001 of d, and only the first of them is
        // highlighted.
        var srcWalls = walls.FindAll(w => w.V2.P.EqualsWithEpsilonLower(d, 0.001f));
        if (srcWalls.Count > 0)
        {
            // Controllers are keyed by wall Id. The as cast yields null if the controller is not a
            // WallBaseController.
            flashWall = HouseDriver.Instance.WMgr.Controllers[srcWalls[0].Id] as WallBaseController;
        }
        // When no wall ends at d, null is passed to the manager.
        mgr.SetFlashWall(flashWall);
    }

    #region 绘制点修正

    //墙体自动修正
    private void WallAutomaticCorrection()
    {
    }

    //斜角修正
    private void ObliqueCorrection(WallBase endDrawWall)
    {
        // Takes the wall joined at endDrawWall.V1 and projects model.EndPos onto that wall's
        // infinite line, built from its centre and direction. The projection becomes the candidate
        // new position for the V1 vertex.
        WallBase connectWall = HouseHelper.GetConnectWallByVertex(endDrawWall.V1.P, true);
        Line3 pLine = new Line3(MathHelper.GetCenterPoint(connectWall.V1.P, connectWall.V2.P), connectWall.GetDirection());
        Vector3 projectPoint = pLine.Project(model.EndPos);

        Vector3 wallV1 = endDrawWall.V1.P;
        VertexController vCtrl = HouseDriver.Instance.VMgr.GetCtrlByValue(wallV1);
        // A vertex shared by more than two walls is left alone, because moving it would drag the
        // extra walls too.
        if (HouseHelper.House.GetCurrentWalls().FindAll(wb => wb.V1.P.EqualsWithEpsilonLower(wallV1, 0.001f) || wb.V2.P.EqualsWithEpsilonLower(wallV1, 0.001f)).Count > 2)
        {
            return;
        }
        float distance = endDrawWall.V1.P.DistanceToPoint(projectPoint);
        // Within the automatic range, with half the wall thickness added to the gap, the vertex
        // snaps straight away. The outer walls are then rebuilt, wall bearings recomputed and the
        // size display refreshed.
        if (distance + model.HalfWallThickness <= HouseDrawingModel.WallAutomaticCorrectionRange)
        {
            wallV1 = projectPoint;
            if (vCtrl != null)
            {
                vCtrl.VValue = wallV1;//对齐
            }
            EventDispatcher.Trigger("ReBuildOutWall");
            HouseDriver.Instance.WMgr.UpdateWallBearing(); //重新计算墙体的方向
            DrawModeSize.Instance.Refresh();
        }
        else
        {
            // Beyond the range, the user is asked only when the projection lies at or ahead of
            // connectWall.V1 along its direction, that is, when the dot product is zero or more.
            if (Vector3.Dot(connectWall.GetDirection(), (projectPoint - connectWall.V1.P).normalized) >= 0)
            {
                // The confirm callback repeats the snap steps and also records a HouseCommand for
                // undo, which the automatic branch does not. The last argument is null.
                MessageBoxUI.Instance.Display(string.Empty, "当前为斜线闭合，\n\n是否矫正为直角闭合？", () =>
                {
                    wallV1 = projectPoint;
                    if (vCtrl != null)
                    {
                        vCtrl.VValue = wallV1;//对齐
                    }
                    EventDispatcher.Trigger("ReBuildOutWall");
                    HouseDriver.Instance.WMgr.UpdateWallBearing(); //重新计算墙体的方向
                    DrawModeSize.Instance.Refresh();
                    HouseDriver.Instance.UndoRedo.AddCommand(new HouseCommand());
                }, null);
            }
        }
    }
    #endregion

    /// <summary>
    /// Runs on "BUILDROOM". It resets the side to right and counts the room's real corners. A pair
    /// of consecutive walls that are parallel or antiparallel adds no corner.
    /// </summary>
    private void BuildRoomInit(RoomController roomCtrl)
    {
        //默认向右看.
        SelectRightEye(rightEyeIconAnim.gameObject);

        HouseDriver.Instance.WMgr.UpdateWallBearing();
        roomCtrl.Room.GetCurrentRoomWall();
        // Example: a rectangle with one side split into two collinear pieces has 5 walls and one
        // parallel pair, so the count is 4 and the correction branch is taken. A triangle stays at
        // 3 and skips it.
        float totalCount = roomCtrl.Room.currentRoomWall.Count;
        for (int i = 0; i < roomCtrl.Room.currentRoomWall.Count; i++)
        {
            WallBase wall1 = roomCtrl.Room.currentRoomWall[i];
            // The modulo wraps the last wall around to pair with the first, so every adjacent pair
            // in the closed room is checked.
            WallBase wall2 = roomCtrl.Room.currentRoomWall[(i + 1) % roomCtrl.Room.currentRoomWall.Count];
            // The test is ||dot| - 1| ≈ 0 using the default epsilon, which treats the walls as
            // parallel whether they point the same way or opposite ways.
            if (Math.Abs((Mathf.Abs(Vector3.Dot(wall1.GetDirection(), wall2.GetDirection())) - 1)).EqualsWithEpsilonLower(0))
            {
                totalCount -= 1;
            }
        }
        if (totalCount > 3)
        {
            WallAutomaticCorrection();
        }
    }

    /// <summary>
    /// 选择左边眼睛
    /// </summary>
    public void SelectLeftEye(GameObject go)
    {
        // Does nothing when the left side is already chosen. Otherwise it flips the side and moves
        // the eye, then fades the right icon to 0.5 and the left to 1 over 0.15 s. The clicked
        // object pulses to 1.2× and back in 0.1 s steps.
        if (!IsRight)
        {
            return;
        }
        IsRight = false;
        UpdateEyePosition();
        rightEyeIconAnim.GetComponent<Image>().DOFade(0.5f, 0.15f);
        leftEyeIconAnim.GetComponent<Image>().DOFade(1, 0.15f);
        // Unity's implicit bool skips the pulse when the object is null or destroyed, as when this
        // is called from code without a clicked object.
        if (go)
        {
            go.transform.DOScale(Vector3.one * 1.2f, 0.1f)
                .OnComplete(() =>
                {
                    go.transform.DOScale(Vector3.one, 0.1f);
                });
        }
        UpdateCanSeeWallLine();
    }

    /// <summary>
    /// 选择右边眼睛
    /// </summary>
    public void SelectRightEye(GameObject go)
    {
        // The guide advances from step 3 even when the right side is already chosen, because this
        // check comes before the early return.
        if (UserGuide.Instance.IsActive() && UserGuide.Instance.StepIndex == 3)
        {
            EventDispatcher.Trigger("UserGuideNextStep");
        }

        if (IsRight)
        {
            return;
        }
        IsRight = true;
        UpdateEyePosition();
        rightEyeIconAnim.GetComponent<Image>().DOFade(1, 0.15f);
        leftEyeIconAnim.GetComponent<Image>().DOFade(0.5f, 0.15f);
        if (go)
        {
            go.transform.DOScale(Vector3.one * 1.2f, 0.1f)
                .OnComplete(() =>
                {
                    go.transform.DOScale(Vector3.one, 0.1f);
                });
        }
        UpdateCanSeeWallLine();
    }

    /// 展示眼睛等状态
    public void ShowEye(bool isShow)
    {
        // Fetched again if the reference was lost, so the SetActive calls below always have a
        // target.
        if (eye == null)
        {
            eye = UIManager.Instance.Eye.GetComponentInChildren<Image>(true).gameObject.transform;
        }
        // The eye is switched on first, then the checks below may hide it again. Hidden if
        // unplaced, if the current level has no controller or if there are no single walls. Left
        // shown, without a line update, while a fictitious wall exists.
        eye.gameObject.SetActive(isShow);
        if (isShow)
        {
            if (point.position.EqualsWithEpsilonLower(Config3D.UnInitVector3, 0.001f))
            {
                eye.gameObject.SetActive(false);
                return;
            }
            LevelController lCtrl = HouseDriver.Instance.LMgr.GetController(Global3D.LevelIndex);
            if (lCtrl == null)
            {
                eye.gameObject.SetActive(false);
                return;
            }
            if (HouseDriver.Instance.WMgr.FictitiousWallBC != null)
            {
                return;
            }
            var singleWalls = lCtrl.SearchSingleWalls();
            if (singleWalls.Count == 0)
            {
                eye.gameObject.SetActive(false);
                return;
            }
            // Each single-wall entry with two points can override the verdict of the previous one,
            // since the loop never breaks. So the last matching entry decides.
            foreach (KeyValuePair<string, Vector3[]> wall in singleWalls)
            {
                if (wall.Value.Length == 2)
                {
                    // Where the entry's points do not match drawPoint.Center by
                    // EqualsWithEpsilonF3 at 0.001, the eye is hidden, except while the user guide
                    // is active.
                    if (!wall.Value.ToList().EqualsWithEpsilonF3(drawPoint.Center, 0.001f))
                    {
                        if (!UserGuide.Instance.IsActive()) //引导中不隐藏
                        {
                            eye.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        Vertex vertex = HouseHelper.House.FindCurrentLevelVertex(drawPoint.Center);
                        if (vertex != null)
                        {
                            // The eye stays only at a vertex used by exactly one wall, an open
                            // end. More than one wall hides it, and zero walls leaves the earlier
                            // state.
                            var walls1 = HouseHelper.House.FindWallListByVertexID(vertex.Id);
                            if (walls1.Count > 1)
                            {
                                eye.gameObject.SetActive(false);
                            }
                            else if (walls1.Count == 1)
                            {
                                eye.gameObject.SetActive(true);
                            }
                        }
                    }
                }
            }

            if (HouseDriver.Instance.WMgr.Controllers.Count < 1)
            {
                eye.gameObject.SetActive(false);
                return;
            }
            UpdateCanSeeWallLine();
        }
    }

    //显示向右看的图标
    private void ShowLeftEyeIcon(bool isShow)
    {
        // The icon follows isShow, but its animator runs only while the left side is chosen. Play
        // from time 0 followed by Update(0) puts the first frame on screen immediately.
        leftEyeIconAnim.gameObject.SetActive(isShow);
        leftEyeIconAnim.enabled = !IsRight;
        if (!IsRight)
        {
            leftEyeIconAnim.Play("zhizhi", -1, 0f);
            leftEyeIconAnim.Update(0);
        }
    }

    //显示向左看的图标
    private void ShowRightEyeIcon(bool isShow)
    {
        rightEyeIconAnim.gameObject.SetActive(isShow);
        // Mirror of the left icon: the animator is enabled only while the right side is chosen.
        rightEyeIconAnim.enabled = IsRight;
        if (IsRight)
        {
            rightEyeIconAnim.Play("zhimei", -1, 0f);
            rightEyeIconAnim.Update(0);
        }
    }

    //显示换眼睛的Tip
    private void ShowSwitchEyeTip(bool isShow)
    {
        switchEyeTip.gameObject.SetActive(isShow);
        // The tip points at the icon of the side not currently chosen: the left icon while looking
        // right, and the right icon otherwise.
        var animTransform = IsRight ? leftEyeIconAnim.gameObject.transform : rightEyeIconAnim.gameObject.transform;
        switchEyeTip.GetComponent<SwitchEyeTip>().ShowTip(GetDrawPointWall(), animTransform, IsRight, isShow);
        UpdateCanSeeWallLine();
    }

    /// <summary>
    /// 用于当前绘制的墙体是否是第一面墙体
    /// </summary>
    /// <returns></returns>
    private bool IsDrawFirstWall()
    {
        // True when a fictitious wall touches model.EndPos or the draw point at either end.
        // Without a fictitious wall, it is true when the first single-wall entry has exactly two
        // points. Only that first entry in dictionary order is examined.
        bool res = false;
        LevelController lCtrl = HouseDriver.Instance.LMgr.GetController(Global3D.LevelIndex);
        if (lCtrl == null)
        {
            return res;
        }
        if (HouseDriver.Instance.WMgr.FictitiousWallBC != null)
        {
            if (HouseDriver.Instance.WMgr.FictitiousWallBC.Wall.V1.P.EqualsWithEpsilonLower(Singleton<HouseDrawingModel>.Instance.EndPos, 0.001f) ||
                HouseDriver.Instance.WMgr.FictitiousWallBC.Wall.V2.P.EqualsWithEpsilonLower(Singleton<HouseDrawingModel>.Instance.EndPos, 0.001f) ||
                HouseDriver.Instance.WMgr.FictitiousWallBC.Wall.V1.P.EqualsWithEpsilonLower(DrawPoint.Center, 0.001f) ||
                HouseDriver.Instance.WMgr.FictitiousWallBC.Wall.V2.P.EqualsWithEpsilonLower(DrawPoint.Center, 0.001f))
            {
                Debug.Log("IsDrawFirstWall true");
                return true;
            }
            Debug.Log("IsDrawFirstWall false");
            return false;
        }
        var singleWalls = lCtrl.SearchSingleWalls();
        if (singleWalls.Count < 1)
        {
            return false;
        }
        if (singleWalls.Values.First().Length == 2)
        {
            res = true;
        }
        return res;
    }

    /// <summary>
    /// 更新眼睛的位置
    /// </summary>
    public void UpdateEyePosition()
    {
        // Falls back to the wall connected at model.EndPos when none ends at the draw point. If
        // neither exists, the eye and icons are left untouched.
        WallBase drawPointWall = GetDrawPointWall();
        if (drawPointWall == null)
        {
            drawPointWall = HouseHelper.GetConnectWallByVertex(Singleton<HouseDrawingModel>.Instance.EndPos, true);
        }
        if (drawPointWall == null)
        {
            return;
        }

        Vector3 centerPointOfWall = MathHelper.GetCenterPoint(drawPointWall.V1.P, drawPointWall.V2.P);

        // The direction runs from the wall centre to the draw point, along the wall. Example: a
        // wall from (0,0,0) to (4,0,0) with the point at (4,0,0) gives tanDir (1,0,0) and tanV
        // (0,0,1). Looking right puts the eye at (2,0,-0.8), looking left at (2,0,0.8).
        Vector3 tanDir = (drawPoint.Center - centerPointOfWall).normalized;
        Vector3 tanV = new Vector3(-tanDir.z, 0, tanDir.x);

        //新的眼睛位置
        if (IsRight)
        {
            eye.position = centerPointOfWall - (tanV * defaultEyeDistance);
        }
        else
        {
            eye.position = centerPointOfWall + (tanV * defaultEyeDistance);
        }
        // The eye position is written onto the wall object as well.
        drawPointWall.eye = eye.position;

        // Y is dropped from both the wall and the eye so the projection happens in the XZ plane.
        Segment3 segment3 = new Segment3(drawPointWall.V1.P.IgnoreYVector3(), drawPointWall.V2.P.IgnoreYVector3());

        Vector3 projectPoint = segment3.Project(eye.position.IgnoreYVector3());

        //更新显示图标的位置
        leftEyeIconAnim.transform.position = projectPoint + tanV * defaultEyeDistance;

        rightEyeIconAnim.transform.position = projectPoint - tanV * defaultEyeDistance;

        // Walls within 30° of the z axis in either direction get the right icon nudged 25 along
        // local x. Example: a wall along z measures 0° and gets 25, while a wall along x measures
        // 90° and gets none.
        float wallAndZ = Vector3.Angle(drawPointWall.GetDirection(), Vector3.back);
        float offsetX = wallAndZ >= 150 || wallAndZ <= 30 ? 25 : 0;
        rightEyeIconAnim.transform.localPosition += new Vector3(offsetX, 0, 0);

        // With exactly one wall on the level, the 2D camera moves to that wall's centre shifted +2
        // in z.
        if (HouseHelper.House.GetCurrentLevel().Walls.Count == 1)
        {
            Vector3 temp = MathHelper.GetCenterPoint(drawPointWall.V1.P, drawPointWall.V2.P);
            temp.z += 2;
            (HouseDriver.Instance.CMgr.Camera2D.GetComponent<Camera2DCtrl>()).MoveTo(temp);
        }

        // On a first wall not drawn right after a fictitious wall, both icons show so the user can
        // pick a side. The tip also shows while the level has fewer than two rooms, and the fades
        // mark the current choice.
        if (IsDrawFirstWall() && !HouseDrawingModel.isDrawAfterFictitiousWall)
        {
            ShowRightEyeIcon(true);
            ShowLeftEyeIcon(true);

            if(HouseHelper.House.FindCurrentLevel().Rooms.Count < 2)
            {
                ShowSwitchEyeTip(true);
            }

            rightEyeIconAnim.GetComponent<Image>().DOFade(IsRight ? 1 : 0.5f, 0.15f);
            leftEyeIconAnim.GetComponent<Image>().DOFade(IsRight ? 0.5f : 1, 0.15f);
        }
        else
        {
            // Otherwise the flag is cleared and only the chosen icon is shown. The enabled
            // animator is stopped on its first frame, and colours return to white, which undoes
            // the half fade.
            HouseDrawingModel.isDrawAfterFictitiousWall = false;
            ShowRightEyeIcon(IsRight);
            ShowLeftEyeIcon(!IsRight);
            if (leftEyeIconAnim.enabled)
            {
                leftEyeIconAnim.enabled = false;
                leftEyeIconAnim.Play("zhizhi", -1, 0f);
                leftEyeIconAnim.Update(0);
            }

            if (rightEyeIconAnim.enabled)
            {
                rightEyeIconAnim.enabled = false;
                rightEyeIconAnim.Play("zhimei", -1, 0f);
                rightEyeIconAnim.Update(0);
            }

            rightEyeIconAnim.GetComponent<Image>().color = Color.white;
            leftEyeIconAnim.GetComponent<Image>().color = Color.white;
            ShowSwitchEyeTip(false);
        }
        // Ends with ShowEye(true), which re-evaluates visibility and redraws the visible-wall
        // line.
        ShowEye(true);
    }

    public void OpenLeftIcon()
    {
        // isFirst is a fresh local on every call, so the test depends only on whether the guide is
        // active. The call selects the left side.
        bool isFirst = false;
        if (UserGuide.Instance.IsActive() && !isFirst)
        {
            isFirst = true;
            SelectLeftEye(leftEyeIconAnim.gameObject);
        }
    }

    /// <summary>
    /// 自适应墙体厚度
    /// </summary>
    public void UpdateDrawPointUI()
    {
        point.position = drawPoint.Center;
        if (!Singleton<HouseDrawingModel>.Instance.IsDefaultWallThickness)
        {
            // The point scales with wall thickness relative to the default. For example, a
            // WallThickness twice DefaultWallThickness gives a scale of 2. The scale is rewritten
            // only when it actually differs.
            float s = Singleton<HouseDrawingModel>.Instance.WallThickness / HouseDrawingModel.DefaultWallThickness;
            float point_S = point.localScale.x;
            if (!point_S.EqualsWithEpsilonLower(s))
            {
                point.localScale = new Vector3(s, s, s);
            }
        }
        else if (!point.localScale.x.EqualsWithEpsilonLower(1))
        {
            point.localScale = new Vector3(1, 1, 1);
        }
        UpdateCanSeeWallLine();
    }

    /// <summary>
    /// 返回眼睛的位置
    /// </summary>
    public Vector3 GetEyePosition()
    {
        return eye.position;
    }

    /// <summary>
    /// 更新眼睛看得到的墙体的边线.
    /// </summary>
    public void UpdateCanSeeWallLine()
    {
        if (canSeeWallLine == null)
        {
            canSeeWallLine = UIManager.Instance.CanSeeWallLine.GetComponentInChildren<LineRenderer>(true).gameObject.transform;
        }

        // A hidden eye also hides the line. Drawing proceeds only when a wall ends at the draw
        // point.
        if (!eye.gameObject.activeSelf && canSeeWallLine != null)
        {
            canSeeWallLine.gameObject.SetActive(false);
            return;
        }

        WallBase wallContainsDrawPoint = GetDrawPointWall();
        if (wallContainsDrawPoint == null)
        {
            canSeeWallLine.gameObject.SetActive(false);
            return;
        }
        else
        {
            canSeeWallLine.gameObject.SetActive(true);
        }

        LineRenderer lr = canSeeWallLine.gameObject.GetComponent<LineRenderer>();
        lr.startWidth = lr.endWidth = 0.04f;
        // The wall returns the two endpoints of the stretch visible from the eye, and those become
        // the renderer's two positions at width 0.04.
        Template2<Vector3> canSeeWall_v2 = wallContainsDrawPoint.GetCanSeeWallByEye(GetEyePosition());
        lr.SetPosition(0, canSeeWall_v2.v1);
        lr.SetPosition(1, canSeeWall_v2.v2);
    }

    /// <summary>
    /// 设置眼睛消失
    /// </summary>
    public void SetIconAndLineDisappear()
    {
        if (canSeeWallLine != null)
        {
            canSeeWallLine.gameObject.SetActive(false);
        }

        if (eye != null)
        {
            eye.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 清除看得见的墙边线
    /// </summary>
    public void ClearCanSeeWallLine()
    {
        // Collapses both points to the origin instead of deactivating the object.
        LineRenderer lr = canSeeWallLine.gameObject.GetComponent<LineRenderer>();
        if (lr != null)
        {
            lr.SetPosition(0, Vector3.zero);
            lr.SetPosition(1, Vector3.zero);
        }
    }

    /// <summary>
    /// 可见线
    /// </summary>
    public Transform CanSeeWallLine()
    {
        return canSeeWallLine;
    }

    public string Id
    {
        get
        {
            // Forwards to the model. Reading with no model yields an empty string, and setting
            // with no model is ignored.
            return drawPoint == null ? string.Empty : drawPoint.Id;
        }
        set
        {
            if (drawPoint != null)
            {
                drawPoint.Id = value;
            }
        }
    }

    public HouseComponent Model
    {
        get
        {
            return drawPoint;
        }
        set
        {
            // Values that are not DrawPoint instances are ignored, and the previous model is kept.
            DrawPoint model = value as DrawPoint;
            if (model != null)
            {
                this.drawPoint = model;
                RefreshData();
            }
        }
    }

    public void ResetInit()
    {
        // Resets the model, then moves the transform to the model's new centre.
        this.drawPoint.ResetInit();
        RefreshData();
    }

    public void RefreshData()
    {
        this.point.position = drawPoint.Center;
    }

    public void Release()
    {
        // Returns the point's GameObject to the pool and unsubscribes from "BUILDROOM". The click
        // handlers set in the constructor are not removed here.
        Singleton<ResourcesHelper>.Instance.ReturnObjectToPool(point.gameObject);
        EventDispatcher.RemoveListener<RoomController>("BUILDROOM", BuildRoomInit);
    }

    #region 对齐处理
    private static GoDelegate uk;
    /// <summary>
    /// Filled from the house vertices by SetAlignPointsOfHouse and emptied by ResetPosition.
    /// </summary>
    private List<Vector3> AlignPointsOfHouse; //可吸附的户型点.
    public string AlignId { get; set; }

    public void BuildSegments(bool isneedrestart = false)
    {
        // Without a restart, the cached segments are reused. A restart always rebuilds them.
        if (!isneedrestart)
        {
            if (alignSegments == null)
            {
                alignSegments = ComponentAlignHelper.BuildAlignSegments(0);
            }
        }
        else
        {
            alignSegments = ComponentAlignHelper.BuildAlignSegments(0);
        }
    }

    public float AlignLimit { get; set; }

    public void Align(string alignId)
    {
        WallManager wMgr = HouseDriver.Instance.WMgr;
        // Only ids known to the wall manager take effect. An unknown id keeps the previous
        // alignment.
        if (wMgr.Controllers.ContainsKey(alignId))
        {
            WallBase wBase = HouseHelper.House.FindCurrentLevelWall(alignId);
            this.alignV1 = wBase.V1.P;
            this.alignV2 = wBase.V2.P;
            AlignId = alignId;
        }

    }

    /// <summary>
    /// Dropping the segments after alignment forces the next AlignCheck to rebuild them from the
    /// current walls.
    /// </summary>
    public void AlignAvailable()
    {
        CalculateMargin();
        //对齐完成
        alignSegments = null;
    }

    public void AlignCheck(Vector3 worldPosition)
    {
        BuildSegments();
        // Passes this controller to the helper, so the helper's result is applied through this
        // object's alignment members.
        ComponentAlignHelper.AlignWallCheck(worldPosition, alignSegments, this);
    }

    public void AlignCheck(Vector3 worldPosition, float distance)
    {
        BuildSegments();
        ComponentAlignHelper.AlignWallCheck(worldPosition, alignSegments, this, distance);
    }

    public void SetAlignPointsOfHouse()
    {
        AlignPointsOfHouse = new List<Vector3>();
        AlignPointsOfHouse.AddRange(HouseHelper.Vertex2Point());
    }

    public void AlignMove(Vector3 worldPosition)
    {
        Vector3 projectPoint = Vector3.zero;
        // A zero-length segment, including the zeroed one left by DeAlign, leaves the point where
        // it is.
        if (alignV1 == alignV2)
        {
            return;
        }
        // Clamps the point onto the aligned wall's segment and writes it to both the model and the
        // transform.
        projectPoint = MathHelper.ProjectPointOnLineSegment(alignV1,alignV2,worldPosition);

        drawPoint.Center = projectPoint;
        point.position = drawPoint.Center;
    }

    public void DeAlign()
    {
        AlignId = string.Empty;
        alignV1 = alignV2 = Vector3.zero;
    }

    public bool IsAvailable()
    {
        bool r = false;
        if (!string.IsNullOrEmpty(AlignId))
        {
            // Without an alignment id, this is false and the helper is never consulted.
            r = ComponentAlignHelper.AlignWall(AlignId);
        }

        return r;
    }

    public void Move(Vector3 worldPosition)
    {
        // Flattens y to 0 so the point stays on the floor plane.
        worldPosition.y = 0f;
        drawPoint.Center = worldPosition;
        point.position = drawPoint.Center;
    }
    #endregion
    #region 拖拽

    public bool CanDrag()
    {
        // Always false, so BeginDrag2D, Draging2D and EndDrag2D each return at their first check.
        return false;
    }

    public void BeginDrag2D()
    {
        if (!CanDrag())
        {
            return;
        }

        ShowDrawPoints(true);
        beginDragPosition = drawPoint.Center;
        downWorldPosition = HouseDriver.Instance.CMgr.Camera2D.ScreenToWorldPoint(Input.mousePosition);
        DeAlign();
    }

    public void Draging2D()
    {
        if (!CanDrag())
        {
            return;
        }
        Vector3 move = HouseDriver.Instance.CMgr.Camera2D.ScreenToWorldPoint(Input.mousePosition);

        // Example: with the drag starting at (1,0,1), the mouse first at (5,0,5) and now at
        // (6,0,5), the target is (2,0,1).
        Vector3 worldPosition = beginDragPosition + (move - downWorldPosition);
        AlignCheck(worldPosition);

        if (string.IsNullOrEmpty(AlignId))
        {
            Move(worldPosition);
        }
        else
        {
            AlignMove(worldPosition);
        }

    }

    public void EndDrag2D()
    {
        if (!CanDrag())
        {
            return;
        }
        // If the alignment is not valid when the drag ends, the point reverts to where the drag
        // began.
        if (!IsAvailable())
        {
            drawPoint.Center = beginDragPosition;
            point.transform.position = drawPoint.Center;
        }
    }



    #endregion

    #region 面积限制
    public void MarginLine(bool isShow)
    {
    }

    public void CalculateMargin()
    {
    }
    #endregion
    public bool IsSelected
    {
        get;
        set;
    }

    public Vector3[] SelectArea
    {
        get;
        set;
    }

    public float[] SelectParamsValue
    {
        get;
        set;
    }

    public void Select()
    {
    }


    public void DeSelect()
    {
    }

    #region 画墙在墙体的敏感点
    public WallBase GetWallBaseForDrawWallsInTheWall(List<WallBase> walls, ref float offset)
    {
        WallBase component = null;
        Vertex sensitiveVertext = null;
        string roomName = string.Empty;

        // Applies only while a wall is selected. The early returns below leave offset unchanged,
        // and the later failure path resets it to 0.
        if (!string.IsNullOrEmpty(model.SelectWallId))
        {
            component = walls.Find(w => model.SelectWallId.Equals(w.Id));
            if (component == null)
            {
                return null;
            }
            //StartPos此时也不能代表真正对应的墙体起始点.
            Vector3 startPos = model.StartPosBeforeModify;
            // StartPosBeforeModify must sit on one end of the selected wall. V1 gives an offset of
            // minus half the thickness constant, V2 plus half.
            if (!startPos.EqualsWithEpsilonLower(component.V1.P, 0.001f) && !startPos.EqualsWithEpsilonLower(component.V2.P, 0.001f))
            {
                return null;
            }

            if (component.V1.P.EqualsWithEpsilonLower(startPos, 0.001f))
            {
                sensitiveVertext = component.V1;
                offset = -Config3D.WALL_TICKNESS / 2; //虚墙往左
            }
            else if (component.V2.P.EqualsWithEpsilonLower(startPos, 0.001f))
            {
                sensitiveVertext = component.V2;
                offset = Config3D.WALL_TICKNESS / 2; //虚墙往右
            }
        }
        //在墙体画墙的时候
        if (component != null && sensitiveVertext != null)
        {
            List<WallBase> walls2 = HouseHelper.House.FindWallListByVertexID(sensitiveVertext.Id);
            // The wall is returned only when its start vertex joins exactly two walls with the
            // same or opposite direction, and RoomWallCount reports a room name. Direction vectors
            // are compared exactly, not within a tolerance.
            if (walls2 != null && walls2.Count == 2)
            {
                if (walls2[0].GetDirection() == walls2[1].GetDirection() || walls2[0].GetDirection() == -walls2[1].GetDirection())
                {
                    HouseHelper.RoomWallCount(component.V1.P, component.V2.P, out roomName);
                }
            }
        }
        if (!string.IsNullOrEmpty(roomName))
        {
            return component;
        }
        //若查询无效偏移量设为0.
        offset = 0;
        return null;
    }

    public WallBase GetCommonWallWallBase(List<WallBase> walls)
    {
        // Returns the first wall whose line lies within WallThickness × TicknessHalf of both
        // StartPos and EndPos, as measured by MathHelper.PointToLine. That is a new segment lying
        // along an existing wall.
        WallBase wall = walls.Find(w => MathHelper.PointToLine(w.V1.P, w.V2.P, model.StartPos) <= model.WallThickness * Config3D.TicknessHalf &&
               MathHelper.PointToLine(w.V1.P, w.V2.P, model.EndPos) <= model.WallThickness * Config3D.TicknessHalf);

        return wall;
    }

    //画墙在敏感点分割
    public WallBase getWallBaseOfDrawPointInComponentPoint(List<WallBase> walls, Vector3 dirct)
    {
        bool isContain = false;
        Vector3 sensitiveVertext = Vector3.zero;
        // StartPos has to coincide with a component vertex within 0.001. Otherwise there is
        // nothing to split and null comes back.
        List<Vector3> vertexs = HouseHelper.GetComponentVertexs();
        foreach (Vector3 vertex in vertexs)
        {
            if (vertex.EqualsWithEpsilonLower(model.StartPos, 0.001f))
            {
                isContain = true;
                sensitiveVertext = vertex;
                break;
            }
        }
        if (!isContain)
        {
            return null;
        }

        var wallList = walls.FindAll(wall => wall.V1.P.EqualsWithEpsilonLower(model.StartPos, 0.001f) || wall.V2.P.EqualsWithEpsilonLower(model.StartPos, 0.001f));
        if (wallList == null || wallList.Count == 0)
        {
            return null;
        }

        WallBase resultWall = null;
        float distance = 0;
        // Among walls touching StartPos, keeps the one whose touching end is nearest the matched
        // vertex, with distances rounded to 3 decimals. The strict < keeps the earlier wall on a
        // tie.
        foreach (WallBase wall in wallList)
        {
            if (wall.V1.P.EqualsWithEpsilonLower(model.StartPos, 0.001f))
            {
                if (resultWall == null)
                {
                    resultWall = wall;
                    distance = (float)Math.Round(Vector3.Distance(wall.V1.P, sensitiveVertext), 3);
                }
                else
                {
                    float distances = (float)Math.Round(Vector3.Distance(wall.V1.P, sensitiveVertext), 3);
                    if (distances < distance)
                    {
                        resultWall = wall;
                        distance = distances;
                    }
                }
            }
            else
            {
                if (resultWall == null)
                {
                    resultWall = wall;
                    distance = (float)Math.Round(Vector3.Distance(wall.V2.P, sensitiveVertext), 3);
                }
                else
                {
                    float distances = (float)Math.Round(Vector3.Distance(wall.V2.P, sensitiveVertext), 3);
                    if (distances < distance)
                    {
                        resultWall = wall;
                        distance = distances;
                    }
                }
            }
        }
        // Splits only when the chosen wall is not on the same line as dirct and the gap is below
        // the wall's thickness.
        if (!resultWall.GetDirection().EquatableSameLine(dirct) && distance < resultWall.Tickness)
        {
            float offset = 0;
            if (resultWall.V2.P.EqualsWithEpsilonLower(model.StartPos, 0.001f))
            {
                offset = -Config3D.WALL_TICKNESS / 2; //虚墙往左
            }
            else
            {
                offset = Config3D.WALL_TICKNESS / 2; //虚墙往右
            }
            // The split point lies half the thickness constant inward from StartPos. Example: for
            // a wall from (0,0,0) to (4,0,0) with StartPos at V2 and constant t, the split is at
            // (4 − t/2, 0, 0). StartPos is then moved there, and the wall reference from before
            // the split is returned.
            Vector3 spiltPoint = model.StartPos + (resultWall.GetDirection() * offset);
            HouseDriver.Instance.WMgr.SpilteWall(resultWall.V1.P, resultWall.V2.P, spiltPoint, VertexEnum.WallPoint);
            model.StartPos = spiltPoint;
            return resultWall;
        }
        return null;
    } 
    #endregion

    //自动修改眼睛的位置
    public void ModifyEyePosition(Vector3 vector3)
    {
        // Shifts only the eye. The side icons and the visible-wall line are not moved with it.
        eye.position += vector3;
    }

}
