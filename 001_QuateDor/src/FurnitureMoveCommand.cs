/*
 * Undoable move action that puts a furniture item or a wall-mounted item back to a stored
 * alignment, axis, centre and size. The component passed to the constructor supplies the values
 * Execute applies, and PassPositionValue must store a cloned "before" snapshot for Undo to
 * restore. Both directions look the controller up by id in the house manager and run the same
 * move, scale, align and redraw sequence on whichever controller type matches.
 */
using QuateDor.ZHouse.Models;

public class FurnitureMoveCommand : HouseComponentCommand
{
    private BoundComponent oldComponent;
    private BoundComponent newComponent;

    public FurnitureMoveCommand(BoundComponent component)
        : base(component)
    {
        // Execute reads its target values from this component at the time it runs.
        newComponent = (BoundComponent)this.component;
    }

    public override void Execute()
    {
        // The controller is tried as both types; a lookup that fails yields null and its branch is
        // skipped, so if neither type matches nothing happens.
        FurnitureController furnitureController = Singleton<HouseDriver>.Instance.HMgr.Controllers[component.Id] as FurnitureController;
        TheWallFurnitureController theWallCtrl = Singleton<HouseDriver>.Instance.HMgr.Controllers[component.Id] as TheWallFurnitureController;
        if (furnitureController != null)
        {
            furnitureController.BoundComponent.AlignId = newComponent.AlignId;
            furnitureController.BoundComponent.Axis = newComponent.Axis;
            // Move runs before Scale, then the alignment is re-evaluated and the selection
            // highlight turned off before the 2D drawing is refreshed.
            furnitureController.Move(newComponent.Center);
            furnitureController.Scale(newComponent.Size);
            furnitureController.AlignAvailable();
            furnitureController.SelectShow(false);
            furnitureController.Draw2D();
        }
        if (theWallCtrl != null)
        {
            theWallCtrl.BoundComponent.AlignId = newComponent.AlignId;
            theWallCtrl.BoundComponent.Axis = newComponent.Axis;
            theWallCtrl.Move(newComponent.Center);
            theWallCtrl.Scale(newComponent.Size);
            theWallCtrl.AlignAvailable();
            theWallCtrl.SelectShow(false);
            theWallCtrl.Draw2D();
        }
    }

    public override void Undo()
    {
        FurnitureController furnitureController = Singleton<HouseDriver>.Instance.HMgr.Controllers[component.Id] as FurnitureController;
        TheWallFurnitureController theWallCtrl = Singleton<HouseDriver>.Instance.HMgr.Controllers[component.Id] as TheWallFurnitureController;
        if (furnitureController != null)
        {
            // oldComponent is null until PassPositionValue is called, so it must be called before
            // Undo can run.
            furnitureController.BoundComponent.AlignId = oldComponent.AlignId;
            furnitureController.BoundComponent.Axis = oldComponent.Axis;
            furnitureController.Move(oldComponent.Center);
            furnitureController.Scale(oldComponent.Size);
            furnitureController.AlignAvailable();
            furnitureController.SelectShow(false);
            furnitureController.Draw2D();
        }
        if (theWallCtrl != null)
        {
            theWallCtrl.BoundComponent.AlignId = oldComponent.AlignId;
            theWallCtrl.BoundComponent.Axis = oldComponent.Axis;
            theWallCtrl.Move(oldComponent.Center);
            theWallCtrl.Scale(oldComponent.Size);
            theWallCtrl.AlignAvailable();
            theWallCtrl.SelectShow(false);
            theWallCtrl.Draw2D();
        }
    }

    /// <summary>
    /// 在外面的修改传值
    /// </summary>
    /// <param name="oldComponent"></param>
    public void PassPositionValue(BoundComponent oldComponent)
    {
        // A clone is kept so later changes to the live component cannot alter the stored "before"
        // state.
        this.oldComponent = (BoundComponent)oldComponent.Clone();
        FurnitureController furnitureController = Singleton<HouseDriver>.Instance.HMgr.Controllers[component.Id] as FurnitureController;
        TheWallFurnitureController theWallCtrl = Singleton<HouseDriver>.Instance.HMgr.Controllers[component.Id] as TheWallFurnitureController;
    }

}
