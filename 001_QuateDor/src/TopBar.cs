/*
 * Fixed top-bar page loaded from prefab/TopBar whose button calls UIPage.ClosePage and logs the
 * remaining page count. Hide is empty, so hide requests leave the bar shown.
 */
using UIControl;
using UnityEngine;
using UnityEngine.UI;

public class TopBar : UIPage
{
    public TopBar() : base(UIType.Fixed, UIMode.DoNothing, UICollider.None)
    {
        uiPath = "prefab/TopBar";
    }

    public override void Hide()
    {

    }

    public override void Awake(GameObject go)
    {
        gameObject.transform.Find("button").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            UIPage.ClosePage();
            Debug.Log(UIPage.allPages.Count);
        });

    }


}
