/*
 * Draws one wall elevation: a wall image sized by SetWallImage, plus door, window or plain
 * rectangles that NewComponent clones from a hidden template under the same parent. Railings use
 * the height stored by SetWallImage, so the wall is sized first, then components are added, then
 * SetWallBound brings the border on top. OnClose runs CloseAction, hides the view, destroys the
 * clones and resets rects to the wall alone.
 */
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse.Models;
using System.Collections.Generic;

/// <summary>
/// 立面界面管理类
/// </summary>
public class VerticalUI : MonoBehaviour 
{
	public Button closeButton;
	/// <summary>
	/// 立面图背景
	/// </summary>
	public GameObject verticalUIBg;
	/// <summary>
	/// 在立面退出时候触发
	/// </summary>
	public System.Action CloseAction;
	/// <summary>
	/// 当然组件下所有已创建的组件装饰
	/// </summary>
	private List<GameObject> createObjs;
	/// <summary>
	/// Holds the wall first, then every created component in creation order.
	/// </summary>
	public List<RectTransform> rects;

	public Sprite door;
	public Sprite window;

	private Image wall;
	private Image wallBound;
	private Transform comTemplate;

	int texWidth;
	int texHeight;

	Material mat;

	Dictionary<ComponentEnum,Sprite> textures;
	float wallHeight;

	void Start()
	{
		closeButton.onClick.AddListener(OnClose);
		wall = transform.Find("ComParent/Wall").GetComponent<Image>();
		wallBound = transform.Find("ComParent/WallBound").GetComponent<Image>();
		comTemplate=transform.Find("ComParent/ComTemplate");
		// The size of this copy's main texture is the unit that SetWallImage divides by for
		// tiling.
		mat = new Material(wall.material);
		wall.material = mat;

		texWidth = mat.mainTexture.width;
		texHeight = mat.mainTexture.height;

		createObjs=new List<GameObject>();

		rects=new List<RectTransform>();
		rects.Add(wall.rectTransform);

		// Doors, door holes and railings share the door sprite, and types missing from this table
		// get no sprite.
		textures=new Dictionary<ComponentEnum, Sprite>();
		textures.Add(ComponentEnum.Doorhole, door);
		textures.Add(ComponentEnum.DoorBase,door);
		textures.Add(ComponentEnum.Railing,door);
		textures.Add(ComponentEnum.WindowBase,window);
		Show(false);

	}

	public void OnClose()
	{
		if(CloseAction!=null)
		{
			CloseAction();
		}
		Show(false);
		for(int i=0;i<createObjs.Count;i++)
		{
			Destroy(createObjs[i]);
		}

		// Rebuilt with only the wall, so the next elevation starts empty.
		rects=new List<RectTransform>();
		rects.Add(wall.rectTransform);
	}

	public void Show(bool isShow)
	{
		this.gameObject.SetActive(isShow);
		if (verticalUIBg) {
			verticalUIBg.SetActive(isShow);
		}
	}

	/// <summary>
	/// 设置立面墙体RectTransform属性与材质比例
	/// </summary>
	/// <param name="width">墙体宽度.</param>
	/// <param name="height">墙体高度.</param>
	/// <param name="worldDistance">2D中墙体长度.</param>
	public float SetWallImage(float width,float height,float worldDistance)
	{
		wallHeight = height;
		wall.rectTransform.sizeDelta = new Vector2(width, height);
		wallBound.rectTransform.sizeDelta = new Vector2(width, height);
		// Tiles by wall size over texture size. For example, a 600 by 280 wall over a 200 by 140
		// texture repeats 3 by 2 times.
		mat.SetTextureScale("_MainTex", new Vector2(width/texWidth, height/texHeight));
        Vector3[] wallConers = new Vector3[4];
		wall.rectTransform.GetWorldCorners(wallConers);
		// Corners 1 and 2 are the top-left and top-right world corners. Their distance over the 2D
		// length gives the scale from plan length to elevation units.
		return Vector3.Distance(wallConers[1],wallConers[2])/worldDistance;
	}
	/// <summary>
	/// 改变墙体边框在墙体组件前的绘制顺序确保墙体组件能显示，有点丑陋
	/// </summary>
	public void SetWallBound()
	{
		wallBound.transform.SetAsLastSibling();
	}
	
	/// <summary>
	/// 添加组件装饰
	/// </summary>
	/// <param name="anchoredPosition">Anchored position.</param>
	/// <param name="width">Width.</param>
	/// <param name="height">Height.</param>
	public void NewComponent(Vector2 anchoredPosition,float width,float height,ComponentEnum type)
	{
		// A railing first adds a plain full-height rectangle at the wall's position with the
		// railing's width, typed None so it gets no sprite, and then its own rectangle on top.
		if(type == ComponentEnum.Railing)
		{
			NewComponent(wall.rectTransform.anchoredPosition,width,wallHeight,ComponentEnum.None);
		}
		RectTransform newRt=Instantiate(comTemplate).transform as RectTransform;
		newRt.SetParent(wall.transform.parent,false);
		newRt.anchoredPosition=anchoredPosition;
		newRt.sizeDelta = new Vector2(width, height);
		newRt.gameObject.SetActive(true);
		createObjs.Add(newRt.gameObject);
		rects.Add(newRt);
		if(textures.ContainsKey(type))
		{
			newRt.GetComponent<Image>().sprite=textures[type];
		}
		else
		{
			newRt.GetComponent<Image>().sprite=null;
		}
		// Clearing the material makes the clone use the default UI material instead of the
		// template's.
		newRt.GetComponent<Image>().material=null;
	}
}
