/*
 * Lets the user set the plan's north direction from the device compass. The arrow follows the true
 * heading each frame. Confirming stores the arrow's z angle on the house and in Global3D, updates
 * the bar and closes the editor, while closeHandle leaves without saving. Closing fires
 * SwitchViewMode with Draw, and a confirm then runs SetDoneAction once and clears it.
 */
using System;
using UnityEngine;

public class MyCompass : MonoBehaviour
{
	/// <summary>
	/// 指北针确定移动后的调用委托方法
	/// </summary>
	public Action SetDoneAction;
	void Start()
	{
		// The location service is started because the true heading is only reported while it runs.
		Input.location.Start();
		Input.compass.enabled = true;
	}
	void OnEnable()
	{
		Input.compass.enabled = true;
	}
	void OnDisable()
	{
		Input.compass.enabled = false;
	}
	[HideInInspector]
	public Quaternion jiantouQuaternion;
	public Transform jiantou;
	public CompassBar thisBar;
	void LateUpdate()
	{
		// Each frame the arrow moves a share of deltaTime times 10 toward the heading, about a
		// sixth of the remaining turn at 60 fps, which smooths sensor jitter.
		jiantou.rotation = Quaternion.Lerp(jiantou.rotation, Quaternion.Euler(0, 0, Input.compass.trueHeading), Time.deltaTime * 10f);
	}
    public void closeHandle()
    {

        CloseView();
        CopyFigure.Instance.HideFigureModeNotOnDraw(ViewMode.Draw);

        if (QuateDor.ZHouse.Helper.HouseHelper.House.RotationCompass.Equals(-1f))
        {
			thisBar.gameObject.SetActive(false);
		}



    }

    /// <summary>
    /// Hides the shared block through CompassMgr.Instance, so a CompassMgr must be awake before the
    /// editor closes.
    /// </summary>
    public void CloseView()
	{
		gameObject.SetActive(false);
		CompassMgr.Instance.block.gameObject.SetActive(false);
		SelectHelper.CanSelect = true;
		ViewModeUI.Instance.ChangeTitle(ViewMode.Draw);
        EventDispatcher.Trigger<ViewMode>("SwitchViewMode", ViewMode.Draw);
    }


    //点击完成确定方向方法
    public void downHandle()
	{
		CopyFigure.Instance.HideFigureModeNotOnDraw(ViewMode.Draw);
		jiantouQuaternion = jiantou.rotation;
		thisBar.SetJiantou(jiantouQuaternion);

        //修改信息
        bool isDefaultValue = !(QuateDor.ZHouse.Helper.HouseHelper.House.RotationCompass == jiantouQuaternion.eulerAngles.z);
        QuateDor.ZHouse.Helper.HouseHelper.CompassModify = isDefaultValue;
        QuateDor.ZHouse.Helper.HouseHelper.House.RotationCompass = jiantouQuaternion.eulerAngles.z;
	   
		Global3D.RotationCompass = jiantouQuaternion.eulerAngles.z;

        CloseView();
		ViewModeUI.Instance.ChangeTitle(ViewMode.Draw);
		SelectHelper.CanSelect = true;
		if (SetDoneAction != null)
		{
			SetDoneAction();
		}
		SetDoneAction = null;
	}
}
