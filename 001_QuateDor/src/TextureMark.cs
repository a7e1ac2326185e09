/*
 * Controls one icon stamp on the photo: its sprite by mark type, its position, a square resize by
 * dragging, its selection state and confirmed deletion. Init sets the type, position and saved
 * size. CreateTextureMarkTransform then adds an empty anchor object under a given parent; each
 * move writes the stamp's world position into it, and each ChangePhotoTransform event reads it
 * back into UI space. Resizing needs OnDragToScaleBegin before OnDragToScale, and deletion goes
 * through Delete_Panel, whose confirm callback destroys the stamp.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UIControl;

public class TextureMark : MonoBehaviour 
{
	public GameObject m_TextureMark;
	public GameObject m_Delete_Image;
	private PhotoJsonStuct.TextureMarkType m_type;
	private string m_id;
	/// <summary>
	/// Holds the stamp's size as read in Init before any saved size is applied. The resize limits
	/// in OnDragToScale are measured against it.
	/// </summary>
	private Vector2 m_Size;
	private Vector3 m_PositionOfBeginMove;
	private Button DeleteBut;
	private Transform textureMarkTransform;
	/// <summary>
	/// Holds the pointer's distance from the stamp's screen centre, recorded by OnDragToScaleBegin.
	/// </summary>
	float oldDis;
	// Use this for initialization
	void Awake () 
	{
		DeleteBut = transform.Find("TextureMark/Button_Panel/Delete_Button").GetComponent<Button>();
		DeleteBut.onClick.AddListener(() => 
		{
			UIPage.ShowPage<Delete_Panel>();
			GameObject go = GameObject.Find("UIRoot/NormalRoot/Delete_Panel(Clone)");
			DeleteComponnetDelegate FuncCancel = OnCancelDelete;
			DeleteComponnetDelegate FuncMakeSure = OnMakeSureDelete;
			go.GetComponent<DeleteComponent>().Init(null, FuncCancel, FuncMakeSure, null);
		});
		EventDispatcher.RemoveListener("ChangePhotoTransform", ChangePhotoTransform);
        EventDispatcher.AddListener("ChangePhotoTransform", ChangePhotoTransform);
	}
	void OnDestroy()
	{
		EventDispatcher.RemoveListener("ChangePhotoTransform", ChangePhotoTransform);
	}
	
	public void Init(string id,Vector3 pos, PhotoJsonStuct.TextureMarkType type, Vector2 size)
	{
		m_id = id;
		m_Size = m_TextureMark.GetComponent<RectTransform>().sizeDelta;
		m_TextureMark.GetComponent<RectTransform>().localPosition = pos;
		// A zero size means no size was stored, so the default size stays.
		if (size != Vector2.zero)
		{
			m_TextureMark.GetComponent<RectTransform>().sizeDelta = size;
		}
		m_type = type;
		m_TextureMark.GetComponent<Image>().sprite = SetTextureMarkSprite(type);
	}
	public void CreateTextureMarkTransform(Transform parent, string id)
	{
		GameObject obj = new GameObject(id + "TextMark");
		obj.transform.parent = parent;
		obj.transform.localScale = Vector3.one;
		textureMarkTransform = obj.transform;
		textureMarkTransform.position = m_TextureMark.transform.position;

	}
	void ChangePhotoTransform()
	{
		if (textureMarkTransform == null)
		{
			return;
		}
		Vector2 screenPoint = UIRoot.Instance.uiCamera.WorldToScreenPoint(textureMarkTransform.position);
		m_TextureMark.GetComponent<RectTransform>().localPosition = CanvasSetting.GetUILocalPoint(screenPoint);
	}
	public void OnMarkSeleted()
	{
		// Only a single touch selects the stamp, and selecting also brings it in front of its
		// siblings.
		if (Input.touchCount != 1)
		{
			return;
		}
		transform.SetAsLastSibling();
		SetSelected(true);

	}
	public void OnMarkDeSeleted()
	{
		if (Input.touchCount != 1)
		{
			return;
		}
		StartCoroutine(DeleteImageSetUnActive());
	}
	private IEnumerator DeleteImageSetUnActive()
	{
		yield return new WaitForSeconds(0.1f);
		if (m_Delete_Image != null)
		{
			m_Delete_Image.SetActive(false);
		}
		SetSelected(false);
	}
	public void OnMarkBeginDrag()
	{
		m_PositionOfBeginMove = m_TextureMark.GetComponent<RectTransform>().localPosition;
		transform.SetAsLastSibling();
	}
	public void OnMarkEndOfDrag()
	{
		// Releasing in the top-right corner, the rightmost sixth and top tenth of the screen,
		// leaves the begin position unchanged. On a 1080×1920 screen that corner is x > 900 and y
		// > 1728. In either case the anchor is updated below.
		if (Input.mousePosition.x > Screen.width - Screen.width / 6 && Input.mousePosition.y > Screen.height - Screen.height / 10)
		{
		}
		else
		{
			m_PositionOfBeginMove = m_TextureMark.GetComponent<RectTransform>().localPosition;
		}
		textureMarkTransform.position = m_TextureMark.transform.position;
	}
	void OnCancelDelete(Hashtable hash)
	{
	}
	void OnMakeSureDelete(Hashtable hash)
	{
		// The event fires before Destroy, which only takes effect at the end of the frame.
		EventDispatcher.Trigger("RESETCREATEMARKSTATE");
		if (textureMarkTransform != null)
		{
			Destroy(textureMarkTransform.gameObject);
		}
		Destroy(gameObject);
	}
	public string GetID
	{
		get
		{
			return m_id;
		}
	}
	public PhotoJsonStuct.TextureMarkType GetTextMarkType
	{
		get
		{
			return m_type;
		}
	}
	public Vector3 TextureMarkPos
	{
		get
		{
			return m_TextureMark.GetComponent<RectTransform>().localPosition;
		}
		set
		{
			m_TextureMark.GetComponent<RectTransform>().localPosition = value;
			// The setter also moves the anchor, so it needs CreateTextureMarkTransform first.
			textureMarkTransform.position = m_TextureMark.transform.position;
		}
	}
	public Vector2 GetTextureMarkSize
	{
		get
		{
			return m_TextureMark.GetComponent<RectTransform>().sizeDelta;
		}
	}

	public void OnTextureMarkMoveDrag()
	{
		if (Input.touchCount != 1)
		{
			return;
		}
		// The stamp's centre follows the pointer, converted to canvas-local coordinates.
		m_TextureMark.GetComponent<RectTransform>().localPosition = (Vector3)CanvasSetting.GetUILocalPoint(Input.mousePosition);
		textureMarkTransform.position = m_TextureMark.transform.position;
	}
	public void OnDragToScaleBegin()
	{
		var screenPos = UIRoot.Instance.uiCamera.WorldToScreenPoint(m_TextureMark.transform.position);
		oldDis = Vector2.Distance(Input.mousePosition, screenPos);
	}
	public void OnDragToScale()
	{
		if (Input.touchCount != 1)
		{
			return;
		}
		var screenPos = UIRoot.Instance.uiCamera.WorldToScreenPoint(m_TextureMark.transform.position);
		float newDis = Vector2.Distance(Input.mousePosition, screenPos);
		Vector2 scale = Vector2.one * (newDis - oldDis);
		Vector3 localpos = CanvasSetting.GetUILocalPoint(Input.mousePosition);
		Vector3 temp = localpos - m_TextureMark.transform.localPosition;
		temp = new Vector3(Mathf.Abs(temp.x), Mathf.Abs(temp.y), 0);
		// Resizing only happens while the pointer's offset from the centre lies between half and
		// twice the default size on both axes, and the lower bound for y also uses the default
		// width. With a 100×100 default and an offset of (80, 120), both checks pass; since x < y,
		// the size becomes 120×120, so the stamp stays square at the larger offset.
		if( temp.x > m_Size.x / 2 && temp.y > m_Size.x / 2 && temp.x < m_Size.x * 2 && temp.y < m_Size.y * 2 )
		{
			//判断 1.x，Y都小于正常一半尺寸 2. xy均大于（小于）正常尺寸（一半）
			if(temp.x < m_Size.x / 2 && temp.y < m_Size.x / 2)
			{
				if (temp.x < temp.y)
				{
					temp = new Vector3(temp.x, temp.x, 0);
				}
				else
				{
					temp = new Vector3(temp.y, temp.y, 0);
				}
			}
			else if (temp.x < temp.y)
			{
				temp = new Vector3(temp.y, temp.y, 0);
			}
			else
			{
				temp = new Vector3(temp.x, temp.x, 0);
            }
			m_TextureMark.GetComponent<RectTransform>().sizeDelta = temp;
		}

	}
	public void OnDeleteClick()
	{
		UIPage.ShowPage<Delete_Panel>();
		GameObject go = GameObject.Find("UIRoot/NormalRoot/Delete_Panel(Clone)");
		DeleteComponnetDelegate FuncCancel = OnCancelDelete;
		DeleteComponnetDelegate FuncMakeSure = OnMakeSureDelete; 
		go.GetComponent<DeleteComponent>().Init(null, FuncCancel, FuncMakeSure, null);
	}
	void SetSelected(bool selected)
	{
		// The controls are hidden by disabling their Image and Button components rather than
		// deactivating the panel. GetComponentsInChildren also includes the panel's own components
		// and skips inactive children.
		GameObject button_panel = m_TextureMark.transform.Find("Button_Panel").gameObject;
		Image[] image = button_panel.GetComponentsInChildren<Image>();
		for (int i = 0; i < image.Length; i++)
		{
			image[i].enabled = selected;
		}
		Button[] but = button_panel.GetComponentsInChildren<Button>();
		for (int i = 0; i < but.Length; i++)
		{
			but[i].enabled = selected;
		}
	}
	Sprite SetTextureMarkSprite(PhotoJsonStuct.TextureMarkType type)
	{
		string urlStr = string.Empty;
		// Each mark type maps to a sprite name under UI/Photo/TextureMarkImage in Resources. An
		// unknown type only logs an error.
		switch (type)
		{
			case PhotoJsonStuct.TextureMarkType.PullDown:
				urlStr = "icon1_chai";
				break;

			case PhotoJsonStuct.TextureMarkType.Repair:
				urlStr = "icon2_gai";
				break;

			case PhotoJsonStuct.TextureMarkType.Revise:
				urlStr = "icon3_xiu";
				break;
			default:
				Debug.LogError("未知TextureMarkType");
				break;

        }
		
		Sprite sprite = Resources.Load("UI/Photo/TextureMarkImage/" + urlStr, typeof(Sprite)) as Sprite;
        // A missing sprite is logged and null is returned, which leaves the Image with no sprite.
        if (sprite == null)
        {
			Debug.LogError("null");
		}
		return sprite;
    }
}
