/*
 * Fills one area-summary panel from a RoomArea and fits its header to the title. Awake looks up
 * the child Text fields and the background by name and records the background's starting width.
 * FillData runs after area is set and writes a shortened title and the area values. Update then
 * widens the background and title once, as soon as the title has more than three characters.
 */
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse.Models;

public class AreaScript : MonoBehaviour
{
    public RoomArea area;

    public Text title;

    public Text total;

    public Text dimianmianji;

    public Text qiangmianmianji;

    public Text dimianzhuochang;

    public Text dingmianzhuochang;

    public Text mengchuangmianji;

    /// <summary>
    /// Set after the one-time resize in Update, so the width is not grown again on later frames.
    /// </summary>
    bool isfrushWidth;

    public RectTransform backImage;

    /// <summary>
    /// Background width captured in Awake; the resize in Update builds on it.
    /// </summary>
    public float widthCount;

    void Awake()
    {
        title = transform.Find("title").GetComponent<Text>();
        dimianmianji = transform.Find("dimianmianji").GetComponent<Text>();
        qiangmianmianji = transform.Find("qiangmianmianji").GetComponent<Text>();
        dimianzhuochang = transform.Find("dimianzhuochang").GetComponent<Text>();
        dingmianzhuochang = transform.Find("dingmianzhuochang").GetComponent<Text>();
        mengchuangmianji = transform.Find("mengchuangmianji").GetComponent<Text>();
        total = transform.Find("total").GetComponent<Text>();
        backImage = transform.Find("Image (2)").GetComponent<RectTransform>();
        widthCount = backImage.rect.width;
    }

    public void Update()
    {
        if(title.text.Length > 3  && !isfrushWidth)
        {
            // Width grows by 30 units per character beyond 4.5. An 8-character title such as
            // "Livin..." gives widthCount + 105, and a 4-character title gives widthCount - 15.
            // The left inset is -10 on iPad and 22.8 otherwise.
            backImage.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, Init.IsRunInIpad?-10:22.8f, widthCount + 30 * (title.text.Length - 4.5f));
            title.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, Init.IsRunInIpad? -10 : 22.8f, widthCount + 30 * (title.text.Length - 4.5f));
            isfrushWidth = true;
        }

    }

    public void FillData()
    {
        if(area != null)
        {
            // Newlines are removed before the length test, and names over five characters are cut
            // to five plus "...". For example, "Living\nRoom" becomes "Livin...", so the title is
            // at most eight characters.
            if(title)
            title.text = area.name.Replace("\n", string.Empty).Length > 5 ? area.name.Replace("\n", string.Empty).Substring(0,5)+"..." : area.name.Replace("\n", string.Empty);
            // Each value is the ToString of the areas entry whose name matches the given string.
            // The if guards skip Text references that are unset.
            if (total)
                total.text = area.areas.Find(a => a.name == "地面面积").ToString();
            if (dimianmianji)
                dimianmianji.text = area.areas.Find(a => a.name == "地面面积").ToString();
            if (dimianzhuochang)
                dimianzhuochang.text = area.areas.Find(a => a.name == "地面周长").ToString();
            if (qiangmianmianji)
                qiangmianmianji.text = area.areas.Find(a => a.name == "墙面面积").ToString();
            if (mengchuangmianji)
                mengchuangmianji.text = area.areas.Find(a => a.name == "门窗面积").ToString();
            if (dingmianzhuochang)
                dingmianzhuochang.text = area.areas.Find(a => a.name == "地面周长").ToString();
        }
    }
}
