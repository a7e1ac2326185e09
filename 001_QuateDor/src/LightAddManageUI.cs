/*
 * Drives the gyroscope toggle button. If the device has a gyroscope and the user's operations
 * include "/zhouse/gyro", a click flips GyroscopeControlSwitch. Turning it on saves the player
 * camera's rotation in preQuaternion, and turning it off restores it. The click also swaps the
 * button sprite and hides or shows the RotateJoystick. Without that permission, the click opens a
 * message view instead. RefreshUI, called from Awake, finds the child objects and sets the static
 * instance, and OnEnable turns the switch off.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class LightAddManageUI : MonoBehaviour {
    public static LightAddManageUI instance = null;
  
    public Sprite butNormal;
    public Sprite butActive;
    Button thisbutton;
    Transform touchControlRectTransform;
    bool open = false;
    Image thisimage;
    GameObject cannotshowGameObject;
    bool gyinfo;
    List<OperationDTO> opdata;

    public bool Open
    {
        set
        {
            open = value;
        }
    }

    /// <summary>
    /// User info is read fresh on each call, and a null or empty operation list denies access. The
    /// local opdata hides the field of the same name.
    /// </summary>
    bool Permission()
    {
        List<OperationDTO> opdata = ZHousePlayfabsDataClass.userInfoReturn().operationDTOList;
        if (opdata == null || opdata.Count < 1) return false;
        for (int i = 0; i < opdata.Count; i++)
        {
            if (opdata[i].url.Equals("/zhouse/gyro")) return true;
        }
        return false;
    }

    void OnEnable()
    {
        Clear();
    }
    void Clear()
    {

        Singleton<GyroscopeControl>.Instance.GyroscopeControlSwitch = false;
        open = false;
    }

    public void RefreshUI(bool refresh)
    {
        instance = this;
        Clear();
        gyinfo = SystemInfo.supportsGyroscope;

        // Deactivating the object does not stop the rest of this method, so the lookups and
        // listener are still set up.
        if (!gyinfo)
        {
            gameObject.SetActive(false);
        }
        RectTransform trans = gameObject.transform.Find("gyroIco") as RectTransform;
        touchControlRectTransform = transform.parent.Find("RotateJoystick");
        if (trans != null)
        {
            thisimage = trans.GetComponent<Image>();

        }

        cannotshowGameObject = gameObject.transform.Find("cannot").gameObject;

        thisbutton = gameObject.GetComponent<Button>();
        thisbutton.onClick.AddListener(ChangeLightState);
        if (HouseDrawingModel.IsiPhoneX)
        {
            // On an iPhone X, the button is moved down by the device offset.
            transform.localPosition -= new Vector3(0, HouseDrawingModel.iPhoneXOffset, 0);
        }
    }


    void Awake()
    {
        RefreshUI(true);
 
    }

    void SetOptDTOList(string userinfo)
    {
        opdata = new List<OperationDTO>();
        opdata = JsonUtility.FromJson<userInfoClass>(userinfo).operationDTOList;
    }

    public void SetGyroUIUseState()
    {
        // With no gyroscope, the lock overlay is left untouched.
        if (!gyinfo) return;
        if (!Permission())
        {
            cannotshowGameObject.SetActive(true);
        }
        else
        {
            cannotshowGameObject.SetActive(false);
        }
    }

    void ChangeSprite(Sprite sprite)
    {
        thisimage.sprite = sprite;
    }

    public void ResetUIState()
    {
        if (!gyinfo) return;

        Singleton<GyroscopeControl>.Instance.GyroscopeControlSwitch = false;
        // Quaternion.identity marks "nothing saved", so the camera is restored only when a
        // rotation was actually stored.
        if (Singleton<GyroscopeControl>.Instance.preQuaternion != Quaternion.identity)
            Singleton<HouseDriver>.Instance.CMgr.CameraPlayer.gameObject.transform.localRotation = Singleton<GyroscopeControl>.Instance.preQuaternion;
        Singleton<GyroscopeControl>.Instance.preQuaternion = Quaternion.identity;
        touchControlRectTransform.gameObject.SetActive(true);
    }

    void ChangeLightState()
    {
     
        // Without the gyro permission, the message view opens and the switch is not flipped.
        if (!Permission())
        {
            MsgManager.instant.JumpView("0001");
            MsgManager.instant.UnlocokFunction("um_unlockTuoluoyi_unity");
            return;
        }

        open = !open;
        Singleton<GyroscopeControl>.Instance.GyroscopeControlSwitch = open;
        if (open)
        {
            // The camera rotation is saved before the gyroscope takes over, so turning it off can
            // put the view back.
            Singleton<GyroscopeControl>.Instance.preQuaternion = Singleton<HouseDriver>.Instance.CMgr.CameraPlayer.gameObject.transform.localRotation;
            ChangeSprite(butActive);
            touchControlRectTransform.gameObject.SetActive(false);
        }
        else
        {
            Singleton<HouseDriver>.Instance.CMgr.CameraPlayer.gameObject.transform.localRotation= Singleton<GyroscopeControl>.Instance.preQuaternion ;
            Singleton<GyroscopeControl>.Instance.preQuaternion = Quaternion.identity;
            ChangeSprite(butNormal);
            touchControlRectTransform.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Updates only the open flag and the sprite. GyroscopeControl and the joystick are left
    /// unchanged.
    /// </summary>
    public void SwichSprite(bool state)
    {
        if (!gyinfo) return;
        open = state;
        if (open)
        {
            ChangeSprite(butActive);
        }
        else
        {
            ChangeSprite(butNormal);
        }
    }


}
