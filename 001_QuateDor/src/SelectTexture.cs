using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse.Unity;

public class SelectTexture : MonoBehaviour
{
    /// <summary>
    /// Set in Start, so it stays null until this component's first frame.
    /// </summary>
    public static SelectTexture Instance;
    private Texture2D m_Texture;
    public string FigurePath = string.Empty;
    void Start()
    {
        Instance = this;
    }
    /// <summary>
    /// Calls the Android activity's permission check, passing this object's name and
    /// MerryPermissionCallBack as the method that receives the answer.
    /// </summary>
    public void CheckMerryPermission()
    {
        //调用java层了
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("HasMerryPermission", new object[] { gameObject.name, "MerryPermissionCallBack" });
    }
    /// <summary>
    /// Both "null" and "Y" go on to the album; any other reply shows a page asking the user to
    /// enable storage permission.
    /// </summary>
    public void MerryPermissionCallBack(string hasPermission)
    {
        if (hasPermission == "null")
        {
            OpenPhotoClick();
        }
        else if (hasPermission == "Y")
        {
            OpenPhotoClick();
        }
        else
        {
            UIControl.UIPage.ShowPage<DebugShow>("请打开应用存储权限");
        }
    }
    void PickImageCancel(string str)
    {
        MsgManager.instant.OnBack();
    }
    void OpenPhotoClick()
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("startPickFromAlbum", new object[] { gameObject.name, "512", "512" });
    }
    /// <summary>
    /// A null path is ignored and no page opens; otherwise the path is kept in FigurePath before
    /// the load starts.
    /// </summary>
    void PickImageCallBack_Path(string path)
    {
        if (path != null)
        {
            FigurePath = path;
            StartCoroutine(StartIOSCallBack(path));
        }
    }
    public void PickImageFromUrl(string url)
    {
        StartCoroutine(EnterCopyFigure(url));
    }
    public void GetTextureBylocal(string path)
    {
        StartCoroutine(EnterCopyFigureByLocal(path));
    }

    /// <summary>
    /// Opens the editor page before loading so its listener is in place; on a load error a blank
    /// 4x4 texture is broadcast instead, so listeners always receive a non-null texture.
    /// </summary>
    IEnumerator EnterCopyFigureByLocal(string path)
    {
        UIControl.UIPage.ShowPage<TexTureEdite>();
        WWW www = new WWW("file://" + path);
        yield return www;
        m_Texture = string.IsNullOrEmpty(www.error) ? www.texture : new Texture2D(4, 4, TextureFormat.ARGB32, false);
        EventDispatcher.Trigger<Texture2D>("ENTERCOPYFIGURE", m_Texture);
    }
    //进入画线UI
    IEnumerator EnterCopyFigure(string url)
    {
        UIControl.UIPage.ShowPage<TexTureEdite>();
        WWW www = new WWW(url);
        yield return www;
        m_Texture = string.IsNullOrEmpty(www.error) ? www.texture : new Texture2D(4, 4, TextureFormat.ARGB32, false);
        EventDispatcher.Trigger<Texture2D>("ENTERCOPYFIGURE", m_Texture);
    }
    /// <summary>
    /// Waits for LoadTexture2D to finish, because it sets m_Texture only after its own download
    /// completes.
    /// </summary>
    IEnumerator StartIOSCallBack(string path)
    {
        UIControl.UIPage.ShowPage<TexTureEdite>();
        yield return LoadTexture2D(path);
        EventDispatcher.Trigger<Texture2D>("ENTERCOPYFIGURE", m_Texture);
    }
    /// <summary>
    /// Starts from a 4x4 placeholder; if the string is not valid base64, the exception is logged
    /// and the placeholder becomes m_Texture.
    /// </summary>
    IEnumerator Base64StringToTexture2D(string base64)
    {
        Texture2D texture = new Texture2D(4, 4, TextureFormat.ARGB32, false);
        try
        {
            byte[] bytes = System.Convert.FromBase64String(base64);
            texture.LoadImage(bytes);
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.Message);
        }
        m_Texture = texture;
        yield break;
    }

    IEnumerator LoadTexture2D(string path)
    {
        WWW www = new WWW("file://" + path);
        yield return www;
        m_Texture = string.IsNullOrEmpty(www.error) ? www.texture : new Texture2D(4, 4, TextureFormat.ARGB32, false);
    }

    /// <summary>
    /// Only this entry records FigurePath; GetTakeImagePath loads the same way without recording
    /// it.
    /// </summary>
    void GetImagePath(string imagePath)
    {
        if (imagePath == null)
        {
            return;
        }
        FigurePath = imagePath;
        imagePath = "file://" + imagePath;
        StartCoroutine(LoadImage(imagePath));
    }
    void GetTakeImagePath(string imagePath)
    {
        if (imagePath == null)
        {
            return;
        }
        imagePath = "file://" + imagePath;
        StartCoroutine(LoadImage(imagePath));
    }

    /// <summary>
    /// Shows the editor and then the Loading page; Loading is closed when the load ends, and the
    /// texture is broadcast only when it loaded without error.
    /// </summary>
    IEnumerator LoadImage(string imagePath)
    {
        UIControl.UIPage.ShowPage<TexTureEdite>();
        UIControl.UIPage.ShowPage<Loading>();
        //加载图片
        WWW loadImage = new WWW(imagePath);

        yield return loadImage;

        if (loadImage.isDone && string.IsNullOrEmpty(loadImage.error))
        {
            m_Texture = loadImage.texture;
            UIControl.UIPage.ClosePage<Loading>();

            EventDispatcher.Trigger<Texture2D>("ENTERCOPYFIGURE", m_Texture);
            loadImage = null;
        }
        else
        {
            UIControl.UIPage.ClosePage<Loading>();
            Debug.LogError("LoadImage>>>www.error:" + loadImage.error);
        }
    }
    /// <summary>
    /// Caps the longer side at 1024 and keeps the aspect ratio: 2048x1536 gives scale 2 and a
    /// 1024x768 result, while images already within 1024 are copied at scale 1.
    /// </summary>
    IEnumerator ScaleTexture()
    {
        float scale = 1f;
        if (m_Texture.width >= m_Texture.height)
        {
            if (m_Texture.width > 1024)
            {
                scale = m_Texture.width / 1024f;
            }
        }
        else if (m_Texture.height > 1024)
        {
            scale = m_Texture.height / 1024f;
        }
        Texture2D result = new Texture2D((int)(m_Texture.width / scale), (int)(m_Texture.height / scale), m_Texture.format, false);
        for (int i = 0; i < result.height; i++)
        {
            for (int j = 0; j < result.width; j++)
            {
                // Samples the source bilinearly at normalized coordinates, so each result pixel
                // maps back to the same relative spot in the source.
                Color color = m_Texture.GetPixelBilinear((float)j / (float)result.width, (float)i / (float)result.height);
                result.SetPixel(j, i, color);
            }
        }
        result.Apply();
        m_Texture = result;
        yield break;
    }
}
