/*
 * Event key shared by the Bluetooth request and BlueAnim's result listener.
 */

public class BlueEnterType
{
    public const string personCeterSet = "personCenterSet";
}
