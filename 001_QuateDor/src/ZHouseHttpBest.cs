/*
 * Stores a file's bytes in one of two ways. PutObjectClass.PutObject takes a stream and an object
 * key. PutObjectClass.PutLocalObject takes the bytes, a folder and a file name. The FileEnum value
 * picks the key prefix or subfolder and the file extension. Online keys are named by the current
 * time and offline files by the caller's uid. Each method returns what the PutObjectClass call
 * returns, or null for an enum value that has no case.
 */
using System;
using UnityEngine;
using UnityEngine.Windows;

public class ZHouseHttpBest : MonoBehaviour
{
	/// <summary>
	/// Keys follow prefix/userId/timestamp.ext, for example thumbnail/42/ then the time stamp and
	/// .png, and the stamp resolves only to the second. Obj keeps an upper-case prefix and
	/// extension here, while the offline method uses lower case.
	/// </summary>
	public string http_PutObject(byte[] m_bytes, FileEnum m_fileEnum,string m_userId)
	{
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
	/// Wraps the caller's array in a MemoryStream, so the stream reads those same bytes rather than
	/// a copy.
	/// </summary>
	public System.IO.Stream BytesToStream(byte[] bytes)
	{
		System.IO.Stream stream = new System.IO.MemoryStream(bytes);
		return stream;
	}
	public string http_NoNet_PutObject(byte[] m_bytes, FileEnum m_fileEnum, string m_userId,string m_uid)//同http_PutObject，只不过这个是离线模式下的方法
	{
		// Both branches choose persistentDataPath, so files land under
		// persistentDataPath/ZhouseData/userId/<type> on every platform.
		string getDataPath = string.Empty;

		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			getDataPath = Application.persistentDataPath;
		}
		else
		{
			getDataPath = Application.persistentDataPath;
		}

		string getString = null;
		switch (m_fileEnum)
		{
			case FileEnum.Thumbnail:
				// Files are named by m_uid rather than by time. Saving the same uid and type again
				// targets the same name, for example uid abc gives thumbnail/abc.png inside the
				// user's folder.
				getString = PutObjectClass.PutLocalObject(m_bytes, (getDataPath + "/ZhouseData/" + m_userId + "/thumbnail"), m_uid + ".png");
				break;
			case FileEnum.ThreeDData:
				getString = PutObjectClass.PutLocalObject(m_bytes, (getDataPath + "/ZhouseData/" + m_userId + "/threeDData"), m_uid + ".json");
				break;
			case FileEnum.CAD:
                getString = PutObjectClass.PutLocalObject(m_bytes, (getDataPath + "/ZhouseData/" + m_userId + "/cad"), m_uid + ".dxf");
				break;
			case FileEnum.photo:
				getString = PutObjectClass.PutLocalObject(m_bytes, (getDataPath + "/ZhouseData/" + m_userId + "/photo"), m_uid + ".jpg");
				break;
			case FileEnum.Obj:
				getString = PutObjectClass.PutLocalObject(m_bytes, (getDataPath + "/ZhouseData/" + m_userId + "/obj"), m_uid + ".obj");
				break;
			case FileEnum.CopyFigure:
				getString = PutObjectClass.PutLocalObject(m_bytes, (getDataPath + "/ZhouseData/" + m_userId + "/copyFigure"), m_uid + ".png");
				break;
			default:
				break;
		}

		return getString;
	}

}
