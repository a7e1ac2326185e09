using UnityEngine;
using UnityEngine.UI;


public class BlteethScript : MonoBehaviour {


	public Text deviceName;
	public Image conningImg;
	public Image connedImg;
	public Text typeTxt;
	private  string address;
	private string  deviceStr;
	private blteethType currentType;
	public void setData(string deviceNameStr,string addressStr)
	{
	    deviceStr = deviceNameStr;
		address = addressStr;
		deviceName.text = deviceStr;
	}

	public void setState(blteethType _type)
	{
		switch (_type)
		{
			case blteethType.NoConn:
			{
					currentType = blteethType.NoConn;
					conningImg.gameObject.SetActive(false);
					connedImg.gameObject.SetActive(false);
					typeTxt.text = "未连接";
				}
				break;
			case blteethType.Conning:
			{
					currentType =blteethType.Conning;
					conningImg.gameObject.SetActive(true);
					connedImg.gameObject.SetActive(false);
					typeTxt.text = "连接中";
				}
				break;
			case blteethType.Conned:
			{
					currentType = blteethType.Conned;
					conningImg.gameObject.SetActive(false);
					connedImg.gameObject.SetActive(true);
					typeTxt.text = "已连接";
				}
				break;
			case blteethType.closeing:
			{
					currentType = blteethType.closeing;
					conningImg.gameObject.SetActive(true);
					connedImg.gameObject.SetActive(false);
					typeTxt.text = "断开中";

				}
				break;
		}
	}
	
	public void startConning()
	{
		if(currentType == blteethType.Conning)
		{
			return;
		}
		else if(currentType == blteethType.Conned)
		{

			#if UNITY_ANDROID
			AndroidJavaClass OpenCallPort = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject OpenCall =OpenCallPort.GetStatic<AndroidJavaObject>("currentActivity"); 

			OpenCall.Call("openBluePort",address);
			OpenCall.Call("close");
			return;
			#endif

		}
		else if(currentType == blteethType.NoConn)
		{
			setState( blteethType.Conning );
			#if UNITY_ANDROID
			AndroidJavaClass OpenCallPort = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject OpenCall = OpenCallPort.GetStatic<AndroidJavaObject>("currentActivity");
			OpenCall.Call("openBluePort",address);
			#endif
		}


	}
}
