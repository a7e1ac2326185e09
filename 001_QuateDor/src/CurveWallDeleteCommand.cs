/*
 * Deletes a curved wall. First it finds the first current room whose polygon holds both wall
 * endpoints, within 0.001. It then runs the dock-split delete that merges the cut walls, refreshes
 * that room's renderer if a room was found, and triggers the outer-wall rebuild.
 */
using UnityEngine;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;

public class CurveWallDeleteCommand : DockSpiltWallDeleteCommand
{
    public CurveWallDeleteCommand(CurveWall component) : base(component)
    {
    }

    public override void Execute()
    {
        string roomID = string.Empty;
        CurveWall wall = this.component as CurveWall;
        Vector3 v1 = wall.V1;
        Vector3 v2 = wall.V2;
        //获取所有房间
        var rooms =HouseHelper.House.GetCurrentRooms();
        foreach (var item in rooms)
        {
            int count = 0;
            for (int i = 0; i < item.Polygon.Count; i++)
            {
                // Each polygon point matching V1 or V2 adds one. A V1 match skips the count test
                // on that pass, so the next point or the check after the loop catches it. For
                // example, V1 at index 0 and V2 at index 3 select the room.
                if (v1.EqualsWithEpsilonLower(item.Polygon[i], 0.001f))
                {
                    count++;
                    continue;
                }
                else if (v2.EqualsWithEpsilonLower(item.Polygon[i], 0.001f))
                {
                    count++;
                }
                if (count == 2)
                {
                    break;
                }
            }
            if (count == 2)
            {
                roomID = item.Id;
                break;
            }
        }
        base.Execute();
        if (!string.IsNullOrEmpty(roomID))
        {
            (Singleton<HouseDriver>.Instance.RMgr.Controllers[roomID] as RoomController).RefreshRenderer();
        }
        EventDispatcher.Trigger("ReBuildOutWall");

    }
    public override void Undo()
    {
    }
}
