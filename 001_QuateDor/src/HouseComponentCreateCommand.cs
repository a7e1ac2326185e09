/*
 * Base commands that add or remove one house component through the shared component manager.
 * Create adds a clone of the stored component to the current level and creates it; its Undo
 * deletes by the stored Id. Delete removes by Id, and its Undo adds the stored component back to
 * the level and creates it again.
 */
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;

public class HouseComponentCreateCommand : HouseComponentCommand
{

    public HouseComponentCreateCommand(HouseComponent component) : base(component)
    {
    }
    public override void Execute()
    {
        HouseComponent com = (HouseComponent)this.component.Clone();
        HouseHelper.House.AddComponentToCurrentLevel(com);
        HouseComponentCommand.manager.Create(com);
    }
    
    public override void Undo()
    {
        HouseComponentCommand.manager.Delete(this.component.Id);
    }
}
public class HouseComponentDeleteCommand : HouseComponentCommand
{
    public HouseComponentDeleteCommand(HouseComponent component) : base(component)
    {
    }
    public override void Execute()
    {
        HouseComponentCommand.manager.Delete(component.Id);
    }
    public override void Undo()
    {
        HouseHelper.House.AddComponentToCurrentLevel(component);
        HouseComponentCommand.manager.Create(component);
    }
}
