/*
 * Undoable rotation that replays one of two cloned component snapshots through the furniture
 * controller's RotateCommand. PassOldValue must be called before Undo and PassNewValue before
 * Execute, since each direction uses only its own snapshot.
 */
using QuateDor.ZHouse.Models;

public class FurnitureRotateCommand : HouseComponentCommand
{
    public BoundComponent oldComponent;
    public BoundComponent newComponent;
    private FurnitureController furnitureController;
    public FurnitureRotateCommand(BoundComponent component) : base(component)
    {
        furnitureController = manager.Controllers[component.Id] as FurnitureController;
    }

    public override void Execute()
    {
        furnitureController.RotateCommand(newComponent);
    }

    public override void Undo()
    {
        furnitureController.RotateCommand(oldComponent);
    }

    public void PassOldValue(BoundComponent oldComponent)
    {
        this.oldComponent = (BoundComponent)oldComponent.Clone();
    }

    public void PassNewValue(BoundComponent newCom)
    {
        newComponent = (BoundComponent)newCom.Clone();
    }
}
