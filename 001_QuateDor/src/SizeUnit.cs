/*
 * Draws one dimension annotation between two points: two segments that leave a gap at the midpoint
 * for a label showing the rounded distance, plus a short tick across each end. The constructor
 * takes four lines from the pool and creates the label, all hidden. Update only repositions these
 * parts, so callers need Show(true) to make them visible. Release returns all five objects to the
 * pool.
 */
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse.Utils;

/// <summary>
/// 尺寸标注单元
/// </summary>
public class SizeUnit
{
    private LineRenderer line1;
    private LineRenderer line2;
    private LineRenderer lineLeft;
    private LineRenderer lineRight;
    private Text size;
    private string id;
    private int fontSize;

    /// <summary>
    /// Only the two end ticks get the wall material; the two main lines keep whatever material the
    /// pooled renderer has. The fresh id with a Margin suffix is passed to SizeHelper.Create.
    /// </summary>
    public SizeUnit(int fontSize)
    {
        Material mat = Singleton<ResourcesHelper>.Instance.DrawDoneWallMat();

        line1 = Singleton<ResourcesHelper>.Instance.GetLineRenderer();
        line1.name = "line1";
        DefaultSetting(line1);
        line2 = Singleton<ResourcesHelper>.Instance.GetLineRenderer();
        line2.name = "line2";
        DefaultSetting(line2);
        lineLeft = Singleton<ResourcesHelper>.Instance.GetLineRenderer();
        lineLeft.material = mat;
        lineLeft.name = "lineLeft";
        DefaultSetting(lineLeft);
        lineRight = Singleton<ResourcesHelper>.Instance.GetLineRenderer();
        lineRight.material = mat;
        lineRight.name = "lineRight";
        DefaultSetting(lineRight);
        id = IDUtils.NewId() + "Margin";
        CreateSize(id, fontSize);
    }

    /// <summary>
    /// 生成尺寸标注显示
    /// </summary>
    private void CreateSize(string id, int fontSize)
    {
        // The label starts on the 2D layer and disabled; Update later addresses it through
        // SizeHelper by its object name.
        size = SizeHelper.Create(id, Vector3.zero, Vector3.zero, 0f, true);
        size.gameObject.layer = LayerMask.NameToLayer("2D");
        size.fontSize = fontSize;
        size.enabled = false;
    }

    /// <summary>
    /// 设置颜色
    /// </summary>
    public void SetColor(Color color)
    {
        line1.material.color = color;
        line2.material.color = color;
        lineLeft.material.color = color;
        lineRight.material.color = color;
    }

    public void Update(Vector3 p1, Vector3 p2)
    {
        // When the points coincide every part is hidden, and nothing here re-enables them, so
        // Show(true) must follow once the points differ again.
        if (p1 != p2)
        {
            string str = string.Format(" {0} ", MathUtils.Round2Int(Vector3.Distance(p1, p2), false).ToString());
            size.text = str;
            Vector3 dir = (p2 - p1).normalized;

            //线
            Vector3 center = (p1 + p2) / 2;

            // The gap grows with label length: a rounded distance of 1200 gives " 1200 ", 6
            // characters, so each line stops 0.18 short of the midpoint.
            float offset = str.Length * 0.03f;
            Vector3 p3 = center - dir * offset;
            line1.SetPosition(0, p1);
            line1.SetPosition(1, p3);
            Vector3 p4 = center + dir * offset;
            line2.SetPosition(0, p2);
            line2.SetPosition(1, p4);

            //标注
            SizeHelper.Update(size.name, p1, p2, 0, string.Empty);

            // Rotates the direction 90 degrees in the XZ plane so each tick crosses its end point;
            // for dir (1,0,0) cross is (0,0,1) and each tick spans 0.16 along z.
            Vector3 cross = new Vector3(-dir.z, 0, dir.x);
            lineLeft.SetPosition(0, p1 + cross * 0.08f);
            lineLeft.SetPosition(1, p1 - cross * 0.08f);
            lineRight.SetPosition(0, p2 + cross * 0.08f);
            lineRight.SetPosition(1, p2 - cross * 0.08f);
        }
        else
        {
            lineRight.enabled = false;
            lineLeft.enabled = false;
            line2.enabled = false;
            line1.enabled = false;

            size.enabled = false;
        }
    }

    /// <summary>
    /// 显示/隐藏
    /// </summary>
    /// <param name="isShow"></param>
    public void Show(bool isShow)
    {
        lineRight.enabled = isShow;
        lineLeft.enabled = isShow;
        line2.enabled = isShow;
        line1.enabled = isShow;

        size.enabled = isShow;
        // Hiding only disables components and leaves the label object active; showing also
        // reactivates the label object if it is inactive.
        if (isShow && !size.gameObject.activeSelf)
        {
            size.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 默认配置
    /// </summary>
    private void DefaultSetting(LineRenderer line)
    {
        line.startWidth = line.endWidth = 0.02f;
        line.gameObject.layer = LayerMask.NameToLayer("2D");
        line.loop = false;
        line.startWidth = 0.01f;
        line.endWidth = 0.01f;
        line.positionCount = 2;
        line.enabled = false;
    }

    /// <summary>
    /// The fields still refer to the pooled objects afterwards, so the unit should not be updated
    /// or shown after Release.
    /// </summary>
    public void Release()
    {
        Singleton<ResourcesHelper>.Instance.ReturnObjectToPool(line1.gameObject);
        Singleton<ResourcesHelper>.Instance.ReturnObjectToPool(line2.gameObject);
        Singleton<ResourcesHelper>.Instance.ReturnObjectToPool(lineLeft.gameObject);
        Singleton<ResourcesHelper>.Instance.ReturnObjectToPool(lineRight.gameObject);

        Singleton<ResourcesHelper>.Instance.ReturnObjectToPool(size.gameObject);
    }
}
