/*
 * Controller for a straight ladder on PillarBaseController that also accepts step height and step
 * width edits. Every size edit funnels into SetScaleOffset. Both that method and Offset are
 * overridden to refresh the view after the base change, so the drawn ladder follows every move or
 * resize.
 */
using UnityEngine;
using QuateDor.ZHouse.Models.Interface;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Utils;

public class StraightLadderController : PillarBaseController, IStepHeight, IStepWidth
{
    public StraightLadderController() { }

    public override void InitView()
    {
        if (boundComponentView == null)
        {
            boundComponentView = new StraightLadderView(boundComponent as StraightLadder);
        }
    }

    public override string[] EditParams
    {
        get
        {
            return Config3D.STRAIGHT_LADDER_PARAMS;
        }
    }

    /// <summary>
    /// Order: first and second margin distances, then size y, x and z, each rounded to an int.
    /// </summary>
    public override int[] EditParamsValue
    {
        get
        {
            return new int[] {
                        marginCtrl.margins[0].distance.Round2Int(),
                        marginCtrl.margins[1].distance.Round2Int(),
                        boundComponent.Size.y.Round2Int(),
                        boundComponent.Size.x.Round2Int(),
                        boundComponent.Size.z.Round2Int()
                              };
        }
        set
        {
        }
    }

    public override void SetScaleOffset(Vector3 scaleOffset)
    {
        base.SetScaleOffset(scaleOffset);
        boundComponentView.Refresh();
    }

    public override void Offset(Vector3 move)
    {
        base.Offset(move);
        boundComponentView.Refresh();
    }

    public override void OffsetLength(float offset)
    {
        SetScaleOffset(new Vector3(offset, 0, 0));
    }

    public override void OffsetWidth(float offset)
    {
        SetScaleOffset(new Vector3(0, 0, offset));
    }

    /// <summary>
    /// Step edits are multiplied by 16 before scaling: a step height offset of 10 grows size y by
    /// 160, and a step width offset of 10 grows size z by 160, the same axis OffsetWidth uses.
    /// </summary>
    public void OffsetStepHeight(float offset)
    {
        SetScaleOffset(new Vector3(0, offset * 16, 0));
    }

    public void OffsetStepWidth(float offset)
    {
        SetScaleOffset(new Vector3(0, 0, offset * 16));
    }
}
