/*
 * Commands for components that sit in a wall and cut it in two. Create adds the component through
 * the base command, then splits the wall named by AlignId at two points. For a BoundComponent
 * these are the midpoints of bound corners 0–3 and 1–2; for a CurveWall they are its own V1 and
 * V2. Delete removes the component and works out, on its first run only, the two wall pieces and
 * the cut points. It then combines the pieces and passes the cut points to TestDeleteV.
 */
using UnityEngine;
using QuateDor.ZHouse.Data;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;

public class DockSpiltWallCreateCommand : HouseComponentCreateCommand
{
    private WallManager wMgr;
    public DockSpiltWallCreateCommand(HouseComponent component) : base(component)
    {
        wMgr = Singleton<HouseDriver>.Instance.WMgr;
    }
    public override void Execute()
    {
        base.Execute();
        BoundComponent boundCom = component as BoundComponent;
        // The split needs a BoundComponent whose AlignId names a controller in the wall manager;
        // any other component falls through to the CurveWall branch.
        if (boundCom != null && !string.IsNullOrEmpty(boundCom.AlignId) && wMgr.Controllers.ContainsKey(boundCom.AlignId))
        {
            // Bounds are recomputed first so the corners match the component's current placement.
            // Corners (0,0,0) and (0,0,0.2) give the cut point (0,0,0.1).
            boundCom.CalculateBounds();
            Vector3 point1 = (boundCom.bounds[0] + boundCom.bounds[3]) * 0.5f;
            Vector3 point2 = (boundCom.bounds[1] + boundCom.bounds[2]) * 0.5f;
            if (wMgr.Controllers.ContainsKey(boundCom.AlignId))
            {
                WallBaseController wBaseController = wMgr.Controllers[boundCom.AlignId] as WallBaseController;
                // SpilteWall receives the aligned wall's endpoints, both cut points and the new
                // component's controller from the house manager.
                Vector3 p1 = wBaseController.Wall.V1.P;
                Vector3 p2 = wBaseController.Wall.V2.P;
                wMgr.SpilteWall(p1, p2, point1, point2, Singleton<HouseDriver>.Instance.HMgr.Controllers[boundCom.Id]);
                Singleton<DrawModeSize>.Instance.Refresh();
            }
            else
            {
                Debug.Log("no find alignId");
            }
        }else{
            CurveWall cwall = component as CurveWall;
            if (cwall != null && !string.IsNullOrEmpty(cwall.AlignId) && wMgr.Controllers.ContainsKey(cwall.AlignId))
            {

                if (wMgr.Controllers.ContainsKey(cwall.AlignId))
                {
                    WallBaseController wBaseController = wMgr.Controllers[cwall.AlignId] as WallBaseController;
                    Vector3 p1 = wBaseController.Wall.V1.P;
                    Vector3 p2 = wBaseController.Wall.V2.P;
                    // A curved wall cuts at its own endpoints rather than at bound midpoints.
                    wMgr.SpilteWall(p1, p2, cwall.V1, cwall.V2, Singleton<HouseDriver>.Instance.HMgr.Controllers[cwall.Id]);
                    Singleton<DrawModeSize>.Instance.Refresh();
                }
                else
                {
                    Debug.Log("no find alignId");
                }
            }
        }
    }
    public override void Undo()
    {
    }
}
/// <summary>
/// dock合并墙
/// </summary>
public class DockSpiltWallDeleteCommand : HouseComponentDeleteCommand
{
    /// <summary>
    /// The two wall pieces beside the component, filled by Calculate on the first Execute and
    /// reused afterwards.
    /// </summary>
    private Template2<WallBase> walls;
    /// <summary>
    /// The cut points, projected onto the aligned wall, passed to TestDeleteV after the walls are
    /// combined.
    /// </summary>
    private Template2<Vector3> spiltePoint;
    private WallManager wMgr;

    public DockSpiltWallDeleteCommand(HouseComponent component) : base(component)
    {
        wMgr = Singleton<HouseDriver>.Instance.WMgr;
    }

    public override void Undo()
    {
    }
    public override void Execute()
    {
        // A door's label is destroyed before base.Execute deletes the component.
        if(Singleton<HouseDriver>.Instance.HMgr.Controllers[component.Id] is DoorBaseController){
            (Singleton<HouseDriver>.Instance.HMgr.Controllers[component.Id] as DoorBaseController).DestroyLabel();
        }
        base.Execute();
        if (walls == null)
        {
            Calculate();
        }
        // Combining runs only when both neighbouring pieces were found; CombineWall receives all
        // four of their endpoints.
        if (walls != null && walls.v1 != null && walls.v2 != null)
        {
            wMgr.CombineWall(walls.v1.V1.P, walls.v1.V2.P, walls.v2.V1.P, walls.v2.V2.P);
            QuateDor.ZHouse.Helper.HouseHelper.TestDeleteV(spiltePoint.v1);
            QuateDor.ZHouse.Helper.HouseHelper.TestDeleteV(spiltePoint.v2);
        }
        Singleton<DrawModeSize>.Instance.Refresh();
    }
    private void Calculate()
    {
        BoundComponent boundCom = component as BoundComponent;
        CurveWall curveWall = component as CurveWall;
        if (boundCom != null)
        {
            boundCom.CalculateBounds();
            // Cut points are computed as in the create command, then projected onto the aligned
            // wall below.
            spiltePoint = new Template2<Vector3>((boundCom.bounds[0] + boundCom.bounds[3]) * 0.5f, (boundCom.bounds[1] + boundCom.bounds[2]) * 0.5f);
            Vector3 fP, sP;
            walls = QuateDor.ZHouse.Helper.HouseHelper.GetConnectVertex(boundCom, out fP, out sP);

            ComponentAlignHelper.ProjectToAlignWall(spiltePoint, boundCom.AlignId);
        }
        else
        {
            if (curveWall != null)
            {
                // For a curved wall the neighbouring pieces come from its own vertices, and the
                // cut points are its endpoints.
                walls = QuateDor.ZHouse.Helper.HouseHelper.GetConnectVertex(curveWall);
                spiltePoint = new Template2<Vector3>(curveWall.V1, curveWall.V2);
                ComponentAlignHelper.ProjectToAlignWall(spiltePoint, curveWall.AlignId);
            }
        }
    }
}
