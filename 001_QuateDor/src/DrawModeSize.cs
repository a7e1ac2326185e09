/*
 * Singleton that keeps one BoundsSize on the "Ground" layer and redraws or hides it. Refresh
 * recalculates door points and then the bounds while isShow is true, and releases the bounds view
 * otherwise. The Refresh overload that takes a BoundsSize swaps in a new one before redrawing.
 */
using QuateDor.ZHouse.Models;
using UnityEngine;

/// <summary>
/// 布局的外包络
/// </summary>
public class DrawModeSize : Singleton<DrawModeSize>
{
    protected BoundsSize boundsSize;

    public bool isShow = true;

    public Vector3[] GetOutBounds
    {
        get
        {
          // A new BoundsSize with 0 as its first argument is built on every read, so the result
          // does not come from the stored boundsSize.
          return  new BoundsSize(0, LayerMask.NameToLayer("Ground")).GetOutBounds;
        }
    }

    protected override void Init()
    {
        boundsSize = new BoundsSize(1f, LayerMask.NameToLayer("Ground"));
    }

    public void Refresh(BoundsSize bSize)
    {
        boundsSize = bSize;
        Refresh();
    }
    /// <summary>
    /// 刷新更改
    /// </summary>
    public void Refresh()
    {

        // With isShow off, Refresh only releases the view and skips the door-point step.
        if (!isShow)
        {
            Release();
            return;
        }

        DoorPointUI.Instance.CalculateDoorPoint();
        if (boundsSize != null)
            boundsSize.CalculateBounds();
    }
    /// <summary>
    /// 释放视图
    /// </summary>
    public void Release()
    {
        if (boundsSize != null)
            boundsSize.Release();
    }
}
