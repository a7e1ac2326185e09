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
        p.y = 0;
        foreach (var item in Singleton<HouseDriver>.Instance.WMgr.Controllers)
        {
            WallBaseController wall = item.Value as WallBaseController;
            if (wall != null && wall.SelectArea.PointInPolygon(p))
            {
                ShowElevation(wall.Wall);
                return;
            }
        }
    }

    /// <summary>
    /// 墙宽高按同一比例缩放到界面内；构件按离墙起点的距离与离地高度摆放
    /// </summary>
    private void ShowElevation(WallBase wall)
    {
        VerticalUI ui = UIManager.Instance.VertiaclUI;
        if (ui.gameObject.activeSelf) ui.OnClose();
        ui.Show(true);
        Template2<Vector3> ends = wall.GetInPoint();
        float length = Vector3.Distance(ends.v1, ends.v2);
        if (length <= 0) return;
        float scale = Mathf.Min(MaxWidth / length, MaxHeight / wall.Height);
        ui.SetWallImage(length * scale, wall.Height * scale, length);
        Vector2 origin = ui.rects[0].anchoredPosition;
        Vector3 dir = (ends.v2 - ends.v1).normalized;
        foreach (HouseComponent item in HouseHelper.House.GetCurrentComponents())
        {
            BoundComponent com = item as BoundComponent;
            if (com == null || (int)com.Type >= (int)ComponentType.Map) continue;
            Vector3 center = new Vector3(com.Center.x, 0, com.Center.z);
            if (MathHelper.DisPoint2Line(center, ends.v1, ends.v2) > wall.Tickness * 0.5f + 0.01f) continue;
            float along = Vector3.Dot(center - ends.v1, dir);
            if (along < 0 || along > length) continue;
            float bottom = com.Center.y - com.Size.y * 0.5f;
            Vector2 position = origin + new Vector2(along - length * 0.5f, bottom + com.Size.y * 0.5f - wall.Height * 0.5f) * scale;
            ui.NewComponent(position, com.Size.x.Abs() * scale, com.Size.y * scale, com.Type);
        }
        ui.SetWallBound();
    }
}
