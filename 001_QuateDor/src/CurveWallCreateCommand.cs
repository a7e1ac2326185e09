/*
 * Creates a curved wall through the dock-split create step, which cuts the wall it is aligned to.
 * It then triggers the outer-wall rebuild and refreshes the room mesh if the new controller is a
 * CurveWallController.
 */
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;

public class CurveWallCreateCommand : DockSpiltWallCreateCommand
{
    public CurveWallCreateCommand(CurveWall component) : base(component)
    {
    }
    public override void Execute()
    {
        base.Execute();
        CurveWallController wallController =  Singleton<HouseDriver>.Instance.HMgr.Controllers[component.Id] as CurveWallController;
        EventDispatcher.Trigger("ReBuildOutWall");
        if(wallController != null){
            wallController.UpdateRoomMesh();
        }
 
    }
    public override void Undo()
    {
    }
}
