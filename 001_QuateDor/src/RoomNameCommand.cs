/*
 * Renames a room with undo support. The constructor finds the room's controller and saves the
 * current name, PassModifyValue supplies the new name before Execute, and Undo restores the saved
 * name. Without a controller, ctrl stays null and both calls do nothing.
 */
using QuateDor.ZHouse.Models;

public class RoomNameCommand:RoomCommand
{
    RoomController ctrl;
    string newName;
    string oldName;

    public RoomNameCommand(Room room):base(room)
    {
        if(!manager.Controllers.ContainsKey(room.Id))
        {
            UnityEngine.Debug.Log("error!");
            return;
        }
        ctrl = manager.Controllers[room.Id] as RoomController;
        oldName = room.Name;
    }
    public override void Execute()
    {
        if (ctrl != null)
        {
            ctrl.SetRoomName(newName);
        }
    }

    public override void Undo()
    {
        if (ctrl != null)
        {
            ctrl.SetRoomName(oldName);
        }
    }

    public void PassModifyValue(string name)
    {
        newName = name;
    }
}
