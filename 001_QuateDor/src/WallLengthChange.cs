/*
 * Updates the drawing UI after a wall length change. The parameter, a WallBase or a
 * FictitiousWallBase, supplies its inner length for the length label. The draw point then moves to
 * the model's EndPos and the keypad label is refreshed for the current edit. Any other parameter
 * is ignored.
 */
using QuateDor.ZHouse.Models;
using UnityEngine;
using IxdaDor;

public class WallLengthChange : BaseProcess
{

    private readonly HouseDrawingModel _model = Singleton<HouseDrawingModel>.Instance;

    public WallLengthChange() : base(ProcessEventType.WallLengthChange)
    {
    }

    public override void Process()
    {
        WallBase wall = GetParam() as WallBase;
        FictitiousWallBase fakeWall = GetParam() as FictitiousWallBase;
        if (wall == null && fakeWall == null)
        {
            return;
        }

        if (wall != null)
        {
            UIManager.Instance.DrawUI.SetLength(wall.GetInWallLength(null, false, false).ToString());
        }
        else if (fakeWall != null)
        {
            UIManager.Instance.DrawUI.SetLength(fakeWall.GetInWallLength(false).ToString());
        }

        Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController().ModifyDrawPoint(_model.EndPos);
        NumkeyUI.Instance.UpdateTapLabel(SelectHelper.currentEdit);
    }
}
