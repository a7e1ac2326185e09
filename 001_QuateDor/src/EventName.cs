/// <summary>
/// Event names shared by sender and listeners.
/// </summary>
public static class EventName
{
    public const string BluetoothInput = "BluetoothInput";
}
