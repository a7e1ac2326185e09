/*
 * Fills the house share card. StartInit stores the house, and 0.3 seconds later the card shows
 * community plus floor and the date, encodes the house id as a QR code and sets the static url
 * that CodeBtnUI opens.
 */
using UnityEngine;
using UnityEngine.UI;

public class CodeUI : MonoBehaviour {



	public Text titleTxt;
	public Text nameTxt;
	public QREncodeTest encodeTest;
	private  houseInfoClass _houseData;
	public static string url;
	public void StartInit(houseInfoClass m_houseData)
	{
		_houseData = m_houseData;
		Invoke("startHandle",0.3f);
	}

	void startHandle()
	{
		this.Init(_houseData.community+_houseData.floor,_houseData.createDate,_houseData.id);
	}
	public void Init(string title,string  name, string houseID)
	{
		titleTxt.text=title;
		// Keeps the first ten characters, so the date string must be at least that long.
		nameTxt.text=name.Substring(0,10);
		encodeTest.Encode(houseID);
		url = URLManager.shareUrl + "share/" + _houseData.id;

	}
	public void click_sendMail()
	{
		Application.OpenURL(URLManager.shareUrl + "mail/home?userId="+ZHousePlayfabsDataClass.userInfoReturn().id+"&houseId=" + _houseData.id);

	}

}
