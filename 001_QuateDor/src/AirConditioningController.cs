/*
 * Controls an air-conditioning unit that sits against a wall. The edit panel reads five rounded
 * integer values from it. Edit handlers change the unit's Size, Center or Distance2Floor, then
 * recompute bounds, refresh the view and redraw the margin lines. The margin is the distance along
 * the wall, kept by a MarginWallController that is rebuilt from the component whenever it is
 * aligned. After alignment, AlignAvailable shrinks a unit that is too long for its wall and
 * recentres it. A successful ApplyEdit pushes a HouseCommand so the change can be undone.
 */
using UnityEngine;
using UIControl;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Utils;
using QuateDor.ZHouse.Models.Interface;

public class AirConditioningController : BoundComponentController, IMargin, IOffsetLength, IOffsetHMargin, IOffsetWidth, IOffsetHeight, IOffsetDistance2Floor, IUpdate3D
{
    /// <summary>
    /// Wall-margin helper; margins[0] is the entry read by EditParamsValue and moved by
    /// OffsetHMargin, so CalculateMargin must have filled it first.
    /// </summary>
    MarginController marginCtrl;


    public AirConditioningController()
    {
        this.marginCtrl = new MarginWallController(new Vector2(1, 0));
    }
    public AirConditioning AirConditioning
    {
        get
        {
            return boundComponent as AirConditioning;
        }
    }

    private Vector3[] GetBounds(Vector3 dir1, Vector3 dir2, float offset)
    {
        Vector3[] bounds = new Vector3[]{
					boundComponent.bounds[0] + offset * (dir1 + dir2),
					boundComponent.bounds[1] - offset * (dir1 - dir2),
					boundComponent.bounds[2] - offset* dir1,
					boundComponent.bounds[3] + offset* dir1
				};
        return bounds;
    }

    public override void InitView()
    {
        if (boundComponentView == null)
        {
            boundComponentView = new AirConditioningView(AirConditioning);
        }
    }

    public override Vector3[] SelectArea
    {
        get
        {
            if (boundComponent != null)
            {
                return boundComponent.SelectArea(0.5f, 0.7f);
            }
            return new Vector3[0];
        }
        // Assignments are ignored; the area is always recomputed from the component when read.
        set
        {

        }
    }

    public override string[] EditParams
    {
        get
        {
            return Config3D.AIRCONDITIONING_PARAMS;
        }
    }

    public override int[] EditParamsValue
    {
        get
        {
            // Positional values: Size.x (length), the first margin distance, Size.z (width),
            // Size.y (height) and Distance2Floor, each rounded to an int.
            return new int[]{
                 boundComponent.Size.x.Round2Int(),
                 this.marginCtrl.margins[0].distance.Round2Int(),
                 boundComponent.Size.z.Round2Int(),
                 boundComponent.Size.y.Round2Int(),
                 AirConditioning.Distance2Floor.Round2Int()
            };
        }
        set
        {

        }
    }

    public override bool ApplyEdit(int[] value)
    {
        // A HouseCommand is added only when the base reports a change, so an edit that changes
        // nothing leaves the undo stack alone.
        bool changeResult = base.ApplyEdit(value);
        if (changeResult)
        {
            HouseDriver hd = Singleton<HouseDriver>.Instance;
            hd.UndoRedo.AddCommand(new HouseCommand());
        }
        return changeResult;
    }

    public override void AlignCheck(Vector3 worldPosition)
    {
        // alignSegments is rebuilt before every check so wall alignment uses the current walls;
        // AlignAvailable clears it afterwards.
        this.BuildSegments(true);
        ComponentAlignHelper.AlignWallCheck(worldPosition, alignSegments, this, this, 0.5f);
    }

    public override bool IsAvailable()
    {
        // With no AlignId the unit is unavailable and no message is shown; with one, it is
        // available only when AlignRoomWall returns a non-empty wall id, and otherwise a debug
        // message page is shown.
        bool bl = false;
        if (!string.IsNullOrEmpty(AlignId))
        {
            bl = !string.IsNullOrEmpty(ComponentAlignHelper.AlignRoomWall(boundComponent.AlignId));
            if (!bl)
            {
                UIPage.ShowPage<DebugShow>("当前有房门或门洞未闭合");
            }
        }
        return bl;
    }

    //当对齐操作完成之后 适配性检查，空调的长度大于墙长度
    public override void AlignAvailable()
    {
        CalculateMargin();

        alignSegments = null;

        var wall = HouseHelper.House.FindCurrentLevelWall(AlignId);

        if (wall != null)
        {
            // Usable length is the wall length minus the wall offset on both ends and the wall
            // thickness; e.g. a 3.0 wall with offset 0.1 and thickness 0.2 gives 3.0 - 0.2 - 0.2 =
            // 2.6, so a 2.8 unit is cut to 2.6, moved to the wall midpoint and refreshed.
            float maxAvailableLength = wall.GetLength() - HouseDrawingModel.Component2WallOffset * 2f - wall.Tickness;
            if (boundComponent.Wdith > maxAvailableLength)
            {
                boundComponent.Wdith = maxAvailableLength;
                var wallCenter = (wall.V1.P + wall.V2.P) * 0.5f;
                AlignMove(wallCenter);
                RefreshData();
            }
        }
    }
    public override void RefreshData()
    {
        base.RefreshData();
        this.CalculateMargin();
    }

    public void OffsetHMargin(float offset)
    {
        var wall = HouseHelper.House.FindCurrentLevelWall(boundComponent.AlignId);
        if (wall != null)
        {
            // Rejects, with a message, any offset that would push the unit's far end past the wall
            // length; nothing moves in that case.
            if (marginCtrl.margins[0].distance + offset + boundComponent.Size.x > wall.GetLength())
            {
                UIPage.ShowPage<DebugShow>("无法超出当前墙体长度");
                return;
            }
            // Clamps so the margin cannot go below zero; e.g. margin 0.3 with offset -0.5 becomes
            // offset -0.3, leaving margin 0.
            if (this.marginCtrl.margins[0].distance + offset < 0)
            {
                offset = -this.marginCtrl.margins[0].distance;
            }
            // The unit moves opposite the margin direction; the margin start point moves with it
            // so CalDistance yields the new distance before the component is offset.
            Vector3 move = (-this.marginCtrl.margins[0].direction * offset);
            this.marginCtrl.margins[0].from += move;
            this.marginCtrl.margins[0].CalDistance();
            boundComponentView.TempSetTarget();
            Offset(move);
            this.marginCtrl.SetMarginsRender(boundComponentView.prefab);
        }
    }

    public void OffsetLength(float lengthOffset)
    {
        bool irregular;
        // CalculateMove supplies the centre shift for the new length; when it flags the result as
        // irregular, the size and position stay unchanged.
        Vector3 mvoe = CalculateMove(lengthOffset, out irregular);
        if (irregular)
        {
            return;
        }
        this.boundComponent.Size.x += lengthOffset;
        if (mvoe != Vector3.zero)
        {
            this.boundComponent.Center += mvoe;
        }
        this.boundComponent.CalculateBounds();
        this.boundComponent.CenterOffset();
        this.boundComponentView.Refresh();

        this.CalculateMargin();
    }


    public void OffsetWidth(float ticknessOffset)
    {
        this.boundComponent.Size.z += ticknessOffset;
        // Axis rotated 90 degrees in the XZ plane, i.e. the horizontal direction perpendicular to
        // the unit's length.
        var rightDir = new Vector3(-this.boundComponent.Axis.z, 0, this.boundComponent.Axis.x);
        // Moving the centre by half the change keeps the face on the opposite side in place; e.g.
        // widening by 0.2 moves the centre 0.1 along rightDir.
        var npos = rightDir * ticknessOffset * 0.5f;
        this.boundComponent.Center += npos;

        this.boundComponent.CalculateBounds();
        this.boundComponent.CenterOffset();

        this.boundComponentView.Refresh();
    }


    public void OffsetHeight(float heightOffset)
    {
        this.boundComponent.Size.y += heightOffset;
        this.boundComponent.CenterOffset();
        this.boundComponentView.Refresh();
    }


    public void OffsetDistance2Floor(float Offset)
    {
        AirConditioning.Distance2Floor += Offset;
        this.AirConditioning.CenterOffset();
        this.boundComponentView.Refresh();
    }



    public void MarginLine(bool isShow)
    {
        if (marginCtrl != null)
        {
            // Translucent black (alpha 87 of 255) is applied before the lines are shown or hidden.
            marginCtrl.SetColor(new Color32(0, 0, 0, 87));
            marginCtrl.MarginLine(isShow);
        }
    }

    public void CalculateMargin()
    {
        // Margins only exist for a unit aligned to a wall; an unaligned unit is left untouched.
        if (!string.IsNullOrEmpty(boundComponent.AlignId))
        {
            this.marginCtrl.CalculateMargin(this.boundComponent);
            this.boundComponent.CenterOffset();
            // The view or its prefab may not exist yet, in which case only the margin data is
            // updated and nothing is rendered.
            if (boundComponentView != null && boundComponentView.prefab)
            {
                this.marginCtrl.SetMarginsRender(boundComponentView.prefab);
                boundComponentView.TempSetTarget();
            }
        }
    }

    public void Update3D(bool isShow)
    {
        this.boundComponentView.Update3D(isShow);
        // Margin lines are re-attached to the view's prefab after the 3D update.
        this.marginCtrl.SetMarginsRender(boundComponentView.prefab);
    }
}
