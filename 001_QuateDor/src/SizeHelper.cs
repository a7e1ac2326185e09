/*
 * Keeps static registries of pooled dimension objects keyed by id: wall size texts in sizes, with
 * the parallel list sizesText and per-id offsets; facade labels in facadeSizes; and see-about
 * buttons in seeAbouts. Create methods take an object from TemplateUI, place it at a segment's
 * midpoint (optionally pushed sideways by an offset), rotate it along the segment and register it.
 * Update methods recompute text and placement. Destroy methods return the object to EasyObjectPool
 * and drop its registry entries. Clear empties see-abouts and every size label not marked
 * constant, leaving facade labels alone.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Utils;
using QuateDor.ZHouse.Helper;
using DG.Tweening;
using System.Linq;
using MarchingBytes;

/// <summary>
/// 尺寸UI文本显示管理
/// 墙 柱体等尺寸显示
/// </summary>
public class SizeHelper
{
    /// <summary>
    /// Ids created with isconst. Clear skips them, so only Destroy removes their labels.
    /// </summary>
    private static List<string> constSize;
    private static Dictionary<string, UnityEngine.UI.Text> sizes = new Dictionary<string, UnityEngine.UI.Text>();
    /// <summary>
    /// Holds the same Text objects as the values of sizes; Destroy and ModifyId keep the two in
    /// step.
    /// </summary>
    static List<UnityEngine.UI.Text> sizesText = new List<UnityEngine.UI.Text>();
    private static Dictionary<string, GameObject> facadeSizes = new Dictionary<string, GameObject>();
    private static Dictionary<string, GameObject> seeAbouts = new Dictionary<string, GameObject>();
    /// <summary>
    /// Side offset per id, shared by size labels and see-about buttons as one key space. The Update
    /// overloads that take no offset read it with the indexer.
    /// </summary>
    private static Dictionary<string, float> offsets = new Dictionary<string, float>();
    static SizeHelper()
    {
        constSize = new List<string>();
    }
    /// <summary>
    /// 创建立面尺寸文本
    /// </summary>
    /// <param name="id"></param>
    /// <param name="v1"></param>
    /// <param name="v2"></param>
    /// <param name="value"></param>
    /// <param name="offset"></param>
    public static Text CreateFacadeSize(string id, Vector3 v1, Vector3 v2, float value, float offset = 0)
    {
        GameObject gameObject = Singleton<TemplateUI>.Instance.NewFacadeSize();
        Text text = gameObject.GetComponentInChildren<Text>(true);
        text.gameObject.name = id;
        text.text = value.Round2Int().ToString();

        // Facade labels lie in the XY plane. The perpendicular (-y, x) turns the segment direction
        // a quarter turn counterclockwise, so v1 (0,0,0), v2 (2,0,0) and offset 0.5 put the label
        // at (1,0.5,0).
        Vector3 midPoint =  (v1 + v2) * 0.5f;
        if (offset != 0f)
        {
            //线的偏移方向
            Vector3 direction = (v2 - v1).normalized;
            direction = new Vector3(-direction.y, direction.x, direction.z);
            midPoint = new Ray(midPoint, direction).GetPoint(offset);
        }
        text.transform.parent.position = midPoint;
        text.transform.parent.rotation = Quaternion.Euler(0, 0, GetFacadeAngle(v1, v2));
        facadeSizes[id] = gameObject;
        return text;
    }
    /// <summary>
    /// Folds Atan2 into (-90, 90] so the label never reads upside down. A segment toward (-1,-1)
    /// gives -135, then 45; a segment toward (-1,0) gives 180, then 0.
    /// </summary>
    private static float GetFacadeAngle(Vector3 v1, Vector3 v2)
    {
        float angle = Mathf.Atan2(v2.y - v1.y, v2.x - v1.x) * Mathf.Rad2Deg;
        if (angle > 90f) angle -= 180f;
        else if (angle <= -90f) angle += 180f;
        return angle;
    }
    /// <summary>
    /// 销毁立面文本
    /// </summary>
    /// <param name="id"></param>
    public static void DestroyFacadeSize(string id)
    {
        if (facadeSizes.ContainsKey(id))
        {
            // The Unity null check skips objects already destroyed; the registry entry is removed
            // either way.
            if (facadeSizes[id] && facadeSizes[id].gameObject)
                EasyObjectPool.instance.ReturnObjectToPool(facadeSizes[id].gameObject);
            facadeSizes.Remove(id);
        }
    }
    /// <summary>
    /// 创建尺寸文本
    /// </summary>
    /// <param name="id"></param>
    /// <param name="v1"></param>
    /// <param name="v2"></param>
    /// <param name="offset"></param>
    public static Text Create(string id, Vector3 v1, Vector3 v2,float offset=0, bool isconst = false)
    {
        var _text = Singleton<TemplateUI>.Instance.NewNumberLabel();
        _text.transform.localRotation = Quaternion.identity;
        _text.name = id;
        _text.text = Vector3.Distance(v1, v2).Round2Int().ToString();
        _text.color = Config3D.DrawingColor;
        _text.enabled = true;
        SetUIOnCenterOffset(((Graphic)_text).rectTransform, Singleton<HouseDriver>.Instance.CMgr.Camera2D, v1, v2,offset);
        sizes[id] = _text;
        if (isconst)
        {
            constSize.Add(id);
        }
        sizesText.Add(_text);
        // Stored so that later Update and UpdateWithColorCode calls reposition the label with the
        // same offset.
        offsets[id] = offset;

        return _text;
    }

    /// <summary>
    /// 创建文本
    /// </summary>
    /// <param name="id"></param>
    /// <param name="position"></param>
    public static Text Create(string id, Vector3 position)
    {
        var _text = Singleton<TemplateUI>.Instance.NewNumberLabel();
        _text.transform.localRotation = Quaternion.identity;
        _text.name = id;
        _text.text = string.Empty;
        _text.color = Config3D.DrawingColor;
        _text.enabled = true;
        // Placed at a point rather than on a segment; Update(id, position) moves it.
        _text.transform.position = position;
        sizes[id] = _text;
        sizesText.Add(_text);
        return _text;
    }

    /// <summary>
    /// 更新文本
    /// </summary>
    /// <param name="id"></param>
    /// <param name="v1"></param>
    /// <param name="v2"></param>
    public static void Update(string id, Vector3 v1, Vector3 v2,int wallLength = 0, string remarkContent = "")
    {
        if (sizes.ContainsKey(id))
        {
            string content;
            // A nonzero wallLength replaces the measured distance, and any remark is appended. For
            // example, wallLength 3600 with remark "(R)" shows "3600(R)".
            if (wallLength == 0) {
                content = Vector3.Distance(v1, v2).Round2Int().ToString();
            } else {
                content = wallLength.ToString();
            }
            if (!string.IsNullOrEmpty(remarkContent)) {
                content += remarkContent;
            }

            sizes[id].text = content;
            SetUIOnCenterOffset(((Graphic)sizes[id]).rectTransform, Singleton<HouseDriver>.Instance.CMgr.Camera2D, v1, v2,offsets[id]);
        }
    }

    /// <summary>
    /// 更新->带有颜色代表的标记
    /// </summary>
    /// <param name="id"></param>
    /// <param name="v1"></param>
    /// <param name="v2"></param>
    /// <param name="colorStr"></param>
    public static void UpdateWithColorCode(string id, Vector3 v1, Vector3 v2, string colorStr) 
    {
        if (sizes.ContainsKey(id))
        {
            string content = Vector3.Distance(v1, v2).Round2Int().ToString();

            // colorStr is hex without the leading #. For example, FF0000 wraps the length as
            // "<size=18><color=#FF0000>...</color></size>".
            string remarkContent = "<size=18><color=#" + colorStr + ">" + content + "</color></size>";

            sizes[id].text = remarkContent;
            SetUIOnCenterOffset(((Graphic)sizes[id]).rectTransform, Singleton<HouseDriver>.Instance.CMgr.Camera2D, v1, v2, offsets[id]);
        }       
    }

    /// <summary>
    /// 更新个性化弧形墙尺寸标记文本
    /// </summary>
    /// <param name="id"></param>
    /// <param name="v1"></param>
    /// <param name="v2"></param>
    /// <param name="remarkContent"></param>
    /// <param name="offset"></param>
    public static void Update(string id, Vector3 v1, Vector3 v2, string remarkContent, float offset = 0)
    {
        if (sizes.ContainsKey(id))
        {
            // Placement uses the offset argument, not the stored one. A null, empty or "0" remark
            // hides the label instead; it stays registered and hidden until Show(id, true).
            if (!string.IsNullOrEmpty(remarkContent) && !remarkContent.Equals("0")) {
                var content = "<size=18><color=#FF0000>(" + remarkContent + ")</color></size>";
                sizes[id].text = content;
                SetUIOnCenterOffset(((Graphic)sizes[id]).rectTransform, Singleton<HouseDriver>.Instance.CMgr.Camera2D, v1, v2, offset);
            } else {
                sizes[id].enabled = false;
            }
        }
    }

    /// <summary>
    /// 显示隐藏尺寸UI文本
    /// </summary>
    /// <param name="id"></param>
    /// <param name="isShow"></param>
    public static void Show(string id, bool isShow)
    {
        if (sizes.ContainsKey(id))
        {
            sizes[id].enabled = isShow;
        }
    }

    public static void Update(string id, Vector3 position)
    {
        if (sizes.ContainsKey(id))
        {
            sizes[id].transform.position = position;
        }
    }

    /// <summary>
    /// 销毁文本
    /// </summary>
    /// <param name="id"></param>
    public static void Destroy(string id)
    {
        if (sizes.ContainsKey(id))
        {
            // Returns the pooled object only if it still exists, then drops the id from sizes,
            // sizesText and offsets. Unknown ids do nothing.
            if (sizes[id] && sizes[id].gameObject)
                EasyObjectPool.instance.ReturnObjectToPool(((Component)sizes[id]).gameObject);
            sizesText.Remove(sizes[id]);
            sizes.Remove(id);
            offsets.Remove(id);
        }
    }

    /// <summary>
    /// 修改id
    /// </summary>
    /// <param name="oldId"></param>
    /// <param name="newId"></param>
    public static void ModifyId(string oldId, string newId)
    {
        // Equal ids do nothing. Dictionary.Add throws ArgumentException if newId is already
        // registered.
        if (oldId != newId)
        {
            if (sizes.ContainsKey(oldId))
            {
                var text = sizes[oldId];
                text.name = newId;
                sizes.Add(newId, text);

                // Add and then Remove of the same Text: Remove deletes the first occurrence, so
                // the list keeps one reference, now at the end.
                sizesText.Add(text);
                sizesText.Remove(sizes[oldId]);
                sizes.Remove(oldId);

                offsets.Add(newId, offsets[oldId]);
                offsets.Remove(oldId);
            }
        }
    }

    /// <summary>
    /// 创建查看详情
    /// </summary>
    /// <param name="id"></param>
    /// <param name="v1"></param>
    /// <param name="v2"></param>
    /// <param name="offset"></param>
    public static GameObject CreateSeeAbout(string id, Vector3 v1, Vector3 v2, float offset = (-0.25f))
    {
        var seeAbout = Singleton<TemplateUI>.Instance.NewSeeAboutButton();
        seeAbout.name = id;
        // The default offset of -0.25 sets the button beside the segment rather than on it.
        SetUIOnCenterOffset(seeAbout.transform as RectTransform, Singleton<HouseDriver>.Instance.CMgr.Camera2D, v1, v2, offset);
        seeAbouts[id] = seeAbout;
        offsets[id] = offset;
        return seeAbout;
    }
    /// <summary>
    /// 更新查看详情
    /// </summary>
    /// <param name="id"></param>
    /// <param name="v1"></param>
    /// <param name="v2"></param>
    public static void UpdateSeeAbout(string id, Vector3 v1, Vector3 v2)
    {
        if (seeAbouts.ContainsKey(id))
        {
            SetUIOnCenterOffset(seeAbouts[id].transform as RectTransform, Singleton<HouseDriver>.Instance.CMgr.Camera2D, v1, v2, offsets[id]);
        }
    }
    /// <summary>
    /// 销毁查看详情
    /// </summary>
    /// <param name="id"></param>
    public static void DestroySeeAbout(string id)
    {
        if (seeAbouts.ContainsKey(id))
        {
            if (seeAbouts[id] && seeAbouts[id].gameObject)
                EasyObjectPool.instance.ReturnObjectToPool(seeAbouts[id].gameObject);
            seeAbouts.Remove(id);
            offsets.Remove(id);
        }
    }

    /// <summary>
    /// Ground-plane placement. (-z, y, x) turns the XZ direction a quarter turn, and y is reset to
    /// 0 only when offset is nonzero. For example, v1 (0,0,0), v2 (4,0,0) and offset -0.25 give
    /// (2,0,-0.25).
    /// </summary>
    public static void SetUIOnCenterOffset(RectTransform rectTransform, Camera camera, Vector3 v1, Vector3 v2, float offset)
    {
        Vector3 v3 = (v1 + v2) * 0.5f;
        if (offset != 0f)
        {
            //线的偏移方向
            Vector3 direction = (v2 - v1).normalized;
            direction = new Vector3(-direction.z, direction.y, direction.x);
            v3 = new Ray(v3, direction).GetPoint(offset);
            v3.y = 0;
        }
        rectTransform.position = v3;
        rectTransform.localRotation = Quaternion.Euler(0f, 0f, GetAngle(v1, v2));
    }


    /// <summary>
    /// 线段 与 x轴的夹角
    /// </summary>
    /// <param name="v1"></param>
    /// <param name="v2"></param>
    /// <returns></returns>
    public static float GetAngle(Vector3 v1, Vector3 v2)
    {
        var direction = (v2 - v1).normalized;
        // The branches below sign and fold the unsigned angle into (-90, 90] by x and z order.
        // Direction (-1,0,1) gives 135, then -45; (-1,0,-1) gives 135, then 45; (1,0,-1) gives 45,
        // then -45; (1,0,1) stays 45. Equal x skips every branch and gives about 90.
        float angle = Mathf.Acos(Vector3.Dot(direction, Vector3.right));//[0,π]
        angle = angle * 57.29578f;//转化为角度
        if (v2.x < v1.x && v2.z > v1.z)//第四区间
        {
            angle = angle - 180f;
        }
        else if (v2.x < v1.x && v2.z <= v1.z)//1、2区间
        {
            angle = 180f - angle;
        }
        else if (v2.x > v1.x && v2.z < v1.z)//3区间
        {
            angle = -angle;
        }
        return angle;
    }

    /// <summary>
    /// 检查是否是垂直绘制墙,垂直绘制的墙，特殊情况忽略斜向绘制判断
    /// </summary>
    /// <param name="startPoint"></param>
    /// <param name="endPoint"></param>
    public static bool CheckRightAngle(Vector3 startPoint, Vector3 endPoint, bool needCheckObliqueDraw = true)
    {
        // With ObliqueDraw set to 1, any direction passes unless the caller sets
        // needCheckObliqueDraw to false.
        if(DrawMode.drawSettingCfg.ObliqueDraw == 1 && needCheckObliqueDraw)
        {
            return true;
        }
        float angle = GetAngle(startPoint, endPoint);
        // The angle is compared for exact equality, so a segment counts only when GetAngle lands
        // precisely on a listed value.
        if (angle == 0 || angle == 90f || angle == 180f || angle == 360)
        {
            return true;
        }
        return false;
    }

    public static void Clear()
    {
        // Every see-about button is returned to the pool, whatever its id.
        foreach (var seeAbout in seeAbouts)
        {
            if (seeAbout.Value && seeAbout.Value.gameObject)
                EasyObjectPool.instance.ReturnObjectToPool(seeAbout.Value.gameObject);
        }
        seeAbouts.Clear();
        // Keys are gathered first because Destroy removes entries from sizes, which cannot change
        // while it is being enumerated.
        List<string> keys = new List<string>();
        foreach (var size in sizes)
        {
            if (!constSize.Contains(size.Key))
            {
                keys.Add(size.Key);
            }
        }
        for (int i = 0; i < keys.Count; i++)
        {
            Destroy(keys[i]);
        }
    }
}
