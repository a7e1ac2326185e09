/*
 * Opens CodeUI.url on a long press, meaning more than half a second between the time seen at
 * press and at release.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CodeBtnUI : MonoBehaviour, IPointerDownHandler,IPointerUpHandler
{
	private float timeNumber;

	public void OnPointerDown (PointerEventData eventData)
	{
		timeNumber = Time.unscaledTime;
	}

	public void OnPointerUp (PointerEventData eventData)
	{
		//触发长按事件
		if(Time.unscaledTime-timeNumber>0.5f)
		{
			Application.OpenURL(CodeUI.url);
		}
	}
}
