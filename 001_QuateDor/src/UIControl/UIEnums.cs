/*
 * Collider, display mode and window type options for UIControl, each numbered from 0.
 */
namespace UIControl
{
    public enum UICollider
    {
        None = 0,
        Normal = 1,
        WithBg = 2,
    }

    public enum UIMode
    {
        DoNothing = 0,
        HideOther = 1,
        NeedBack = 2,
        NoNeedBack = 3,
    }

    public enum UIType
    {
        Normal = 0,
        Fixed = 1,
        PopUp = 2,
        None = 3,
    }
}
