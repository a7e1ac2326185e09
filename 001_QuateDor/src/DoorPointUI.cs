/*
 * Places marker images on the door endpoints held in ShowPoints, resizes them to the current wall
 * thickness, and tells whether a drawing point matches one of them. CalculateDoorPoint empties the
 * list. Unless a draw point is already set, it then refreshes the static point hint and calls
 * Show, which enables exactly as many images and colliders as there are points. Points come in
 * pairs along a wall, and the offset overload of IsDoorDrawPoint relies on that pairing.
 */
using UnityEngine;
using System.Collections.Generic;
using QuateDor.ZHouse.Models;
using UnityEngine.UI;

public class DoorPointUI : MonoBehaviour
{
    private static DoorPointUI instance;

    public static DoorPointUI Instance
    {
        get
        {
            return instance;
        }
    }

    Image[] images;
    Collider[] colliders;
    public List<Vector3> ShowPoints;

    private void Awake()
    {
        instance = this;
        images = transform.GetComponentsInChildren<Image>();
        foreach (var item in images)
        {
            item.raycastTarget = false;
        }
        colliders=transform.GetComponentsInChildren<Collider>();
    }

    void Show()
    {
        Show(true);
        // Zero means the scale is left untouched. For example, a thickness twice the default gives
        // 2, which is applied only if the images are not already at scale 2.
        float ratio = 1;
        if (!Singleton<HouseDrawingModel>.Instance.IsDefaultWallThickness)
        {
            ratio = Singleton<HouseDrawingModel>.Instance.WallThickness / HouseDrawingModel.DefaultWallThickness;
            float imagescale = images[0].transform.localScale.x;
            if (imagescale.EqualsWithEpsilonLower(ratio))
            {
                ratio = 0;
            }

        }
        // Point i uses the child image at the same index, so there must be at least as many child
        // images as points.
        for (int i = 0; i < ShowPoints.Count; i++)
        {
            images[i].transform.position = ShowPoints[i];
            if(ratio!=0)
            {
                images[i].transform.localScale = new Vector3(ratio, ratio, ratio);
            }

        }
        // Colliders are indexed alongside images, so there must be as many colliders as images.
        // Images past the point count are hidden and their colliders disabled, so they cannot be
        // hit.
        for (int i = 0; i < images.Length; i++)
        {
            images[i].enabled = i < ShowPoints.Count;
            colliders[i].enabled = i < ShowPoints.Count;
        }
    }

    /// <summary>
    /// 清除
    /// </summary>
    public void Clear()
    {
        ShowPoints.Clear();
        Show();
    }

    public void Show(bool isShow)
    {
        gameObject.SetActive(isShow);
    }

    public void CalculateDoorPoint()
    {
        ShowPoints.Clear();
        // A set draw point center means drawing is in progress; the list then stays empty and the
        // markers are not redrawn.
        bool isLocked = !Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController().DrawPoint.Center.EqualsWithEpsilonLower(Config3D.UnInitVector3);
        if (isLocked)
        {
            return;
        }
        // The list was just cleared, so only the view mode decides whether the static hint shows.
        if (ShowPoints.Count > 0 || Global3D.mode != ViewMode.Draw)
        {
            StaticPointUI.Instance.Show(false);
        }else
        {
            StaticPointUI.Instance.Show(true);
        }
        Show();
    }

    public bool IsDoorDrawPoint(Vector3 p)
    {
        for (int i = 0; i < ShowPoints.Count; i++)
        {
            if (ShowPoints[i].EqualsWithEpsilonLower(p))
            {
                return true;
            }
        }
        return false;
    }
    public void IsDoorDrawPoint(Vector3 p, Vector3 dir, out Vector3 offset)
    {
        offset = Vector3.zero;
        Vector3 wallDir = Vector3.zero;
        // If several points match, the last one wins.
        int index = -1;
        for (int i = 0; i < ShowPoints.Count; i++)
        {
            if (ShowPoints[i].EqualsWithEpsilonLower(p))
            {
                index = i;
            }
        }
        if (index != -1)
        {
            // Even indices start a pair and odd ones end it, so the wall direction always runs
            // from the even point to the odd one.
            if (index % 2 == 0)
            {
                wallDir = (ShowPoints[index + 1] - ShowPoints[index]).normalized;
            }
            else
            {
                wallDir = (ShowPoints[index] - ShowPoints[index - 1]).normalized;
            }
            // The offset stays zero when no point matches or when dir is not parallel to the wall.
            if (dir.IsParallel(wallDir))
            {
                offset = wallDir;
            }
        }
    }
}
