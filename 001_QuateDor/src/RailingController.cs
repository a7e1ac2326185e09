/*
 * Controls a railing placed along a single wall. IsAvailable accepts a wall only when no other
 * component sits on it and its room closes. It stores that wall, and AlignAvailable then sizes and
 * centres the railing on it. Two margins, index 0 and 1, measure the railing's ends against the
 * wall. Edits of these margins shorten the railing from either end, and thickness or height edits
 * resize it within the wall's thickness. After each change the bounds, the view, the margin lines
 * and the temporary selection view are refreshed in that order. EditParamsValue reports the same
 * two margins, thickness and height back to the editor.
 */
using System;
using Dest.Math;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Models.Interface;
using QuateDor.ZHouse.Utils;


public class RailingController : BoundComponentController, IMargin, IArea, IOffsetWidth, IOffsetHeight, IOffsetHMargin, IOffsetVMargin, IUpdate3D
{
    /// <summary>
    /// Set only by IsAvailable and read by AlignAvailable, so AlignAvailable needs a successful
    /// IsAvailable first.
    /// </summary>
    private WallBase wall;

    /// <summary>
    /// Holds the two margins that Offset, SetScaleOffset and EditParamsValue address by index 0 and
    /// 1.
    /// </summary>
    private MarginController marginCtrl;

    public RailingController()
    {
        marginCtrl = new MarginWallController(new Vector2(1, 1));
    }

    public override void InitView()
    {
        if (boundComponentView == null)
        {
            boundComponentView = new RailingView(boundComponent as Railing);
        }
    }

    public override Vector3[] SelectArea
    {
        get
        {
            if (boundComponent != null)
            {
                // Selection area comes from the model with the arguments 0.5 and 1. With no
                // component, an empty array means nothing can be picked.
                return boundComponent.SelectArea(0.5f, 1f);
            }
            else
            {
                return new Vector3[0];
            }
        }
        set
        {
        }
    }

    public override string[] EditParams
    {
        get
        {
            return Config3D.RAILING_PARAMS;
        }
    }

    public override int[] EditParamsValue
    {
        get
        {
            // Order must match Config3D.RAILING_PARAMS: margin 0, margin 1, thickness (Size.z) and
            // height (Size.y), each passed through Round2Int.
            return new int[] {
                        (marginCtrl.margins[0].distance).Round2Int(),
                        (marginCtrl.margins[1].distance).Round2Int(),
                        (boundComponent.Size.z).Round2Int(),
                        (boundComponent.Size.y).Round2Int()
                    };
        }
        set
        {
        }
    }

    public override bool ApplyEdit(int[] value)
    {
        var res = base.ApplyEdit(value);
        if (res)
        {
            // An undo step is recorded only when the base class accepted the edit.
            HouseDriver.Instance.UndoRedo.AddCommand(new HouseCommand());
        }
        return res;
    }

    public override void AlignCheck(Vector3 worldPostion)
    {
        // Rebuilds the alignment segments on each check; AlignAvailable clears them after a
        // placement.
        BuildSegments(true);
        ComponentAlignHelper.AlignWallCheck(worldPostion, alignSegments, this, this, 0.5f);
    }

    /// <summary>
    /// Passes only when the railing is aligned, the base check passes, the wall exists, the wall is
    /// free of other components and the room wall resolves. Each failure after the wall lookup
    /// shows its own message.
    /// </summary>
    public override bool IsAvailable()
    {
        var res = false;
        if (!string.IsNullOrEmpty(AlignId))
        {
            if (base.IsAvailable())
            {
                var temp = HouseHelper.House.FindCurrentLevelWall(boundComponent.AlignId);
                if (temp != null)
                {
                    if (HasOtherComponents(Id, temp.V1.P, temp.V2.P))
                    {
                        // The message says no other component is allowed on the railing's wall.
                        UIControl.UIPage.ShowPage<DebugShow>("栏杆所在墙体不允许有其他构件");
                    }
                    else
                    {
                        wall = temp;
                        res = !string.IsNullOrEmpty(ComponentAlignHelper.AlignRoomWall(boundComponent.AlignId));
                        if (!res)
                        {
                            // The message says a room door or opening is not closed.
                            UIControl.UIPage.ShowPage<DebugShow>("当前有房门或门洞未闭合");
                        }
                    }
                }
            }
        }
        return res;
    }

    public override void AlignAvailable()
    {
        var wallCenter = (wall.V1.P + wall.V2.P) / 2;
        // Width is the wall's inner length less 0.3. For example, an inner length of 4 gives 3.7.
        // Thickness matches the wall's.
        boundComponent.Wdith = wall.GetInLength() - 0.3f;
        boundComponent.Size.z = wall.Tickness;
        this.AlignMove(wallCenter - new Vector3(0.0001f, 0, 0));
        RefreshData();
        alignSegments = null;
    }

    private bool HasOtherComponents(string id, Vector3 A, Vector3 B)
    {
        // Builds the wall's footprint from its two endpoints and the drawing's wall thickness, and
        // tests other components against it.
        Vector3[] vertices = MeshHelper.GenVertices(A, B, Singleton<HouseDrawingModel>.Instance.WallThickness);
        foreach (var pair in HouseHelper.House.GetCurrentComponents())
        {
            if (pair.Id == id)
            {
                continue;
            }
            if (pair is BoundComponent)
            {
                var component = pair as BoundComponent;
                if (component.Type == ComponentEnum.BeamBase)
                {
                    continue;
                }
                // Tests the midpoints of bounds 0-1 and 2-3 besides the centre, so a component
                // that only overlaps the wall at one end still counts.
                var left = (component.bounds[0] + component.bounds[1]) / 2;
                var right = (component.bounds[2] + component.bounds[3]) / 2;
                if (MathHelper.PointInPolygon(component.Center, vertices) || MathHelper.PointInPolygon(left, vertices) || MathHelper.PointInPolygon(right, vertices))
                {
                    return true;
                }
            }
            if (pair is CurveWall)
            {
                var component = pair as CurveWall;
                // A curve wall counts only when both of its endpoints lie inside the footprint.
                if (MathHelper.PointInPolygon(component.V1, vertices) && MathHelper.PointInPolygon(component.V2, vertices))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 刷新
    /// </summary>
    public override void RefreshData()
    {
        base.RefreshData();

        CalculateMargin();
    }

    /// <summary>
    /// 移动
    /// </summary>
    public Vector3 Offset(float offset1, float offset2)
    {
        // Rejects any edit that leaves 0.1 or less. For example, a length of 0.5 with offsets 0.2
        // and 0.2 leaves 0.1 and is refused, with a "length too small" message.
        if (boundComponent.Size.x - offset1 - offset2 <= 0.1f)
        {
            UIControl.UIPage.ShowPage<DebugShow>("修改后长度过小");
            return Vector3.zero;
        }

        //起始顶点
        Vector3 fromV = boundComponent.Center - boundComponent.Axis * (boundComponent.Size.x / 2);
        fromV.y = 0;
        //结束顶点
        Vector3 toV = boundComponent.Center + boundComponent.Axis * (boundComponent.Size.x / 2);
        toV.y = 0;

        // 投影
        Vector3 fromP;
        Vector3 toP;
        BoundComponentController wallCtrl = HouseDriver.Instance.HMgr.Controllers[boundComponent.Id] as BoundComponentController;
        // The alignment segment comes from the controller registered under this component's Id.
        // The ends are projected onto it to find the vertices that may need moving.
        Segment3 seg = new Segment3(wallCtrl.alignV1, wallCtrl.alignV2);

        fromP = seg.Project(fromV);
        toP = seg.Project(toV);

        //更新尺寸和中心点
        boundComponent.Size.x -= offset1 + offset2;
        Vector3 move1 = -marginCtrl.margins[0].direction * offset1;
        marginCtrl.margins[0].from += move1;
        marginCtrl.margins[0].CalDistance();
        Vector3 move2 = -marginCtrl.margins[1].direction * offset2;
        marginCtrl.margins[1].from += move2;
        marginCtrl.margins[1].CalDistance();
        Vector3 move = move1 + move2;
        move.y = 0;
        // The centre moves by half the total move, so the end that was not offset stays put. For
        // example, length 3 with offset1 0.5 and offset2 0 gives 2.5, and the centre shifts 0.25
        // toward margin 0's end.
        boundComponent.Center += move / 2;
        boundComponent.CenterOnWall = new Vector3(boundComponent.Center.x, 0, boundComponent.Center.z);
        boundComponent.CalculateBounds();

        //调整吸附信息
        Vector3 fromNV = fromP;
        if (move1 != Vector3.zero)
        {
            fromNV = fromP + move;
        }
        Vector3 toNV = toP;
        if (move2 != Vector3.zero)
        {
            toNV = toP + move;
        }
        // Vertices found at the old projected ends move only when that end actually shifted by
        // more than 0.001.
        if (!fromP.EqualsWithEpsilonLower(fromNV, 0.001f))
        {
            VertexController vctrlF = HouseDriver.Instance.VMgr.GetCtrlByValue(fromP);
            if (vctrlF != null)
            {
                vctrlF.VValue = fromNV;
            }
        }
        if (!toP.EqualsWithEpsilonLower(toNV, 0.001f))
        {
            VertexController vctrlT = HouseDriver.Instance.VMgr.GetCtrlByValue(toP);
            if (vctrlT != null)
            {
                vctrlT.VValue = toNV;
            }
        }

        //刷新组件
        boundComponentView.Refresh();
        marginCtrl.SetMarginsRender(boundComponentView.prefab);


        // 组件选择设置TempView
        boundComponentView.TempSetTarget();
        return move.normalized;
    }

    public void OffsetHMargin(float offset)
    {
        Offset(offset, 0);
    }

    public void OffsetVMargin(float offset)
    {
        Offset(0, offset);
    }

    public void SetScaleOffset(Vector3 scaleOffset)
    {
        // The message says the railing is thicker than the wall. A rejected change leaves size and
        // margins untouched.
        if (boundComponent.Size.z + scaleOffset.z > HouseHelper.House.FindCurrentLevelWall(boundComponent.AlignId).Tickness)
        {
            UIControl.UIPage.ShowPage<DebugShow>("栏杆厚度超过墙厚");
            return;
        }

        boundComponent.Size = boundComponent.Size + scaleOffset;
        if (scaleOffset.z != 0)
        {
            // The perpendicular to Axis in the XZ plane moves both margin lines by half the
            // thickness change. For example, a 0.2 change moves them 0.1.
            Vector3 offset = new Vector3(-boundComponent.Axis.z, 0, boundComponent.Axis.x) * scaleOffset.z / 2;
            marginCtrl.margins[0].from += offset;
            marginCtrl.margins[0].to += offset;
            marginCtrl.margins[1].from += offset;
            marginCtrl.margins[1].to += offset;
        }

        boundComponent.CalculateBounds();
        boundComponent.CenterOffset();
        boundComponentView.Refresh();
        marginCtrl.SetMarginsRender(boundComponentView.prefab);
        // 组件选择设置TempView
        boundComponentView.TempSetTarget();
    }

    public void OffsetWidth(float offset)
    {
        SetScaleOffset(new Vector3(0, 0, offset));
    }

    public void OffsetHeight(float offset)
    {
        SetScaleOffset(new Vector3(0, offset, 0));
    }


    public void MarginLine(bool isShow)
    {
        if (marginCtrl != null)
        {
            // Lines are reset to white each time they are shown or hidden.
            marginCtrl.SetColor(Color.white);
            marginCtrl.MarginLine(isShow);
        }
    }

    public void CalculateMargin()
    {
        if (!string.IsNullOrEmpty(AlignId))
        {
            // Margins are computed only once the railing is aligned to a wall. The view parts
            // refresh only when the prefab exists.
            marginCtrl.CalculateMargin(boundComponent);
            boundComponent.CenterOffset();

            if (boundComponentView != null && boundComponentView.prefab)
            {
                marginCtrl.SetMarginsRender(boundComponentView.prefab);
                boundComponentView.TempSetTarget();
            }
        }
    }

    public float DoorAndWindowArea()
    {
        if (boundComponent == null)
        {
            return 0;
        }
        // Area is length times height. For example, 3 by 1.1 gives 3.3, and an empty controller
        // gives 0.
        return boundComponent.Size.x * boundComponent.Size.y;
    }

    public float WallFaceArea()
    {
        return -boundComponent.Size.x * Config3D.WALL_HEIGHT;
    }

    public void Update3D(bool isShow)
    {
        // The margin lines are re-rendered onto the prefab after the view's 3D state changes.
        boundComponentView.Update3D(isShow);
        marginCtrl.SetMarginsRender(boundComponentView.prefab);
    }
}
