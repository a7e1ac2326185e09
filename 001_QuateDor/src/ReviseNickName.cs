/*
 * 修改昵称页：个人中心打开它。
 */
using UIControl;

public class ReviseNickName : ZHouseUIPage
{
    public ReviseNickName() : base(UIType.Normal, UIMode.HideOther, UICollider.None)
    {
        uiPath = "prefab/UI/ReviseNickName";
    }
}
