/*
 * Binds the DeleteComponent event type to a process whose Process method has an empty body.
 */
using UnityEngine;
using IxdaDor;
using QuateDor.ZHouse;

public class DeleteCompoentProcess : BaseProcess
{
    public DeleteCompoentProcess() : base(ProcessEventType.DeleteComponent) { }

    public override void Process()
    {
    }
}
