/*
 * Pop-up progress page. Each refresh shows the page data as a string, or the default sync message
 * when no data was given.
 */
using QuateDor.ZHouse.Unity;
using UnityEngine;
using UnityEngine.UI;

public class Loading : ZHouseUIPage
{
    public Loading() : base(UIControl.UIType.PopUp, UIControl.UIMode.NeedBack, UIControl.UICollider.None)
    {
        uiPath = "prefab/UI/Loading";
    }

    public override void Refresh()
    {
        string text = "数据同步中";
        if (data != null)
        {
            text = (string)data;
        }
        transform.Find("LoadingBg/Text").GetComponent<Text>().text = text;

    }

    public override void Hide()
    {
        base.Hide();
    }
}
