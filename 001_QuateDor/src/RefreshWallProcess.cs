/*
 * Refreshes every wall by calling RefreshData on each controller in the wall manager, each treated
 * as a WallBaseController.
 */
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Utils;
using UnityEngine;
using IxdaDor;

public class RefreshWallProcess : BaseProcess
{
    public RefreshWallProcess() : base(ProcessEventType.RefreshWall)
    {

    }

    public override void Process()
    {
        Debug.Log("刷新墙体选中区域");
        foreach (var item in Singleton<HouseDriver>.Instance.WMgr.Controllers)
        {
            (item.Value as WallBaseController).RefreshData();
        }
    }
}
