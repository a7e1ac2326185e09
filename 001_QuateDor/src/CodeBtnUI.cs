/*
 * Opens CodeUI.url on a long press, meaning more than half a second between the clickTime seen at
 * press and at release.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CodeBtnUI : MonoBehaviour, IPointerDownHandler,IPointerUpHandler
{
	private float timeNumber;

	public void OnPointerDown (PointerEventData eventData)
	{
		timeNumber = eventData.clickTime;
	}

	public void OnPointerUp (PointerEventData eventData)
	{
		//触发长按事件
		if(eventData.clickTime-timeNumber>0.5f)
		{
			Application.OpenURL(CodeUI.url);
		}
	}
}
