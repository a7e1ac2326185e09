/*
 * A UI page base that stores file bytes online or on the device, using the same FileEnum-to-prefix
 * mapping as ZHouseHttpBest. Online keys and offline file names both come from the current time.
 * Offline files go into a ZhouseData/userId/<type> folder, under persistentDataPath on phones and
 * under dataPath elsewhere. A second offline overload writes to a path the caller supplies. Every
 * method returns the PutObjectClass result, or null for an enum value with no case.
 */
using System.IO;
using UIControl;
using UnityEngine;

public class ZHouseUIPage : UIPage
{
	/// <summary>
	/// Passes type, mode and collider straight to UIPage; this page adds no state of its own.
	/// </summary>
	public ZHouseUIPage(UIType type, UIMode mod, UICollider col) : base(type, mod, col)
	{

	}

	/// <summary>
	/// 在线网络图片保存
	/// </summary>
	/// <param name="m_bytes">图片byte[]</param>
	/// <param name="m_fileEnum">图片左路自定义枚举类</param>
	/// <param name="m_userId">用户id</param>
	public string http_PutObject(byte[] m_bytes, FileEnum m_fileEnum, string m_userId)
	{
		// Starts as null, so a FileEnum value without a case reaches the caller as null rather
		// than as a path.
		string getString = null;
		switch (m_fileEnum)
		{
			case FileEnum.Thumbnail:
				getString = PutObjectClass.PutObject(BytesToStream(m_bytes), "thumbnail/" + m_userId + "/" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".png");
				break;
			case FileEnum.ThreeDData:
				getString = PutObjectClass.PutObject(BytesToStream(m_bytes), "threeDData/" + m_userId + "/" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".json");
				break;
			case FileEnum.CAD:
				getString = PutObjectClass.PutObject(BytesToStream(m_bytes), "cad/" + m_userId + "/" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".dxf");
				break;
			case FileEnum.photo:
				getString = PutObjectClass.PutObject(BytesToStream(m_bytes), "photo/" + m_userId + "/" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg");
				break;
			case FileEnum.Obj:
				getString = PutObjectClass.PutObject(BytesToStream(m_bytes), "Obj/" + m_userId + "/" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".Obj");
				break;
			case FileEnum.CopyFigure:
				getString = PutObjectClass.PutObject(BytesToStream(m_bytes), "copyFigure/" + m_userId + "/" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".png");
				break;
			default:
				break;
		}

		return getString;
	}

	/// <summary>
	/// 离线模下下信息保存
	/// </summary>
	/// <param name="m_bytes">图片byte[]</param>
	/// <param name="m_fileEnum">图片左路自定义枚举类</param>
	/// <param name="m_userId">用户id</param>
	public string http_NoNet_PutObject(byte[] m_bytes, FileEnum m_fileEnum, string m_userId)//同http_PutObject，只不过这个是离线模式下的方法
	{
		string getDataPath = string.Empty;

		// Phones write under persistentDataPath. Any other platform writes under dataPath, so
		// editor and desktop runs put files beside the game data.
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			getDataPath = Application.persistentDataPath;
		}
		else
		{
			getDataPath = Application.dataPath;
		}

		string getString = null;
		switch (m_fileEnum)
		{
			case FileEnum.Thumbnail:
				// Offline names here are time stamps, not a house uid as in ZHouseHttpBest's
				// offline method, so each save gets a name by the second.
				getString = PutObjectClass.PutLocalObject(m_bytes, (getDataPath + "/ZhouseData/" + m_userId + "/thumbnail"), System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".png");
				break;
			case FileEnum.ThreeDData:
				getString = PutObjectClass.PutLocalObject(m_bytes, (getDataPath + "/ZhouseData/" + m_userId + "/threeDData"), System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".json");
				break;
			case FileEnum.CAD:
				getString = PutObjectClass.PutLocalObject(m_bytes, (getDataPath + "/ZhouseData/" + m_userId + "/cad"), System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".dxf");
				break;
			case FileEnum.photo:
				getString = PutObjectClass.PutLocalObject(m_bytes, (getDataPath + "/ZhouseData/" + m_userId + "/photo"), System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg");
				break;
			case FileEnum.Obj:
				getString = PutObjectClass.PutLocalObject(m_bytes, (getDataPath + "/ZhouseData/" + m_userId + "/obj"), System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".obj");
				break;
			case FileEnum.CopyFigure:
				getString = PutObjectClass.PutLocalObject(m_bytes, (getDataPath + "/ZhouseData/" + m_userId + "/copyFigure"), System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".png");
				break;
			default:
				break;
		}

		return getString;
	}


	/// <summary>
	/// 自动自定义路径下的资源保存
	/// </summary>
	public string http_NoNet_PutObject(byte[] m_bytes,string m_path)//同http_PutObject，只不过这个是离线模式下的方法
	{
		string getDataPath = string.Empty;

		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			getDataPath = Application.persistentDataPath;
		}
		else
		{
			getDataPath = Application.dataPath;
		}

		string getString = null;
		
		// m_path goes to PutLocalObject as given, so callers supply the complete target path.
		getString = PutObjectClass.PutLocalObject(m_bytes,m_path);

		return getString;
	}

	/// <summary>
	/// Same wrapper as ZHouseHttpBest.BytesToStream: a MemoryStream over the caller's array.
	/// </summary>
	public Stream BytesToStream(byte[] bytes)
	{
		Stream stream = new MemoryStream(bytes);
		return stream;
	}
}
