/********************************************************************
	created:		2020/09/23
	spec：	  提示窗口
*********************************************************************/
using UnityEngine;
using UnityEngine.UI;

public class PermissionTip : MonoBehaviour
{
    private Button sureBut;
    private RectTransform hideRect;
    public void Awake()
    {
        sureBut = transform.Find("TipBg/SureBut").GetComponent<Button>();
        sureBut.onClick.AddListener(DestroyPanle);
        // hideRect is the tip background that is handed to UIUtility.AutoHide on each click.
        hideRect = transform.Find("TipBg") as RectTransform;
    }


	public void Update()
	{
		// Each left-button press passes the background and DestroyPanle to UIUtility.AutoHide.
		if (Input.GetMouseButtonDown (0)) {
            UIUtility.AutoHide(hideRect, DestroyPanle);
		}
	}

	void DestroyPanle()
	{
		// Destroys the whole tip object, both from the Sure button and from the AutoHide path.
		GameObject.Destroy (gameObject);
	}
}
