/*
 * Drives a bay window as a door-and-window component. It exposes the icon bounds as the selection
 * area and five rounded edit values, and it handles thickness and floor-height adjustments. Each
 * adjustment changes the model first, then recomputes its geometry, then refreshes the view. Align
 * runs the base alignment and then may reverse the window's axis, depending on which walls
 * continue the aligned wall at its two ends.
 */
using UnityEngine;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Utils;
using QuateDor.ZHouse.Models.Interface;
using QuateDor.ZHouse.Helper;

//飘窗
public class BayWindowController : DoorAndWindowController, IOffsetDistance2Floor
{
    public BayWindow BayWindow { get { return boundComponent as BayWindow; } }
    private BayWindowView bayWindowView { get { return boundComponentView as BayWindowView; } }

    /// <summary>
    /// The selection area comes from the view's icon bounds. The setter discards assigned values.
    /// </summary>
    public override Vector3[] SelectArea {
        get {
            if (boundComponent != null)
            {
                return boundComponentView.GetIconComponent.bounds;
            }
            return new Vector3[] { };
        }
        set { }
    }

    public override string[] EditParams {
        get {
            return Config3D.BAY_WINDOW_PARAMS;
        }
    }

    public override void InitView()
    {
        if (boundComponentView == null) {
            boundComponentView = new BayWindowView(BayWindow);
        }
    }

    /// <summary>
    /// Thickness lives in Size.z. The center moves half the offset along the axis turned 90° in XZ,
    /// (-z, 0, x), so one face stays put. Example: axis (1,0,0) and offset 0.2 move the center 0.1
    /// along +z, which keeps the -z face in place.
    /// </summary>
    public override void OffsetWidth(float ticknessOffset)
    {
        boundComponent.Size.z += ticknessOffset;
        Vector3 tempst = new Vector3(-boundComponent.Axis.z, 0, boundComponent.Axis.x);
        Vector3 tempend = tempst * ticknessOffset * 0.5f;
        boundComponent.Center += tempend;
        boundComponent.CalculateBounds();
        bayWindowView.Refresh();
    }

    /// <summary>
    /// The floor distance is changed first, then the model's center is recomputed, and only then is
    /// the view refreshed.
    /// </summary>
    public void OffsetDistance2Floor(float offset)
    {
        BayWindow.Distance2Floor += offset;
        BayWindow.CenterOffset();
        bayWindowView.Refresh();
     }

    public override int[] EditParamsValue {
        get {
            // Values are width (Size.x), the first margin distance, thickness (Size.z), height
            // (Size.y) and floor distance, each rounded, and they pair by position with
            // EditParams.
            return new int[] { boundComponent.Size.x.Round2Int(), MarginCtrl.margins[0].distance.Round2Int(), boundComponent.Size.z.Round2Int(), boundComponent.Size.y.Round2Int(), BayWindow.Distance2Floor.Round2Int() };
        }
        set { }
    }

    public override void Align(string alignId) {
        base.Align(alignId);
        WallBase wall = HouseHelper.House.FindCurrentLevelWall(this.AlignId);
        // Looks for another wall that is parallel to the aligned wall and has either endpoint
        // within 0.001 of the aligned wall's start point V1.
        WallBase findOther = HouseHelper.House.GetCurrentWalls().Find((wb) =>
        {
            return wb != wall && ((wb.V1.P.EqualsWithEpsilonLower(wall.V1.P, 0.001f) && wb.GetDirection().IsParallelByDot(wall.GetDirection())) || (wb.V2.P.EqualsWithEpsilonLower(wall.V1.P, 0.001f) && wb.GetDirection().IsParallelByDot(wall.GetDirection())));
        });
        // The same search at the aligned wall's end point V2.
        WallBase findOtherTwo = HouseHelper.House.GetCurrentWalls().Find((wb) =>
        {
            return wb != wall && ((wb.V1.P.EqualsWithEpsilonLower(wall.V2.P, 0.001f) && wb.GetDirection().IsParallelByDot(wall.GetDirection())) || (wb.V2.P.EqualsWithEpsilonLower(wall.V2.P, 0.001f) && wb.GetDirection().IsParallelByDot(wall.GetDirection())));
        });
        // The axis is reversed only when both neighbours exist, their directions' dot product is
        // within 0.001 of 1, and the aligned wall's dot product with the first neighbour is within
        // 0.001 of -1.
        if (findOther != null && findOtherTwo != null && Mathf.Abs(Vector3.Dot(findOther.GetDirection(), findOtherTwo.GetDirection()) - 1f) < 0.001f && Mathf.Abs(Vector3.Dot(wall.GetDirection(), findOther.GetDirection()) + 1f) < 0.001f)
        {
            boundComponent.Axis = -boundComponent.Axis;
        }
    }
}
