/*
 * Deletes a single wall unless two or more rooms share it. It picks a point for the draw point
 * before removal, removes the wall from the level and deletes its one room if any. It then tests
 * both endpoints with TestDeleteV and releases the controller. Finally the draw point moves to the
 * chosen point or is reset. Execute then refreshes sizes and rebuilds the outer wall; Undo does
 * nothing.
 */
using UIControl;
using UnityEngine;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;

public class WallDeleteCommand : WallCommand
{
    RoomManager rMgr;
    public WallDeleteCommand(WallBase wall) : base(wall)
    {
        rMgr = HouseDriver.Instance.RMgr;
    }
    public override void Execute()
    {
        DeleteWall(component.Id);
        DrawModeSize.Instance.Refresh();
        EventDispatcher.Trigger("ReBuildOutWall");
    }
    public override void Undo()
    {
    }

    bool DeleteWall(string id)
    {
        if (!wMgr.Controllers.ContainsKey(id))
        {
            return false;
        }

        var wCtrl = wMgr.Controllers[id] as WallBaseController;
        string roomId = string.Empty;
        // Counts rooms using this wall's endpoints and returns a room id through roomId; a count
        // of 2 or more blocks deletion with a message.
        var c = HouseHelper.RoomWallCount(wCtrl.Wall.V1.P, wCtrl.Wall.V2.P, out roomId);
        if (c >= 2)
        {
            UIPage.ShowPage<DebugShow>("删除墙失败，该墙被多个房间共享。");
            Debug.Log("墙删除失败  " + c);
            return false;
        }
        // Chosen before removal so the wall still counts in the neighbour lists.
        var wallP0 = GetSuitableWallPoint(wCtrl);

        HouseDrawingModel.Instance.EndPos = wallP0;
        HouseHelper.House.RemoveWallToCurrentLevel(wCtrl.Wall);
        // Both branches test the endpoints; the room branch first deletes the room that contained
        // the wall.
        if (string.IsNullOrEmpty(roomId))
        {
            HouseHelper.TestDeleteV(wCtrl.Wall.V1.P);
            HouseHelper.TestDeleteV(wCtrl.Wall.V2.P);
        }
        else
        {
            rMgr.SimpleDelete(roomId);
            HouseHelper.TestDeleteV(wCtrl.Wall.V1.P);
            HouseHelper.TestDeleteV(wCtrl.Wall.V2.P);
        }
        wCtrl.Release();
        wMgr.Controllers.Remove(id);

        var walls = HouseHelper.House.GetCurrentWalls();
        var w0 = walls.Find(w => w.V1.P.EqualsWithEpsilonLower(wallP0, 0.001f) || w.V2.P.EqualsWithEpsilonLower(wallP0, 0.001f));
        // Reset happens only when walls remain but none touches wallP0 within 0.001; otherwise,
        // including when no walls remain, the draw point moves to wallP0.
        if (w0 == null && HouseHelper.House.GetCurrentWalls().Count != 0)
        {
            HouseDriver.Instance.HMgr.GetDrawPointController().ResetPosition();
        }
        else
        {
            HouseDriver.Instance.HMgr.GetDrawPointController().DrawPoint.Center = wallP0;
        }

        return true;
    }
    /// <summary>
    /// The counts include this wall, so above 1 means an endpoint has a neighbour. When both ends
    /// do, the end with fewer walls wins and ties go to V1; e.g. V1 in 3 walls, V2 in 2 returns
    /// V2.P. Otherwise the current draw point is kept.
    /// </summary>
    public Vector3 GetSuitableWallPoint(WallBaseController wCtrl)
    {
        var walls = HouseHelper.House.GetCurrentWalls();
        var v1List = walls.FindAll(w => w.V1 == wCtrl.Wall.V1 || w.V2 == wCtrl.Wall.V1);
        var v2List = walls.FindAll(w => w.V1 == wCtrl.Wall.V2 || w.V2 == wCtrl.Wall.V2);
        if (v1List.Count > 1 && v2List.Count > 1)
        {
            if (v1List.Count > v2List.Count)
            {
                return wCtrl.Wall.V2.P;
            }
            else
            {
                return wCtrl.Wall.V1.P;
            }
        }
        return HouseDriver.Instance.HMgr.GetDrawPointController().DrawPoint.Center;
    }
}
