/*
 * 小工具页：主页个人菜单打开它。
 */
using UIControl;

public class SubTools : ZHouseUIPage
{
    public SubTools() : base(UIType.Normal, UIMode.HideOther, UICollider.None)
    {
        // Normal page with HideOther; other active pages are hidden when it shows.
        uiPath = "prefab/UI/SubTools";
    }
}
