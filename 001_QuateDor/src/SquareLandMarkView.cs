/*
 * Wraps a SquareLandMark in a BoundComponentView with no overrides; pointsCount is set to 60.
 */
using DG.Tweening;
using SVGImporter;
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse;
using QuateDor.ZHouse.Core;
using QuateDor.ZHouse.Data;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Utils;

class SquareLandMarkView : BoundComponentView
{
	private int pointsCount = 60;

	public SquareLandMarkView(SquareLandMark floorMark) : base(floorMark)
	{
	}
}
