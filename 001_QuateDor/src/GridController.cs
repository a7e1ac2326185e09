/*
 * Drives the ground grid object found by name. It listens for view-mode switches and grid toggles,
 * sizing the grid to the house bounds in 3D modes and to a fixed width otherwise. It hides the
 * grid for sunshine analysis, and a user toggle off stops mode changes from showing it again.
 */
using UnityEngine;
using QuateDor.ZHouse.Helper;
public class GridController
{
	GameObject grid;
	bool show = true;
	public GridController()
	{
		grid = GameObject.Find("GridPlane");
		EventDispatcher.AddListener<ViewMode>("SwitchViewMode", GridSetting);
		EventDispatcher.AddListener<bool>("Grid", SetGridShow);
	}
	public void Release()
	{
		grid.SetActive(false);
	}
	public void Active(bool active)
	{
		grid.SetActive(active);
	}
	public void SetGridShow(bool isShow)
	{
		show = isShow;
		Active(show);
		// Mode settings are applied again right after a toggle, so turning the grid on restores
		// the size for the current mode.
		GridSetting(Global3D.mode);
	}
	void GridSetting(ViewMode mode)
	{
		if (!show) return;
		if (mode == ViewMode.SunshineAnalysis)
		{
			Active(false);
		}
		else if((mode & ViewMode._3D) == mode)
		{
			Set3DGrid();
		}
		else
		{
			Set2DGrid();
		}

		// Hand-painted mode then overrides the size with width 80, which takes the 3D colour
		// branch in SetGrid.
		if (mode == ViewMode.HandpaintedMode)
		{
			SetGrid(80);
		}
	}
	void Set3DGrid()
	{
		if (!grid.activeSelf)
		{
			grid.SetActive(true);
		}
		Vector3 min, max;
		HouseHelper.CalculateHouseBounds(out min, out max);
		float width = max.x - min.x;
		float deplth = max.z - min.z;
		// The larger of the x and z extents sizes a square grid, which is then centred on the
		// house in x and z at its existing height.
		var maxWidth = width > deplth ? width : deplth;

		SetGrid(maxWidth);

		var v = (max + min) * 0.5f;
		grid.transform.position = new Vector3(v.x, grid.transform.position.y, v.z);
	}

	void Set2DGrid()
	{
		if (!grid.activeSelf)
		{
			grid.SetActive(true);
		}
		SetGrid(100);
	}

	void SetGrid(float MaxWidth)
	{
		const float sizeFix = 10;
		// Scale is half the width times 10: width 100 gives scale 500 and tiling 1600 with the 2D
		// colour. Any other width uses the 3D colour and tiling of twice the scale.
		var size2F = 0.5f * MaxWidth * sizeFix;
		grid.transform.localScale = new Vector3(size2F, size2F, size2F);
		grid.SetActive(true);
		var mat = grid.GetComponent<Renderer>().material;
		if (MaxWidth == 100)
		{
			mat.color = HouseDrawingModel.Mode2DGridColor;
			mat.SetTextureScale("_MainTex", new Vector2(size2F * 3.2f, size2F * 3.2f));
		}
		else
		{
			mat.color = HouseDrawingModel.Mode3DGridColor;
			mat.SetTextureScale("_MainTex", new Vector2(size2F * 2, size2F * 2));
		}
	}
}
