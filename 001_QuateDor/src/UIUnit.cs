/*
 * Base for UI panels that show or hide through a DOTween tween, with Ready telling whether the
 * last show has finished.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 主界面基本组成元素
/// </summary>
public class UIUnit : MonoBehaviour
{
	protected bool ready;
	protected RectTransform rectTransform;
	public RectTransform RectTransform
	{
		get{return rectTransform;}
	}
	public bool Ready
	{
		get{return ready;}
	}

	void Awake()
	{
		rectTransform = transform as RectTransform;
	}

	/// <summary>
	/// Showing activates the object at once and sets Ready only when the tween completes. Hiding
	/// clears Ready at once and deactivates only on completion. The tweener's own start and
	/// complete callbacks are replaced.
	/// </summary>
	public void Show(bool isShow, Tweener tweener, TweenCallback start, TweenCallback complete)
	{
		if(isShow)
		{
			rectTransform.gameObject.SetActive(true);
			tweener.OnStart(start).OnComplete(
				delegate() {
					ready=true;
					if(complete!=null)
					{
						complete();
					}
				});
		}
		else
		{
			ready=false;
			tweener.OnStart(start).OnComplete(
				delegate() {
					rectTransform.gameObject.SetActive(false);
					if(complete!=null)
					{
						complete();
					}
				});
		}
	}
}
