/*
 * Controls a cylinder pillar: InitView creates its CylinderView only once, and EditParamsValue
 * reports two margin distances plus the component's Size.y and Size.x as rounded integers,
 * ignoring any writes. OffsetDiameter scales x and z equally and leaves y unchanged.
 */
using UnityEngine;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Utils;
using QuateDor.ZHouse.Models.Interface;

/// <summary>
/// 头顶的圆柱体
/// </summary>
public class CylinderController : PillarBaseController, IOffsetDiameter
{
    public override void InitView()
    {
        if (boundComponentView == null)
            boundComponentView = new CylinderView(boundComponent as Cylinder);
    }

    public override string[] EditParams { get { return Config3D.FLOOR_MARK_PARAMS; } }

    public override int[] EditParamsValue
    {
        get
        {
            return new int[] { marginCtrl.margins[0].distance.Round2Int(),marginCtrl.margins[1].distance.Round2Int(), boundComponent.Size.y.Round2Int(), boundComponent.Size.x.Round2Int() };
        }

        set
        {
        }
    }

    public void OffsetDiameter(float offset)
    {
        SetScaleOffset(new Vector3(offset, 0, offset));
    }
}
