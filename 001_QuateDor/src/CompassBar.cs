/*
 * Shows the north arrow while drawing. Each frame it turns the arrow image by the house's stored
 * compass angle plus the camera's yaw, so the arrow keeps pointing north as the view turns.
 * SetJiantou applies a fixed rotation and activates the bar only when orientation is on in the
 * drawing settings.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CompassBar : MonoBehaviour {

	public Image compassImage;
    public Transform CameraTrans;


    public GameObject sunGroupG;

    public bool showFlag;

    void Start () {

        if (!showFlag)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
            SetJiantou(Quaternion.Euler(0, 0, Global3D.RotationCompass));
            print(QuateDor.ZHouse.Helper.HouseHelper.House.RotationCompass);
        }
	}

    private void LateUpdate()
    {
        if (showFlag)
        {
            // For example, angle 30 and camera yaw 90 give an image rotation of 120 degrees about
            // z. This runs after SetJiantou and overwrites any rotation it set.
            compassImage.transform.rotation = Quaternion.Euler(0, 0, QuateDor.ZHouse.Helper.HouseHelper.House.RotationCompass + CameraTrans.rotation.eulerAngles.y);
        }
       
    }

    public void SetJiantou(Quaternion currQuaternion)
	{
		if (DrawMode.drawSettingCfg.Orientation == 1)
		{
			gameObject.SetActive(true);
			compassImage.transform.rotation = currQuaternion;
		}

	}
	




}
