/*
 * Applies direct edits to a wall's length, thickness and height; Execute and Undo are empty, so
 * callers use the Execute* methods. Length moves V2 along the wall and ends the current wall
 * through EndCurrentWallCommand. Thickness resizes openings and curve walls inside the wall's
 * strip, refreshes rooms using the wall and rebuilds the outer wall. Height also sets the global
 * wall height.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Helper;

public class WallModifyCommand_New : ICommand
{
    public WallModifyCommand_New()
    {
    }

    public void Execute()
    {
    }

    public void Undo()
    {
    }


    public void ExecuteLength(WallBase wall, float offset)
    {
        Vector3 oldpos = wall.V2.P;
        // Example: V2 (4,0,0), direction (1,0,0), offset -1 gives (3,0,0); the old and new points
        // go to EndCurrentWallCommand.
        Vector3 pos = wall.V2.P + wall.GetDirection() * offset;
        if (HouseDriver.Instance.HMgr.GetDrawPointController() != null)
            HouseDriver.Instance.HMgr.GetDrawPointController().DrawPoint.Center = pos;
        var endWallCommand = new EndCurrentWallCommand();
        endWallCommand.PassValue(oldpos, pos);
        endWallCommand.Execute();
    }

    public void ExecuteTickness(WallBase wall, float offset)
    {
        // The thickness changes before the search, so the strip used below already has the new
        // width.
        wall.Tickness += offset;
        
        List<string> coms = GetAreaComponentIds(wall.V1.P, wall.V2.P, wall.Tickness);
        for (int i = 0; i < coms.Count; i++)
        {
            var com = HouseHelper.House.FindCurrentLevelComponent(coms[i]) as BoundComponent;
            if (com != null)
            {
                // Any type whose name contains "Door", the listed window types and railings take
                // the wall thickness as their depth, then recalculate bounds and redraw in 2D.
                if (com.Type.ToString().Contains("Door") ||
                    com.Type == ComponentEnum.WindowBase ||
                    com.Type == ComponentEnum.SlidingWindow ||
                    com.Type == ComponentEnum.RotatingWindow ||
                    com.Type == ComponentEnum.WindowShades ||
                    com.Type == ComponentEnum.FloorWindow ||
                    com.Type == ComponentEnum.Railing
                    )
                {
                    com.Size.z = wall.Tickness;
                    com.CalculateBounds();
                    (HouseDriver.Instance.HMgr.Controllers[com.Id] as BoundComponentController).Draw2D();
                    continue;
                }
            }
            // Ids that were not resized above are looked up again, and curve walls copy the new
            // thickness.
            var getC = (HouseHelper.House.FindCurrentLevelComponent(coms[i]) as CurveWall);
            if(getC!= null)
            {
                getC.Tickness = wall.Tickness;
            }
        }

        var roomStrs = new List<string>();
        // IsRoomWall fills roomStrs with the ids of rooms using the wall, and each room controller
        // refreshes its data.
        HouseHelper.IsRoomWall(wall.Id, out roomStrs);
        if (roomStrs.Count > 0)
        {
            foreach (var item in roomStrs)
            {
                HouseDriver.Instance.RMgr.Controllers[item].RefreshData();
            }
        }

        EventDispatcher.Trigger("ReBuildOutWall");
    }

    public void ExecuteHeight(WallBase wall, float offset)
    {
        wall.Height += offset;
        // The global wall height follows the most recently edited wall.
        Config3D.WALL_HEIGHT = wall.Height;
    }

    // 根据点获取区域内的所有家具
    List<string> GetAreaComponentIds(Vector3 A, Vector3 B, float width)
    {
        List<string> coms = new List<string>();
        // The polygon spans the strip between A and B with the given width; bound components count
        // when their center, flattened to y=0, falls inside. Curve walls count only when both
        // their endpoints do.
        var point = MeshHelper.GenVertices(A, B, width);

        foreach (var item in HouseHelper.House.GetCurrentComponents())
        {
            var com = item as BoundComponent;
            if (com != null)
            {
                var p = com.Center;
                p.y = 0;
                if (MathHelper.PointInPolygon(p, point))
                {
                    coms.Add(com.Id);
                }
            }
            else
            {
                var cCom = item as CurveWall;
                if(cCom != null)
                {
                    if (MathHelper.PointInPolygon(cCom.V1, point) && MathHelper.PointInPolygon(cCom.V2, point))
                        coms.Add(cCom.Id);
                }
            }
        }

        return coms;
    }


    public void SetWallLenth(float lenth, bool updatePos = true)
    {
        WallManager wMgr = HouseDriver.Instance.WMgr;
        if (SelectHelper.currentEdit != null)
        {
        }
    }
}
