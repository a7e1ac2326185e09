/// <summary>
/// Binds the DeleteWall event type to a Process step that does nothing.
/// </summary>
public class DeleteWallProcess : IxdaDor.BaseProcess
{
    public DeleteWallProcess() : base(IxdaDor.ProcessEventType.DeleteWall)
    {
    }

    public override void Process()
    {
    }
}
