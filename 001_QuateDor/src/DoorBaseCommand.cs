/*
 * Chooses and defines the commands that add or remove a door. NewDoorCommand returns the
 * dock-split create command when DockSpiltWall() is true and the plain create command otherwise.
 * Each door command class here runs its base step and then recomputes the door points held by
 * DoorPointUI.
 */
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;
public class DoorCommandFactory
{
    public DoorCommandFactory()
    {
    }

    public static HouseComponentCreateCommand NewDoorCommand(HouseComponent com)
    {
        //判断当前门是否从墙完全打开的
        if(com.DockSpiltWall())
        {
            // The cast yields null for a component that is not a DoorBase, and that null is what
            // reaches the base constructor.
            return new DoorBaseWithSplitCreateCommand(com as DoorBase);
        }else{
            return new DoorBaseCreateCommand(com as DoorBase);
        }
    }
}

public class DoorBaseWithSplitCreateCommand : DockSpiltWallCreateCommand
{
    public DoorBaseWithSplitCreateCommand(DoorBase door) : base(door)
    {
    }
    public override void Execute()
    {
        base.Execute();
        // Door points are recomputed after base.Execute, so they see the wall split and the new
        // door.
        DoorPointUI.Instance.CalculateDoorPoint();
    }
    public override void Undo()
    {
        base.Undo();
        DoorPointUI.Instance.CalculateDoorPoint();
    }
}
public class DoorBaseCreateCommand : HouseComponentCreateCommand
{
    public DoorBaseCreateCommand(DoorBase door) : base(door)
    {
    }
    public override void Execute()
    {
        base.Execute();
        DoorPointUI.Instance.CalculateDoorPoint();
    }
    public override void Undo()
    {
        base.Undo();
        DoorPointUI.Instance.CalculateDoorPoint();
    }
}
public class DoorBaseDeleteCommand : DockSpiltWallDeleteCommand
{
    public DoorBaseDeleteCommand(DoorBase door) : base(door)
    {

    }
    public override void Execute()
    {
        base.Execute();
        DoorPointUI.Instance.CalculateDoorPoint();
    }
    public override void Undo()
    {
        base.Undo();
        DoorPointUI.Instance.CalculateDoorPoint();
    }
}
