/*
 * Declares the serializable records that JsonUtility reads and writes for photo markup. A Mark
 * holds three lists of per-mark records. Photo nests one Mark, Project lists Photos, and Json
 * lists Projects. ThumbnailAndMark and MarkData carry mark data as an already serialized JSON
 * string beside file paths or URLs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PhotoJsonStuct
{
	[System.Serializable]
	public class TextureMark
	{
		public string id;                                                       //id
		public Vector3 pos;                                                     //纹理位置
		public Vector2 size;                                                    //纹理大小
		/// <summary>
		/// JsonUtility writes this enum as its integer value, so reordering TextureMarkType changes
		/// what saved numbers mean.
		/// </summary>
		public TextureMarkType type;                                            //纹理类型
	}

	[System.Serializable]
	public class TextMark
	{
		public string id;
		/// <summary>
		/// Stored as Vector3, but PhotoEditor.CreatTextMark takes a Vector2, so z is dropped on
		/// rebuild.
		/// </summary>
		public Vector3 pos;                                                     //文本位置
		public string value;                                                    //文本备注
		/// <summary>
		/// Saved as r, g, b and a floats.
		/// </summary>
		public Color textColor;													//文本颜色
	}

	[System.Serializable]
	public class DimensionMark
	{
		public string id;
		public Vector3 pos;                                                     //位置
		public string value;                                                    //数据
		public Vector3 leftcontrollerpos;                                       //左操控器位置
		public Vector3 rightcontrollerpos;                                      //右操控器位置
	}

	[System.Serializable]
	public class Photo
	{
		public string id;
		public string imageUrl;													//保存到服务器中的位置
		public string localPath;												//保存到本地的下载地址，需要从网络下载
		public string destrip;													//照片备注
		public string thumbnailUrl;												//缩略图地址-服务器
		public string thumbnailPath;											//缩略图地址-本地
		public bool isDeleted;													//被废弃（短时间的ID冲突）
		public bool isSync;                                                     //本地标记；标记太数据是否下载到本地
		public bool isServerHadCreated;                                         //是否已保存

		public Mark mark;                                                       //编辑照片标记数据
	}


	[System.Serializable]
	public class MarkData
	{
		public string textureUrl;                                               //需要保存的纹路的路径
		public string texturePath;                                              //贴图地址
		/// <summary>
		/// Holds a JSON string rather than a nested object.
		/// </summary>
		public string markData;                                                 //打标数据
	}

	[System.Serializable]
	public class ThumbnailAndMark
	{
		public string thumbnailUrl;                                             //缩略图地址-数据
		/// <summary>
		/// PhotoEditor.SaveMarkData puts the serialized Mark here and a local thumbnail file path
		/// in thumbnailUrl.
		/// </summary>
		public string markData;                                                 //打标数据
	}

	[System.Serializable]
	public class Mark
	{
		/// <summary>
		/// The lists start empty so GetCurrentMarkData can Add at once, and a new Mark serializes
		/// as empty arrays.
		/// </summary>
		public List<TextMark> textMark = new List<TextMark>();                  //文字备注数据
		public List<DimensionMark> dimensionMark = new List<DimensionMark>();   //尺寸标记数据
		public List<TextureMark> textureMark = new List<TextureMark>();          //纹理标记
	}

	[System.Serializable]
	public class Project
	{
		public string id;														//ID
		public string description;												//描述
		public string thumbnailUrl;												//缩略图地址-服务器
		public string thumbnailPath;											//缩略图地址-本地
		public bool isDeleted;													//被废弃（短时间的ID冲突）
		public List<Photo> photo = new List<Photo>();							//关联图片数据
		public bool isServerHadCreated;
	}

	[System.Serializable]
	public class Json
	{
		public string id;
		public List<Project> project = new List<Project>();
	}
}
