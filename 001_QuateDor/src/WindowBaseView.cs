/*
 * Draws a window's 2D plan symbol on layer "2D". It consists of a closed outline through the
 * component's four bound points and two thinner lines running across it that split it into thirds.
 * InitLines must run before Draw2D, which writes positions into the three renderers it creates.
 */
using UnityEngine;

internal class WindowBaseView : DoorAndWindowView
{
	public WindowBaseView(QuateDor.ZHouse.Models.WindowBase windowBase)
		: base(windowBase)
	{
	}

	public override void InitLines()
	{
		lines = new LineRenderer[3];
		for (int i = 0; i < lines.Length; i++)
		{
			lines[i] = Singleton<ResourcesHelper>.Instance.GetLineRenderer();
			lines[i].endWidth = (lines[i].startWidth = 0.02f);
			lines[i].gameObject.layer = LayerMask.NameToLayer("2D");
			lines[i].material = linesMat;
			lines[i].enabled = true;
		}
		lines[0].loop = true;
		lines[0].positionCount = 4;
		lines[0].SetPositions(new Vector3[4]);
		lines[1].loop = false;
		lines[1].endWidth = (lines[1].startWidth = 0.01f);
		lines[1].positionCount = 2;
		lines[1].SetPositions(new Vector3[2]);
		lines[2].loop = false;
		lines[2].endWidth = (lines[2].startWidth = 0.01f);
		lines[2].positionCount = 2;
		lines[2].SetPositions(new Vector3[2]);
	}

	public override void Draw2D()
	{
		base.Draw2D();
		lines[0].SetPositions(boundComponent.bounds);
		lines[1].SetPosition(0, new Vector3(boundComponent.bounds[0].x * 2f / 3f + boundComponent.bounds[3].x / 3f, 0f, boundComponent.bounds[0].z * 2f / 3f + boundComponent.bounds[3].z / 3f));
		lines[1].SetPosition(1, new Vector3(boundComponent.bounds[1].x * 2f / 3f + boundComponent.bounds[2].x / 3f, 0f, boundComponent.bounds[1].z * 2f / 3f + boundComponent.bounds[2].z / 3f));
		lines[2].SetPosition(0, new Vector3(boundComponent.bounds[0].x / 3f + boundComponent.bounds[3].x * 2f / 3f, 0f, boundComponent.bounds[0].z / 3f + boundComponent.bounds[3].z * 2f / 3f));
		lines[2].SetPosition(1, new Vector3(boundComponent.bounds[1].x / 3f + boundComponent.bounds[2].x * 2f / 3f, 0f, boundComponent.bounds[1].z / 3f + boundComponent.bounds[2].z * 2f / 3f));
	}
}
