/*
 * Places an interior wall segment inside a room, optionally locked to a line captured from the
 * screen. IsAvailable finds the room under the wall and stores its id. AlignAvailable reads that
 * id to trim the wall depth to the first room wall its ray meets, so IsAvailable must run first.
 * While bound, BoundAlignMove slides the wall along the captured line. SetScaleOffset resizes the
 * wall and rolls back when the result leaves every room.
 */
using Dest.Math;
using UIControl;
using UnityEngine;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Models.Interface;

public class InnerWallController : PillarBaseController, IBoundAlign
{
    /// <summary>
    /// Set by BoundAlign and cleared by DeBoundAlign; while true, AlignAvailable keeps the current
    /// depth instead of trimming it.
    /// </summary>
    public bool IsBoundAlign { get; set; }
    /// <summary>
    /// Room id from the last IsAvailable call, used by AlignAvailable to fetch the room controller.
    /// </summary>
    string roomId;

    //保存屏幕捕获的两个临近点线
    Vector3 v1;
    /// <summary>
    /// Only BoundAlign writes v1 and v2, and BoundAlignMove projects onto the segment between them.
    /// </summary>
    Vector3 v2;

    GameObject originG;
    GameObject newCenterG;
    protected WallManager wMgr = null;

    public InnerWallController()
    {
        wMgr = Singleton<HouseDriver>.Instance.WMgr;
    }

    public override void InitView()
    {
        if (boundComponentView == null)
        {
            boundComponentView = new InnerWallView(boundComponent);
        }
    }
    public override Vector3[] SelectArea
    {
        get
        {
            if (boundComponent != null)
            {
                return boundComponent.SelectArea(2, 0.5f);
            }
            return new Vector3[0];
        }
        set
        {
        }
    }

    /// <summary>
    /// 更新控制器的boundComponent
    /// </summary>
    public override void RefreshData()
    {
        // Unlike floor marks, margins and the view refresh here even without an AlignId.
        boundComponent.CalculateBounds();
        CalculateMargin();
	
        boundComponentView.Refresh();
    }
    public override bool IsAvailable()
    {
        var isOk = false;
        if (base.IsAvailable())//本身并没有对齐，需根据屏幕捕获位置进行实时计算所在区块
        {
            // Stored in the field, not a local, because AlignAvailable reads it later.
            roomId = ComponentAlignHelper.AlignInRoom(boundComponent);
            if (!string.IsNullOrEmpty(roomId))
            {
                isOk = true;
            }
            if (!isOk)
            {
                UIPage.ShowPage<DebugShow>("当前有房门或门洞未闭合");
            }
        }
        return isOk;
    }

    public override void AlignAvailable()
    {
        RoomController rc = Singleton<HouseDriver>.Instance.RMgr.Controllers[roomId] as RoomController;
        if (IsBoundAlign)
        {
        }
        else
        {
            // Depth is cut only if a wall was hit (length > 0) and the hit is nearer than the
            // current z size. For example, z 300 with a hit at 220 becomes 220, and the prefab
            // scale is set straight to the new size.
            var length = GetCrossLength(rc);
            if (length > 0 && length < boundComponent.Size.z)
            {
                boundComponent.Size.z = length;
                boundComponentView.prefab.transform.localScale = boundComponent.Size;
            }
        }

        CalculateMargin();
        boundComponentView.Refresh();
        // AlignId is set only when none exists; the local roomId below shadows the field.
        if (string.IsNullOrEmpty(AlignId))
        {
            var roomId = ComponentAlignHelper.AlignInRoom(boundComponent);
            if (!string.IsNullOrEmpty(roomId))
            {
                AlignId = roomId;
            }
        }
        alignSegments = null;
    }

    /// <summary>
    /// Uses the hand-painted outer-wall material when the upcoming mode is hand-painted, and the
    /// normal 3D outer-wall material otherwise. Either way it goes on the child named InnerWall.
    /// </summary>
    public void SetMat()
    {
        if (Global3D.nextMode == ViewMode.HandpaintedMode)
        {
            boundComponentView.prefab.transform.Find("InnerWall").GetComponent<MeshRenderer>().material = Singleton<ResourcesHelper>.Instance.OutWall3DHandPaintedMat();
        }
        else
        {
            boundComponentView.prefab.transform.Find("InnerWall").GetComponent<MeshRenderer>().material = Singleton<ResourcesHelper>.Instance.OutWall3DMat();
        }
    }


    /// <summary>
    /// Casts a 100-unit segment on the XZ plane from the midpoint of bounds 0 and 1, along the
    /// direction from bounds 0 to bounds 3. It returns the distance to the nearest room wall it
    /// crosses, or 0 when it crosses none.
    /// </summary>
    private float GetCrossLength(RoomController ctrl)
    {
        var p = (boundComponent.bounds[0] + boundComponent.bounds[1]) * 0.5f;
        p.y = 0;
        var p1 = new Ray(p, (boundComponent.bounds[3] - boundComponent.bounds[0]).normalized);
        var p2 = p1.GetPoint(100);
        var ray31 = new Segment2(new Vector2(p.x, p.z), new Vector2(p2.x, p2.z));

        // Each polygon point is paired with the previous one, starting with last-to-first, so the
        // closing side is tested too. Pairs with no matching wall are skipped.
        int lastIdx = ctrl.Room.Polygon.Count - 1;
        float nearest = 0;

        for (int i = 0; i < ctrl.Room.Polygon.Count; i++)
        {
            var c = ctrl.Room.Polygon[lastIdx];
            var d = ctrl.Room.Polygon[i];
			lastIdx = i;
            var line = HouseHelper.FindWall(c, d);
            if (line == null) continue;

            var lineSegment = new Segment2(new Vector2(line.V1.P.x, line.V1.P.z), new Vector2(line.V2.P.x, line.V2.P.z));

            // Walls within 0.05 of the start point are skipped, so a wall touching the start
            // cannot give a zero-distance hit.
            if (lineSegment.DistanceTo(new Vector2(p.x, p.z)) < 0.05f)
            {
                continue;
            }

            Segment2Segment2Intr result;
            if (Intersection.FindSegment2Segment2(ref ray31, ref lineSegment, out result))
            {
                var IP = new Vector3(result.Point0.x, 0, result.Point0.y);
                var dist = Vector3.Distance(IP, p);
                // Zero means no hit yet, so the first hit is taken and later ones only if closer.
                if (nearest == 0 || dist < nearest)
                {
                    nearest = dist;
                }
            }
        }
        return nearest;
    }

    public override void SetScaleOffset(Vector3 scaleOffset)
    {
        // The change is applied first. If the result lies in no room, center, size and bounds are
        // reverted in the same order, leaving the wall unchanged with a warning shown. The center
        // shifts by half the growth against the margin directions: z growth 20 moves it 10 against
        // margin 0.
        var dv = -(marginCtrl.margins[0].direction * scaleOffset.z + marginCtrl.margins[1].direction * scaleOffset.x) * 0.5f;
        boundComponent.Center = boundComponent.Center + dv;
        boundComponent.Size = boundComponent.Size + scaleOffset;
        boundComponent.CenterOffset();
        boundComponent.CalculateBounds();
        if (Transboundary())
        {
            boundComponent.Center = boundComponent.Center - dv;
            boundComponent.Size = boundComponent.Size - scaleOffset;
            boundComponent.CenterOffset();
            boundComponent.CalculateBounds();
            return;
        }

        boundComponentView.Refresh();
        CalculateMargin();
    }
    private bool Transboundary()
    {
        // Returns true, after warning that the wall cannot go past the house walls, when the
        // bounds are in no room.
        var isOk = ComponentAlignHelper.FurnitureInRoom(boundComponent);
        if (string.IsNullOrEmpty(isOk))
        {
            UIPage.ShowPage<DebugShow>("无法超出户型墙体");
            return true;
        }
        return false;
    }
    public override void AlignCheck(Vector3 worldPosition)
    {
        base.AlignCheck(worldPosition);
        // After the base check, alignment runs again with half the absolute depth, so depth -24
        // passes 12.
        ComponentAlignHelper.AlignComponent(this, boundComponent.Size.z.Abs() * 0.5f);
    }

    /// <summary>
    /// 绑定对齐
    /// </summary>
    /// <param name="v1"></param>
    /// <param name="v2"></param>
    public void BoundAlign(Vector3 v1, Vector3 v2)
    {
        // A capture whose points are equal within tolerance, or whose first point is at the
        // origin, is ignored, and any earlier binding stays as it was.
        if (v1.EqualsWithEpsilonLower(v2) || v1.EqualsWithEpsilonLower(Vector3.zero))
        {
            return;
        }
        this.v1 = v1;
        this.v2 = v2;

        // The wall axis follows the captured line from v1 to v2.
        boundComponent.Axis = (v2 - v1).normalized;
        IsBoundAlign = true;

    }


    public void BoundAlignMove(Vector3 worldPosition)
    {
        var axis = (v2 - v1).normalized;

        // Mapping (x, z) to (-z, x) rotates the line direction 90 degrees in the XZ plane, giving
        // the side the wall is pushed toward.
        axis = new Vector3(-axis.z, 0, axis.x);
        var crossPoint = MathHelper.ProjectPointOnLineSegment(v1, v2, worldPosition);
        var width = boundComponent.Size.x * 0.5f;

        var distance = Vector3.Distance(v1, crossPoint);
        // The move is refused when the projection lies within half the wall's size x of either
        // end. For example, size x 100 needs at least 50 from both v1 and v2.
        if (distance < width)
        {
            return;
        }
        var distance2 = Vector3.Distance(v2, crossPoint);
        if (distance2 < width)
        {
            return;
        }

        // The center sits half of size z off the line, along the rotated direction.
        var pos = crossPoint + axis * boundComponent.Size.z * 0.5f;

        Move(pos);

    }

    public void DeBoundAlign()
    {
        // Only the flag is cleared; v1 and v2 keep their last values.
        IsBoundAlign = false;
    }
}
