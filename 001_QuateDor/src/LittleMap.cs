/*
 * Exposes the mini-map panel through the static Instance, moves it down by the iPhone X offset on
 * that device, and shows or hides it by activation.
 */
using UnityEngine;

public class LittleMap : MonoBehaviour
{
    public static LittleMap Instance = null;
    private void Awake()
    {
        Instance = this;
         if (HouseDrawingModel.IsiPhoneX)
        {
            transform.localPosition -= new Vector3(0, HouseDrawingModel.iPhoneXOffset, 0);
        }
    }
    public void ShowLittleMap(bool show)
    {
        gameObject.SetActive(show);

    }

}
