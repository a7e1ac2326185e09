/*
 * A single on-screen message box that callers fill and show through Display, with optional
 * callbacks for its two buttons. Awake finds the child widgets under "Background" by name, stores
 * them, and hides the box. Each Display call lays the box out, sets its texts, and rebinds both
 * buttons. A button click hides the box and then runs the matching callback. While auto-hide is
 * on, each left mouse press passes the background rect to UIUtility.AutoHide. The callback it
 * passes runs AutoHideAct once and then hides the box.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse.UI;

public class MessageBoxUI : MonoBehaviour
{
    /// <summary>
    /// One-shot callback: OnAutoHideAct runs it and then sets it to null, so a caller must assign
    /// it again before each display that needs it.
    /// </summary>
    public Action AutoHideAct;

    private Text title;
    private Text subtitle;
    private Text content;

    private Image cancle;
    private Text cancleText;

    private Image ok;
    private Text okText;

    private Transform icon;

    private RectTransform rectTransform;

    private bool autoHide;

    /// <summary>
    /// Set in Awake, so Instance returns null until this component has awoken.
    /// </summary>
    private static MessageBoxUI instance;

    public static MessageBoxUI Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// A renamed child makes Find return null, and the chained GetComponent call then throws. The
    /// box deactivates itself at the end, so Instance exists while the box is hidden.
    /// </summary>
    private void Awake()
    {
        instance = this;
        rectTransform = transform.Find("Background") as RectTransform;
        title = rectTransform.Find("Title").GetComponent<Text>();
        subtitle = rectTransform.Find("Subtitle").GetComponent<Text>();
        content = rectTransform.Find("Content").GetComponent<Text>();
        cancle = rectTransform.Find("Cancle").GetComponent<Image>();
        cancleText = cancle.transform.Find("Text").GetComponent<Text>();
        ok = rectTransform.Find("Ok").GetComponent<Image>();
        okText = ok.transform.Find("Text").GetComponent<Text>();
        icon = rectTransform.Find("Icon");
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Update runs only while the GameObject is active, so clicks are checked only while the box is
    /// shown.
    /// </summary>
    private void Update()
    {
        if (autoHide)
        {
            if (Input.GetMouseButtonDown(0))
            {
                UIUtility.AutoHide(rectTransform, () =>
                {
                    OnAutoHideAct();
                    gameObject.SetActive(false);
                });
            }
        }
    }

    /// <summary>
    /// This overload always hides the subtitle. Its layout depends on showIcon: with the icon the
    /// background is 418 high and the content sits at y -45.9; without it, 354 high at y 34.
    /// changeButText picks which of two fixed label pairs the buttons get. Both callbacks may be
    /// null.
    /// </summary>
    public void Display(string title, string content, Action ok, Action cancle = null, bool showIcon = true, bool autoHide = true, float verticalOffset = 0f, bool changeButText = false)
    {
        this.autoHide = autoHide;
        gameObject.SetActive(true);
        rectTransform.anchoredPosition = new Vector2(0, verticalOffset);
        icon.gameObject.SetActive(showIcon);
        this.title.text = title;
        this.content.text = content;
        subtitle.gameObject.SetActive(false);

        float height = showIcon ? 418 : 354;
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, height);

        float offsetY = showIcon ? -45.9f : 34f;
        this.content.rectTransform.anchoredPosition = new Vector2(this.content.rectTransform.anchoredPosition.x, offsetY);

        string okStr = changeButText ? "是" : "确定";
        string cancleStr = changeButText ? "否" : "取消";
        rectTransform.Find("Ok/Text").GetComponent<Text>().text = okStr;
        rectTransform.Find("Cancle/Text").GetComponent<Text>().text = cancleStr;

        // Assignment replaces any earlier handler, so only the callbacks from the latest Display
        // call run. The box is hidden before the callback runs, so a callback can call Display
        // again and the box stays shown.
        UIEvent.Get<Click>(this.ok.gameObject).action =
            go =>
            {
                this.gameObject.SetActive(false);
                if (ok != null)
                    ok();
            };

        UIEvent.Get<Click>(this.cancle.gameObject).action =
            go =>
            {
                this.gameObject.SetActive(false);
                if (cancle != null)
                    cancle();
            };
        // Moving the box to the last sibling draws it above its siblings.
        transform.SetAsLastSibling();
    }

    /// <summary>
    /// This overload shows the subtitle and takes the button labels from the caller. It uses a
    /// fixed height of 350 and a content y of -20, whatever showIcon is.
    /// </summary>
    public void Display(string title, string subtitleStr, string content, string okStr, string cancleStr, Action ok, Action cancle, bool showIcon = true, bool autoHide = true, float verticalOffset = 0f)
    {
        this.autoHide = autoHide;
        gameObject.SetActive(true);
        rectTransform.anchoredPosition = new Vector2(0, verticalOffset);
        icon.gameObject.SetActive(showIcon);
        this.title.text = title;
        subtitle.gameObject.SetActive(true);
        subtitle.text = subtitleStr;
        this.content.text = content;
        okText.text = okStr;
        cancleText.text = cancleStr;
        float height = 350f;
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, height);

        float offsetY = -20f;
        this.content.rectTransform.anchoredPosition = new Vector2(this.content.rectTransform.anchoredPosition.x, offsetY);
        transform.SetAsLastSibling();
        UIEvent.Get<Click>(this.ok.gameObject).action =
            go =>
            {
                this.gameObject.SetActive(false);
                if (ok != null)
                    ok();
            };

        UIEvent.Get<Click>(this.cancle.gameObject).action =
            go =>
            {
                this.gameObject.SetActive(false);
                if (cancle != null)
                    cancle();
            };
    }


    /// <summary>
    /// It is public so other code can fire and clear the one-shot callback without the box being
    /// clicked.
    /// </summary>
    public void OnAutoHideAct()
    {
        if (AutoHideAct != null)
        {
            AutoHideAct();
            AutoHideAct = null;
        }
    }
}
