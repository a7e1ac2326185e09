/*
 * Moves one end of a wall by offset along dir as if drawing finished there. PassValue must set
 * dir, offset and which end before Execute; V2 is the default end. Execute moves the draw point to
 * the new position, shows the wall length, deselects, stores EndPos and the last wall direction,
 * then queues drawing-end and room-building events. Undo does nothing.
 */
using UnityEngine;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;

public class WallBaseLengthCommand : WallCommand
{
    float offset;
    Vector3 dir;
    bool isModifyV2;

    public WallBaseLengthCommand(WallBase wall):base(wall)
    {

    }
    public override void Execute()
    {
        string vId = string.Empty;
        Vector3 posV = Vector3.zero;
        WallBase ctrl = component as WallBase;
        Vector3 preDir;
        if (isModifyV2)
        {
            vId = ctrl.V2.Id;
            posV = ctrl.V2.P;
            preDir = ctrl.GetDirection();
        }
        else
        {
            vId = ctrl.V1.Id;
            posV = ctrl.V1.P;
            preDir = -ctrl.GetDirection();
        }
        
        // Example: V2.P (3,0,0), dir (1,0,0), offset 0.5 gives pos (3.5,0,0).
        var pos = posV + dir * offset;
        // The work runs only when the chosen vertex has an id registered in VMgr.
        if (!string.IsNullOrEmpty(vId) && HouseDriver.Instance.VMgr.Controllers.ContainsKey(vId))
        {
            HouseDriver.Instance.HMgr.GetDrawPointController().ModifyDrawPoint(pos);
            UIManager.Instance.DrawUI.SetLength(ctrl.GetInWallLength().ToString());
            SelectHelper.ForceDeSelect();

            HouseDrawingModel.Instance.EndPos = pos;
            if (isModifyV2)
            {
                HouseDrawingModel.Instance.lastWallDir = -ctrl.GetDirection();
            }
            else
            {
                HouseDrawingModel.Instance.lastWallDir = ctrl.GetDirection();
            }
            
            // 触发绘制结束事件
            IxdaDor.ProcessEvent.Instance.AddEvent(IxdaDor.ProcessEventType.DrawingEnd, null);
            // 通知房间系统生成房间
            IxdaDor.ProcessEvent.Instance.AddEvent(IxdaDor.ProcessEventType.BuildRoom, null);
        }
        else 
        {
            Debug.Log("id error");
        }
      
    }

    public override void Undo()
    {

    }

    public void PassValue(Vector3 dir,float offset,bool isModifyV2 = true)
    {
        this.dir = dir;
        this.offset = offset;
        this.isModifyV2 = isModifyV2;
    }

}
