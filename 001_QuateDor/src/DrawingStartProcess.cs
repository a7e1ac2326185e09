/*
 * Process for the DrawingStart event whose Process does nothing; it only holds the shared
 * HouseDrawingModel instance.
 */
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Utils;
using UnityEngine;
using IxdaDor;
public class DrawingStartProcess : BaseProcess
{
    private readonly HouseDrawingModel _model = Singleton<HouseDrawingModel>.Instance;

    public DrawingStartProcess() : base(ProcessEventType.DrawingStart)
    {
    }

    public override void Process()
    {
    }
}
