/*
 * 修改密码页：登录页和个人中心打开它，登录或注册成功后关闭。
 */
using UIControl;

public class ResetPassWord : ZHouseUIPage
{
    public ResetPassWord() : base(UIType.Normal, UIMode.HideOther, UICollider.None)
    {
        uiPath = "prefab/UI/ResetPassWord";
    }
}
