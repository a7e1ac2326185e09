/*
 * Stores a clone of the component after the move (at construction) and a clone of it before the
 * move (through PassPositionValue). Execute and Undo both apply a stored state to the live
 * controller registered under the component's Id. Undo does nothing until PassPositionValue has
 * been called, and neither method does anything without a BoundComponentController under that Id.
 */
using QuateDor.ZHouse.Models;

/// <summary>
/// 构件移动命令：重做回到移动后的位置，撤销回到移动前的位置
/// </summary>
public class BoundComponentMoveCommand : HouseComponentCommand
{
    private BoundComponent oldComponent;
    private readonly BoundComponent newComponent;

    public BoundComponentMoveCommand(BoundComponent component) : base(component)
    {
        newComponent = (BoundComponent)component.Clone();
    }

    /// <summary>
    /// 传入移动前的构件
    /// </summary>
    public void PassPositionValue(BoundComponent oldComponent)
    {
        this.oldComponent = (BoundComponent)oldComponent.Clone();
    }

    public override void Execute()
    {
        MoveTo(newComponent);
    }

    public override void Undo()
    {
        MoveTo(oldComponent);
    }

    private void MoveTo(BoundComponent state)
    {
        IController controller;
        if (state == null || !Singleton<HouseDriver>.Instance.HMgr.Controllers.TryGetValue(component.Id, out controller)) return;
        BoundComponentController ctrl = controller as BoundComponentController;
        if (ctrl == null) return;
        ctrl.BoundComponent.AlignId = state.AlignId;
        ctrl.BoundComponent.Axis = state.Axis;
        ctrl.Move(state.Center);
        ctrl.Scale(state.Size);
        ctrl.AlignAvailable();
        ctrl.SelectShow(false);
        ctrl.Draw2D();
    }
}
