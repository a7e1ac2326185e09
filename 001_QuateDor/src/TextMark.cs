/*
 * Keeps one editable text label on the photo and in step with it. SetTextPos places the label and
 * flips its bubble to the left or right of the anchor, depending on which half of the canvas the
 * anchor is in. CreateTextMarkTransform adds an empty object under a given parent that holds the
 * anchor's world position. Every drag writes the position into that object, and each
 * ChangePhotoTransform event projects it back into UI space. Selection swaps sprites and shows the
 * delete image, and deletion goes through the shared Delete_Panel confirmation, whose confirm
 * callback destroys the mark.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using QuateDor.ZHouse;
using QuateDor.ZHouse.UI;
using UIControl;

public class TextMark : MonoBehaviour
{
	public GameObject m_Delete_Image;
	public Sprite m_LeftSpritePress;
	public Sprite m_RightSpritePress;
	public Sprite m_SelectSprite;
	public Sprite m_DeSelectSprite;
	public RectTransform textMarkPanelRectTransform;
	public RectTransform imageRectTransform;
	private string m_Id;
	private Vector3 m_PositionOfBeginMove;
	private Color textColor;
	private Button editBut;
	private Button deleteBut;
	private RectTransform editPanle;
	private RectTransform StartInput;
	/// <summary>
	/// Awake fills this list with the panel and image rectangles, which are the areas passed to the
	/// hit test in Update.
	/// </summary>
	private List<RectTransform> rectsUi = new List<RectTransform>();
	/// <summary>
	/// This is the empty anchor object created by CreateTextMarkTransform and stays null until that
	/// call. The drag handlers write to it without a check, so they need that call first.
	/// </summary>
	private Transform textMarkTransform;

	private void Awake()
	{
		StartInput = transform.Find("InputStart") as RectTransform;
		UIEvent.Get<Click>(StartInput.gameObject).action += ClickInput;
		editPanle = transform.Find("Delete") as RectTransform;
		editBut = transform.Find("Delete/EditBut").GetComponent<Button>();

		editBut.onClick.AddListener(() =>
		{
			transform.Find("TextMark/Image").GetComponent<InputFieldController>().OnSetEnableInputFieldClick();
			SetDeletePanleActive(false);
		});
		deleteBut = transform.Find("Delete/DeleteBut").GetComponent<Button>();
		deleteBut.onClick.AddListener(() =>
		{
			UIPage.ShowPage<Delete_Panel>();
			// The page is found by its instance path, so ShowPage must already have created
			// Delete_Panel(Clone) under UIRoot/NormalRoot. Otherwise go is null and Init throws.
			GameObject go = GameObject.Find("UIRoot/NormalRoot/Delete_Panel(Clone)");
			DeleteComponnetDelegate orCancel = OnCancelDelete;
			DeleteComponnetDelegate makeSure = OnMakeSureDelete;
			go.GetComponent<DeleteComponent>().Init(null, orCancel, makeSure, null);
			SetDeletePanleActive(false);
		});
		transform.Find("TextMark/Image/InputField").GetComponent<InputField>().onEndEdit.AddListener(inputEndEdit);

		rectsUi.Add(textMarkPanelRectTransform);
		rectsUi.Add(imageRectTransform);
		// Removing the handler before adding it keeps it registered once, even if Awake runs again
		// on the same instance.
		EventDispatcher.RemoveListener("ChangePhotoTransform", ChangePhotoTransform);
        EventDispatcher.AddListener("ChangePhotoTransform", ChangePhotoTransform);
	}
	private void OnDestroy()
	{
		EventDispatcher.RemoveListener("ChangePhotoTransform", ChangePhotoTransform);
	}
	private void Update()
	{
		
		// The hit test runs on each press of the primary button, which Unity also reports for a
		// single touch on mobile.
		if( Input.GetMouseButtonDown(0) )
		{

			UIUtility.IsHitUIRect(rectsUi, UIRoot.Instance.uiCamera, OnSelected, OnDeSelected);
		}
	}
	private void ClickInput(GameObject go)
	{
		transform.Find("TextMark/Image").GetComponent<InputFieldController>().OnSetEnableInputFieldClick();
	}
	public void InitTextMark(Vector2 position,Color col,string destripStr = "",string id = "")
	{
		SetTextPos(position);
		SetDestripString = destripStr;
		m_Id = id;

		SetTextColor(col);

		
    }
    public void CreateTextMarkTransform(Transform parent,string id)
	{
		GameObject obj = new GameObject(id + "TextMark");
		obj.transform.parent = parent;
		obj.transform.localScale = Vector3.one;
		textMarkTransform = obj.transform;
		textMarkTransform.position = textMarkPanelRectTransform.position;
		
	}
	void ChangePhotoTransform()
	{
		// With no anchor there is nothing to follow, so the method returns early. If the anchor
		// projects to x = -200 in canvas space, StartInput moves right by half the image width,
		// which matches the left-side layout that SetTextPos chose.
		if (textMarkTransform == null)
		{
			return;
		}
		Vector2 screenPoint = UIRoot.Instance.uiCamera.WorldToScreenPoint(textMarkTransform.position);
		SetTextPos(CanvasSetting.GetUILocalPoint(screenPoint));
		float posx = textMarkPanelRectTransform.anchoredPosition.x;
		if (posx <= 0f)
		{
			StartInput.anchoredPosition = textMarkPanelRectTransform.anchoredPosition + new Vector2(imageRectTransform.sizeDelta.x / 2, 0);
		}
		if (posx > 0)
		{
			StartInput.anchoredPosition = textMarkPanelRectTransform.anchoredPosition + new Vector2(-imageRectTransform.sizeDelta.x/ 2,0);
		}
		// The tap area is 20 units wider and taller than the text image.
		StartInput.sizeDelta = imageRectTransform.sizeDelta + new Vector2(20,20);
	}
	
	void SetTextColor(Color col)
	{
		transform.Find("TextMark").GetComponent<Image>().color = col;
		transform.Find("TextMark/Image/InputField/Text").GetComponent<Text>().color = col;
    }

	void inputEndEdit(string str)
	{
		// Ending an edit broadcasts CREATEEND_MARK and starts the delayed deselect.
		EventDispatcher.Trigger("CREATEEND_MARK");
		OnDeSelected();
	}
	public Color GetColor()
	{
		return transform.Find("TextMark").GetComponent<Image>().color;
	}
	public void OnMarkBeginDrag()
	{
		transform.SetAsLastSibling();
		m_PositionOfBeginMove = textMarkPanelRectTransform.localPosition;
	}
	public void OnTextMarkDrag()
	{
		// The drag only acts for exactly one touch. With mouse input in the editor, touchCount is
		// 0, so the drag is ignored.
		if (Input.touchCount != 1)
		{
			return;
		}
		Vector2 movePosition = CanvasSetting.GetUILocalPoint(Input.mousePosition);
		SetTextPos(movePosition);
		// Copying the new world position into the anchor keeps the label here when later
		// ChangePhotoTransform events arrive.
		textMarkTransform.position = textMarkPanelRectTransform.position;
	}
    
	public void OnMarkEndOfDrag()
	{
		m_PositionOfBeginMove = textMarkPanelRectTransform.localPosition;
		textMarkTransform.position = textMarkPanelRectTransform.position;
	}
	void OnMakeSureDelete(Hashtable hash)
	{
		// Destroy takes effect at the end of the frame, so the event below still fires from this
		// component.
		if (textMarkTransform != null)
		{
			Destroy(textMarkTransform.gameObject);
		}
		Destroy(gameObject);
		EventDispatcher.Trigger("RESETCREATEMARKSTATE");
	}
	void OnCancelDelete(Hashtable hash)
	{
	}

	public void OnSelected()
	{
		transform.SetAsLastSibling();
		m_Delete_Image.SetActive(true);
		textMarkPanelRectTransform.GetComponent<Image>().sprite = m_SelectSprite;
	}
	void SetDeletePanleActive(bool bol)
	{
	}
	public void OnDeSelected()
	{
		StartCoroutine(DeleteImageSetUnActive());
	}
	private IEnumerator DeleteImageSetUnActive()
	{
		// Waits 0.1 s of scaled time before restoring the deselected sprite. m_Delete_Image is
		// checked for null because the object it refers to may be gone by then.
		yield return new WaitForSeconds(0.1f);
		textMarkPanelRectTransform.GetComponent<Image>().sprite = m_DeSelectSprite;
		if (m_Delete_Image != null)
		{
			m_Delete_Image.SetActive(false);
		}
	}
	public void OnInputFieldValueChange()
	{
		SetInputFieldSize();
	}
	
	public void OnDeleteClick()
	{
		UIPage.ShowPage<Delete_Panel>();
		GameObject go = GameObject.Find("UIRoot/NormalRoot/Delete_Panel(Clone)");
		DeleteComponnetDelegate orCancel = OnCancelDelete;
		DeleteComponnetDelegate makeSure = OnMakeSureDelete;
		go.GetComponent<DeleteComponent>().Init(null, orCancel, makeSure, null);
	}
	private void SetTextPos(Vector2 position)
	{
		textMarkPanelRectTransform.anchoredPosition = position;
		// Example: at x = -120 with a 60-wide panel, the pivot becomes (0, 0.5) and the image sits
		// 30 units to the right, so it grows rightward. At x = 120 the layout mirrors, with pivot
		// (1, 0.5) at -30.
		float halfImageWidth = textMarkPanelRectTransform.GetComponent<RectTransform>().sizeDelta.x / 2;
		float posx = textMarkPanelRectTransform.anchoredPosition.x;
		// x = 0 counts as the left half, so exactly one of the two branches runs.
		if (posx <= 0)
		{
			imageRectTransform.pivot = new Vector2(0,0.5f);
			imageRectTransform.anchoredPosition = new Vector3(halfImageWidth, 0f, 0f);
			imageRectTransform.Find("InputField").GetComponent<Image>().sprite = m_LeftSpritePress;
			// The edit panel sits 80 units above the anchor and is shifted by half its width
			// toward the same side as the bubble.
			editPanle.anchoredPosition = new Vector2(textMarkPanelRectTransform.anchoredPosition.x + editPanle.sizeDelta.x / 2, textMarkPanelRectTransform.anchoredPosition.y+80);
			StartInput.anchoredPosition = textMarkPanelRectTransform.anchoredPosition + new Vector2(imageRectTransform.sizeDelta.x / 2, 0);
		}
		if(posx > 0)
		{
			imageRectTransform.pivot = new Vector2(1, 0.5f);
			imageRectTransform.anchoredPosition = new Vector3(-halfImageWidth, 0f, 0f);
			imageRectTransform.Find("InputField").GetComponent<Image>().sprite = m_RightSpritePress;
			editPanle.anchoredPosition = new Vector2(textMarkPanelRectTransform.anchoredPosition.x - editPanle.sizeDelta.x / 2, textMarkPanelRectTransform.anchoredPosition.y + 80);
			StartInput.anchoredPosition = textMarkPanelRectTransform.anchoredPosition + new Vector2(-imageRectTransform.sizeDelta.x / 2, 0);
		}
		StartInput.sizeDelta = imageRectTransform.sizeDelta + new Vector2(20, 20);
	}
	public string GetDestripString
	{
		get
		{
			return imageRectTransform.GetComponentInChildren<InputField>().text;
		}
	}

	private void SetInputFieldSize()
	{
		InputField fied = imageRectTransform.GetComponentInChildren<InputField>();
		Vector2 newSize;
		// Text of up to three characters keeps a fixed width of 150. Longer text gets (length + 1)
		// × font size, so 5 characters at size 30 give a width of 180. The height is kept.
		if (fied.text.Length > 3)
		{
			newSize = new Vector2((fied.text.Length + 1) * fied.textComponent.fontSize, imageRectTransform.sizeDelta.y);
		}
		else
		{
			newSize = new Vector2(150, imageRectTransform.sizeDelta.y);
		}
		imageRectTransform.sizeDelta = newSize;
	}
	public string SetDestripString
	{
		set
		{
			// Sizing runs before the text is assigned, so the width comes from the text the field
			// held before value.
			SetInputFieldSize();
			imageRectTransform.GetComponentInChildren<InputField>().text = value;

		}
	}

	public Vector3 GetTextPos
	{
		get
		{
			return textMarkPanelRectTransform.localPosition;
		}
	}
	public string GetID
	{
		get
		{
			return m_Id;
		}
	}
}
