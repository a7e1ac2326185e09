/*
 * A mode with no per-frame work. PreShow disables selection, hides name labels and the point UI,
 * and adds layer 10 to the directional light's culling mask. Show and Hide set up and release the
 * camera movement driver.
 */
using UnityEngine;

public class EditMode : IMode
{
	public void OnStart()
	{
	}

	public void OnUpdate()
	{
	}

	public void OnLateUpdate()
	{
	}

	public void OnRelease()
	{
	}

	public void PreShow()
	{
		SelectHelper.CanSelect = false;
		UIManager.Instance.Names.gameObject.SetActive(value: false);
		StaticPointUI.Instance.Show(false);
		Global3D.DirectionLight.GetComponent<Light>().cullingMask |= 0x400;
	}

	public void Show()
	{
		Singleton<CameraMovementDriver>.Instance.SetUp();
	}

	public void Hide()
	{
		Singleton<CameraMovementDriver>.Instance.Release();
		// -1025 sets every bit except layer 10. Hide therefore sets a fixed mask rather than
		// restoring the previous one.
		Global3D.DirectionLight.GetComponent<Light>().cullingMask = -1025;
		SelectHelper.CanSelect = true;
		UIManager.Instance.Names.gameObject.SetActive(value: true);
	}
}
