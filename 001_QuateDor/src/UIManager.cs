/*
 * Builds the whole main interface at start-up and hands out the containers that other scripts
 * parent their UI into. Awake loads each panel prefab from Resources through InitUI, using the
 * phone or iPad path, and finds the fixed screen-space and world-space containers by path. It then
 * deactivates its own GameObject and loads the separate player-control canvas. Other classes reach
 * the manager through the static Instance, which is only set in Awake. ResetPlayerControlUI,
 * UIBlock and SetSunshineAnalysis switch parts of the built UI on or off for particular modes.
 */
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse.UI;

/// <summary>
/// 主界面管理类，管理所有界面元素
/// </summary>
public class UIManager : MonoBehaviour 
{
	private Canvas playercontrolUI;
	private BoundComponentTipManageUI bctm;
  
    #region 属性

    /// <summary>
    /// This field initialiser runs before Awake, so InitUI recomputes the path on every call.
    /// </summary>
    private string UIRootPath = Init.IsRunInIpad ? "IpadPrefabs/prefab/UI/3DUI/" : "prefab/UI/3DUI/";

	/// <summary>
	/// Each UIManager overwrites this in its Awake, and the getter returns null before any Awake
	/// has run.
	/// </summary>
	static UIManager instance;
	public static UIManager Instance
	{
		get { return instance; }
	}
	
	RectTransform screenUIRoot;
	public RectTransform ScreenUIRoot
	{
		get { return screenUIRoot; }
	}
	private Camera screenUICamera;
	private RectTransform screenSizes;
	public RectTransform ScreenSizes
	{
		get { return screenSizes; }
	}
	
	RectTransform worldUIRoot;
	public RectTransform WorldUIRoot
	{
		get { return worldUIRoot; }
	}
    private HandPaintedScreenshotCanvas handPaintedScreenshotCanvas;
    public HandPaintedScreenshotCanvas HandPaintedScreenshotCanvas
    {
        get { return handPaintedScreenshotCanvas; }
    }
    Canvas worldCanvas;
	public Camera UICamera
	{
		get { return screenUICamera; }
	}

	RectTransform menu;
	public RectTransform Menu
	{
		get { return menu; }
	}
    /// <summary>
    /// 安装底板，地板界面
    /// </summary>
    private ModePanelUI modePanelUI;
    public ModePanelUI ModePanelUI
    {
        get { return modePanelUI; }
    }

    RectTransform point;
	public RectTransform Points
	{
		get { return point; }
	}

	RectTransform eye;
	public RectTransform Eye
	{
		get { return eye; }
	}

    RectTransform canSeeWallLine;
	public RectTransform CanSeeWallLine
	{
		get { return canSeeWallLine; }
	}
   
	RectTransform sizes;
	public RectTransform Sizes
	{
		get { return sizes; }
	}

	RectTransform names;
    /// <summary>
    /// 房间标签父对象
    /// </summary>
	public RectTransform Names
	{
		get { return names; }
	}

	RectTransform seeAbouts;
	public RectTransform SeeAbouts
	{
		get { return seeAbouts; }
	}

	private DrawUI drawUI;
	public DrawUI DrawUI
	{
		get { return drawUI; }
	}

	private VerticalUI verticalUI;
	public VerticalUI VertiaclUI
	{
		get { return verticalUI; }
	}

	public Canvas PlayerControlUI
	{
		get { return playercontrolUI; }
	}

	private LayoutUI layoutUI;
	public LayoutUI LayoutUI
	{
		get { return layoutUI; }
	}

    private SuspendedCeilingUI suspendedceilingUI;
    public SuspendedCeilingUI SuspendedCeilingUI
    {
        get { return suspendedceilingUI; }
    }

    RectTransform block;
	private UserGuide userguid;
	private CopyFigure copyfigure;
	#endregion
	void Awake()
	{
		instance = this;

		#region 获取元素

		screenUIRoot = transform.Find("ScreenUIRoot") as RectTransform;
		screenSizes=screenUIRoot.Find("Dynamic/Sizes") as RectTransform;
		// The reference resolutions are portrait: 1536x2048 on iPad and 750x1334 otherwise. The
		// CanvasScaler scales every panel from this size.
		screenUIRoot.GetComponent<CanvasScaler>().referenceResolution = Init.IsRunInIpad?new Vector2(1536,2048) : new Vector2(750,1334);
        handPaintedScreenshotCanvas = transform.Find("HandPaintedScreenshotCanvas").GetComponent<HandPaintedScreenshotCanvas>();
        
        menu = screenUIRoot.Find("Menu") as RectTransform;
		// Panels are instantiated as children of Menu in this order, so later ones draw above
		// earlier ones. The four SuspendedHandleUI handles are separate prefab instances.
		drawUI=InitUI<DrawUI>(menu,"DrawUI");
		copyfigure=InitUI<CopyFigure>(menu,"CopyFigure");
		InitUI<ViewModeUI>(menu,"ViewModeUI");
		InitUI<HandPaintedPanel>(menu,"HandPaintedPanel").gameObject.SetActive(false);
        modePanelUI = InitUI<ModePanelUI>(menu, "ModePanelUI");
        verticalUI = InitUI<VerticalUI>(menu,"VerticalUI");
		InitUI<MessageBoxUI>(menu,"MessageBox");
	    InitUI<FurnitureEditorUI>(menu, "FurnitureEditorUI");
	    InitUI<DoorEditorUI>(menu,"DoorEditorUI").gameObject.SetActive(false);
        suspendedceilingUI = InitUI<SuspendedCeilingUI>(menu, "SuspendedCeilingUI");
		InitUI<ComponentDelete>(menu,"ComponentDelete");
		InitUI<SuspendedHandleUI>(menu,"Suspended-down");
		InitUI<SuspendedHandleUI>(menu,"Suspended-top");
		InitUI<SuspendedHandleUI>(menu,"Suspended-left");
		InitUI<SuspendedHandleUI>(menu,"Suspended-right");
		layoutUI = InitUI<LayoutUI>(menu, "LayoutUI");
		InitUI<NumkeyUI>(menu,"Numkey");
		InitUI<FurnitureRotateEditorUI>(menu,"FurnitureRotateEditorUI");

		block = screenUIRoot.Find("Block") as RectTransform;
		block.gameObject.SetActive(false);
		// Update moves the user guide to the last child of Menu every frame, so it stays above
		// every panel.
		userguid=InitUI<UserGuide>(menu,"UserGuid");

		worldUIRoot = transform.Find("WorldUIRoot") as RectTransform;
		worldCanvas=worldUIRoot.GetComponentInChildren<Canvas>(true);
		point = worldUIRoot.Find("Dynamic/DrawPoint") as RectTransform;		
		eye = worldUIRoot.Find("Dynamic/Eye") as RectTransform;
		eye.gameObject.SetActive(false);
		canSeeWallLine = worldUIRoot.Find("Dynamic/CanSeeWallLine") as RectTransform;
		
		// Sizes and Names sit under their own roots, WorldUISize and WorldUIName, rather than
		// WorldUIRoot, which lets SetSunshineAnalysis hide them on their own.
		sizes = transform.Find("WorldUISize/Dynamic/Sizes") as RectTransform;
		names = transform.Find("WorldUIName/Dynamic/Names") as RectTransform;
		seeAbouts = worldUIRoot.Find("Dynamic/SeeAbouts") as RectTransform;

		screenUICamera=screenUIRoot.GetComponent<Canvas>().worldCamera;
		screenUICamera.enabled = true;

		#endregion

		// After building, the root stays inactive until another script activates it, and Update
		// does not run while it is inactive.
		this.gameObject.SetActive(false);

		// The player-control prefab becomes its own root object. Its canvas starts disabled and
		// renders through the screen UI camera.
		if (playercontrolUI == null)
		{		
			string resPath = Init.IsRunInIpad ? "IpadPrefabs/prefab" : "prefab";
			ResourceManager resManager = new ResourceManager(resPath);
			GameObject go = resManager.Load<GameObject>("PlayerControlUI");
			go = GameObject.Instantiate(go) as GameObject;
			go.name = "PlayerControlUIRoot";
			playercontrolUI = go.transform.Find("PlayerControlUI").gameObject.GetComponent<Canvas>();
			playercontrolUI.enabled = false;
			bctm = go.transform.Find("PlayerControlUI/TipControl").gameObject.GetComponent<BoundComponentTipManageUI>();
			go.transform.Find("PlayerControlUI/LightControl").gameObject.GetComponent<LightAddManageUI>();
			playercontrolUI.worldCamera = screenUICamera;
		}
	}
	
	void Update()
	{
		if(userguid != null)
		{
			userguid.GetComponent<RectTransform>().SetAsLastSibling();
		}
	}
	/// <summary>
	/// With active true, the canvas is enabled only for PlayerCamera: the given mode, or
	/// Global3D.mode when mode is None. Other modes leave it as it was. Enabling also opens the tip
	/// and turns lights on through LightManager. With active false the canvas is always disabled.
	/// </summary>
	public void ResetPlayerControlUI(bool active,ViewMode mode = ViewMode.None)
	{
		if(active)
		{
			if(mode == ViewMode.None )
			{
				if(Global3D.mode == ViewMode.PlayerCamera)
				{
					PlayerControlUI.enabled = true;
					bctm.OpenSwichTip();
					Singleton<LightManager>.Instance.SetLightState (true);
				}
			}
			else
			{
				if(mode == ViewMode.PlayerCamera)
				{
					PlayerControlUI.enabled = true;
					bctm.OpenSwichTip();
					Singleton<LightManager>.Instance.SetLightState (true);
				}
			}
		}
		else
		{
			PlayerControlUI.enabled = false;
		}
	}

	/// <summary>
	/// Projects the world point through camera to a screen point, converts that to a local point in
	/// ScreenUIRoot through the UI camera, and moves rt there. If the conversion fails, rt keeps
	/// its old position.
	/// </summary>
	public void WorldPointToLocalPointInRectangle(RectTransform rt,Camera camera,Vector3 worldPosition)
	{
		Vector2 position;
				
		bool success = RectTransformUtility.ScreenPointToLocalPointInRectangle(
			ScreenUIRoot,
			camera.WorldToScreenPoint(worldPosition),
			UICamera,
			out position);
		
		if (success) 
		{
			rt.anchoredPosition = position;
		}
	}

	public void SetSunshineAnalysis()
	{
		drawUI.gameObject.SetActive(false);
		sizes.gameObject.SetActive(false);
		names.gameObject.SetActive(false);
		// Also turns off selection, and nothing in this class turns it back on or shows these
		// parts again.
		SelectHelper.CanSelect = false;
	}

    public void SetWorldCamera(Camera camera)
    {
        worldCanvas.worldCamera = camera;
    }

	public void UIBlock(bool isblock)
	{
		block.gameObject.SetActive(isblock);
	}

	/// <summary>
	/// Instantiates the prefab at UIRootPath plus uiName under parent and renames it to uiName. It
	/// returns the first T on the prefab or its children, including inactive ones. A missing prefab
	/// makes Instantiate throw, and a missing T gives null.
	/// </summary>
	public T InitUI<T>() where T : Component { return InitUI<T>(menu, typeof(T).Name); }

	public T InitUI<T>(RectTransform parent,string uiName) where T : Component
	{
        this.SetUIRootPath();
		RectTransform ui=Instantiate(Resources.Load<GameObject>(UIRootPath+uiName),parent).transform as RectTransform;
		T script = ui.GetComponentInChildren<T>(true);
        ui.name = uiName;
        return script;
	}


	/// <summary>
	/// Init的IsRunInIpad值设置之后才能调用
	/// </summary>
	private void SetUIRootPath()
	{
        this.UIRootPath = Init.IsRunInIpad ? "IpadPrefabs/prefab/UI/3DUI/" : "prefab/UI/3DUI/";
    }
}
