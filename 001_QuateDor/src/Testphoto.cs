/*
 * Test harness that opens PhotoEditor_Panel from the S key or from on-screen buttons, with or
 * without saved MarkData, and exposes GetMarkData to open the panel from a MarkData JSON string.
 */
using UnityEngine;
using UIControl;

public class Testphoto : MonoBehaviour
{
	public static Testphoto instance;

	Texture2D texture;
	private string markDataJson;
	// Use this for initialization
	void Start()
	{
		// The static instance is assigned in Start, so it is null before this component's first
		// frame.
		instance = this;
	}

	// Update is called once per frame
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.S))
		{
			UIPage.ShowPage<PhotoEditor_Panel>();
		}
	}

	void OnGUI()
	{

		if (GUI.Button(new Rect(0, 100, 200, 100), "OpenEditor"))
		{
			UIPage.ShowPage<PhotoEditor_Panel>();
		}
		if (GUI.Button(new Rect(0, 200, 200, 100), "OpenEditorWithData"))
		{
			// ReadAllText throws if this file is absent, and its content must be MarkData JSON.
			string path = Application.persistentDataPath + "/ZhouseData/000.json";
			string markData = System.IO.File.ReadAllText(path);
			UIPage.ShowPage<PhotoEditor_Panel>(JsonUtility.FromJson<PhotoJsonStuct.MarkData>(markData));
		}
	}

	/// <summary>
	/// 初始化引导界面,调用：0120绘图编辑器（传入Thumbnail图片和dataJson）
	/// </summary>
	/// <param name="dataJson"></param>
	public void GetMarkData(string dataJson)
	{
		// Null or empty input opens nothing.
		if (string.IsNullOrEmpty(dataJson))
		{
			return;
		}
		PhotoJsonStuct.MarkData markData = JsonUtility.FromJson<PhotoJsonStuct.MarkData>(dataJson);
		UIPage.ShowPage<PhotoEditor_Panel>(markData);
	}
}
