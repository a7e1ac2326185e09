/*
 * Drives one FictitiousWallBase model in 2D drawing: it holds the model and its view, keeps a
 * select area, shows the length and angle labels, and edits the wall length through the numeric
 * keypad. Setting Model swaps the model and recomputes the select area and the 2D view. Select and
 * DeSelect update the labels and broadcast CalculateCurve. EnterEdit snapshots the current length
 * so that ApplyEdit can tell whether a value changed and push an undo command. OffsetLength moves
 * the shared draw point along the wall and, depending on how many walls meet at the moved vertex,
 * stretches a wall, slides a vertex, absorbs a neighbouring wall or ends drawing and queues a room
 * rebuild.
 */
using System.Collections.Generic;
using UnityEngine;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Utils;
using QuateDor.ZHouse.Models.Interface;

public class FictitiousWallBaseController : IController, ISelect, IEdit
    , IOffsetLength, IOffsetWidth, IOffsetHeight
{

    /// <summary>
    /// While this is true, Select returns at once, so the wall cannot be selected.
    /// </summary>
    private bool inFictitiousWall;
    public bool InFictitiousWall { get => inFictitiousWall; set => inFictitiousWall = value; }
    public WallBaseView view;


    //如果是一个带物体的户型墙，那么这就是物体的View
    protected GameObject wallBearingGo;

    protected FictitiousWallBase wallBase;
    public FictitiousWallBase Wall { get => wallBase; }

    /// <summary>
    /// Snapshot of EditParamsValue taken by EnterEdit and RefreshEditData. ApplyEdit compares new
    /// values against it.
    /// </summary>
    private int[] oldValue;

    private Template2<Template2<Vector3>> combineWallV;


    public void SetView(WallBaseView view)
    {
        this.view = view;
    }

    public string Id
    {
        get
        {
            // Without a model the Id reads as an empty string, and setting it is ignored.
            if (wallBase != null) return wallBase.Id;
            return string.Empty;
        }
        set
        {
            if (wallBase != null)
            {
                // SizeHelper is told about the change while the model still carries the old Id, so
                // its data moves to the new key.
                SizeHelper.ModifyId(wallBase.Id, value);
                wallBase.Id = value;
            }
        }
    }

    public HouseComponent Model
    {
        get { return wallBase; }
        set
        {
            // Values that are not a FictitiousWallBase, null included, are ignored and leave the
            // current model in place.
            FictitiousWallBase wall = value as FictitiousWallBase;
            if (wall != null)
            {
                // The SizeHelper entry moves from the old model's Id to the new one's before the
                // swap. RefreshData then rebuilds the select area and the 2D view for the new
                // endpoints.
                if (wallBase != null)
                    SizeHelper.ModifyId(wallBase.Id, value.Id);
                wallBase = wall;
                RefreshData();
            }
        }
    }

    public void Release()
    {

        // SelectShow reads wallBase, so the highlight has to be hidden before the model is cleared
        // below.
        SelectShow(false);
        if (view != null)
        {
            view.Release();
        }

        wallBase = null;
        Id = null;
        if (wallBearingGo != null)
        {
            // The reference is dropped after returning the object, so a second Release does not
            // hand it to the pool again.
            Singleton<ResourcesHelper>.Instance.ReturnObjectToPool(wallBearingGo);
            wallBearingGo = null;
        }
    }

    public void RefreshData()
    {
        // The select area comes first, then the 2D view. Both read the current model's endpoints.
        CalculateSelectArea();

        To2DRenderer();
    }


    public bool IsSelected { get; set; }

    private Vector3[] selectArea;

    public Vector3[] SelectArea
    {
        get
        {
            // Pads the cached area as the 2D camera zooms out. There is no padding up to an
            // orthographic size of 10, then 0.1 per unit above it, clamped to 1.5. For example,
            // size 20 gives 1.0 and size 30 gives 2.0, clamped to 1.5. selectArea is filled only
            // by CalculateSelectArea, so a model must have been set first.
            float halfOfExpandScale;
            if (Singleton<HouseDriver>.Instance.CMgr.Camera2D.orthographicSize > 10)
            {
                halfOfExpandScale = (Singleton<HouseDriver>.Instance.CMgr.Camera2D.orthographicSize - 10) * 0.1f;
            }
            else
            {
                halfOfExpandScale = 0;
            }
            halfOfExpandScale = Mathf.Clamp(halfOfExpandScale, 0, 1.5f);

            return selectArea.BoundExpand(halfOfExpandScale);
        }
    }

    public float[] SelectParamsValue { get; set; }

    public void Select()
    {
        // A wall flagged InFictitiousWall cannot be selected: neither IsSelected nor any label
        // changes.
        if (InFictitiousWall) return;

        IsSelected = true;
        SelectShow(true);

        Vector3 vector3StartPos = Wall.V1.P;
        Vector3 vector3EndPos = Wall.V2.P;
        UIManager.Instance.DrawUI.SetLength(Wall.GetInWallLength(false).ToString());

        Vector3 dir = (vector3EndPos - vector3StartPos).normalized;



        // The angle is measured against the reversed direction of the first current-level wall
        // that touches the start point within epsilon, or against +X when no wall does.
        Vector3 dir2 = Vector3.right;//墙体长度UI默认角度方向
        List<WallBase> walls = HouseHelper.House.GetCurrentWalls();

        WallBase wb = walls.Find((w) => { return w.V1.P.EqualsWithEpsilonLower(vector3StartPos) || w.V2.P.EqualsWithEpsilonLower(vector3StartPos); });

        if (wb != null)
        {
            dir2 = -wb.GetDirection();
        }

        // Vector3.Angle gives 0 to 180 degrees, which is then rounded to whole degrees. For
        // example, a wall running along +Z with no touching wall gives 90.
        int angle = Mathf.RoundToInt(Vector3.Angle(dir2, dir));

        UIManager.Instance.DrawUI.SetAngle(angle.ToString());

        //计算角度及位置
        Vector3 angleCheckPoint3 = vector3StartPos + dir * 0.3f;//90度方向确定
        Vector3 angleCheckPoint4 = vector3StartPos + dir2 * 0.3f;//修改后默认角度方向确定 

        EventDispatcher.Trigger("CalculateCurve", vector3StartPos, angleCheckPoint3, angleCheckPoint4, angle);
    }

    public void DeSelect()
    {
        IsSelected = false;
        SelectShow(false);
        UIManager.Instance.DrawUI.ShowWallLabel(false);
        // Sends Config3D.UnInitVector3 and zeros instead of real points and an angle.
        EventDispatcher.Trigger("CalculateCurve", Config3D.UnInitVector3, Vector3.zero, Vector3.zero, 0);
    }

    public bool IsEditing { get; set; }

    public string[] EditParams
    {
        get
        {
            return Config3D.WALLPUBLIC_PARAMS;
        }
    }

    private int getHeight()
    {
        // Forces the model height to Config3D.WALL_HEIGHT whenever its rounded value differs, so
        // the result is the rounded height after any reset.
        if (wallBase.Height.Round2Int() != Config3D.WALL_HEIGHT)
        {
            wallBase.Height = Config3D.WALL_HEIGHT;
            return wallBase.Height.Round2Int();
        }
        else
        {
            return wallBase.Height.Round2Int();
        }

    }

    public int[] EditParamsValue
    {
        get
        {
            // The single entry is the wall's in-wall length. The setter compares the length of
            // value with EditParams, and a mismatch is logged and dropped before ApplyEdit runs.
            return new int[] { wallBase.GetInWallLength(false) };
        }
        set
        {
            if (value.Length != EditParams.Length)
            {
                Debug.Log("参数不匹配");
                return;
            };

            ApplyEdit(value);
        }
    }




    public float[] EditParamsValueMeath(bool isuishow = false)//为了计算属性的微小改变
    {
        return new float[] { wallBase.GetInWallLength(isuishow) };
    }

    public float[] EditParamsValue2
    {
        get
        {
            return new float[] { wallBase.GetInWallLength(false) };
        }
        // Assigning EditParamsValue2 always throws; only its getter can be used.
        set { throw new System.Exception(); }
    }

    public void EnterEdit()
    {

        IsEditing = true;

        // The snapshot is taken before the keypad opens, because ApplyEdit compares each submitted
        // value against it.
        oldValue = EditParamsValue;


        NumkeyUI.Instance.Display(this, 0, true);

        SelectShow(false);
        DisableSetWallLength();
        //更新墙体长度数值改变处理
        EventDispatcher.RemoveListener<int>("PropertyChange", OnPropertyChange);
        EventDispatcher.AddListener<int>("PropertyChange", OnPropertyChange);
    }

    public void RefreshEditData()
    {
        // Re-arms editing without reopening the keypad. It takes a fresh snapshot, makes this the
        // current edit target and refreshes the keypad labels. OffsetLength and InsertOtherWall
        // call it on the replacement wall held by WMgr.FictitiousWallBC.
        IsEditing = true;

        oldValue = EditParamsValue;

        SelectHelper.currentEdit = this;
        NumkeyUI.Instance.UpdateTapLabel(this);
    }

    /// <summary>
    /// 属性改变时，如果墙体长度发生改变，则把修改墙体长度功能禁止使用，并关闭监听墙体长度修改功能的属性【这些禁用功能应该做在Display函数内部】
    /// </summary>
    public void OnPropertyChange(int index)
    {
        // Ignored outside editing. Index 0 is the length, the only entry of EditParamsValue, and
        // it re-runs the length rule; any other index only refreshes the keypad.
        if (!IsEditing)
        {
            return;
        }

        if (index != 0)
        {
            NumkeyUI.Instance.RefreshSetWallUI();
            return;
        }

        DisableSetWallLength();
    }

    private void DisableSetWallLength()
    {
        // Length setting stays available for a drawing-point wall. Otherwise it is allowed only
        // when the last created wall is this wall and is not a room wall; in every other case it
        // is forbidden.
        if (wallBase.IsDrawingPointWall())//如果当前墙体是绘制点墙体，则可用
        {
            NumkeyUI.Instance.RefreshSetWallUI();
            return;
        }

        WallBaseController wcontroller = Singleton<HouseDriver>.Instance.WMgr.LastWall();//已创建的最后一面墙
        string id;
        bool isRoomWall = HouseHelper.IsRoomWall(wcontroller.Id, out id);//是否为房间墙

        if (isRoomWall || wcontroller.Id != this.Id)//如果已创建的最后一面墙为房间墙或者当前被编辑的墙体，应该禁用太快功能
        {
            NumkeyUI.Instance.ForbidSetWallLengthUI();
        }
        else
        {
            NumkeyUI.Instance.RefreshSetWallUI();
        }
    }

    /// <summary>
    /// 只处理按钮事件
    /// </summary>
    /// <returns></returns>
    public bool ApplyEdit(int[] value)
    {

        bool isChange = false;

        int i = 0;
        // Counts the positions where the new value equals the snapshot, so value needs at least
        // oldValue.Length entries.
        for (int j = 0; j < oldValue.Length; j++)
        {
            if (oldValue[j] == value[j])
            {
                i++;
            }
        }


        // A change means a non-empty value that differs in at least one position. For example, a
        // snapshot of {3000} and a value of {3200} give i = 0, so isChange is true. Only an undo
        // command is pushed; the value itself is not written into the model here.
        if (value.Length > 0 && i != oldValue.Length)
        {
            isChange = true;
        }


        if (isChange)
        {
            Singleton<HouseDriver>.Instance.UndoRedo.AddCommand(new HouseCommand());
        }


        return isChange;
    }

    public void ExitEdit()
    {
        // Only an active edit closes the keypad and re-enables selection, so a second ExitEdit
        // call does nothing.
        if (IsEditing)
        {
            IsEditing = false;
            NumkeyUI.Instance.Close();
            SelectHelper.CanSelect = true;
        }
    }
    #region 修改墙体长度

    /// <summary>
    /// 插入其它墙体（原已完成墙体）
    /// </summary>
    /// <param name="wallBase"></param>
    /// <param name="vector3StartPos"></param>
    /// <param name="offset"></param>
    /// <param name="vertex"></param>
    private void InsertOtherWall(WallBase wallBase,Vertex vector3StartPos,float offset,Vertex vertex)
    {
        // In this method, wallBase is the parameter: the neighbouring wall being absorbed, not
        // this controller's model. vector3StartPos is the fixed end of the fictitious wall, and
        // vertex is the shared vertex the draw point sat on.
        DrawPointController dc = Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController();

        //在模型层删除另一面墙体中绘制点的墙体,在逻辑层中删除墙体和墙体对应的起始顶点
        Singleton<HouseDriver>.Instance.VMgr.Delete(vertex.Id);//先删除顶点实例
        // The vertex is deleted first, then the wall's controller entry and the wall itself, so
        // the draw point moves only after the old junction is gone.
        Singleton<HouseDriver>.Instance.WMgr.Controllers.Remove(wallBase.Id);//删除对应的墙体实例
        HouseHelper.House.RemoveWallToCurrentLevel(wallBase);


        //移动绘制点到离VMgr距离比较近的顶点处（绘制点的对齐ID需要更新）
        dc.ModifyDrawPointOffset(offset * (vertex.P - vector3StartPos.P).normalized, true);
        // The draw point has just moved by offset along the direction from the fixed end to the
        // old vertex, so a negative offset moves it back toward the fixed end. Whether a vertex
        // already sits at its new centre decides the branch below.
        Vertex endVertex = HouseHelper.House.FindCurrentLevelVertex(dc.DrawPoint.Center);
        Singleton<HouseDriver>.Instance.HMgr.UpdateDrawPointAlignID();
        // The align id is refreshed twice, once in general and once against the fixed end.
        Singleton<HouseDriver>.Instance.HMgr.UpdateDrawPointAlignID(vector3StartPos);



        //创建表面的虚拟墙体
        #region 创建虚拟墙体
        if (endVertex == null)
        {

            // With no vertex at the new spot, a new fictitious wall of Config3D.WALL_TICKNESS is
            // created from the fixed end to whatever the lookup returns there. The drawing model
            // records both ends.
            Vertex vertex2 = HouseHelper.House.FindCurrentLevelVertex(dc.DrawPoint.Center);
            Singleton<HouseDriver>.Instance.WMgr.CreateFictitiousWallHandler(vector3StartPos, vertex2, Config3D.WALL_TICKNESS);
            Singleton<HouseDrawingModel>.Instance.StartPos = vector3StartPos.P;
            Singleton<HouseDrawingModel>.Instance.EndPos = dc.DrawPoint.Center;

            if (Singleton<HouseDriver>.Instance.WMgr.FictitiousWallBC.wallBase != null)
            {
                UIManager.Instance.DrawUI.SetLength(Singleton<HouseDriver>.Instance.WMgr.FictitiousWallBC.wallBase.GetInWallLength(false).ToString());
            }

        }
        else
        {
            // The draw point landed on an existing vertex, so the current fictitious wall is
            // cleared and isDrawAfterFictitiousWall is set instead of making a new wall.
            if (Singleton<HouseDriver>.Instance.WMgr.FictitiousWallBC != null)
            {
                HouseDrawingModel.isDrawAfterFictitiousWall = true;
                Singleton<HouseDriver>.Instance.WMgr.FictitiousWallBC = null;

                UIManager.Instance.DrawUI.ShowWallLabel(false);
            }
        }

        // The keypad is pointed at the new fictitious wall only if a fictitious wall was being
        // edited.
        if (SelectHelper.currentEdit != null && SelectHelper.currentEdit is FictitiousWallBaseController)
        {
            if (Singleton<HouseDriver>.Instance.WMgr.FictitiousWallBC != null)
            {
                Singleton<HouseDriver>.Instance.WMgr.FictitiousWallBC.RefreshEditData();
                UIManager.Instance.DrawUI.SetLength(Singleton<HouseDriver>.Instance.WMgr.FictitiousWallBC.wallBase.GetInWallLength(false).ToString());
            }
        }


        #endregion

        // The eye position and the visible wall line follow the moved draw point.
        dc.UpdateEyePosition();
        dc.UpdateCanSeeWallLine();
    }
    public void OffsetLength(float offset)
    {
        // A zero offset changes nothing.
        if (offset == 0) return;

        Vertex vector3StartPos = null;
        Vertex vector3EndPos = null;

        Vector3 dir = Vector3.zero;

        DrawPointController drawPointController = Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController();

        // The end of this wall that coincides with the draw point becomes the moving end, and the
        // other end stays fixed. If neither end matches, a debug page is shown and nothing
        // changes.
        if (drawPointController.GetPosition().EqualsWithEpsilonLower(Wall.V1.P))
        {
            vector3StartPos = Wall.V1;
            vector3EndPos = Wall.V2;
        }
        else if (drawPointController.GetPosition().EqualsWithEpsilonLower(Wall.V2.P))
        {
            vector3StartPos = Wall.V2;
            vector3EndPos = Wall.V1;
        }



        if (vector3StartPos == null || vector3EndPos == null)
        {
            UIControl.UIPage.ShowPage<DebugShow>("当前墙体不能修改墙长");
            return;
        }

        // The walls meeting at the moving vertex choose the case. One wall is stretched or
        // absorbed; two walls sharing the vertex slide or get crossed. Any other count, or no
        // current fictitious wall, does nothing.
        List<WallBase> walllist= HouseHelper.House.FindWallListByVertexID(vector3StartPos.Id);

        if (Singleton<HouseDriver>.Instance.WMgr.FictitiousWallBC != null)
        {
            var wallModify = new WallModifyCommand_New();

            //确保墙体对象只有一个或者两个
            if (walllist.Count == 1)
            {
                if (offset < 0)//向墙体内部修改墙长
                {
                    // Shrinking by at least the neighbour's full length puts the draw point at or
                    // past its far end, so the wall is absorbed through InsertOtherWall and a room
                    // rebuild is queued. For example, with a wall of length 2, an offset of -2.5
                    // takes this path, while -1 only shortens it.
                    if (Mathf.Abs(offset) >= walllist[0].GetLength())
                    {
                        Debug.Log("修改多大，进入墙内"+ walllist[0].Id);
                        InsertOtherWall(walllist[0], vector3EndPos, offset, vector3StartPos);

                        Singleton<HouseDrawingModel>.Instance.RebuildRoom = true;
                        Singleton<IxdaDor.ProcessEvent>.Instance.AddEvent(IxdaDor.ProcessEventType.BuildRoom, null);
                    }
                    else
                    {
                        // The direction runs from the fixed end to the moving vertex, so a
                        // positive offset pushes the draw point outward and a negative one pulls
                        // it back. ExecuteLength receives the same offset, and WallLengthChange is
                        // queued with this controller's model.
                        drawPointController.ModifyDrawPointOffset(offset * (vector3StartPos.P - vector3EndPos.P).normalized, true);
                        wallModify.ExecuteLength(walllist[0], offset);
                        Singleton<IxdaDor.ProcessEvent>.Instance.AddEvent(IxdaDor.ProcessEventType.WallLengthChange, wallBase);
                    }

                }
                else//向墙体外部部修改墙长，暂不处理是否越过其他墙体了
                {
                    drawPointController.ModifyDrawPointOffset(offset * (vector3StartPos.P - vector3EndPos.P).normalized, true);
                    wallModify.ExecuteLength(walllist[0], offset);
                    Singleton<IxdaDor.ProcessEvent>.Instance.AddEvent(IxdaDor.ProcessEventType.WallLengthChange, wallBase);
                }
            }
            else if (walllist.Count == 2)//两面墙体共享一个顶点
            {
                // This is the target point for the moving vertex. For example, a moving vertex at
                // (0,0,0), a fixed end at (-3,0,0) and an offset of 1 give v = (1,0,0).
                Vector3 v = vector3StartPos.P + offset * (vector3StartPos.P - vector3EndPos.P).normalized;
                Dest.Math.Segment3 seg1 = new Dest.Math.Segment3(walllist[0].V1.P, walllist[0].V2.P);
                Dest.Math.Segment3 seg2 = new Dest.Math.Segment3(walllist[1].V1.P, walllist[1].V2.P);

                bool isDeleteVertex = false;

                // If v lies on either shared wall, within epsilon of zero distance, the vertex
                // slides along that wall. Otherwise the draw point crosses beyond both walls.
                if (seg1.DistanceTo(v).EqualsWithEpsilonLower(0) || seg2.DistanceTo(v).EqualsWithEpsilonLower(0))
                {
                    
                    // When no vertex already sits at v, the vertex controller is moved straight to
                    // v and the label is updated. Otherwise isDeleteVertex is set, and the vertex
                    // is only recorded in delateVertex.
                    Debug.Log("平移");
                    //先查询是否存在多个顶点在当前位置
                    if (HouseHelper.House.FindCurrentLevelVertex(v) == null)
                    {
                        //如果没有，直接修改顶点即可，不需要再修改绘制点了
                        (Singleton<HouseDriver>.Instance.VMgr.Controllers[vector3StartPos.Id] as VertexController).VValue = v;

                        //修改墙长数据
                        UIManager.Instance.DrawUI.SetLength( Singleton<HouseDriver>.Instance.WMgr.FictitiousWallBC.wallBase.GetInWallLength(false).ToString());
                    }
                    else
                    {
                        //如果有，需要删除该顶点关联关系，并修改重建房间。同时修改对齐绘制点id 
                        isDeleteVertex = true;
                        Singleton<HouseDrawingModel>.Instance.delateVertex = vector3StartPos;//这里不删除顶点
                    }


                    if (Singleton<HouseDriver>.Instance.WMgr.FictitiousWallBC.wallBase != null)
                    {
                        UIManager.Instance.DrawUI.SetLength(Singleton<HouseDriver>.Instance.WMgr.FictitiousWallBC.wallBase.GetInWallLength(false).ToString());
                    }

                    // The draw point follows by the same offset, and its recomputed align id
                    // decides the branch at the AlignId check below.
                    drawPointController.ModifyDrawPointOffset(offset * (vector3StartPos.P - vector3EndPos.P).normalized, true);
                    Singleton<HouseDriver>.Instance.HMgr.UpdateDrawPointAlignID(ref drawPointController);

                }
                else//越过墙体
                {
                    //先修改当前绘图功能得到房间重建，也就是删除当前顶点
                    //只是删除顶点，顶点上的墙体们不会删除
                    Singleton<HouseDrawingModel>.Instance.delateVertex = vector3StartPos;

                    Debug.Log("注意更新房间顶点信息");
                    //修改绘制点
                    drawPointController.ModifyDrawPointOffset(offset * (vector3StartPos.P - vector3EndPos.P).normalized, true);

                    // Clearing AlignId before recomputing it means only the new position
                    // determines the alignment.
                    drawPointController.AlignId = null;
                    Singleton<HouseDriver>.Instance.HMgr.UpdateDrawPointAlignID(ref drawPointController);

                    //当前处于墙上，处于放弃修改长度，一定是处于呼出绘制点模式情况下
                    Singleton<HouseDrawingModel>.Instance.RebuildRoom = true;//要重建房间哦
                }


                // Without alignment, drawing ends at once: the drawing model takes the fixed end
                // and the draw point as its ends, and DrawingEnd then BuildRoom are queued.
                if (string.IsNullOrEmpty(drawPointController.AlignId))//不存在对齐的墙体
                {
                    //更新消息数据，然后主动触发事件，绘制结束
                    //并重建房间墙
                    Debug.Log("越过墙体");
                    Singleton<HouseDrawingModel>.Instance.StartPos = vector3EndPos.P;
                    Singleton<HouseDrawingModel>.Instance.EndPos = drawPointController.DrawPoint.Center;

                    Singleton<IxdaDor.ProcessEvent>.Instance.AddEvent(IxdaDor.ProcessEventType.DrawingEnd, null);
                    Singleton<IxdaDor.ProcessEvent>.Instance.AddEvent(IxdaDor.ProcessEventType.BuildRoom, null);
                }
                else//存在对齐墙体
                {
                    Debug.Log("处于墙内");
                    //更新消息数据，然后主动触发事件，绘制结束
                    Singleton<HouseDriver>.Instance.HMgr.UpdateDrawPointAlignID(vector3EndPos);//更新绘制点的的对齐数据

                    // With alignment, a new fictitious wall is built from the fixed end to the
                    // vertex found at the draw point centre. The length label, the edit target and
                    // the draw point views are then refreshed.
                    Vertex endVertex = HouseHelper.House.FindCurrentLevelVertex(drawPointController.DrawPoint.Center);
                    Singleton<HouseDriver>.Instance.WMgr.CreateFictitiousWallHandler(vector3EndPos, endVertex, Config3D.WALL_TICKNESS);


                    if (Singleton<HouseDriver>.Instance.WMgr.FictitiousWallBC.wallBase != null)
                    {
                        UIManager.Instance.DrawUI.SetLength(Singleton<HouseDriver>.Instance.WMgr.FictitiousWallBC.wallBase.GetInWallLength(false).ToString());
                    }


                    if (SelectHelper.currentEdit != null && SelectHelper.currentEdit is FictitiousWallBaseController)
                    {
                        Singleton<HouseDriver>.Instance.WMgr.FictitiousWallBC.RefreshEditData();
                    }


                    drawPointController.UpdateEyePosition();
                    drawPointController.UpdateCanSeeWallLine();


                    // When v already had a vertex, the new fictitious wall is dropped and drawing
                    // ends with a room rebuild, so the room walls are updated in one pass.
                    if(isDeleteVertex)//注意一次性更新房间墙体
                    {
                        HouseDrawingModel.isDrawAfterFictitiousWall = true;
                        Singleton<HouseDriver>.Instance.WMgr.FictitiousWallBC = null;//表面创建了真实墙体则不需要隔墙定面了


                        Singleton<IxdaDor.ProcessEvent>.Instance.AddEvent(IxdaDor.ProcessEventType.DrawingEnd, null);
                        Singleton<IxdaDor.ProcessEvent>.Instance.AddEvent(IxdaDor.ProcessEventType.BuildRoom, null);
                    }
                }
            }
        }




    }

    #endregion




    #region 这东西暂时不能修改
    /// <summary>
    /// 修改墙体宽度，暂且不支持
    /// </summary>
    public void OffsetWidth(float offset)
    {

    }

    /// <summary>
    /// 修改墙体高度，暂且不支持
    /// </summary>
    public void OffsetHeight(float offset)
    {

    }

    #endregion

    public void CalculateSelectArea()
    {
        // Built by MeshHelper.GenVertices from both endpoints and half the thickness, then cached
        // for SelectArea. It must be recomputed whenever the endpoints move, which RefreshData
        // does.
        selectArea = MeshHelper.GenVertices(Wall.V1.P,
            Wall.V2.P, Wall.Tickness * 0.5f);
    }

    public void To2DRenderer()
    {
        // Drawing needs both a model and a view. SetView does not redraw, so a view attached after
        // Model shows nothing until RefreshData runs again.
        if (wallBase != null && view != null)
        {
            view.To2DRenderer(wallBase.V1.P, wallBase.V2.P);
        }
    }

    public void SelectShow(bool show)
    {
        // Highlighting goes through the SelectLineHelper singleton with the current model, which
        // Release relies on to hide it before clearing that model.
        Singleton<SelectLineHelper>.Instance.SelectShowWall(wallBase, show);
    }
}
