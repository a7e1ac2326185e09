/*
 * Keeps a three-toggle strip for 2D, 3D and walk-through in step with the current view mode, and
 * turns clicks on it into mode switches. Clicks go through ToggleClick. Every "SwitchViewMode"
 * event, including the ones this class fires, comes back through NotifyToggleOn. Both paths
 * highlight the chosen toggle by turning its text black and the one held in lastClick white.
 */
using UnityEngine;
using QuateDor.ZHouse.UI;
using UnityEngine.UI;
using QuateDor.ZHouse.Helper;

public class ToggleGroupUI : MonoBehaviour {

	/// <summary>
	/// NotifyToggleOn picks toggles by child index 0, 1 and 2, so the child order must match the
	/// "2D", "3D" and "Wander" objects that ToggleClick picks by name.
	/// </summary>
	private Toggle[] toggles;
	private Text lastClick;
	/// <summary>
	/// Id of the house whose first room last placed the walk-through camera; it is empty until the
	/// first walk-through.
	/// </summary>
	private string currentHouseID = string.Empty;

	void Awake()
	{
		toggles = GetComponentsInChildren<Toggle>(true);
		foreach (Toggle toggle in toggles)
		{
			toggle.gameObject.Get<Click>().action = ToggleClick;
		}

		EventDispatcher.AddListener<ViewMode> ("SwitchViewMode", NotifyToggleOn);
	}

	public void NotifyToggleOn(ViewMode mode)
	{
		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}

		// Modes not listed, such as Edit, keep index 0 and highlight the 2D toggle.
		int index = 0;
		switch (mode)
		{
		case ViewMode.Draw:
		case ViewMode.Vertical:
		case ViewMode.Orientation:
		case ViewMode.PlanLayout:
			index = 0;
			break;
		case ViewMode.View3D:		
		case ViewMode.SunshineAnalysis:
			index = 1;
			break;
		case ViewMode.PlayerCamera:
			index = 2;
			break;
		}

		Toggle toggle = toggles[index];
		toggle.isOn=true;
		if(lastClick)
		{
			lastClick.color = Color.white;
		}
		lastClick = toggle.GetComponentInChildren<Text>(true);
		lastClick.color = Color.black;
	}

	/// <summary>
	/// The clicked toggle is highlighted before the mode changes. The SwitchViewMode event that
	/// follows highlights it again through NotifyToggleOn.
	/// </summary>
	public void ToggleClick(GameObject go)
	{		
		SelectHelper.ForceDeSelect ();		
		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}

		if(lastClick)
		{
			lastClick.color = Color.white;
		}		
		lastClick = go.GetComponentInChildren<Text>(true);
		lastClick.color = Color.black;
		
		switch(go.name)
		{
		case "2D":
			// Goes back to the mode used before 3D only when leaving View3D with a recorded
			// previous mode that differs from it. RMgr labels are shown, except when 2D was
			// entered for the suspended ceiling, in which case HMgr labels are shown.
			if(Global3D.mode==ViewMode.View3D && Global3D.preMode!=ViewMode.None && Global3D.preMode!=Global3D.mode)
			{
				if(Global3D.enter2DMode==ViewMode.SuspendedCeiling)
				{
					Singleton<HouseDriver>.Instance.RMgr.ShowHideLabel(false);
					Singleton<HouseDriver>.Instance.HMgr.ShowHideLabel(true);
				}
				else
				{
					Singleton<HouseDriver>.Instance.RMgr.ShowHideLabel(true);
					Singleton<HouseDriver>.Instance.HMgr.ShowHideLabel(false);
				}
				EventDispatcher.Trigger<ViewMode>("SwitchViewMode",Global3D.preMode);
			}
			else if(Global3D.enter2DMode==ViewMode.PlanLayout)
			{
				Singleton<HouseDriver>.Instance.SwitchToMode(ViewMode.PlanLayout);
			}
			else if(Global3D.enter2DMode==ViewMode.SuspendedCeiling)
			{
				Singleton<HouseDriver>.Instance.SwitchToMode(ViewMode.SuspendedCeiling);
			}
            else
			{
				Singleton<HouseDriver>.Instance.SwitchToMode(ViewMode.Draw);
			}

			break;
		case "3D":
			EventDispatcher.Trigger<ViewMode>("SwitchViewMode",ViewMode.View3D);
			EventDispatcher.Trigger("UserGuideNextStep");
			break;
		case  "Wander":
			ChangePlayerModel();
			EventDispatcher.Trigger("UserGuideNextStep");
			break;
        }		
	}

	private void ChangePlayerModel()
	{
		CopyFigure.Instance.DisappearDrawTip();
		// With no rooms the method only hides the draw tip, and the view mode stays as it was.
		if(HouseHelper.House.GetCurrentRooms().Count>0)
		{
			if(string.IsNullOrEmpty(currentHouseID))
			{
				currentHouseID=HouseHelper.House.Id;
				Vector3 position=RoomHelper.CalculateRoomCenter(HouseHelper.House.GetCurrentRooms()[0]);
				position.y = 0.9f;
				Singleton<HouseDriver>.Instance.CMgr.CameraPlayerModel.transform.position=position;
			}
			else if(currentHouseID != HouseHelper.House.Id)
			{
				currentHouseID=HouseHelper.House.Id;
				Vector3 position=RoomHelper.CalculateRoomCenter(HouseHelper.House.GetCurrentRooms()[0]);
				position.y = 0.9f;
                Singleton<HouseDriver>.Instance.CMgr.CameraPlayerModel.transform.position = position;

            }
			EventDispatcher.Trigger<ViewMode>("SwitchViewMode",ViewMode.PlayerCamera);
		}
		
	}

}
