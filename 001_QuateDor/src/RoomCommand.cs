/*
 * Base for room commands that shares one room manager, taken from the HouseDriver singleton when
 * the class is first used.
 */
using QuateDor.ZHouse.Models;

public class RoomCommand : Command
{
    protected static RoomManager manager;

    static RoomCommand()
    {
        manager = Singleton<HouseDriver>.Instance.RMgr;
    }

    public RoomCommand(Room room) : base(room)
    {
    }

    public override void Execute()
    {
    }
    public override void Undo()
    {
    }
}
