/*
 * Base class for top-view modes. OnStart creates the bounds helper for the Ground layer. Show
 * collects each room's outer contour as a polygon and its inner contour into inPoints,
 * recalculates the bounds and unions the outer polygons. It then keeps the first union result and
 * calls ExecuteOp. Subclasses triangulate the contours in ExecuteOp and build the floor mesh in
 * SetRenderer; Hide releases the bounds helper.
 */
using System.Collections.Generic;
using UnityEngine;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;

/// <summary>
/// 俯视平面模式的基类：显示时求出户型外轮廓（各房间外轮廓的并集）与各房间内轮廓，由子类铺成底面
/// </summary>
public abstract class TopMode : IMode
{
    protected BoundsSize boundsSize;
    protected PolygonFeature union;
    /// <summary>
    /// Cleared at the start of every Show and refilled with one inner contour per room that is
    /// used.
    /// </summary>
    protected List<Vector3[]> inPoints = new List<Vector3[]>();

    public virtual void OnStart()
    {
        boundsSize = new BoundsSize(1f, LayerMask.NameToLayer("Ground"));
    }

    public virtual void OnUpdate()
    {
    }

    public virtual void OnLateUpdate()
    {
    }

    public virtual void OnRelease()
    {
        Hide();
    }

    public virtual void PreShow()
    {
        UIManager.Instance.DrawUI.gameObject.SetActive(false);
    }

    public virtual void Show()
    {
        inPoints.Clear();
        var outs = new List<PolygonFeature>();
        foreach (Room room in HouseHelper.House.GetCurrentRooms())
        {
            // A room is skipped unless it has both contours, which keeps the outer and inner lists
            // paired room by room.
            if (room.OutCurveWallPolygon == null || room.InCurveWallPolygon == null) continue;
            outs.Add(new PolygonFeature(room.OutCurveWallPolygon.ToVector2()));
            inPoints.Add(room.InCurveWallPolygon);
        }
        // boundsSize is null until OnStart has run.
        if (boundsSize != null)
        {
            boundsSize.CalculateBounds();
        }
        // Union is not called on an empty list. Only the first resulting polygon is kept in union.
        List<PolygonFeature> unions = outs.Count > 0 ? PolygonFeature.Union(outs) : outs;
        // With no usable rooms, union keeps its earlier value and ExecuteOp is not called.
        if (unions.Count > 0)
        {
            union = unions[0];
            ExecuteOp();
        }
    }

    public virtual void Hide()
    {
        if (boundsSize != null)
        {
            boundsSize.Release();
        }
    }

    protected static void DestroyImmediate(Object obj)
    {
        Object.DestroyImmediate(obj);
    }

    /// <summary>
    /// 生成底面网格物体
    /// </summary>
    protected abstract void SetRenderer();

    /// <summary>
    /// 把轮廓三角化后调用 SetRenderer
    /// </summary>
    protected abstract void ExecuteOp();
}
