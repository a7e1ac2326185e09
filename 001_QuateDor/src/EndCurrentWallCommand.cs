/*
 * Stores a wall's start and end points, rounded, in the shared HouseDrawingModel, then queues a
 * DrawingEnd event followed by a BuildRoom event, with no payload; Undo does nothing.
 */
using UnityEngine;
using IxdaDor;

/// <summary>
/// 结束当前房墙的绘制
/// </summary>
public class EndCurrentWallCommand : ICommand
{
   
    public EndCurrentWallCommand()
    {
    }

    public void PassValue(Vector3 startPos,Vector3 endPos)
    {
        HouseDrawingModel.Instance.StartPos = startPos;
        HouseDrawingModel.Instance.EndPos = endPos;
    }
   
    public void Execute()
    {
        Singleton<ProcessEvent>.Instance.AddEvent(ProcessEventType.DrawingEnd, null);

        Singleton<ProcessEvent>.Instance.AddEvent(ProcessEventType.BuildRoom, null);
    }

    public void Undo()
    {
    }
}
