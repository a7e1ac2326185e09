/*
 * Length and angle label for a wall, hidden or shown through its CanvasGroup alpha. The length
 * text also follows "SETOFFSETLENGTH" events.
 */
using QuateDor.ZHouse.Unity;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class WallLabelUI : MonoBehaviour
{
    private RectTransform mTransfrom;
    private CanvasGroup group;
    public Text length;
    public Text angle;

    // Use this for initialization
    void Awake()
    {
        mTransfrom =  transform as RectTransform;
        group = mTransfrom.GetComponent<CanvasGroup>();
        length = transform.Find("Length").GetComponentInChildren<Text>();
        angle = transform.Find("Angle").GetComponentInChildren<Text>();
        // This listener is removed in OnDestroy, so the pair must stay matched.
        EventDispatcher.AddListener<string>("SETOFFSETLENGTH", SetLength);
    }

    /// <summary>
    /// Each time the label is enabled it starts hidden and ignores input until Show(true) is
    /// called.
    /// </summary>
    public void OnEnable()
    {
        group.alpha = 0;
        group.interactable = false;
    }

    public void Show(bool isShow)
    {
        group.alpha = isShow ? 1 : 0;
        group.interactable = isShow ? true : false;
    }

    public void SetLength(string value)
    {
        length.text = value;
    }

    public void SetAngle(string value)
    {
        angle.text = value;
    }

    private void OnDestroy()
    {
        EventDispatcher.RemoveListener<string>("SETOFFSETLENGTH", SetLength);
    }
}
