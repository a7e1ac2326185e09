/*
 * Keeps up to four margin segments for a component and shows them as dimension lines. The four
 * SizeUnit lines are static and shared by every instance; the first constructor creates them and
 * the static Release frees them. Each instance fills its own margins array through the overridable
 * CalculateMargin. MarginLine shows or hides the 2D lines for the margins that are filled, and
 * SetMarginsRender copies up to two margins, chosen by showParam, onto line renderers and end
 * markers inside a prefab.
 */
using System.Collections.Generic;
using Dest.Math;
using QuateDor.ZHouse;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Helper;
using UnityEngine;

public class MarginController {
    /// <summary>
    /// Shared by all instances: index i draws margins[i]. After Release, the next constructor call
    /// creates them again.
    /// </summary>
    public static SizeUnit[] size = null;
    public Margin[] margins = null;
    protected BoundComponent boundComponent = null;

    /// <summary>
    /// A component equal to 1 puts that margin index, 0 or 1, into the 3D view.
    /// </summary>
    protected Vector2 showParam;
    public MarginController(Vector2 showParam) {
        if (size == null) {
            size = new []{new SizeUnit(12),new SizeUnit(12),new SizeUnit(12),new SizeUnit(12)};
        }
        this.showParam = showParam;
        // Entries stay null until CalculateMargin fills them, and null entries are skipped when
        // showing.
        margins = new Margin[4];
    }

    public static void Release() {
        if (size != null) {
            for (int i = 0; i < size.Length;i++ ) {
                size[i].Release();
            }
        }
        size = null;
    }
    public virtual void CalculateMargin(BoundComponent boundComponent) {
        
    } 

    #region 显示和更新尺寸线

    public void MarginLine(bool isShow) {
        // hasMargin is always true here, so each filled margin is shown or hidden as asked and its
        // line is moved to that margin's endpoints.
        for (int i = 0; i < 4; i++) {
            ShowMargin(isShow, true, i);
        }
    }

    private void ShowMargin(bool isShow, bool hasMargin, int index) {
        if (margins[index] == null) return;
        if (hasMargin) {
            size[index].Show(isShow);
            size[index].Update(margins[index].from, margins[index].to);
        } else {
            size[index].Show(false);
        }
    }
    #endregion

    #region 更新尺寸线的颜色
    public void SetColor(Color color) {
        foreach (SizeUnit item in size) {
            item.SetColor(color);
        }
    }
    #endregion

    #region 3d展示
    public void SetMarginsRender(GameObject prefab) {
        // Needs a prior CalculateMargin, because boundComponent supplies the height added to every
        // point.
        if (prefab && margins[0] != null) {
            LineRenderer[] lineRenderers = new LineRenderer[2];
            Transform[] p = new Transform[4];
            Transform[] ms = new Transform[2];
            ms[0] = prefab.transform.Find("Property/Margin1");
            ms[1] = prefab.transform.Find("Property/Margin2");
            p[0] = prefab.transform.Find("Property/Margin1/P1");
            p[1] = prefab.transform.Find("Property/Margin1/P2");
            p[2] = prefab.transform.Find("Property/Margin2/P1");
            p[3] = prefab.transform.Find("Property/Margin2/P2");
            lineRenderers[0] = prefab.transform.Find("Property/Margin1").GetComponentInChildren<LineRenderer>(true);
            // Margin2 may be missing; without it only the first renderer is set up.
            if (prefab.transform.Find("Property/Margin2") != null) {
                lineRenderers[1] = prefab.transform.Find("Property/Margin2").GetComponentInChildren<LineRenderer>(true);
                lineRenderers[1].material = Singleton<ResourcesHelper>.Instance.CompoentSizeMat();
                lineRenderers[1].startWidth = 0.025f;
                lineRenderers[1].endWidth = 0.025f;
            }
            lineRenderers[0].material = Singleton<ResourcesHelper>.Instance.CompoentSizeMat();
            lineRenderers[0].startWidth = 0.025f;
            lineRenderers[0].endWidth = 0.025f;
            List<int> vaildIndex = new List<int>();
            // showParam picks which of margins 0 and 1 appear; e.g. (0, 1) gives vaildIndex [1],
            // so renderer 0 and the P1/P2 markers of Margin1 draw margins[1].
            for (int i = 0; i < 2; i++) {
                if (showParam[i] == 1f) {
                    vaildIndex.Add(i);
                }
            }
            for (int i = 0; i < vaildIndex.Count; i++) {
                if (lineRenderers[i] == null) continue;
                lineRenderers[i].SetPosition(0, margins[vaildIndex[i]].from + new Vector3(0, boundComponent.Center.y, 0));
                lineRenderers[i].SetPosition(1, margins[vaildIndex[i]].to + new Vector3(0, boundComponent.Center.y, 0));
                // The inverse of the prefab's absolute scale on each axis, or 0 when that scale is
                // near zero, so the markers keep their own size inside a scaled prefab; e.g. scale
                // x 2 gives 0.5.
                float tX = !prefab.transform.localScale.x.Abs().EqualsWithEpsilonLower(0f) ? 1 /prefab.transform.localScale.x.Abs() :0f;
                float tY = !prefab.transform.localScale.y.Abs().EqualsWithEpsilonLower(0f) ? 1 /prefab.transform.localScale.y.Abs() :0f;
                float tZ = !prefab.transform.localScale.z.Abs().EqualsWithEpsilonLower(0f) ? 1 /prefab.transform.localScale.z.Abs() :0f;
                if (p[i * 2] != null) {                
                    p[i * 2].position = margins[vaildIndex[i]].from + new Vector3(0, boundComponent.Center.y, 0);
                    p[i * 2].localScale = new Vector3(tX, tY, tZ);
                }

                if (p[i * 2 + 1]) {
                    p[i * 2 + 1].position = margins[vaildIndex[i]].to + new Vector3(0, boundComponent.Center.y, 0);
                    p[i * 2 + 1].localScale = new Vector3(tX, tY, tZ);
                }
            }
        }
    }

    /// <summary>
    /// Centres target between p1 and p2 and returns a point one unit from that centre, at right
    /// angles to p1-p2 in the XZ plane; e.g. p1 (2,0,0) and p2 (0,0,0) give centre (1,0,0) and
    /// result (1,0,1).
    /// </summary>
    protected Vector3 SetLookAt(Transform target , Vector3 p1, Vector3 p2) {

        target.position = (p1 + p2) * 0.5f;

        Vector3 dir = (p1 - p2).normalized;

        return target.position +  new Vector3(-dir.z,0,dir.x)*1f;
    }
    #endregion
}
