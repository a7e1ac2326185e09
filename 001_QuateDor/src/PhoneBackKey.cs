/// <summary>
/// State read by the phone's back key: true while a photo is being edited.
/// </summary>
public static class PhoneBackKey
{
    public static bool IsEditPhoto;
}
