/*
 * 日照分析未解锁时的提示页：我的户型打开它。
 */
using UIControl;

public class SunTip : ZHouseUIPage
{
    /// <summary>
    /// A pop-up kept on the back stack; closing it re-shows nothing beneath.
    /// </summary>
    public SunTip() : base(UIType.PopUp, UIMode.NeedBack, UICollider.None)
    {
        uiPath = "prefab/UI/SunTip";
    }
}
