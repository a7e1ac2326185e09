/*
 * Pillar-style controller for ground holes; it only adds lazy creation of a GroundHoleView in
 * InitView.
 */
using UnityEngine;
using QuateDor.ZHouse.Models;

public class GroundHoleController : PillarBaseController
{
	public GroundHoleController()
		: base()
	{

	}
	public override void InitView()
	{
		if (boundComponentView == null)
		{
			boundComponentView = new GroundHoleView(boundComponent as GroundHole);
		}
	}
}
