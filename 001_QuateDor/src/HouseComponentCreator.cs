/*
 * Drives the drag-to-create flow for house parts. The constructor subscribes DragCreateComponent
 * to the "DragCreateCom" event, and that handler builds a model and its controller and keeps an
 * aligning controller as the pending part. While a part is pending, UpdateCurrentAlignComponent
 * moves it to the mouse point in the 2D view and Draw2D renders it. EndCurrentAlignComponent then
 * either commits the part through a create command with an undo record or drops it; in both cases
 * it releases the drag controller and clears the pending part.
 */
using UIControl;
using UnityEngine;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Models.Interface;

public class HouseComponentCreator
{
    //用于产生新构件 由2D添加构件按钮触发 随后2D平面层的点击会产生alignObj 待鼠标左键松开后产生并进行绑点
    IAlign currentAlignthe;//新产生的构件
    public IAlign Align
    {
        //产生的构件
        get { return currentAlignthe; }
    }

    public HouseComponentCreator()
    {
        EventDispatcher.AddListener<ComponentEnum>("DragCreateCom", DragCreateComponent);
    }

    public void Draw2D()
    {
        if (currentAlignthe != null) { (currentAlignthe as IDraw2D).Draw2D(); }
    }

    public void UpdateCurrentAlignComponent()
    {
        if (currentAlignthe != null)
        {
            // 将对齐点的偏移量加上鼠标位置
            Vector3 worldP = Singleton<HouseDriver>.Instance.CMgr.Camera2D.ScreenToWorldPoint(Input.mousePosition + Global3D.AlignOffset);
            currentAlignthe.AlignCheck(worldP);
            if (!string.IsNullOrEmpty(currentAlignthe.AlignId))
            {
                //如果找到了该点，直接对齐
                currentAlignthe.AlignMove(worldP);
            }
            else if ((currentAlignthe as IBoundAlign) is IBoundAlign bAlign && bAlign.IsBoundAlign)
            {
                //如果找到了边，并且支持对齐
                bAlign.BoundAlignMove(Singleton<HouseDriver>.Instance.CMgr.Camera2D.ScreenToWorldPoint(Input.mousePosition + Global3D.AlignOffset));
            }
            else
            {
                //如果什么都没有找到 正常移动
                currentAlignthe.Move(Singleton<HouseDriver>.Instance.CMgr.Camera2D.ScreenToWorldPoint(Input.mousePosition + Global3D.AlignOffset));
            }
            // Margins of bounded parts are shown on every update, whichever move mode was used.
            if (currentAlignthe is BoundComponentController bcc)
            {
                bcc.ShowMargin(true);
            }
        }
    }

    public void EndCurrentAlignComponent()
    {
        if (currentAlignthe != null)
        {
            // A part placed where IsAvailable fails is not created; the component UI is shown
            // again instead.
            if (currentAlignthe.IsAvailable())
            {
                //新建门洞处理 如果当前有闭合中的DoorPoint 取消创建
                BoundComponentController bcc = currentAlignthe as BoundComponentController;
                bool HasCreatingDoorPoint = bcc != null && bcc.Model.Type.ToString().Contains("Door");
                bool HouseHasCreatingDoorPoint = Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController().DrawPoint.Center.EqualsWithEpsilonLower(Config3D.UnInitVector3, 0.001f);
                bool HasCreatingCurDoorPoint = DoorPointUI.Instance.ShowPoints.Count > 0;
                // A door-type part (model type name containing "Door") is refused in two cases:
                // the EqualsWithEpsilonLower check of the draw point's Center against
                // Config3D.UnInitVector3 (tolerance 0.001) is false, or DoorPointUI still shows
                // points.
                if (HasCreatingDoorPoint && (!HouseHasCreatingDoorPoint || HasCreatingCurDoorPoint))
                {
                    UIPage.ShowPage<DebugShow>("当前有房门或门洞未闭合");
                }
                else
                {
                    currentAlignthe.AlignAvailable();
                    //在这一步 动态创建的alignOb已经完成了对齐设置
                    IController controller = currentAlignthe as IController;
                    // AlignAvailable has already finalized alignment here, and the undo entry is
                    // recorded only after Execute.
                    ICommand createCommand = Singleton<HouseComponentCommandRoute>.Instance.GetCreateCommand(controller.Model);
                    createCommand.Execute();
                    Singleton<HouseDriver>.Instance.UndoRedo.AddCommand(new HouseCommand());
                    CurveWallController cwc = currentAlignthe as CurveWallController;
                    {
                        //这一步获取字典中被创建的控制器 设置其对齐点
                        if (bcc != null)
                        {
                            // The created controller is stored under the same Id, and it takes the
                            // alignV1/alignV2 values from the drag controller, which is released
                            // below.
                            BoundComponentController bcl = Singleton<HouseDriver>.Instance.HMgr.Controllers[bcc.Id] as BoundComponentController;
                            if (bcl != null)
                            {
                                bcl.alignV1 = bcc.alignV1;
                                bcl.alignV2 = bcc.alignV2;
                            }

                        }
                        else if (cwc != null)
                        {
                            CurveWallController cwl = Singleton<HouseDriver>.Instance.HMgr.Controllers[cwc.Id] as CurveWallController;
                            if (cwc != null)
                            {
                                cwl.alignV1 = cwc.alignV1;
                                cwl.alignV2 = cwc.alignV2;
                            }
                        }
                    }
                    // CreateEnd is raised only for bound parts and curved walls.
                    if (bcc != null) { OnCreateEnd(bcc.Id); }
                    else if (cwc != null) { OnCreateEnd(cwc.Id); }
                }
            }
            else
            {
                UIManager.Instance.DrawUI.ShowComponentUI(true);
            }
            (currentAlignthe as IController).Release();
        }
        currentAlignthe = null;
    }

    /// <summary>
    /// Walls, rooms and controllers without IAlign never become the pending part, and any earlier
    /// pending part then stays in place.
    /// </summary>
    void DragCreateComponent(ComponentEnum type)
    {
        HouseComponent hc = HouseComponentFactory.Create(type);//数据部分
        if (null == hc) { return; }
        IController controller = ControllerFactory.Create(hc);//逻辑部分
        if (controller != null)
        {
            if (type != ComponentEnum.WallBase && type != ComponentEnum.Room)
            {
                //实现对齐接口的 赋值给currentAlignthe
                IAlign currentAlign = controller as IAlign;
                if (currentAlign != null)
                {
                    this.currentAlignthe = currentAlign;
                }
            }
        }
        if (controller is BoundComponentController controller1)
        {
            // Margins are shown for any bounded controller made here, even one that does not
            // become the pending part.
            controller1.ShowMargin(true);
        }
    }

    public void OnCreateEnd(string id)
    {
        // With no subscriber CreateEnd is null and the id is dropped.
        if (CreateEnd != null)
        {
            CreateEnd(id);
        }
    }

    public System.Action<string> CreateEnd;
}
