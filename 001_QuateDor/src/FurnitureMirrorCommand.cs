/*
 * Undoable mirror action that looks up the item's controller by component id and delegates both
 * doing and undoing to its mirror methods.
 */
using QuateDor.ZHouse;
using QuateDor.ZHouse.Models;


public class FurnitureMirrorCommand : HouseComponentCommand
{
    private IFurniture furniture;

    public FurnitureMirrorCommand(BoundComponent component) : base(component)
    {
        furniture = manager.Controllers[component.Id] as IFurniture;
    }

    public override void Execute()
    {
        furniture.MirrorExcute();
    }

    public override void Undo()
    {
        furniture.MirrorUndo();
    }
}
