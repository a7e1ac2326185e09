/*
 * Handles the AutoDraw event: when the shared drawing model flags that the end point needs
 * adjusting, it swaps in the adjusted start and end, moves the draw point there, and queues
 * DrawingEnd followed by BuildRoom.
 */
using UnityEngine;
using IxdaDor;
using QuateDor.ZHouse;

public class AutoDrawProcess:BaseProcess
{
    private readonly HouseDrawingModel _model = Singleton<HouseDrawingModel>.Instance;

    public AutoDrawProcess():base(ProcessEventType.AutoDraw) { }

    public override void Process()
    {
        if (_model.IsNeedAdjustDrawEnd)
        {
            _model.IsNeedAdjustDrawEnd = false;
            Debug.Log("结束点过近，系统给予最佳闭合");
            _model.StartPos = _model.AdjustActionStartPos;
            _model.EndPos = _model.AdjustActionEndPos;
            // Makes the queued BuildRoom step search and rebuild rooms instead of only moving the
            // draw point.
            _model.RebuildRoom = true;
            _model.IsNeedAdjust = false;
            Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController().ModifyDrawPointOnly(_model.EndPos);
            Singleton<ProcessEvent>.Instance.AddEvent(ProcessEventType.DrawingEnd, null);
            Singleton<ProcessEvent>.Instance.AddEvent(ProcessEventType.BuildRoom, null);
        }
    }
}
