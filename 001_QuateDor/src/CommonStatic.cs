/*
 * App-wide static state: house details, server customer info, Bluetooth link and compass readings,
 * and a 3D-drawing UI object.
 */
using UnityEngine;

//全局共享的静态数据
public class CommonStatic : MonoBehaviour
{
    public static houseDetailClass HouseDetail;
    public static customerInfoClass ServerCustomerInfo;
    public static bool IsLinkBlueToothB;
    public static float RotationCompass;
    public static bool RoundNoB;
    public static GameObject Draw3DUI = null;
}
