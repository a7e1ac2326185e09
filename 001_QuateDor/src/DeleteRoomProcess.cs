/// <summary>
/// Binds the DeleteRoom event type to a Process step that does nothing.
/// </summary>
public class DeleteRoomProcess : IxdaDor.BaseProcess
{
    public DeleteRoomProcess() : base(IxdaDor.ProcessEventType.DeleteRoom)
    {
    }

    public override void Process()
    {
    }
}
