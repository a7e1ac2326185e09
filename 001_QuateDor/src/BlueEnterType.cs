/*
 * Event key shared by the Bluetooth request and BlueAnim's result listener.
 */
using QuateDor.HouseLine;

public class BlueEnterType
{
    public const string personCeterSet = "personCenterSet";
}
