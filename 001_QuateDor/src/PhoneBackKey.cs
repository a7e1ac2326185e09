/// <summary>
/// The phone's back key (Escape): it goes to the top page's Back(), except while a photo is
/// being edited, when the photo editor answers the key itself.
/// </summary>
public class PhoneBackKey : UnityEngine.MonoBehaviour
{
    public static bool IsEditPhoto;

    private void Update()
    {
        if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Escape) && !IsEditPhoto)
        {
            UIControl.UIPage.CurrentPage?.Back();
        }
    }
}
