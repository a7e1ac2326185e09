/*
 * Undoable numeric edit for a wall-mounted item's margin and floor distance, comparing the
 * submitted parameter array with the one read at construction. Execute turns each changed entry
 * into an offset, applies it through the controller and stores it, and Undo applies the same
 * offsets negated. Both directions redraw in 2D and force a deselect afterwards.
 */
using QuateDor.ZHouse.Models;

public class TheWallFurnitureBaseModifyCommand : HouseComponentModifyCommand
{
    private int[] oldValue;
    private float marginOffset;
    private float distance2FloorOffset;
    private TheWallFurnitureController ctrl;

    public TheWallFurnitureBaseModifyCommand(BoundComponent component)
        : base(component)
    {
        ctrl = manager.Controllers[component.Id] as TheWallFurnitureController;
        // Snapshot taken at construction, so the command must be built before the controller's
        // values change.
        oldValue = ctrl.EditParamsValue;
    }

    public override void Execute()
    {
        if (oldValue[0] != value[0])
        {
            // The integer difference is scaled by 0.001; changing entry 0 from 1200 to 1500 gives
            // an offset of 0.3.
            marginOffset = (value[0] - oldValue[0]) * 0.001f;
            ctrl.OffsetHMargin(marginOffset);
        }

        if(oldValue[1] != value[1])
        {
            distance2FloorOffset = (value[1] - oldValue[1]) * 0.001f;
            ctrl.OffsetDistance2Floor(distance2FloorOffset);
        }
        ctrl.Draw2D();
        SelectHelper.ForceDeSelect();
    }

    public override void Undo()
    {
        // An offset stays 0 when its entry was unchanged in Execute, so Undo skips that entry;
        // only entries 0 and 1 are acted on.
        if (marginOffset != 0)
        {
            ctrl.OffsetHMargin(-marginOffset);
        }
        if(distance2FloorOffset != 0)
        {
            ctrl.OffsetDistance2Floor(-distance2FloorOffset);
        }
        ctrl.Draw2D();
        SelectHelper.ForceDeSelect();
    }
}
