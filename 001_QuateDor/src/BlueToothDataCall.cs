/*
 * The laser distance meter over Bluetooth, through the Android host (the current activity of
 * com.unity3d.player.UnityPlayer). Requests go out as Java calls; the host answers with
 * UnitySendMessage to this object: BlueToothState with "0" (connection failed), "1" (connected),
 * "2" (disconnected) or "3" (searching), passed on as the event that the request named, and
 * BlueToothDistance with a reading in metres, passed on as EventName.BluetoothInput.
 */
using UnityEngine;

public class BlueToothDataCall : MonoBehaviour
{
    private AndroidJavaObject activity;
    private string stateEvent = BlueEnterType.personCeterSet;

    public static bool IsRunInIpad
    {
        get { return Init.IsRunInIpad; }
    }

    private AndroidJavaObject Activity
    {
        get { return activity ??= new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity"); }
    }

    /// <summary>
    /// Disconnects a connected meter; otherwise asks the host to search for one and connect. A host
    /// that cannot start (no Bluetooth) gives the state "0" at once.
    /// </summary>
    public void RequestBlueTooth(string eventName)
    {
        stateEvent = eventName;
        if (IsConnectBluetooth())
        {
            closeConning();
        }
        else if (!Activity.Call<bool>("openBluetooth", gameObject.name, nameof(BlueToothState), nameof(BlueToothDistance)))
        {
            BlueToothState("0");
        }
    }

    public void getDistance()
    {
        Activity.Call("getDistance");
    }

    public bool IsConnectBluetooth()
    {
        return Activity.Call<bool>("isConnectBluetooth");
    }

    public void closeConning()
    {
        Activity.Call("close");
    }

    public void BlueToothState(string state)
    {
        CommonStatic.IsLinkBlueToothB = state == "1";
        EventDispatcher.Trigger(stateEvent, state);
    }

    public void BlueToothDistance(string metres)
    {
        EventDispatcher.Trigger(EventName.BluetoothInput, metres);
    }
}
