/*
 * Plays a one-time intro in which the map slides and zooms through a fixed chain of DOTween
 * callbacks, each step starting the next from its OnComplete. The tip marker and the three labels
 * jump to a new spot and new text at each stop. At the end, sunCircle is shown and this object is
 * hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SunAnimation : MonoBehaviour
{
    public RectTransform tipTrans;

    public RectTransform mapTrans;

    public GameObject sunCircle;

    public Text cityText;

    public Text EText;

    public Text NText;

    public float animationTime;

    void Start()
    {
        mapTrans.anchoredPosition3D = new Vector3(320f, 30f, 0);
        tipTrans.anchoredPosition3D = new Vector3(-300f, -56f);
        // Tweening animationTime to 0.3 over 0.5 s serves as a start delay; the later tweens then
        // use the resulting 0.3 as their own delay.
        var slideTween = DOTween.To(() => animationTime, x => animationTime = x, 0.3f, 0.5f).OnComplete(startAnimation);
    }

    public void startAnimation()
    {
        var slideTween1 = DOTween.To(() => mapTrans.anchoredPosition, v => mapTrans.anchoredPosition = v, new Vector2(-30f, 30f), 0.6f).OnComplete(firstCallBack);
    }

    public void firstCallBack()
    {
        tipTrans.anchoredPosition3D = new Vector3(15f, 45f, 0f);

        cityText.text = "非洲";
        EText.text = "37.37";
        NText.text = "55.45";
        // Only the slide carries the callback; the 0.5 s scale runs beside it with the same delay.
        var slideTween2 = DOTween.To(() => mapTrans.anchoredPosition, v => mapTrans.anchoredPosition = v, new Vector2(-320f, 30f), 0.6f).SetDelay(animationTime).OnComplete(secondCallBackOne);
        var scaletween2 = mapTrans.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.5f).SetDelay(animationTime);
    }

    public void secondCallBackOne()
    {
        tipTrans.anchoredPosition3D = new Vector3(185f, 145f, 0);

        cityText.text = "亚洲";
        EText.text = "98.56";
        NText.text = "39.58";
        var slideTween3 = DOTween.To(() => mapTrans.anchoredPosition, v => mapTrans.anchoredPosition = v, new Vector2(-350, -70f), 0.6f).SetDelay(animationTime).OnComplete(secondCallBack);
        var scaletween3 = mapTrans.DOScale(new Vector3(1.4f, 1.4f, 1.4f), 0.5f).SetDelay(animationTime);
    }
    public void secondCallBack()
    {
        tipTrans.anchoredPosition3D = new Vector3(328f, 180f, 0f);


        cityText.text = " 中国";
        EText.text = "116.23";
        NText.text = "39.54";
        // This stop zooms without sliding, so the scale tween drives the chain.
        var scaletween3 = mapTrans.DOScale(new Vector3(1.8f, 1.8f, 1.8f), 0.5f).SetDelay(animationTime).OnComplete(fourCallBack);
    }

    public void fourCallBack()
    {
        tipTrans.anchoredPosition3D = new Vector3(385f, 135f, 0f);

        cityText.text = "厦门";
        EText.text = "118.06";
        NText.text = "24.27";
        float delayTime = 0f;
        // Tweens a local value for 2 s purely as a timer before the finish.
        var slideTween4 = DOTween.To(() => delayTime, x => delayTime = x, 0.3f, 2f).OnComplete(completeHandle);
    }

    public void completeHandle()
    {
        sunCircle.SetActive(true);
        gameObject.SetActive(false);
    }

}
