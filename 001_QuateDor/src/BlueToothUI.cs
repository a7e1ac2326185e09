/*
 * Bluetooth page that hides other pages; it only wires its back button to close itself, and unlike
 * the other pages it is not destroyed on Hide.
 */
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse.Unity.Managers;
using UIControl;

public class BlueToothUI : ZHouseUIPage
{
    public BlueToothUI() :
       base(UIType.Normal, UIMode.HideOther,UICollider.None)
    {
        uiPath = "prefab/UI/BlueToothUI";
    }

    public override void Awake(GameObject go)
    {
        gameObject.transform.Find("Title/BackBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            UIPage.ClosePage();
        });

    }

    public override void Hide()
    {
        base.Hide();
    }
}
