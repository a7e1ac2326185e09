/*
 * Adds nothing to BoundComponentView and only passes its model to the base constructor.
 */
using QuateDor.ZHouse.Models;

/// <summary>
/// 空调外机：按构件边框与图标绘制
/// </summary>
public class AirConditionerView : BoundComponentView
{
    public AirConditionerView(AirConditioner airConditioner) : base(airConditioner)
    {
    }
}
