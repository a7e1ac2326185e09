/*
 * Drives a photo markup screen: it shows a texture in a RawImage, lets the user place text,
 * dimension and texture marks, and saves them. Awake finds UI children and wires buttons and
 * events, and InitPhotoEditor must follow it to set the photo, hook the tool toggles and rebuild
 * marks from saved JSON. Tool toggles queue a MarkTypeFlag, which Update consumes on the next
 * press in the create area. Texture marks are instead made by dragging buttons off a side panel.
 * Confirming gathers every active mark under this object into a Mark and stores it, with a
 * rendered thumbnail path, in a JSON file.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UIControl;
using UnityEngine.EventSystems;
using System;
using PhotoJsonStuct;

public class PhotoEditor : MonoBehaviour
{
	/// <summary>
	/// Set to the dragged button's name when a drag starts, and used as the key into
	/// m_TextureMarkType, so it must be PullDown, Repair or Revise.
	/// </summary>
	private string m_TexteMarkName;											//当前要生成的文字标记名
	/// <summary>
	/// Id of the text mark that colour changes apply to; UpdateTextMarkColor matches marks against
	/// it.
	/// </summary>
	private string currTextMarkId;

	private Transform colorParent;											//颜色的父物体
	private Transform currColor;                                            //颜色选择
	private Button savePhotoBut;											//保存图片
	private Transform edittools;											//右侧编辑工具
	private bool hasCreateText;												//是否创建了文本
	private Transform editPanle;											//画图工具的root
	private RectTransform createSpace;										//点击创建按钮的划分区域
	/// <summary>
	/// Awake replaces this array with the Toggles found under colorParent, so its length follows
	/// the hierarchy, not the 8 here.
	/// </summary>
	private Toggle[] colors = new Toggle[8];								//所有颜色的集合
	private Color textColor;												//当前文字的颜色

	enum MarkTypeFlag														//标记创建类型
	{
		none,
		text,
		dimension,
		texture
	}
	/// <summary>
	/// Pending tool choice, set through SetMarkTypeFlag and cleared by Update once a press in the
	/// create area uses it.
	/// </summary>
	private MarkTypeFlag m_MarkType;

	/// <summary>
	/// CreateTextrueMark indexes this by button name, so a name missing from it throws
	/// KeyNotFoundException.
	/// </summary>
	private Dictionary<string, PhotoJsonStuct.TextureMarkType> m_TextureMarkType;//纹理类型集合,经判断调用纹理贴图
	private GameObject m_TextureMarkPanel;							//纹理标记面板
	private GameObject m_MarkToolsPanel;							//标记工具箱
	/// <summary>
	/// Mark made by the current texture drag; OnTextureDrag moves it.
	/// </summary>
	private GameObject m_Texturemark;                               //当前添加的纹理
	private RectTransform rImag;										/// image对象大小

	void Awake()
	{
		//纹理
		m_TextureMarkPanel = this.transform.Find("EditTools/TextureMark_Panel").gameObject;
		createSpace = this.transform.Find("EditTools/CreateSpace") as RectTransform;
		//文字
		edittools = this.transform.Find("EditTools");
		//小工具
		editPanle = this.transform.Find("EditTools/Menu_Button");
		//颜色
		colorParent = this.transform.Find("EditTools/ColorSelect").transform;
		colors = colorParent.GetComponentsInChildren<Toggle>();

		// Each direct child of ColorSelect must carry a Toggle, or GetComponent returns null and
		// AddListener throws.
		foreach (Transform item in colorParent)
		{
			item.GetComponent<Toggle>().onValueChanged.AddListener(ChangeColor);
		}

		//确定
		this.transform.Find("EditTools/Label_Panel/Sure").GetComponent<Button>().onClick.AddListener(OnSureClick);
		//撤回
		this.transform.Find("EditTools/Label_Panel/Back_Button").GetComponent<Button>().onClick.AddListener(OnBackClick);

		//保存图片
		savePhotoBut = this.transform.Find("EditTools/Menu_Button/Save").GetComponent<Button>();
		savePhotoBut.onClick.AddListener(ShotScreen);


		// Photo display rect; SetPhoto sizes it and every Create...Transform call on a new mark
		// receives it.
		rImag = this.transform.Find("Image").GetComponent<RectTransform>();

		// 小工具监听
		EventDispatcher.AddListener("RESETCREATEMARKSTATE", ResetCreateMarkState);
		//关闭标记text时
		EventDispatcher.AddListener("CREATEEND_MARK", EndEditText);
	}

	/// <summary>
	/// 初始化图片编辑器
	/// </summary>
	/// <param name="tex"></param>
	public void InitPhotoEditor(Texture2D tex, string photoData = null)
	{
		// SetPhoto needs rImag from Awake, so this method must run after Awake.
		SetPhoto(tex);
		m_TextureMarkType = new Dictionary<string, PhotoJsonStuct.TextureMarkType>();
		m_TextureMarkType.Add("PullDown", PhotoJsonStuct.TextureMarkType.PullDown);
		m_TextureMarkType.Add("Repair", PhotoJsonStuct.TextureMarkType.Repair);
		m_TextureMarkType.Add("Revise", PhotoJsonStuct.TextureMarkType.Revise);

		InstanceMarkTool();

		// Without saved data the editor opens with no marks.
		if (photoData == null)
			return;
		// Saved marks are rebuilt in the order text, texture, dimension; any list that comes back
		// null is skipped.
		Mark mark = JsonUtility.FromJson<Mark>(photoData);
		if (mark != null)
		{
			List<PhotoJsonStuct.TextMark> textmarklist = mark.textMark;
			List<PhotoJsonStuct.DimensionMark> dimensionmarklist = mark.dimensionMark;
			List<PhotoJsonStuct.TextureMark> texturemarklist = mark.textureMark;
			if (textmarklist != null)
			{
				for (int i = 0; i < textmarklist.Count; i++)
				{
					// The stored Vector3 pos is narrowed to Vector2 here, so its z is dropped.
					CreatTextMark(textmarklist[i].pos, textmarklist[i].value, textmarklist[i].id, textmarklist[i].textColor);
				}
			}
			if (texturemarklist != null)
			{
				for (int i = 0; i < texturemarklist.Count; i++)
				{
					CreateTextureMark(texturemarklist[i].id, texturemarklist[i].pos, texturemarklist[i].type, texturemarklist[i].size);
				}
			}
			if (dimensionmarklist != null)
			{
				for (int i = 0; i < dimensionmarklist.Count; i++)
				{
					CreateDimensionMark(dimensionmarklist[i].id, dimensionmarklist[i].rightcontrollerpos, dimensionmarklist[i].leftcontrollerpos, dimensionmarklist[i].pos, dimensionmarklist[i].value);
				}
			}
		}
	}

	private void SetPhoto(Texture2D image)
	{
		Debug.Log(image.width + "," + image.height);
		if (rImag == null) { Debug.Log("Image not found"); return; }

		rImag.GetComponent<RawImage>().texture = image;

		// texelSize is (1/width, 1/height), so texelSize.x / texelSize.y equals height / width;
		// both axes of this starting value are overwritten below.
		Vector2 imgPos = image.texelSize;
		imgPos.x = HouseDrawingModel.DevelopingResolution.x;
		// Width is fixed to the development x and height keeps the photo's aspect: a 1000×500
		// photo gives texelSize (0.001, 0.002), ratio 0.5, so a width of 750 yields a height of
		// 375.
		imgPos.y = HouseDrawingModel.DevelopingResolution.x * (image.texelSize.x / image.texelSize.y);

		rImag.sizeDelta = imgPos;
	}

	/// <summary>
	/// 退出编辑文本信息监听
	/// </summary>
	void EndEditText()
	{
		ResetCreateMarkState();
	}

	void SaveLocal(string path)
	{
		NativeInterface.SaveImgToPhotoAlbum(path);
	}

	private void ShotScreen()
	{
		// The tools are hidden so the capture shows the photo and marks without them; StartShot
		// turns them back on.
		edittools.gameObject.SetActive(false);
		EventDispatcher.Trigger("ResetPhotoSize");
		StartCoroutine(StartShot());
	}

	IEnumerator GetTexture(string path)
	{
		WWW www = new WWW("file://" + path);
		yield return www;
		if (www.isDone)
		{
			Texture2D tex = www.texture;
		}
	}

	IEnumerator StartShot()
	{
		string filename = "shotScreen.png";
		// The capture is requested by bare filename and then looked for under persistentDataPath,
		// where Unity writes relative screenshot names on mobile platforms.
		string path = Application.persistentDataPath + "/" + filename;

		// Deleting the old file first means the polling loop below only succeeds once the new
		// capture exists.
		if (System.IO.File.Exists(path))
		{
			System.IO.File.Delete(path);
		}

		ScreenCapture.CaptureScreenshot(filename);
		// The screenshot is taken at the end of the frame, so the tools come back only after that
		// point.
		yield return new WaitForEndOfFrame();
		edittools.gameObject.SetActive(true);
		float curTime = 0;

		// The file appears asynchronously, so this waits one frame at a time until it exists or
		// about 3 seconds of frame time pass; if it never appears, nothing goes to the album.
		while (!System.IO.File.Exists(path) && (curTime < 3))
		{
			curTime += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		if (System.IO.File.Exists(path))
		{
			SaveLocal(path);
		}
	}

	/// <summary>
	/// 获取截屏图
	/// </summary>
	public string GetCaptureScreenshotPath(Camera camera)
	{
		// Renders the given camera off-screen into a fixed 750×1334 RenderTexture with the tools
		// hidden, then writes it as a timestamped PNG and returns its path.
		edittools.gameObject.SetActive(false);
		Vector2 resolution = new Vector2(750, 1334);
		RenderTexture renderTexture = new RenderTexture((int)resolution.x, (int)resolution.y, 32, RenderTextureFormat.ARGB32);
		renderTexture.antiAliasing = 8;
		camera.targetTexture = renderTexture;
		camera.Render();
		// ReadPixels reads from the active RenderTexture, so it is set before the read and cleared
		// afterwards.
		RenderTexture.active = renderTexture;
		Texture2D screenShot = new Texture2D((int)resolution.x, (int)resolution.y, TextureFormat.RGB24, false);
		screenShot.ReadPixels(new Rect(Vector2.zero, resolution), 0, 0);
		screenShot.Apply();
		// Clearing targetTexture sends the camera back to drawing on screen.
		camera.targetTexture = null;
		RenderTexture.active = null;
		Destroy(renderTexture);
		Resources.UnloadUnusedAssets();
		// The timestamp is to the second, so a thumbnail saved again within the same second
		// replaces the earlier file through the delete below.
		string filename = System.DateTime.Now.ToString("yyyyMMddHHmmss") + "PhotoThumbnail.png";
		string path = Application.persistentDataPath + "/" + filename;

		if (System.IO.File.Exists(path))
		{
			System.IO.File.Delete(path);
		}

		byte[] bytes = ImageConversion.EncodeToPNG(screenShot);
		System.IO.File.WriteAllBytes(path, bytes);
		edittools.gameObject.SetActive(true);
		return path;
	}

	/// <summary>
	/// 实例化标记工具
	/// </summary>
	void InstanceMarkTool()
	{
		// This is the same Menu_Button object that editPanle refers to.
		m_MarkToolsPanel = this.gameObject.transform.Find("EditTools/Menu_Button").gameObject;
		// None is selected before the listeners below are attached, so this start state fires none
		// of them.
		m_MarkToolsPanel.transform.Find("None").GetComponent<Toggle>().isOn = true;

		m_MarkToolsPanel.transform.Find("Ruler").GetComponent<Toggle>().onValueChanged.AddListener((bool isOn) =>
		{
			OnCreateDimensionMarkClick(isOn);
		});

		// Queues the texture flag on every change of this toggle; Update only clears that flag,
		// because texture marks are placed by dragging.
		m_MarkToolsPanel.transform.Find("Texture").GetComponent<Toggle>().onValueChanged.AddListener((bool isOn) =>
		{
			OnOpenTextureMarkPanelClick(isOn);
			StartCoroutine(SetMarkTypeFlag(MarkTypeFlag.texture));
		});
		m_MarkToolsPanel.transform.Find("Text").GetComponent<Toggle>().onValueChanged.AddListener((bool ison) =>
		{
			OnCreateTextMarkClick(ison);
		});
		this.transform.Find("Mark").gameObject.SetActive(false);
	}

	/// <summary>
	/// Handler for RESETCREATEMARKSTATE and, through EndEditText, for CREATEEND_MARK.
	/// </summary>
	void ResetCreateMarkState()
	{
		m_MarkToolsPanel.transform.Find("None").GetComponent<Toggle>().isOn = true;
	}

	void ResetChangeColorState()
	{
		// currColor is set directly first; turning colors[0] on below also reaches ChangeColor,
		// which picks whichever toggle is on.
		currColor = (colors[0].transform);
		foreach (var item in colors)
		{
			item.isOn = false;
		}
		colors[0].isOn = true;
	}

	/// <summary>
	/// 能否修改当前文本颜色的切换
	/// </summary>
	/// <param name="textId"></param>
	void ChangeCurrTextColor(string textId, bool bol)
	{
		// Clears every colour toggle, and turning a toggle off leaves currColor as it was, so it
		// keeps its last value until the user picks a colour.
		currTextMarkId = textId;
		colorParent.gameObject.SetActive(bol);

		foreach (var item in colors)
		{
			item.isOn = false;
		}
	}

	void ChangeColor(bool bol)
	{
		// Off events are ignored; on an on event every child is scanned, and the last one that
		// reports isOn becomes currColor.
		if (bol)
		{
			foreach (Transform item in colorParent)
			{
				if (item.GetComponent<Toggle>().isOn)
				{
					currColor = item;
				}
			}
		}
	}

	/// <summary>
	/// 更改文本颜色
	/// </summary>
	void UpdateTextMarkColor(Transform trans)
	{
		// Only active TextMark components under this editor are searched; each whose id equals
		// currTextMarkId has both its frame image and its input text recoloured.
		var allTextMark = gameObject.GetComponentsInChildren<TextMark>();
		// The colour comes from the Background image of the palette toggle passed in.
		Color currColor = trans.Find("Background").GetComponent<Image>().color;
		if (allTextMark.Length > 0)
		{
			foreach (var item in allTextMark)
			{
				if (item.GetID == currTextMarkId)
				{
					item.transform.Find("TextMark").GetComponent<Image>().color = currColor;
					item.transform.Find("TextMark/Image/InputField/Text").GetComponent<Text>().color = currColor;
				}
			}
		}
	}

	#region 纹理标记

	private void OnOpenTextureMarkPanelClick(bool ison)
	{
		if (ison)
		{
			m_TextureMarkPanel.gameObject.SetActive(true);
			editPanle.gameObject.SetActive(false);
			//绑定确认按钮事件
			Button[] buttons = m_TextureMarkPanel.transform.Find("Panel").GetComponentsInChildren<Button>();
			for (int i = 0; i < buttons.Length; i++)
			{
				// An existing EventTrigger is reused and cleared, so reopening the panel does not
				// stack duplicate drag handlers.
				EventTrigger trigger = buttons[i].gameObject.GetComponent<EventTrigger>() ?? buttons[i].gameObject.AddComponent<EventTrigger>();
				trigger.triggers.Clear();
				EventTrigger.Entry entryBegin = new EventTrigger.Entry();
				entryBegin.eventID = EventTriggerType.BeginDrag;
				entryBegin.callback.AddListener((data) => { OnTextureBeginDrag((PointerEventData)data); });
				trigger.triggers.Add(entryBegin);

				EventTrigger.Entry entryDrag = new EventTrigger.Entry();
				entryDrag.eventID = EventTriggerType.Drag;
				entryDrag.callback.AddListener((data) => { OnTextureDrag((PointerEventData)data); });
				trigger.triggers.Add(entryDrag);

				EventTrigger.Entry entryEnd = new EventTrigger.Entry();
				entryEnd.eventID = EventTriggerType.EndDrag;
				entryEnd.callback.AddListener((data) => { OnTextureEndDrag((PointerEventData)data); });
				trigger.triggers.Add(entryEnd);
			}
			//绑定退出纹理标记面板
			m_TextureMarkPanel.transform.Find("Close_Button").GetComponent<Button>().onClick.RemoveListener(OnCloseTextureMarkPanelClick);
			m_TextureMarkPanel.transform.Find("Close_Button").GetComponent<Button>().onClick.AddListener(OnCloseTextureMarkPanelClick);
		}
	}

	private void OnCloseTextureMarkPanelClick()
	{
		m_TextureMarkPanel.gameObject.SetActive(false);
		m_MarkToolsPanel.gameObject.SetActive(true);
		editPanle.gameObject.SetActive(true);
	}

	#endregion

	#region 创建文本标记

	private void OnCreateTextMarkClick(bool ison)
	{
		// hasCreateText blocks a second setup while the text tool stays on; turning the tool off
		// clears it.
		if (ison && !hasCreateText)
		{
			m_MarkToolsPanel.transform.Find("Text").GetComponent<Toggle>().isOn = true;
			colorParent.gameObject.SetActive(true);
			Resources.UnloadUnusedAssets();
			hasCreateText = true;
			StartCoroutine(SetMarkTypeFlag(MarkTypeFlag.text));
			// Selecting the first palette colour gives CreateTextMark a currColor to read.
			ResetChangeColorState();
		}
		if (!ison)
		{
			hasCreateText = false;

			colorParent.gameObject.SetActive(false);
			StartCoroutine(SetMarkTypeFlag(MarkTypeFlag.none));
		}
	}
	#endregion

	#region 创建尺寸标记
	/// <summary>
	/// 创建控制器标记
	/// </summary>
	private void OnCreateDimensionMarkClick(bool ison)
	{
		if (ison)
		{
			Resources.UnloadUnusedAssets();
			StartCoroutine(SetMarkTypeFlag(MarkTypeFlag.dimension));
		}
		else
		{
			StartCoroutine(SetMarkTypeFlag(MarkTypeFlag.none));
		}
	}
	#endregion

	private IEnumerator SetMarkTypeFlag(MarkTypeFlag type)
	{
		// The flag changes only at end of frame, so this frame's Update still sees the old value
		// and the click that picked the tool cannot also place a mark.
		yield return new WaitForEndOfFrame();
		m_MarkType = type;
	}

	public void OnBackClick()
	{
		MsgManager.instant.OnBack();
	}

	private void OnSureClick()
	{
		EventDispatcher.Trigger("ResetPhotoSize");
		StartCoroutine(StartBack());
	}

	private IEnumerator StartBack()
	{
		NativeInterface.ShowNativeLoading(true);
		// GetCurrentMarkData builds a new Mark every time, with empty lists when there are no
		// marks.
		PhotoJsonStuct.Mark mark = GetCurrentMarkData();
		if (mark != null)
		{
			yield return new WaitForEndOfFrame();
			string data = JsonUtility.ToJson(mark);
			SaveMarkData(mark);
		}
	}

	private void OnDestroy()
	{
		EventDispatcher.RemoveListener("RESETCREATEMARKSTATE", ResetCreateMarkState);
		EventDispatcher.RemoveListener("CREATEEND_MARK", EndEditText);
		Destroy(m_TextureMarkPanel);
	}

	/// <summary>
	/// 保存编辑数据
	/// </summary>
	/// <param name="mark"></param>
	private void SaveMarkData(Mark mark)
	{
		// Path is persistentDataPath/ZhouseData/<user id>/3DMarkData<timestamp>.json, with the
		// timestamp to the second.
		string markPath = Application.persistentDataPath + "/ZhouseData/" + ZHousePlayfabsDataClass.userInfoReturn().id + "/3DMarkData" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".json";
		var markAndThumep = new ThumbnailAndMark();
		// The Mark is stored as a JSON string inside the outer JSON, so a reader has to parse
		// twice.
		markAndThumep.markData = JsonUtility.ToJson(mark);
		// thumbnailUrl holds the local PNG path that GetCaptureScreenshotPath renders from the UI
		// camera.
		markAndThumep.thumbnailUrl = GetCaptureScreenshotPath(UIRoot.Instance.uiCamera);
		byte[] filedata = System.Text.Encoding.UTF8.GetBytes(JsonUtility.ToJson(markAndThumep));
		PutObjectClass.PutLocalObject(filedata, markPath);
		// MsgManager receives the saved file's path, not its content.
		MsgManager.instant.SavePhotoEditData(markPath);
	}

	/// <summary>
	/// 获取当前数据
	/// </summary>
	PhotoJsonStuct.Mark GetCurrentMarkData()
	{
		Mark mark = new Mark();
		// Only active mark components under this editor are collected, in the order dimension,
		// text, texture, and each one is copied into a PhotoJsonStuct record through its getters.
		var dimensionMark = gameObject.GetComponentsInChildren<DimensionMark>();
		for (int i = 0; i < dimensionMark.Length; i++)
		{
			PhotoJsonStuct.DimensionMark dmark = new PhotoJsonStuct.DimensionMark();
			dmark.id = dimensionMark[i].GetID;
			Debug.Log(dmark.id);
			dmark.pos = dimensionMark[i].GetPos;
			Debug.Log(dmark.pos);
			dmark.leftcontrollerpos = dimensionMark[i].GetLeftControllerLocalPos;
			Debug.Log(dmark.leftcontrollerpos);
			dmark.rightcontrollerpos = dimensionMark[i].GetRightControllerLocalPos;
			Debug.Log(dmark.rightcontrollerpos);
			dmark.value = dimensionMark[i].GetDimensionLengthValue;
			mark.dimensionMark.Add(dmark);
		}
		var textMark = gameObject.GetComponentsInChildren<TextMark>();
		for (int i = 0; i < textMark.Length; i++)
		{
			PhotoJsonStuct.TextMark tMark = new PhotoJsonStuct.TextMark();
			tMark.id = textMark[i].GetID;
			tMark.pos = textMark[i].GetTextPos;
			tMark.value = textMark[i].GetDestripString;
			tMark.textColor = textMark[i].GetColor();
			mark.textMark.Add(tMark);
		}

		var textureMark = gameObject.GetComponentsInChildren<TextureMark>();
		for (int i = 0; i < textureMark.Length; i++)
		{
			PhotoJsonStuct.TextureMark tureMark = new PhotoJsonStuct.TextureMark();
			tureMark.id = textureMark[i].GetID;
			tureMark.pos = textureMark[i].TextureMarkPos;
			tureMark.size = textureMark[i].GetTextureMarkSize;
			tureMark.type = textureMark[i].GetTextMarkType;
			mark.textureMark.Add(tureMark);
		}
		return mark;
	}

	/// <summary>
	/// 创建校正控制器
	/// </summary>
	void CreateDimensionMark()
	{
		var path = "UI/Photo/PhotoEditor/DimensionMark_Panel";
		var dimensionMark = Instantiate(Resources.Load(path), this.transform) as GameObject;
		dimensionMark.GetComponent<DimensionMark>().InitDimensionMark((DateTime.Now.ToString("yyyyMMddHHmmss")));
		// The left controller starts under the pointer, converted to canvas-local coordinates.
		Vector2 targetPos = CanvasSetting.GetUILocalPoint(Input.mousePosition);
		dimensionMark.GetComponent<DimensionMark>().SetLeftControllerPosition(targetPos);
		dimensionMark.GetComponent<DimensionMark>().CreateCotrollerMark(rImag, DateTime.Now.ToString("yyyyMMddHHmmss"));
	}

	/// <summary>
	/// 创建户型控制器
	/// </summary>
	void CreateDimensionMark(string id, Vector3 rightControllerPos, Vector3 leftControllerPos, Vector3 pos, string destrop = "")
	{
		var path = "UI/Photo/PhotoEditor/DimensionMark_Panel";
		var dimensionMark = Instantiate(Resources.Load(path), this.transform) as GameObject;
		// Rebuild path: positions and value come from saved data, not from the pointer.
		dimensionMark.GetComponent<DimensionMark>().InitDimensionMark(id, rightControllerPos, leftControllerPos, pos, destrop);
		dimensionMark.GetComponent<DimensionMark>().CreateCotrollerMark(rImag, id);
	}

	/// <summary>
	/// 创建文字备注
	/// </summary>
	void CreateTextMark()
	{
		// The id stays empty while the mark is built and is set to the new id before
		// UpdateTextMarkColor, which finds the mark by that id.
		currTextMarkId = string.Empty;
		var path = "UI/Photo/PhotoEditor/TextMark_Panel";
		var textMark = Instantiate(Resources.Load(path), this.transform) as GameObject;
		Vector2 pos = CanvasSetting.GetUILocalPoint(Input.mousePosition);
		var id = DateTime.Now.ToString("yyyyMMddHHmmss");
		// currColor must already be set, which ResetChangeColorState does when the text tool turns
		// on.
		textColor = currColor.transform.Find("Background").GetComponent<Image>().color;
		textMark.GetComponent<TextMark>().InitTextMark(pos, textColor, "", id);
		textMark.transform.Find("TextMark/Image").GetComponent<InputFieldController>().OnSetEnableInputFieldClick();
		currTextMarkId = id;
		UpdateTextMarkColor(currColor);
		textMark.GetComponent<TextMark>().CreateTextMarkTransform(rImag, id);
	}

	/// <summary>
	/// 创建文字备注-重建
	/// </summary>
	/// <param name="pos">文本位置</param>
	/// <param name="destrip">文本备注</param>
	/// <param name="id">ID</param>
	/// <param name="textColor">文字颜色</param>
	void CreatTextMark(Vector2 pos, string destrip, string id, Color textColor)
	{
		var path = "UI/Photo/PhotoEditor/TextMark_Panel";
		var textMark = Instantiate(Resources.Load(path), this.transform) as GameObject;
		// Unlike CreateTextMark, this leaves currTextMarkId unchanged and does not touch the input
		// field.
		textMark.GetComponent<TextMark>().InitTextMark(pos, textColor, destrip, id);
		textMark.GetComponent<TextMark>().CreateTextMarkTransform(rImag, id);
	}

	/// <summary>
	/// 创建纹理
	/// </summary>
	void CreateTextrueMark()
	{
		var path = "UI/Photo/PhotoEditor/TextureMark_Image";
		// Kept in m_Texturemark so OnTextureDrag can move it while the drag lasts.
		m_Texturemark = Instantiate(Resources.Load(path), this.transform) as GameObject;
		Vector2 pos = CanvasSetting.GetUILocalPoint(Input.mousePosition);
		var id = DateTime.Now.ToString("yyyyMMddHHmmss");
		// The mark starts with size Vector2.zero, and its type comes from the dragged button's
		// name.
		m_Texturemark.GetComponent<TextureMark>().Init(id, pos, m_TextureMarkType[m_TexteMarkName], Vector2.zero);
		m_Texturemark.GetComponent<TextureMark>().CreateTextureMarkTransform(rImag, id);
	}

	/// <summary>
	/// 创建纹理
	/// </summary>
	/// <param name="id">id</param>
	/// <param name="pos">纹理位置</param>
	/// <param name="type">重建数据</param>
	/// <param name="size">纹理大小</param>
	void CreateTextureMark(string id, Vector3 pos, PhotoJsonStuct.TextureMarkType type, Vector2 size)
	{
		var path = "UI/Photo/PhotoEditor/TextureMark_Image";
		var textureMark = Instantiate(Resources.Load(path), this.transform) as GameObject;
		textureMark.GetComponent<TextureMark>().Init(id, pos, type, size);
		textureMark.GetComponent<TextureMark>().CreateTextureMarkTransform(rImag, id);
	}

	#region 纹理的拖动事件
	public void OnTextureBeginDrag(PointerEventData eventData)
	{
		// The Button that started the drag is the selected object, and its name picks the texture
		// type.
		m_TexteMarkName = EventSystem.current.currentSelectedGameObject.name;
		CreateTextrueMark();
		// anchorMax is set to (-1,-1) for the length of the drag and restored to (1,1) in
		// OnTextureEndDrag.
		m_TextureMarkPanel.GetComponent<RectTransform>().anchorMax = new Vector2(-1, -1);
	}

	private void OnTextureDrag(PointerEventData eventData)
	{
		// Each drag event moves the new mark to the pointer in canvas-local coordinates.
		m_Texturemark.GetComponent<TextureMark>().TextureMarkPos = CanvasSetting.GetUILocalPoint(Input.mousePosition);
	}

	private void OnTextureEndDrag(PointerEventData eventData)
	{
		m_TextureMarkPanel.GetComponent<RectTransform>().anchorMax = new Vector2(1, 1);
	}
	#endregion

	// Update is called once per frame
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			OnBackClick();
		}

		if (Input.GetMouseButtonDown(0))
		{
			// The placement logic is handed as a callback to the hit test against createSpace
			// using the UI camera.
			UIUtility.IsHitUIRect(createSpace, UIRoot.Instance.uiCamera, () =>
			{
				switch (m_MarkType)
				{
					case MarkTypeFlag.text:
						// The flag is cleared before creating, so each tool choice places one mark
						// until the tool is chosen again.
						m_MarkType = MarkTypeFlag.none;
						CreateTextMark();
						break;
					case MarkTypeFlag.dimension:
						m_MarkType = MarkTypeFlag.none;
						CreateDimensionMark();
						break;
					// Texture marks come from drags, so a press here only clears the flag.
					case MarkTypeFlag.texture:
						m_MarkType = MarkTypeFlag.none;
						break;
					default:
						break;
				}
			});
		}
	}

	void OnGUI()
	{
	}
}
