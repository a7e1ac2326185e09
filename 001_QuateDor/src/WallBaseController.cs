/*
 * Controls one wall model in the plan editor. Setting Model swaps the wall and redraws its
 * outline, label and bearing fill, and UpdateV redraws when a wall point moves or is replaced.
 * Selection tests a polygon built in Draw2D and widened as the camera zooms out. EnterEdit
 * snapshots four panel values so that ApplyEdit can tell whether anything changed and record an
 * undo command. Length edits go through WallModifyModel, which must be given the wall and its
 * moving end first; every moved point is then announced by event.
 */
using System.Collections.Generic;
using UnityEngine;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Models.Interface;
using QuateDor.ZHouse.Utils;

/// <summary>
/// 墙体控制器：选中、编辑墙长墙厚墙高、承重墙显示、绘制中的墙线
/// </summary>
public class WallBaseController : IController, ISelect, IEdit, IOffsetLength, IOffsetWidth, IOffsetHeight, IRemarkLength
{
    /// <summary>
    /// Only Id and the Model setter check this for null; the other members use it directly.
    /// </summary>
    protected WallBase wallBase;

    /// <summary>
    /// 墙线与墙长标注，只有绘制中或显示墙长时才有
    /// </summary>
    public WallBaseView view;

    /// <summary>
    /// 承重墙在平面上的涂黑
    /// </summary>
    protected GameObject wallBearingGo;

    /// <summary>
    /// Wall outline from the two end points and half the thickness, rebuilt by Draw2D and widened
    /// each time SelectArea is read.
    /// </summary>
    private Vector3[] selectArea;
    /// <summary>
    /// Edit values taken in EnterEdit; ApplyEdit compares new values against them.
    /// </summary>
    private int[] oldValue;

    public WallBase Wall { get { return wallBase; } }

    public void SetView(WallBaseView view)
    {
        this.view = view;
    }

    #region IController
    public string Id
    {
        get { return wallBase == null ? string.Empty : wallBase.Id; }
        set
        {
            if (wallBase != null)
            {
                // SizeHelper receives the old id, so this call must come before the wall takes the
                // new one.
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
            WallBase wall = value as WallBase;
            if (wall != null)
            {
                // The outgoing wall's id is handed over to the incoming wall's id before the swap.
                if (wallBase != null) SizeHelper.ModifyId(wallBase.Id, wall.Id);
                wallBase = wall;
                RefreshData();
            }
        }
    }

    public void RefreshData()
    {
        Draw2D();
        Update2DSize();
        // The bearing fill is rebuilt only when one already exists, so a plain wall never gets one
        // here.
        if (wallBearingGo != null)
        {
            SetWallBearing(true);
        }
    }

    public void Release()
    {
        if (IsSelected)
        {
            SelectShow(false);
        }
        ReleaseView();
        RecoveryWallBearingGo();
    }

    public void ReleaseView()
    {
        if (view != null)
        {
            view.Release();
            view = null;
        }
    }
    #endregion

    #region 平面显示
    public void Draw2D()
    {
        selectArea = MeshHelper.GenVertices(wallBase.V1.P, wallBase.V2.P, wallBase.Tickness * 0.5f);
        To2DRenderer();
    }

    public void To2DRenderer()
    {
        if (view != null) view.To2DRenderer(wallBase.V1.P, wallBase.V2.P);
        // The bearing fill shows in the plan only and is hidden by To3DRenderer.
        if (wallBearingGo != null) wallBearingGo.SetActive(true);
    }

    public void To3DRenderer()
    {
        if (view != null) view.To3DRenderer(wallBase.V1.P, wallBase.V2.P);
        if (wallBearingGo != null) wallBearingGo.SetActive(false);
    }

    public void Update2DSize()
    {
        if (view != null) view.Update2DSize(wallBase.V1.P, wallBase.V2.P, wallBase.GetInWallLength());
    }

    /// <summary>
    /// 墙线至少要比墙厚长
    /// </summary>
    public bool IsAvailable()
    {
        return wallBase.GetLength() > wallBase.Tickness;
    }

    public void OnDrawGizmos()
    {
        Gizmos.DrawLine(wallBase.V1.P, wallBase.V2.P);
    }

    public void SetWallBearing(bool isBearing)
    {
        // The type is set first, so a wall turned plain loses its bearing type even though it has
        // no fill.
        wallBase.Type = isBearing ? ComponentEnum.WallBaseBearing : ComponentEnum.WallBase;
        if (!isBearing)
        {
            RecoveryWallBearingGo();
            return;
        }
        if (wallBearingGo == null)
        {
            // The fill comes from ResourcesHelper and goes back through ReturnObjectToPool; it is
            // put on the 2D layer under the 2D wall root.
            wallBearingGo = Singleton<ResourcesHelper>.Instance.GetSingleWallBg();
            wallBearingGo.layer = LayerMask.NameToLayer("2D");
            wallBearingGo.transform.SetParent(WallManager.wall2D, false);
            wallBearingGo.GetComponent<MeshRenderer>().material = Singleton<ResourcesHelper>.Instance.WallBaseBear3DMat();
        }
        Mesh mesh = wallBearingGo.GetComponent<MeshFilter>().mesh;
        mesh.Clear();
        // The corners come from the bearing bound joined to other bearing walls, raised 0.01 above
        // the 2D wall level so the fill draws over it.
        mesh.vertices = new List<Vector3>(wallBase.GetConnectOtherBearingWallBound()).OffsetToVector3(new Vector3(0, Config3D.Wall2DY + 0.01f, 0));
        mesh.triangles = MeshHelper.TriangleIndex(0);
        mesh.RecalculateBounds();
    }

    /// <summary>
    /// 收回承重墙涂黑（墙被分割或改为普通墙时）
    /// </summary>
    public void RecoveryWallBearingGo()
    {
        if (wallBearingGo != null)
        {
            Singleton<ResourcesHelper>.Instance.ReturnObjectToPool(wallBearingGo);
            wallBearingGo = null;
        }
    }

    /// <summary>
    /// 墙点移动后刷新用到该点的墙
    /// </summary>
    public void UpdateV(string vertexId)
    {
        // Only a wall using the moved point is redrawn.
        if (wallBase.P1 == vertexId || wallBase.P2 == vertexId)
        {
            RefreshData();
        }
    }

    /// <summary>
    /// 墙点换成另一个点
    /// </summary>
    public void UpdateV(string oldV, string newV)
    {
        Vertex v = HouseHelper.House.FindCurrentLevelVertex(newV);
        // An unknown new point changes nothing; when both ends use the old point, both are
        // replaced.
        if (v == null) return;
        if (wallBase.P1 == oldV)
        {
            wallBase.P1 = newV;
            wallBase.V1 = v;
        }
        if (wallBase.P2 == oldV)
        {
            wallBase.P2 = newV;
            wallBase.V2 = v;
        }
        RefreshData();
    }
    #endregion

    #region 选中
    public bool IsSelected { get; set; }

    /// <summary>
    /// 相机拉远时选中范围随之放宽
    /// </summary>
    public Vector3[] SelectArea
    {
        get
        {
            // Widening is (orthographicSize - 10) * 0.1 clamped to 0..1.5: size 10 or less gives
            // 0, 15 gives 0.5, and 25 or more gives 1.5.
            float expand = Mathf.Clamp((Singleton<HouseDriver>.Instance.CMgr.Camera2D.orthographicSize - 10) * 0.1f, 0, 1.5f);
            return selectArea.BoundExpand(expand);
        }
    }

    public float[] SelectParamsValue { get; set; }

    public void Select()
    {
        IsSelected = true;
        SelectShow(true);
        UIManager.Instance.DrawUI.SetLength(wallBase.GetInWallLength().ToString());
    }

    public void DeSelect()
    {
        IsSelected = false;
        SelectShow(false);
        UIManager.Instance.DrawUI.ShowWallLabel(false);
        // The lock manager may not exist, so it is checked before use.
        if (SelectLockManager.Instance != null)
        {
            SelectLockManager.Instance.SetActive(false);
        }
    }

    public void SelectShow(bool show)
    {
        Singleton<SelectLineHelper>.Instance.SelectShowWall(wallBase, show);
    }
    #endregion

    #region 编辑
    public bool IsEditing { get; set; }

    public string[] EditParams
    {
        get { return Config3D.WALL_PARAMS; }
    }

    public int[] EditParamsValue
    {
        get
        {
            // Inner length, then thickness, height and remark length rounded to whole numbers.
            return new int[] { wallBase.GetInWallLength(), wallBase.Tickness.Round2Int(), wallBase.Height.Round2Int(), wallBase.RemarkLength.Round2Int() };
        }
        // Assignments are ignored; changes arrive through the Offset methods.
        set { }
    }

    /// <summary>
    /// 面板上显示的数值（墙长按显示方式计算）
    /// </summary>
    public float[] EditParamsValueMeath(bool uishow, bool useDefaultRoom)
    {
        return new float[] { wallBase.GetInWallLength(null, uishow, useDefaultRoom), wallBase.Tickness.Round2Int(), wallBase.Height.Round2Int(), wallBase.RemarkLength.Round2Int() };
    }

    public void EnterEdit()
    {
        IsEditing = true;
        oldValue = EditParamsValue;
        // The keypad opens on the first value and allows input unless WallModifyModel forbids
        // editing the current wall.
        NumkeyUI.Instance.Display(this, 0, !WallModifyModel.Instance.IfCuurentWallForbidEdit());
    }

    public bool ApplyEdit(int[] value)
    {
        bool changed = false;
        // Only indices present in both arrays are compared, and without a snapshot the result is
        // false. Example: old {3000, 240, 2800, 0} against new {3200, 240, 2800, 0} is a change.
        for (int i = 0; oldValue != null && i < oldValue.Length && i < value.Length; i++)
        {
            changed |= oldValue[i] != value[i];
        }
        if (changed)
        {
            Singleton<HouseDriver>.Instance.UndoRedo.AddCommand(new HouseCommand());
        }
        return changed;
    }

    public void ExitEdit()
    {
        if (IsEditing)
        {
            IsEditing = false;
            NumkeyUI.Instance.Close();
            // Selection is turned back on only when an edit was open.
            SelectHelper.CanSelect = true;
        }
    }

    /// <summary>
    /// 改墙长：移动解锁的一端，房间墙按房间轮廓连带移动后续墙点与墙上构件
    /// </summary>
    public void OffsetLength(float offset)
    {
        if (offset == 0) return;
        WallModifyModel model = WallModifyModel.Instance;
        string unlockId = SelectLockManager.Instance != null ? SelectLockManager.Instance.GetUnLoadId() : string.Empty;
        // The end that moves is the one whose id matches the unlocked id; if neither matches, or
        // the wall is forbidden, a message is shown and nothing moves.
        Vertex start = wallBase.V1.Id == unlockId ? wallBase.V1 : wallBase.V2.Id == unlockId ? wallBase.V2 : null;
        if (start == null || model.IfCuurentWallForbidEdit())
        {
            UIControl.UIPage.ShowPage<DebugShow>("当前墙体不能修改墙长");
            return;
        }
        List<Vertex> moved;
        bool inRoom = model.FindWallDependOnRoom(wallBase);
        // The model is given the wall and its moving end before either branch changes anything.
        model.GetModifyVertex(wallBase, start);
        if (!inRoom)
        {
            model.ModifySingleWall(offset);
            moved = model.ModifySingleWallVertex;
        }
        else
        {
            string tip = "修改失败";
            // The limit check runs only when isCrossVertexNull is false, and it may replace the
            // message.
            if (!model.isModifyConditionOK() || (!model.isCrossVertexNull() && !model.ModifyLengthLimit(offset, ref tip)))
            {
                UIControl.UIPage.ShowPage<DebugShow>(tip);
                return;
            }
            ModifyLength(model, offset);
            moved = model.AllModifyVertex();
            float length = 0;
            // When the model rejects the new lengths, the same steps run again with the offset
            // negated to move the points back; the points are still announced afterwards.
            if (!model.isEffectWallLength(offset, moved, ref length))
            {
                ModifyLength(model, -offset);
                UIControl.UIPage.ShowPage<DebugShow>("修改值过大");
            }
        }
        foreach (Vertex v in moved)
        {
            // Each moved point is announced by id, then room labels, outer walls and plan sizes
            // are refreshed in that order.
            EventDispatcher.Trigger<string>("UpdateV", v.Id);
        }
        model.UpdateRoomLabel();
        EventDispatcher.Trigger("ReBuildOutWall");
        Singleton<DrawModeSize>.Instance.Refresh();
    }

    private static void ModifyLength(WallModifyModel model, float offset)
    {
        // The steps run in a fixed order: first point, common points, cross points, then the
        // components on the wall.
        model.ModifyFristVertex(offset);
        model.ModifyLengthCommonType(offset);
        model.ModifyLengthCrossType(offset);
        model.ModifyBoundComponentPos(offset);
    }

    public void OffsetWidth(float offset)
    {
        new WallModifyCommand_New().ExecuteTickness(wallBase, offset);
        // The outline depends on thickness, so it is rebuilt here; height changes do not touch the
        // plan outline.
        RefreshData();
    }

    public void OffsetHeight(float offset)
    {
        new WallModifyCommand_New().ExecuteHeight(wallBase, offset);
    }

    public void RemarkLength(float offset)
    {
        // Changes only the stored remark length and triggers no redraw.
        wallBase.RemarkLength += offset;
    }
    #endregion
}

/// <summary>
/// 承重墙与普通墙同一控制器，承重与否由墙的类型区分
/// </summary>
public class WallBaseBearingController : WallBaseController
{
}
