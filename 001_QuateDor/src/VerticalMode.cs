/*
 * Elevation mode: Show swaps the input click handler for a wall picker, and Hide puts the earlier
 * handler back and closes the elevation panel. A click becomes a ground point under the 2D camera,
 * and the first wall whose select area holds it is passed to ShowElevation. ShowElevation lays out
 * that wall's collinear run and the bound components in it on the panel. PreShow hides the drawing
 * UI and turns selection off; the lifecycle hooks do nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;

/// <summary>
/// 立面图：在平面上点一面墙，按比例画出这面墙及墙上的门窗、栏杆
/// </summary>
public class VerticalMode : IMode
{
    private const float MaxWidth = 600f;
    private const float MaxHeight = 400f;
    /// <summary>
    /// Click handler that was in place when Show ran, kept so Hide can restore it.
    /// </summary>
    private System.Action lastClick;

    public void OnStart()
    {
    }

    public void OnUpdate()
    {
    }

    public void OnLateUpdate()
    {
    }

    public void OnRelease()
    {
    }

    public void PreShow()
    {
        UIManager.Instance.DrawUI.gameObject.SetActive(false);
        StaticPointUI.Instance.Show(false);
        SelectHelper.CanSelect = false;
    }

    public void Show()
    {
        lastClick = MYInput.Instance.click;
        MYInput.Instance.click = PickWall;
    }

    public void Hide()
    {
        // Restores only while PickWall is still the handler, so a handler set by other code after
        // Show is left in place.
        if (MYInput.Instance.click == (System.Action)PickWall)
        {
            MYInput.Instance.click = lastClick;
        }
        if (UIManager.Instance.VertiaclUI.gameObject.activeSelf)
        {
            UIManager.Instance.VertiaclUI.OnClose();
        }
        SelectHelper.CanSelect = true;
    }

    private void PickWall()
    {
        Vector3 p = Singleton<HouseDriver>.Instance.CMgr.Camera2D.ScreenToWorldPoint(Input.mousePosition);
        // The height is zeroed so the hit test works on the plan alone.
        p.y = 0;
        foreach (var item in Singleton<HouseDriver>.Instance.WMgr.Controllers)
        {
            WallBaseController wall = item.Value as WallBaseController;
            // Walls are tried in the dictionary's order, and the first hit wins when select areas
            // overlap.
            if (wall != null && wall.SelectArea.PointInPolygon(p))
            {
                ShowElevation(wall.Wall);
                return;
            }
        }
    }

    /// <summary>
    /// 门窗把墙分成几段：立面取同一直线上与所点墙段相连或隔着门窗相连的各段；
    /// 墙宽高按同一比例缩放到界面内，构件按离墙起点的距离与离地高度摆放
    /// </summary>
    private void ShowElevation(WallBase wall)
    {
        VerticalUI ui = UIManager.Instance.VertiaclUI;
        if (ui.gameObject.activeSelf) ui.OnClose();
        ui.Show(true);
        Template2<Vector3> ends = wall.GetInPoint();
        // Positions from here on are distances along dir from the clicked wall's first inner end;
        // from..to starts as that wall's own extent, 0 to its inner length.
        Vector3 start = ends.v1, dir = (ends.v2 - ends.v1).normalized;
        float from = 0, to = Vector3.Distance(ends.v1, ends.v2);
        // A zero-length wall has no direction, so nothing is laid out.
        if (to <= 0) return;
        var spans = new List<Vector2>();
        foreach (WallBase w in HouseHelper.House.GetCurrentWalls())
        {
            Template2<Vector3> e = w.GetInPoint();
            float a = Vector3.Dot(e.v1 - start, dir), b = Vector3.Dot(e.v2 - start, dir);
            // A wall joins the spans only when both its inner ends are within 0.01 of the clicked
            // wall's line; its span is the sorted pair of projections, so ends at 5 and 2 give (2,
            // 5).
            if (MathHelper.DisPoint2Line(e.v1, ends.v1, ends.v2) < 0.01f && MathHelper.DisPoint2Line(e.v2, ends.v1, ends.v2) < 0.01f) spans.Add(new Vector2(Mathf.Min(a, b), Mathf.Max(a, b)));
        }
        var coms = new List<BoundComponent>();
        foreach (HouseComponent item in HouseHelper.House.GetCurrentComponents())
        {
            BoundComponent com = item as BoundComponent;
            // Skips anything that is not a BoundComponent, types from ComponentType.Map upward,
            // and items whose plan centre is more than half the wall thickness plus 0.01 from the
            // line.
            if (com == null || com.Type >= ComponentType.Map || MathHelper.DisPoint2Line(new Vector3(com.Center.x, 0, com.Center.z), ends.v1, ends.v2) > wall.Tickness * 0.5f + 0.01f) continue;
            float along = Vector3.Dot(com.Center - start, dir);
            coms.Add(com);
            // A component's span is its absolute width centred on its distance along the wall, so
            // a door can bridge two wall segments.
            spans.Add(new Vector2(along - com.Size.x.Abs() * 0.5f, along + com.Size.x.Abs() * 0.5f));
        }
        // Repeats until a pass adds nothing, because walls come before components in the list.
        // Example: range 0..4, a wall span 4.5..8, a door span 3.5..4.5. Pass one skips the wall
        // (4.5 > 4.01) and grows the range to 4.5. Pass two takes the wall, giving 8, and pass
        // three changes nothing.
        for (bool grown = true; grown;)
        {
            grown = false;
            foreach (Vector2 s in spans)
            {
                // Skips spans that do not touch the range within 0.01, and spans already inside
                // it.
                if (s.x > to + 0.01f || s.y < from - 0.01f || s.x >= from && s.y <= to) continue;
                from = Mathf.Min(from, s.x);
                to = Mathf.Max(to, s.y);
                grown = true;
            }
        }
        // One scale fits both sides into 600 by 400: length 8 and height 2.8 give min(75, 142.9) =
        // 75, so the image is 600 by 210.
        float length = to - from, scale = Mathf.Min(MaxWidth / length, MaxHeight / wall.Height);
        ui.SetWallImage(length * scale, wall.Height * scale, length);
        // The first rect's position serves as the wall image's centre, so offsets below subtract
        // half the length and half the height.
        Vector2 origin = ui.rects[0].anchoredPosition;
        foreach (BoundComponent com in coms)
        {
            // Distance is measured again from the widened start, and a centre outside the run is
            // skipped.
            float along = Vector3.Dot(com.Center - start, dir) - from;
            if (along < 0 || along > length) continue;
            // With length 8, scale 75 and height 2.8, a centre at 2 along and 1.0 high lands at
            // origin + (-150, -30).
            ui.NewComponent(origin + new Vector2(along - length * 0.5f, com.Center.y - wall.Height * 0.5f) * scale, com.Size.x.Abs() * scale, com.Size.y * scale, com.Type);
        }
        ui.SetWallBound();
    }
}
