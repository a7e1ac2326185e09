/*
 * Runs the title bar. It shows either the 2D/3D/walk-through toggle strip or a text title for the
 * current view mode, opens the settings panel, and animates a save tip. It listens for
 * "SwitchViewMode" to update the title, "ShowSaveTip" to slide the tip open or shut, and
 * HouseEvents.SetTitleName to set the title text directly. Awake registers the listeners and
 * collapses the tip. Start finds the rest of the bar and builds the mode-to-title table that
 * ChangeTitle reads.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using QuateDor.ZHouse.UI;
using QuateDor.ZHouse;

/// <summary>
/// 模式切换UI管理类
/// </summary>
public class ViewModeUI : MonoBehaviour 
{
	private static ViewModeUI instance;
	private SettingsPanelUI settingsPanel;
	private Text titleName;
	private ToggleGroupUI groupUi;
	private Dictionary<ViewMode,string> mode2Name;
	private Transform settings;
	/// <summary>
	/// 指南针
	/// </summary>
	private GameObject compassParent;
	private RectTransform SaveTip;
	public static ViewModeUI Instance
	{
		get{return instance;}
	}

    public Transform Settings
    {
        get
        {
            return settings;
        }
    }

    private Vector2 saveTipSize;
	void Awake()
	{
		instance = this;
		// The tip's designed size is kept in saveTipSize and its height is set to 0, so the tip
		// starts collapsed.
		SaveTip = transform.Find("ViewModeTitle/SaveTip").GetComponent<RectTransform>();
		saveTipSize=SaveTip.sizeDelta;
		SaveTip.sizeDelta=new Vector2(saveTipSize.x,0);
		EventDispatcher.AddListener<bool>("ShowSaveTip",ShowSaveTip);
		EventDispatcher.AddListener<string>(HouseEvents.SetTitleName, SetTitleName);
    }

    void Start()
	{
		Transform back=transform.Find("ViewModeTitle/Home");
		back.gameObject.Get<Click>().action=BackHome;
	    settings = transform.Find("ViewModeTitle/Settings");
		settings.gameObject.Get<Click>().action=ShowSettings;
		groupUi=transform.Find("ViewModeTitle/ToggleGroup").GetComponent<ToggleGroupUI>();
		titleName=transform.Find("ViewModeTitle/ModeName").GetComponent<Text>();
		titleName.gameObject.SetActive(false);
		settingsPanel = transform.Find("SettingsPanel").gameObject.AddComponent<SettingsPanelUI>();

        string path = Init.IsRunInIpad ? "IpadPrefabs/CompassParent" : "CompassParent";
        compassParent=GameObject.Instantiate(Resources.Load<GameObject>(path));
		compassParent.transform.SetParent(transform.parent,false);
		// After SetParent the compass is the last child; this index moves it just before the
		// former last child, which stays drawn above it.
		compassParent.transform.SetSiblingIndex(transform.parent.childCount-2);
		compassParent.gameObject.SetActive(false);

		mode2Name=new Dictionary<ViewMode, string>();
		mode2Name.Add(ViewMode.Draw,"草图");
		mode2Name.Add(ViewMode.Vertical, "立面图");
		mode2Name.Add(ViewMode.View3D,"3D");
        mode2Name.Add(ViewMode.Orientation, "朝向设置");
		mode2Name.Add(ViewMode.SunshineAnalysis, "日照分析");
		mode2Name.Add(ViewMode.PlayerCamera, "漫游");
		mode2Name.Add(ViewMode.PlanLayout, "平面布局");
		EventDispatcher.AddListener<ViewMode>("SwitchViewMode", ChangeTitle);

		// On the first load into Vertical or Orientation the title is set directly, and
		// Orientation also shows the compass. Clearing the flag makes this run once.
		if(Global3D.loadSystemFristTime)
		{
			if(Global3D.loadModel==ViewMode.Vertical)
			{
				ChangeTitle(Global3D.loadModel);
			}
			else if(Global3D.loadModel==ViewMode.Orientation)
			{
				ChangeTitle(Global3D.loadModel);
				CompassMgr.Instance.Display(true);
			}
			Global3D.loadSystemFristTime=false;
		}
	}

	void OnDisable()
	{
		if (compassParent) {
			CompassMgr.Instance.DisplayCompassbar (false);
		}
	}

	void Update()
	{
		if(Input.GetMouseButtonDown(0))
		{
			if(!UserGuide.Instance.IsActive())
			{
				// Any left click while the user guide is inactive lets the settings panel check
				// whether to hide.
				settingsPanel.CheckHide();
			}
		}
	}

	void OnDestroy()
	{
		EventDispatcher.RemoveListener<bool>("ShowSaveTip",ShowSaveTip);
		EventDispatcher.RemoveListener<string>(HouseEvents.SetTitleName, SetTitleName);
		EventDispatcher.RemoveListener<ViewMode>("SwitchViewMode", ChangeTitle);
	}
	
	private void SetTitleName(string name)
	{
		titleName.text = name;
	}

	public void BackHome(GameObject go)
	{
        Debug.Log("back home");
	}

	public void ShowSettings(GameObject go)
	{
		settingsPanel.ShowUI(!settingsPanel.isShow);
		EventDispatcher.Trigger("UserGuideNextStep");
	}
	
	public void ShowSettings(bool isShow)
	{
		settingsPanel.ShowUI(isShow);
	}

	public void ChangeTitle(ViewMode mode)
	{
		// Edit and hand-painted modes keep the previous title text and show it in place of the
		// toggles.
		if(mode==ViewMode.Edit || mode==ViewMode.HandpaintedMode)
		{
			groupUi.gameObject.SetActive(false);
			titleName.gameObject.SetActive(true);
		}
		else
		{
			// Modes with no entry, such as SuspendedCeiling, keep the old text and fall through to
			// showing the toggles.
			if(mode2Name.ContainsKey(mode))
			{
				titleName.text=mode2Name[mode];
			}
			// Vertical, sunshine and orientation show a fixed title. Draw, 3D, walk-through, plan
			// layout and unlisted modes show the toggle strip with the title hidden.
			if(mode==ViewMode.Vertical || mode == ViewMode.SunshineAnalysis
			   || mode == ViewMode.Orientation )
			{
				groupUi.gameObject.SetActive(false);
				titleName.gameObject.SetActive(true);
			}
			else
			{
				titleName.gameObject.SetActive(false);
				groupUi.gameObject.SetActive(true);
			}
		}
	}
	
	private void IsshowDrawUI(bool tbool)
	{
        Settings.gameObject.SetActive(tbool);
		groupUi.gameObject.SetActive(tbool);
		titleName.gameObject.SetActive(!tbool);
		titleName.text=tbool ? string.Empty : "临摹绘制";
	}
	
	private void ShowSaveTip(bool isShow)
	{
		Vector2 size=isShow ? saveTipSize : new Vector2(saveTipSize.x,0);
		// Over 0.2 seconds the tip grows with an overshoot, or shrinks with a backward pull, down
		// to zero height.
		SaveTip.DOSizeDelta(size,0.2f).SetEase(isShow ? Ease.OutBack : Ease.InBack);
	}
}
