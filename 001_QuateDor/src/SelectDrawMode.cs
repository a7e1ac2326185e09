/*
 * Shows a choice of two drawing modes. Copy mode sets Init.IsSelectCopyMode, closes the page and
 * has SelectTexture check permission. Normal mode closes the page and opens Draw3D. The page also
 * closes on the "MAKESUREDRAWMODE" event or a background click, and it destroys its GameObject
 * when hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse.Data;
using QuateDor.ZHouse.Unity;

public class SelectDrawMode : ZHouseUIPage
{
    Button copyMode;
    Button normalMode;
    SelectTexture selectTex;

    public SelectDrawMode() : base(UIControl.UIType.Normal, UIControl.UIMode.NeedBack, UIControl.UICollider.None)
    {
        uiPath = "prefab/UI/SelectDrawMode";
    }

    public override void Awake(GameObject go)
    {
        // Any sender of "MAKESUREDRAWMODE" closes this page.
        EventDispatcher.AddListener("MAKESUREDRAWMODE", closePage);
        transform.Find("Bg").GetComponent<Button>().onClick.AddListener(UIControl.UIPage.ClosePage);

        selectTex = transform.Find("ButBg/CopyMode").GetComponent<SelectTexture>();
        copyMode = transform.Find("ButBg/CopyModeBut").GetComponent<Button>();
        copyMode.onClick.AddListener(delegate ()
        {
            Init.IsSelectCopyMode = true;
            closePage();
            // Calls the static SelectTexture.Instance, while copyBut uses the selectTex component
            // found above.
            SelectTexture.Instance.CheckMerryPermission();
        });

        normalMode = transform.Find("ButBg/NormalModeBut").GetComponent<Button>();
        normalMode.onClick.AddListener(delegate ()
        {
            UIControl.UIPage.ClosePage();
            UIControl.UIPage.ShowPage<Draw3D>();
        });


    }

    /// <summary>
    /// 从拷图到绘图的跳转
    /// </summary>
    /// <returns></returns>
    System.Collections.IEnumerator copyBut()
    {
        UIControl.UIPage.ShowPage<Draw3D>();
        // Waits for one fixed update after showing Draw3D before checking permission.
        yield return new WaitForFixedUpdate();
        selectTex.CheckMerryPermission();
    }

    public override void Hide()
    {
        base.Hide();
        // The GameObject is destroyed on every hide, so the button references cached in Awake do
        // not outlive it.
        Destroy(gameObject);
    }

    void closePage()
    {
        UIControl.UIPage.ClosePage<SelectDrawMode>();
    }
}
