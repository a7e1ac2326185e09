/// <summary>
/// The phone's back key (Escape): it goes to the top page's Back(), except while a photo is
/// being edited, when the photo editor answers the key itself, and on a mandatory update prompt,
/// which has no way to close.
/// </summary>
public class PhoneBackKey : UnityEngine.MonoBehaviour
{
    public static bool IsEditPhoto;

    private void Update()
    {
        if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Escape) && !IsEditPhoto && !(UIControl.UIPage.CurrentPage?.data is appVersionInfoClass { isMandatoryUpgrade: "1" }))
        {
            UIControl.UIPage.CurrentPage?.Back();
        }
    }
}
