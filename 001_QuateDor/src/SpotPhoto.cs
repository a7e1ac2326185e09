/*
 * 现场拍照页：主页打开它。
 */
using UIControl;

public class SpotPhoto : ZHouseUIPage
{
    public SpotPhoto() : base(UIType.Normal, UIMode.HideOther, UICollider.None)
    {
        // Normal page with HideOther; other active pages are hidden when it shows.
        uiPath = "prefab/UI/SpotPhoto";
    }
}
