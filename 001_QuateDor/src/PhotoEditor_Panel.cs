using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using LitJson;
using QuateDor.ZHouse;
using QuateDor.ZHouse.Unity;
using UIControl;
using System.ComponentModel.Design;
using DG.Tweening;

public class PhotoEditor_Panel : ZHouseUIPage
{
	/// <summary>
	/// Last downloaded image, handed to the editor.
	/// </summary>
	private Texture2D texture;

	public PhotoEditor_Panel() : base(
		UIType.Normal,
		UIMode.DoNothing,
		UICollider.None)
	{
		uiPath = "UI/Photo/PhotoEditor/PhotoEditor_Panel";
	}

	public override void Awake(GameObject go)
	{

	}

	public override void Refresh()
	{
		if(data == null)
		{
			return;
		}

		PhotoJsonStuct.MarkData markdata = data as PhotoJsonStuct.MarkData;
	
		UIRoot.Instance.StartCoroutine(GetTexture(markdata));
	}
		
	public override void Hide()
	{
		base.Hide();
		GameObject.Destroy(gameObject);
	}
		
	private IEnumerator GetTexture(PhotoJsonStuct.MarkData markdata)
	{
		NativeInterface.ShowNativeLoading(true);

		string url = string.Empty;
		if(!string.IsNullOrEmpty(markdata.texturePath))
		{
			// A local texturePath takes priority over textureUrl and gets a file URL scheme so WWW
			// can read it.
			url = "file://" + markdata.texturePath;
		}
		else if(!string.IsNullOrEmpty(markdata.textureUrl))
		{
			url = markdata.textureUrl;
		}
		else
		{
			Debug.Log("Texture not found");
			yield return null;
		}
				
		WWW www = new WWW(url);
		yield return www;
		if (www.isDone)
		{
			texture = www.texture;
		}

		if(gameObject == null)
		{
			NativeInterface.ShowNativeLoading(false);
			yield break;
		}
			
		if(markdata.markData == null)
		{
			gameObject.GetComponent<PhotoEditor>().InitPhotoEditor(texture, null);
	
		}
		else
		{
			gameObject.GetComponent<PhotoEditor>().InitPhotoEditor(texture, markdata.markData);
		}

		NativeInterface.ShowNativeLoading(false);
	
	}

	public static string GetLocalThumnitPath(string path)
	{
		if(string.IsNullOrEmpty(path)) return path;

		return path;
	}
		
}
