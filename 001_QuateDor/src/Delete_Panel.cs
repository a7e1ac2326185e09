/*
 * Confirmation page loaded from UI/Photo/Delete_Panel. Hiding it destroys its instance, and marks
 * locate that instance by clone name.
 */
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse;
using UIControl;

public class Delete_Panel : ZHouseUIPage
{

	public Delete_Panel() : base(UIType.Normal, UIMode.DoNothing, UICollider.None)
	{
		uiPath = "UI/Photo/Delete_Panel";
	}
	
	public override void Awake(GameObject go)
	{
	}

	public override void Hide()
	{
        base.Hide();
		Object.Destroy(gameObject);
	}

}
