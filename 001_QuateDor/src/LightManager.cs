/*
 * Holds a player point light reference and passes an on/off state to the light UI's sprite switch
 * when that UI exists.
 */
using UnityEngine;

public class LightManager : Singleton<LightManager>
{
	private Light _playerPointLight;

	public Light PlayerPointLight
	{
		get
		{
			return _playerPointLight;
		}
		set
		{
			_playerPointLight = value;
		}
	}

	public void SetLightState(bool state)
	{
		if (LightAddManageUI.instance != null)
		{
			LightAddManageUI.instance.SwichSprite(state);
		}
	}
}
