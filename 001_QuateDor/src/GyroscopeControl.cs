/*
 * Shared switch that MouseLook reads each frame to choose sensor look over mouse look.
 */
using UnityEngine;

public class GyroscopeControl : Singleton<GyroscopeControl>
{
    public bool GyroscopeControlSwitch = false;
    public Quaternion preQuaternion;
    public void Clear()
    {
        GyroscopeControlSwitch = false;
    }
}
