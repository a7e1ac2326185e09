/*
 * Thin static wrappers over native iOS functions linked into the app binary. They open the photo
 * album or the camera and pass along the name of the GameObject meant to receive the result.
 */
using System.Runtime.InteropServices;
using UnityEngine;
/// <summary>
/// IOS调用相机和相册
/// </summary>
public class IOSAlbumCamera
{
    #region Ios

    [DllImport("__Internal")]
    private static extern void _iosOpenPhotoAlbums(string callbackGameObjectName);
    [DllImport("__Internal")]
    private static extern void _iosOpenCamera(string callbackGameObjectName);


    public static void iosOpenPhotoAlbums(string callbackGameObjectName)
    {
        _iosOpenPhotoAlbums(callbackGameObjectName);
    }
    public static void iosOpenCamera(string callbackGameObjectName)
    {
        _iosOpenCamera(callbackGameObjectName);
    }
    #endregion
}
