/*
 * Base view for the IView interface. Every hook is an empty virtual and the constructor does
 * nothing with its model, so subclasses keep their own state and override only the hooks they
 * need.
 */
using Dest.Math;
using DG.Tweening;
using SVGImporter;
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse;
using QuateDor.ZHouse.Core;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Utils;

public class View : IView
{
	public View(HouseComponent model)
	{
	
	}

	public virtual void Refresh()
	{
	}

	public virtual void Show()
	{
	}

	public virtual void Clear()
	{
	}

	public virtual void Hide()
	{
	}

	public virtual void Release()
	{
	
	}
}
