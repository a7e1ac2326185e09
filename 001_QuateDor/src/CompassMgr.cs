/*
 * Single entry point for the north-arrow UI. It holds the arrow bar and the compass editor found
 * among its children, shows or hides them on view-mode changes, and opens or closes the editor.
 * Display turns scene selection off and Close turns it back on, so the two calls must be paired.
 * SetDoneAction forwards to MyCompass, so callers can register a callback that runs once after a
 * direction is confirmed.
 */
using System;
using UnityEngine;

public class CompassMgr : MonoBehaviour {
    
	private CompassBar compassbar;
	private MyCompass compass;
	public Transform block;
	private static CompassMgr instance = null;

	public static CompassMgr Instance
	{
		get
		{
			return instance;
		}
	}
	public Action SetDoneAction
	{
		get
		{
			return compass.SetDoneAction;
		}
		set
		{
			compass.SetDoneAction = value;
		}
	}

	// Use this for initialization
	void Awake()
	{
		// The last CompassMgr to wake becomes Instance, and MyCompass reaches the shared block
		// only through it.
		instance = this;
		// Passing true includes inactive children, since the bar may start hidden. The MyCompass
		// lookup finds only an active child.
		compassbar = transform.GetComponentInChildren<CompassBar>(true);
		compass = transform.GetComponentInChildren<MyCompass>();
	}
	void Start()
	{
        
        EventDispatcher.AddListener<ViewMode>("SwitchViewMode", SetMode);
   
    }
	void OnDestroy()
	{
        EventDispatcher.RemoveListener<ViewMode>("SwitchViewMode", SetMode);
    }

	void SetMode(ViewMode mode)//视图切换改变指北针条的显示
	{
		// While the stored angle is -1, view changes leave the bar's visibility as it is.
		if (QuateDor.ZHouse.Helper.HouseHelper.House.RotationCompass != -1)
		{
			if (mode == ViewMode.Draw)
			{
				if (DrawMode.drawSettingCfg.Orientation == 1)
				{
					compassbar.gameObject.SetActive(true);
				}
				else
				{
					compassbar.gameObject.SetActive(false);
				}
			}
			else
			{
				compassbar.gameObject.SetActive(false);
			}
		}
	}
   
    public void DisplayCompassbar(bool display)//显示指北针
	{
		if (DrawMode.drawSettingCfg.Orientation == 1 && display&& Global3D.RotationCompass!=-1)
		{
			gameObject.SetActive(true);
			block.gameObject.SetActive(false);
			compass.gameObject.SetActive(false);
			compassbar.gameObject.SetActive(true);
		}
		else
		{
			compassbar.gameObject.SetActive(false);
		}
	}


	//显示指北针编辑界面
	public void Display(bool display = true)
	{
		SelectHelper.CanSelect = false;
		block.gameObject.SetActive(display);
		gameObject.SetActive(display);
		compass.gameObject.SetActive(display);
		CopyFigure.Instance.HideFigureModeNotOnDraw(ViewMode.None);
	}

	public void Close()//关闭编辑界面
	{
		gameObject.SetActive(false);	
		SelectHelper.CanSelect = true;
		// Dropping the callback keeps it from firing on a later, unrelated confirm.
		SetDoneAction = null;
	}
}
