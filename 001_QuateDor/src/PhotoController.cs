/*
 * Lets the user pan a photo with one finger and pinch-zoom it with two. A double tap or the
 * ResetPhotoSize event resets it. Pointer down and up toggle isEnter, which gates the gesture
 * handling in LateUpdate. Every pan, zoom and reset triggers ChangePhotoTransform, so listeners
 * such as the dimension rulers can re-project their points onto the moved photo.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UIControl;
using DG.Tweening;
using UnityEngine.UI;

public class PhotoController : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
    [HideInInspector]
    public bool isEnter;
	[HideInInspector]
	public int clickTimes;
    float photoSize = 1;
    /// <summary>
    /// minSize and maxSize are the bounds the pinch zoom clamps the scale to.
    /// </summary>
    float minSize = 0.5f;
    float maxSize = 5;

    RectTransform photoRectTransform;  
    Vector3 mousePosition = Vector3.zero;
    public float moveSpeed = 1f;

    /// <summary>
    /// Finger distance at the last pinch frame. It is static, so every PhotoController shares one
    /// value.
    /// </summary>
    static float curDist;
    TimeTask clickTimeTask;
    private void Awake()
    {
        photoRectTransform = transform as RectTransform;
        EventDispatcher.RemoveListener("ResetPhotoSize", ResetSize);
        EventDispatcher.AddListener("ResetPhotoSize", ResetSize);
    }

    private void OnEnable()
    {
        photoSize = photoRectTransform.localScale.x;
    }

    private void OnDestroy()
    {
        EventDispatcher.RemoveListener("ResetPhotoSize", ResetSize);
    }

    private void LateUpdate()
    {
        // Gestures are handled only between a pointer down and up on this photo.
        if (!isEnter)
            return;

        if (Input.touchCount < 1)
            return;

        if (Input.touchCount == 1)
        {
           if(Input.GetTouch(0).phase ==TouchPhase.Began)
            {
                // Began stores the start point; each Moved frame pans by the change since the
                // previous frame.
                mousePosition = Input.mousePosition;
            }
            if(Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                Vector2 offset=(Vector2)(Input.mousePosition-mousePosition);
                // Converts screen pixels to design units. If DevelopingResolution.x is half of
                // Screen.width, a 100-pixel swipe moves the photo 50 units.
                offset = new Vector2(offset.x * (HouseDrawingModel.DevelopingResolution.x / Screen.width), offset.y*(HouseDrawingModel.FitResolution.y / Screen.height));
                photoRectTransform.anchoredPosition +=offset * moveSpeed;
                mousePosition = Input.mousePosition;
                EventDispatcher.Trigger("ChangePhotoTransform");
                // Any pan clears clickTimes, so a drag does not count toward a double tap.
                clickTimes = 0;
            }
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                clickTimes = 0; 
            }
        }
        else if (Input.touchCount > 1)
        {
            //计算当前距离  
            Touch touch0 = Input.GetTouch(0);
            Touch touch1 = Input.GetTouch(1);
            float dist = Vector2.Distance(touch0.position, touch1.position);
            if (touch0.phase == TouchPhase.Began || touch1.phase == TouchPhase.Began)
            {
                // A new finger resets the baseline, so the first pinch frame gives an offset of 0
                // instead of a jump.
                curDist = dist;
            }
            //当前距离与上一次距离差值  
            float offset = dist - curDist;
            //保存上一次记录  
            curDist = dist;
            if (touch0.phase == TouchPhase.Moved || touch1.phase == TouchPhase.Moved)
            {
                //两个触控点方向相反才触发
                if (Vector2.Dot(touch0.deltaPosition,touch1.deltaPosition)<=0)
                {
                    // Acts only when the fingers move in opposite directions or one is still. Each
                    // pixel of spread adds 0.001 to the scale, so spreading by 100 pixels adds
                    // 0.1, clamped to 0.5 through 5.
                    float size = photoRectTransform.localScale.x + offset * 0.001f;
                    size = Mathf.Clamp(size, minSize, maxSize);
                    if (System.Math.Abs(size) > 0)
                    {
                        photoRectTransform.localScale = new Vector3(size, size, size);
                        EventDispatcher.Trigger("ChangePhotoTransform");
                    }
                    clickTimes = 0;
                }
            }
            if (touch0.phase == TouchPhase.Ended || touch1.phase == TouchPhase.Ended)
            {
                clickTimes = 0;
            }
        }

    }

    public void OnPointerClick(PointerEventData eventData)
    {
		if (Input.touchCount != 1)
			return;
		if (clickTimeTask == null)
		{
			// Created on the first tap as a TimeTask with 0.5 seconds and true that clears
			// clickTimes, then registered with TimeHelper.
			clickTimeTask=new TimeTask(0.5f, true, () =>
			{
				clickTimes = 0;
			});
			TimeHelper.TimeInstance.AddTask(clickTimeTask);
        }
        clickTimes++;
		// A second tap before the counter is cleared tweens the photo back to the centre and unit
		// scale over 0.3 seconds, raising ChangePhotoTransform on every tween update so the rulers
		// follow.
		if (clickTimes >=2)
		{
            photoRectTransform.DOAnchorPos(Vector2.zero, 0.3f).OnUpdate(() => {
                EventDispatcher.Trigger("ChangePhotoTransform");
            });
			photoRectTransform.DOScale(Vector3.one, 0.3f);
			clickTimes = 0;
			clickTimeTask.Restart();
		}
    } 

    public void OnPointerDown(PointerEventData eventData)
    {
        isEnter = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isEnter = false;
    }

    void ResetSize()
    {
        photoRectTransform.anchoredPosition = Vector2.zero;
        photoRectTransform.localScale = Vector3.one;
        EventDispatcher.Trigger("ChangePhotoTransform");
    }
}
