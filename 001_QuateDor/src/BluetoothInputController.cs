/*
 * Between Register and UnRegister, handles "BluetoothInput" events. Each value is parsed as an
 * invariant-culture float, and positive results are scaled by 1000 and sent to the draw UI as a
 * wall length. BluetootnResult maps state "1" to wall flashing plus the link flag, and "0", "2"
 * and "3" to clearing both.
 */
using System.Globalization;
using UnityEngine;

public class BluetoothInputController
{
    private WallManager wMgr { get { return Singleton<HouseDriver>.Instance.WMgr; } }

    public BluetoothInputController()
    {
        
    }
    public void Register()
    {
        EventDispatcher.AddListener<string>("BluetoothInput", BluetoothInput);
    }

    public void UnRegister()
    {
        EventDispatcher.RemoveListener<string>("BluetoothInput", BluetoothInput);
    }

    private void BluetootnResult(string m_state)
    {
        switch (m_state)
        {
            case "0":
            case "2":
            case "3":
                wMgr.SetFlash(false);
                CommonStatic.IsLinkBlueToothB = false;
                break;
            case "1":
                wMgr.SetFlash(true);
                CommonStatic.IsLinkBlueToothB = true;
                break;
        }
    }

    private void BluetoothInput(string value)
    {
        float distance = 0;
        float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out distance);
        // A failed parse leaves distance at 0, so unparsable and non-positive input is ignored.
        // Example: "2.5" becomes 2500.
        if (distance > 0)
        {
            UIManager.Instance.DrawUI.SetWallLenth((distance * 1000).ToString(), true);
        }
    }
}
