/*
 * Gets a photo from the Android camera or gallery and hands a downscaled copy to OpenNewPage,
 * which derived classes override. Each native call goes to the current Unity activity with this
 * object's name and a method name, so the reply arrives through the named public method. A
 * permission check leads to startTakePhoto or startPickFromAlbum, and the chosen image path comes
 * back through one of the path callbacks. Loading then reads the file, shrinks it with
 * ScaleTexture and closes the loading page before calling OpenNewPage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UIControl;

public class TakePhotoComponent : MonoBehaviour
{
	/// <summary>
	/// Records which source was opened last. It is protected so derived classes can read it.
	/// </summary>
	protected TakePhotoNativeType m_TakePhotoNativeType;
	Texture2D m_Texture;
	//判断是否有摄像头权限
	public void CheckCameraPermission()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		jo.Call("HasCameraPermission", new object[] { gameObject.name, "CameraPermissionCallBack" });
	}
	//android权限回调
	public void CameraPermissionCallBack(string hasPermission)
	{
		// Only "Y" opens the camera. "Error" and "Reject" show a debug page, and any other reply
		// does nothing.
		if (hasPermission == "Y")
		{
			OpenCameraClick();
		}
		else if (hasPermission == "Error")
		{
			UIPage.ShowPage<DebugShow>("Error");
		}
		else if (hasPermission == "Reject")
		{
			UIPage.ShowPage<DebugShow>("Reject");
		}
	}
	//检查储存权限动态打开
	public void CheckMerryPermission()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		jo.Call("HasMerryPermission", new object[] { gameObject.name, "MerryPermissionCallBack" });
	}
	//权限回调 存储权限
	public void MerryPermissionCallBack(string hasPermission)
	{
		// Both "null" and "Y" open the album. Any other reply shows a prompt to enable storage
		// access.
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
			UIPage.ShowPage<DebugShow>("请打开应用存储权限");

        }
	}

	private void OpenPhotoClick()
	{
		m_TakePhotoNativeType = TakePhotoNativeType.OpenPhoto;
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		jo.Call("startPickFromAlbum", new object[] { gameObject.name, "512", "512" });
	}
	private void OpenCameraClick()
	{
		m_TakePhotoNativeType = TakePhotoNativeType.OpenCamera;
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		jo.Call("startTakePhoto", new object[] { gameObject.name, "512", "512" });
	}
	private void PickImageCallBack_Path(string base64)
	{
		StartCoroutine(StartIOSCallBack(base64));
	}

	private IEnumerator StartIOSCallBack(string image_Str)
	{
		UIPage.ShowPage<Loading>();
		yield return LoadTexture2D(image_Str);
		yield return ScaleTexture();
		UIPage.ClosePage<Loading>();
		OpenNewPage(m_Texture);
	}
	private IEnumerator Base64StringToTexture2D(string base64)
	{
		Texture2D texture2D = new Texture2D(4, 4, TextureFormat.ARGB32, false);
		try
		{
			byte[] m_Data = System.Convert.FromBase64String(base64);
			texture2D.LoadImage(m_Data);
		}
		catch (Exception e)
		{
			Debug.LogError(e.Message);
		}
		m_Texture = texture2D;
		yield break;
	}
	private IEnumerator LoadTexture2D(string path)
	{
		WWW www = new WWW("file://" + path);
		yield return www;
		// A failed read falls back to a blank 4×4 texture, so ScaleTexture always gets a texture
		// to work on.
		m_Texture = (string.IsNullOrEmpty(www.error)) ? www.texture : new Texture2D(4, 4, TextureFormat.ARGB32, false);
	}

	void GetImagePath(string imagePath)
	{
		// A null path is ignored, and the loading page is not shown.
		if (imagePath == null)
		{
			return;
		}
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
	private IEnumerator LoadImage(string imagePath)
	{
		UIPage.ShowPage<Loading>();
		WWW www = new WWW(imagePath);
		yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			m_Texture = www.texture;
			yield return ScaleTexture();
			UIPage.ClosePage<Loading>();
			OpenNewPage(m_Texture);
		
			www = null;
		}
		else
		{
			UIPage.ClosePage<Loading>();
			Debug.LogError("LoadImage>>>www.error:" + www.error);
        }
	}

	private IEnumerator ScaleTexture()
	{
		float NewWidth = 1;
		// The longer side is capped at 1024 and the aspect ratio kept. A 3000×2000 image gives a
		// factor of about 2.93 and a 1024×682 result. An image within 1024 gets a factor of 1 and
		// is copied at the same size.
		if (m_Texture.width >= m_Texture.height)
		{
			if (m_Texture.width > 1024)
			{
				NewWidth = m_Texture.width / 1024f;
			}
		}
		else
		{
			if (m_Texture.height > 1024)
			{
				NewWidth = m_Texture.height / 1024f;
			}
		}		
		Texture2D heightTexture2D = new Texture2D((int)(m_Texture.width / NewWidth), (int)(m_Texture.height / NewWidth), m_Texture.format, false);
		for (int i = 0; i < heightTexture2D.height; i++)
		{
			for (int j = 0; j < heightTexture2D.width; j++)
			{
				// Samples the source bilinearly at the normalised position of each destination
				// pixel.
				Color newColor = m_Texture.GetPixelBilinear((float)j / (float)heightTexture2D.width, (float)i / (float)heightTexture2D.height);
				heightTexture2D.SetPixel(j, i, newColor);
			}
		}
		heightTexture2D.Apply();
		Texture2D sourceTexture = m_Texture;
		m_Texture = heightTexture2D;
		Destroy(sourceTexture);
		yield break;
	}

	protected virtual void OpenNewPage(Texture2D texture)
	{
	}
}
