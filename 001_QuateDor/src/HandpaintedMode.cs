/*
 * Switches the scene into and out of the hand-painted view. PreShow hides the drawing and layout
 * UI, has ThreeDCreator build models in HandpaintedMode, and moves the camera to the house centre.
 * It then fades the directional light to clear and the ambient light to white. Show turns on
 * walls, components and 3D furniture and raises the panel event. Hide clears the generated models
 * and fades the lights back to their defaults. OnRelease simply calls Hide.
 */
using DG.Tweening;
using UnityEngine;
using QuateDor.ZHouse.Helper;

public class HandpaintedMode : IMode
{
	public void Hide()
	{
		Singleton<ThreeDCreator>.Instance.Clear();
		EventDispatcher.Trigger("ShowHandPaintedPanel", false);
		if (Singleton<HouseDriver>.Instance != null)
		{
			Singleton<HouseDriver>.Instance.CMgr.ExitHandPaintendMode();
		}
		Global3D.DirectionLight.GetComponent<Light>().DOColor(HouseDrawingModel.DirectionLightDefaultColor, 0.8f);
		// Ambient light is set to white at once and then tweaned toward the default colour.
		// RenderSettings.ambientLight is static, so DOTween drives the captured local colour and
		// OnUpdate copies it across on every tween step.
		RenderSettings.ambientLight = Color.white;
		Color lightColor = Color.white;
		DOTween.To(() => lightColor, delegate(Color x)
		{
			lightColor = x;
		}, HouseDrawingModel.AmbientLightDefaultColor, 0.8f).OnUpdate(delegate
		{
			RenderSettings.ambientLight = lightColor;
		}).OnComplete(delegate
		{
			// Forces the exact end value in case the last update step did not land on it.
			RenderSettings.ambientLight = HouseDrawingModel.AmbientLightDefaultColor;
		});
		HandPaintedPanel.Instance.Release();
	}

	public void OnLateUpdate()
	{
	}

	public void OnRelease()
	{
		Hide();
	}

	public void OnStart()
	{
	}

	public void OnUpdate()
	{
	}

	public void PreShow()
	{
		// The camera target is placed on the house centre before the lerp call below moves the
		// camera toward it.
		Global3D.Camera3DTarget.position = HouseHelper.CalculateHouseCenter();
		UIManager.Instance.DrawUI.gameObject.SetActive(value: false);
		UIManager.Instance.LayoutUI.gameObject.SetActive(value: false);
		UIManager.Instance.Names.gameObject.SetActive(value: true);
		UIManager.Instance.Sizes.gameObject.SetActive(value: true);
		SelectHelper.CanSelect = false;
		Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController().ShowDrawPoints(false);
		Singleton<ThreeDCreator>.Instance.CreateModelMode = ViewMode.HandpaintedMode;
		Singleton<ThreeDCreator>.Instance.Execute(true);
		Singleton<HouseDriver>.Instance.HMgr.ShowEnterDoorLogo(false);
		Singleton<HouseDriver>.Instance.HMgr.ShowLabel(false);
		Singleton<HouseDriver>.Instance.RMgr.Show2DSize(false);
		StaticPointUI.Instance.Show(false);
		HouseHelper.SetHandPaintedCameraLerpToHouseCenter();
		if (Singleton<HouseDriver>.Instance != null)
		{
			Singleton<HouseDriver>.Instance.CMgr.EnterHandPaintendMode();
		}
		// The directional light fades to clear over 0.5 s while ambient rises to white over 0.8 s,
		// so the scene ends up lit mostly by ambient.
		Global3D.DirectionLight.GetComponent<Light>().DOColor(Color.clear, 0.5f);
		RenderSettings.ambientLight = HouseDrawingModel.AmbientLightDefaultColor;
		Color lightColor = HouseDrawingModel.AmbientLightDefaultColor;
		DOTween.To(() => lightColor, delegate(Color x)
		{
			lightColor = x;
		}, Color.white, 0.8f).OnUpdate(delegate
		{
			RenderSettings.ambientLight = lightColor;
		}).OnComplete(delegate
		{
			RenderSettings.ambientLight = Color.white;
		});
		// The background first jumps to the ground colour and then fades to white over 0.8 s,
		// matching the ambient tween.
		Singleton<HouseDriver>.Instance.CMgr.CameraHandPaintedTop.backgroundColor = HouseDrawingModel.CameraHandPaintedGroundColor;
		Singleton<HouseDriver>.Instance.CMgr.CameraHandPaintedTop.DOColor(Color.white, 0.8f);
	}

	public void Show()
	{
		Singleton<HouseDriver>.Instance.WMgr.Renderer(true);
		Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController().ShowDrawPoints(false);
		Singleton<ThreeDCreator>.Instance.BuildComponent(true);
		Singleton<HouseDriver>.Instance.HMgr.ShowFurniture3D(true);
		EventDispatcher.Trigger("ShowHandPaintedPanel", true);
	}
}
