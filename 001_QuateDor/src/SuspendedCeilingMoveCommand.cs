/*
 * Undoable move of a suspended-ceiling piece. Execute and Undo look up the piece's controller by
 * id and apply either the new or the old alignment, axis, centre and size. They then realign it,
 * hide its selection and redraw it.
 */
using QuateDor.ZHouse.Models;
using VelnerexRuntime;
public class SuspendedCeilingMoveCommand : HouseComponentCommand
{
    private BoundComponent oldComponent;
    private BoundComponent newComponent;

    public SuspendedCeilingMoveCommand(BoundComponent component) : base(component)
    {
        // The component given to the constructor is the target state that Execute applies.
        newComponent = (BoundComponent)this.component;
    }

    public override void Execute()
    {
        var controller = Singleton<HouseDriver>.Instance.HMgr.Controllers[component.Id] as SuspendedCeilingController;
        if (controller != null)
        {
            controller.BoundComponent.AlignId = newComponent.AlignId;
            controller.BoundComponent.Axis = newComponent.Axis;
            controller.Move(newComponent.Center);
            controller.Scale(newComponent.Size);
            controller.AlignAvailable();
            controller.SelectShow(false);
            controller.Draw2D();
        }
    }

    /// <summary>
    /// Undo reads oldComponent, so PassPositionValue must be called before it; otherwise
    /// oldComponent is null and the first access throws.
    /// </summary>
    public override void Undo()
    {
        var controller = Singleton<HouseDriver>.Instance.HMgr.Controllers[component.Id] as SuspendedCeilingController;
        if (controller != null)
        {
            controller.BoundComponent.AlignId = oldComponent.AlignId;
            controller.BoundComponent.Axis = oldComponent.Axis;
            controller.Move(oldComponent.Center);
            controller.Scale(oldComponent.Size);
            controller.AlignAvailable();
            controller.SelectShow(false);
            controller.Draw2D();
            // Unlike Execute, Undo also refreshes the label.
            controller.UpdateLabel();
        }
    }
    /// <summary>
    /// 传入移动前的构件数据
    /// </summary>
    /// <param name="oldComponent"></param>
    public void PassPositionValue(BoundComponent oldComponent)
    {
        // Keeps a Clone() of the pre-move data rather than the passed reference.
        this.oldComponent = (BoundComponent)oldComponent.Clone();
        var controller = Singleton<HouseDriver>.Instance.HMgr.Controllers[component.Id] as SuspendedCeilingController;
    }
}
