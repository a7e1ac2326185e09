/*
 * Controller for a square floor landmark built on PillarBaseController. It creates its view once,
 * uses the landmark parameter list, and maps length and width edits to a scale change on x and z
 * respectively.
 */
using UnityEngine;
using QuateDor.ZHouse.Models.Interface;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Utils;

/// <summary>
/// 地标
/// </summary>
public class SquareLandMarkController : PillarBaseController
{
    public SquareLandMarkController() { }

    public override void InitView()
    {
        if (boundComponentView == null)
        {
            boundComponentView = new SquareLandMarkView(boundComponent as SquareLandMark);
        }
    }

    /// <summary>
    /// Order: first and second margin distances, then size y, x and z, each rounded to an int.
    /// </summary>
    public override int[] EditParamsValue
    {
        get
        {
            return
        new int[] {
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

    public override string[] EditParams
    {
        get
        {
            return Config3D.SQUARELANDMARK_PARAMS;
        }
    }

    public override void OffsetLength(float offset)
    {
        SetScaleOffset(new Vector3(offset, 0, 0));
    }

    public override void OffsetWidth(float offset)
    {
        SetScaleOffset(new Vector3(0, 0, offset));
    }
}
