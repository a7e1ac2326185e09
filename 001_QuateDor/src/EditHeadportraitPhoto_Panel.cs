/*
 * Builds the profile-photo page. Awake adds an EditHeadportraitPhoto component and wires the
 * camera and album buttons to its permission checks. In the confirm panel, Cancel repeats the
 * last-used source, and Select hands the editor to a new SelectHeadportraitImage. The picture view
 * and the confirm panel start hidden.
 */
using QuateDor.ZHouse;
using QuateDor.ZHouse.Data.HouseJson;
using UIControl;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using QuateDor.ZHouse.Unity;

public class EditHeadportraitPhoto_Panel: ZHouseUIPage
{
	private EditHeadportraitPhoto edit;

	public EditHeadportraitPhoto_Panel() : base(
		UIType.Normal, 
		UIMode.NeedBack, 
		UICollider.None)
	{
		uiPath = "UI/Photo/EditHeadportraitPhoto_Panel";
	}

	public override void Awake(GameObject go)
	{
		edit = gameObject.AddComponent<EditHeadportraitPhoto>();

		if(edit != null)
		{
			gameObject.transform.Find("LoadDevicePhoto_Panel/OpenDeviceFile_Panel/OpenDeviceCamera_Button").GetComponent<Button>().onClick.AddListener(
				()=>{
					edit.CheckCameraPermission();
				});

			gameObject.transform.Find("LoadDevicePhoto_Panel/OpenDeviceFile_Panel/OpenAlbum_Button").GetComponent<Button>().onClick.AddListener(
				()=>{
					edit.CheckMerryPermission();
				});

			gameObject.transform.Find("Select&Cancel_Panel/Cancel_Button").GetComponent<Button>().onClick.AddListener(
				()=>{
					// Re-runs the source the current photo came from, so the user can take or pick
					// again.
					if(edit.GetTakePhotoType == TakePhotoNativeType.OpenCamera)
					{
						edit.CheckCameraPermission();
					}

					if(edit.GetTakePhotoType == TakePhotoNativeType.OpenPhoto)
					{
						edit.CheckMerryPermission();
					}
				});
			

			gameObject.transform.Find("Select&Cancel_Panel/Select_Button").GetComponent<Button>().onClick.AddListener(
				()=>{

					// Each press adds another SelectHeadportraitImage to this object.
					SelectHeadportraitImage newSelect = gameObject.AddComponent<SelectHeadportraitImage>();
					newSelect.StartSeleteImage(edit);			
				});
		}


		gameObject.transform.Find("LoadDevicePhoto_Panel/Cancel_Panel/Cancel_Button").GetComponent<Button>().onClick.AddListener(
			()=>{
				UIPage.ClosePage<EditHeadportraitPhoto_Panel>();
			});

		gameObject.transform.Find("Scroll View").gameObject.SetActive(false);
		//默认隐藏图片确认
		gameObject.transform.Find("Select&Cancel_Panel").gameObject.SetActive(false);
	}

	public override void Hide()
	{
		base.Hide();
		// Runs the base hide first, then destroys the page object along with the components added
		// in Awake.
		GameObject.Destroy(gameObject);
	}

}
