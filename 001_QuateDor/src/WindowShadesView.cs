/*
 * Shows window shades in plan view. The constructor sets isShowIcon to true and builds the icon.
 * Draw2D places the icon at the bound centre on the ground plane, aligns it to the component axis,
 * scales it to the component size and refreshes the quad mesh from the bounds. It then places any
 * prefab at the full 3D centre.
 */
using UnityEngine;

public class WindowShadesView : DoorAndWindowView
{
	public WindowShadesView(QuateDor.ZHouse.Models.BoundComponent boundComponent)
		: base(boundComponent)
	{
		if (isShowIcon = true)
		{
			InitImage();
		}
	}

	public override void Draw2D()
	{
		if (componentIcon != null)
		{
			Vector3 zero = new Vector3(boundComponent.Center.x, 0f, boundComponent.Center.z);
			componentIcon.transform.position = zero;
			componentIcon.transform.right = boundComponent.Axis;
			componentIcon.transform.localScale = boundComponent.Size;
			MeshHelper.SetQuadMesh(ref mesh, boundComponent.bounds);
		}
		if (prefab != null)
		{
			prefab.transform.localScale = boundComponent.Size;
			prefab.transform.position = boundComponent.Center;
			prefab.transform.right = boundComponent.Axis;
		}
	}
}
