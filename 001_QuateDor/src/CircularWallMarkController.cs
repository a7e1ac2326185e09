/*
 * Handles a circular wall mark: it lazily builds the view, reports the editable values, and
 * applies height, move and resize edits to the model before refreshing the view. Resizes go
 * through SetScaleOffset, which updates the centre and size and recomputes bounds and margins
 * before the view refresh.
 */
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Utils;
using UnityEngine;
using QuateDor.ZHouse.Helper;

public class CircularWallMarkController : WallMarkController
{
    public CircularWallMarkController()
    {

    }

    public override void InitView()
    {
        // The view is created once and reused on later calls.
        if (boundComponentView == null)
        {
            boundComponentView = new CircularWallMarkView(boundComponent as CircularWallMark);
        }
    }

    public CircularWallMark CircularWallMark { get { return boundComponent as CircularWallMark; } }

    public override string[] EditParams { get { return Config3D.WALL_MARK_PARAMS; } }

    public override int[] EditParamsValue
    {
        get
        {
            // The values are rounded to int in this order: Size.x, first margin distance, Size.z,
            // Size.y, distance to floor. The setter ignores any assignment.
            return new int[]{
            boundComponent.Size.x.Round2Int(),marginCtrl.margins[0].distance.Round2Int(),boundComponent.Size.z.Round2Int(),boundComponent.Size.y.Round2Int(),CircularWallMark.Distance2Floor.Round2Int()
        };
        }
        set
        {
        }
    }

    public override void OffsetDistance2Floor(float Offset)
    {
        CircularWallMark.Distance2Floor += Offset;
        CircularWallMark.CenterOffset();
        boundComponentView.Refresh();
        // Margin renderers are rebuilt against the refreshed view prefab.
        marginCtrl.SetMarginsRender(boundComponentView.prefab);
        boundComponentView.TempSetTarget();
    }

    public override void Offset(Vector3 move)
    {
        base.Offset(move);
        boundComponentView.Refresh();
    }

    /// <summary>
    /// 范围这次偏移量
    /// </summary>
    /// <param name="scaleOffset"></param>
    public virtual void SetScaleOffset(Vector3 scaleOffset)
    {
        // The centre moves half the growth against the margin directions, so one side stays put.
        // For example, growing x by 0.2 widens each side by 0.1 from the centre, and the centre
        // shifts 0.1 against margins[1].direction. The side facing that direction stays fixed and
        // the other side moves 0.2.
        var moveDir = -(marginCtrl.margins[0].direction * scaleOffset.z + marginCtrl.margins[1].direction * scaleOffset.x);
        boundComponent.Center += moveDir * 0.5f;
        boundComponent.Size += scaleOffset;
        boundComponent.CenterOffset();
        boundComponent.CalculateBounds();
        CalculateMargin();
        boundComponentView.Refresh();
    }

    /// <summary>
    /// 水平长度缩放
    /// </summary>
    public override void OffsetLength(float offset)
    {
        SetScaleOffset(new Vector3(offset, 0, 0));
    }

    /// <summary>
    /// 竖直宽度缩放
    /// </summary>
    public override void OffsetWidth(float offset)
    {
        SetScaleOffset(new Vector3(0, 0, offset));
    }
}
