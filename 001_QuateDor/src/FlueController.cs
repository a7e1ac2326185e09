/*
 * Square landmark controller for flues that creates a FlueView once, when InitView first runs.
 */
using UnityEngine;
using QuateDor.ZHouse.Models;

public class FlueController : SquareLandMarkController
{
	public FlueController()
		: base()
	{
	}
	public override void InitView()
	{
		if (boundComponentView == null)
		{
			boundComponentView = new FlueView(boundComponent as Flue);
		}
	}
}
