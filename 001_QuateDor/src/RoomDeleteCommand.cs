/*
 * Deletes a room from the current level. Each edge of the room polygon is matched to a wall, and
 * walls not shared with another room are deleted together with any components aligned to them.
 * Their endpoints are then passed to TestDeleteV, and curve walls on removed walls are deleted, as
 * are room components that no other room covers on either side. Last, the room and its controller
 * are released. Execute then refreshes draw-mode sizes and rebuilds the outer wall. When no walls
 * remain, it also resets the draw point, hides the static point UI and recenters the house.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Models.Interface;

public class RoomDeleteCommand : RoomCommand
{
    /// <summary>
    /// Collects ids of curve walls and room-bound components during the scan in Remove; they are
    /// deleted only after that scan ends.
    /// </summary>
    List<string> deleteComs;
    private WallManager wMgr;
    private RoomManager rMgr;
    private HouseComponentManager hMgr;
    public RoomDeleteCommand(Room room) : base( room)
    {
        wMgr = HouseDriver.Instance.WMgr;
        rMgr = HouseDriver.Instance.RMgr;
        hMgr = HouseDriver.Instance.HMgr;
        deleteComs = new List<string>();
    }
    public override void Execute()
    {
        Remove();
        DrawModeSize.Instance.Refresh();
        EventDispatcher.Trigger("ReBuildOutWall");

        if (!HouseHelper.HasWalls())
        {
            HouseDriver.Instance.HMgr.GetDrawPointController().ResetInit();
            StaticPointUI.Instance.Show(false);
            HouseHelper.SetHouseLerpToCenter();
        }   
    }
    public override void Undo()
    {
    }

    void Remove()
    {
        var ctrl = rMgr.Controllers[component.Id] as RoomController;
        List<string> removeWalls = new List<string>();
        var vs = new List<Vector3>();
        
        // Starting at the last vertex makes the first pass check the closing edge; a 4-point
        // polygon checks edges 3-0, 0-1, 1-2, 2-3.
        int prevIndex = ctrl.Room.Polygon.Count - 1;
        for (int i = 0; i < ctrl.Room.Polygon.Count; i++)
        {
            var wall = HouseHelper.FindWall(ctrl.Room.Polygon[prevIndex], ctrl.Room.Polygon[i]);
            // Walls that are common with another room are kept so the neighbouring room still has
            // its boundary.
            if (wall != null && !HouseHelper.CommonWall(wall))
            {
                // The controllers are copied into a list so the loop walks a fixed list while
                // hMgr.Delete is called.
                var coms = hMgr.Controllers.Values.ToList();
                for (int j = 0; j < coms.Count; j++)
                {
                    if ((coms[j] as IAlign).AlignId == wall.Id)
                    {
                        hMgr.Delete(coms[j].Id);
                    }
                }
                removeWalls.Add(wall.Id);
                // Both endpoints of every removed wall are recorded, so a corner between two
                // removed walls appears twice.
                vs.Add(ctrl.Room.Polygon[prevIndex]);
                vs.Add(ctrl.Room.Polygon[i]);
            }
            prevIndex = i;
        }

        // Walls are deleted only after every polygon edge has been examined.
        foreach (var id in removeWalls)
        {
            wMgr.SimpleDelete(id);
        }

        foreach (var item in vs)
        {
            HouseHelper.TestDeleteV(item);
        }

        // Deletions are gathered here and run in a later loop, keeping hMgr.Delete out of this
        // enumeration of hMgr.Controllers.
        foreach (var item in hMgr.Controllers)
        {
            var bCom = item.Value as BoundComponentController;
            if (bCom == null)
            {
                // Among controllers that are not bound components, only curve walls aligned to a
                // removed wall are marked.
                if(item.Value is CurveWallController ccw && removeWalls.Contains(ccw.AlignId))
                {
                    deleteComs.Add(ccw.Id);
                }
                continue;
            }
            // A bound component goes only if it belongs to this room and DeleteCom finds no other
            // room on either side of it.
            if (HouseHelper.IsRoomComponent(bCom.BoundComponent, ctrl) && DeleteCom(bCom.BoundComponent, ctrl.Id))
            {
                deleteComs.Add(bCom.Id);
            }
        }

        foreach (var item in deleteComs)
        {
            hMgr.Delete(item);
        }
        HouseHelper.House.RemoveRoomToCurrentLevel(ctrl.Room);
        rMgr.Controllers.Remove(ctrl.Id);
        ctrl.Release();
        ctrl = null;

        // Door points are recalculated because the set of walls has changed.
        DoorPointUI.Instance.CalculateDoorPoint();
    }

    /// <summary>
    /// Probes one point on each side of the component, perpendicular to its axis at distance
    /// Size.z. Example: Center (2,1,3), Axis (1,0,0), Size.z 0.2 gives p1 (2,0,3.2) and p2
    /// (2,0,2.8). It returns true only when neither point lies in another room of the current
    /// level.
    /// </summary>
    bool DeleteCom(BoundComponent bCom, string deleteRoomId)
    {
        var p = bCom.Center;
        p.y = 0;
        Ray ray = new Ray(p, new Vector3(-bCom.Axis.z, 0, bCom.Axis.x));
        var p1 = ray.GetPoint(bCom.Size.z);
        var p2 = ray.GetPoint(-bCom.Size.z);

        var result = new Template2<bool>(false, false);
        RoomManager rMgr = HouseDriver.Instance.RMgr;
        foreach (var item in HouseHelper.House.GetCurrentRooms())
        {
            if (item.Id == deleteRoomId)
                continue;
            // The continue means one room can set at most one of the two flags per pass.
            if (item.Polygon.ToArray().PointInPolygon(p1))
            {
                result.v1 = true;
                if(result.v1 && result.v2)
                    break;
                continue;
            }
            if (item.Polygon.ToArray().PointInPolygon(p2))
            {
                result.v2 = true;
                if (result.v1 && result.v2)
                    break;
                continue;
            }
        }

        if (!result.v1 && !result.v2)
            return true;

        return false;
    }
}
