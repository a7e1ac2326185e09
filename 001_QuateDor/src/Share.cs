/*
 * 分享页：我的户型打开它，并传入户型信息（houseInfoClass）作为 data。
 */
using UIControl;

public class Share : ZHouseUIPage
{
    /// <summary>
    /// A Normal page that hides the other pages when it is shown.
    /// </summary>
    public Share() : base(UIType.Normal, UIMode.HideOther, UICollider.None)
    {
        uiPath = "prefab/UI/Share";
    }
}
