/*
 * Button that requests a Bluetooth connection and shows its state. Awake finds the child image,
 * its Animator and the BlueToothDataCall on the scene object named BlueCall. While the component
 * is enabled, the button click and the personCenterSet event are subscribed. Each result string on
 * that event switches the sprite and the searching animation.
 */
using QuateDor.ZHouse;
using UnityEngine;
using UnityEngine.UI;

public class BluetoothUI : MonoBehaviour {
	public Sprite activeSprite;
	public Sprite enActiveSprite;

	Image animImage;
	Button btn;
	bool playingAnim;
	Animator anim;
	BlueToothDataCall blueTooth;

	void Awake () {
		btn = transform.GetComponent<Button> ();
		animImage = transform.GetChild (0).GetComponent<Image> ();
		anim = animImage.gameObject.GetComponent<Animator> ();
		blueTooth = GameObject.Find ("BlueCall").GetComponent<BlueToothDataCall> ();
		// The animation starts stopped, and the Animator stays disabled until state "3" arrives.
		anim.SetBool ("playing", false);
		anim.enabled = false;
	}

	/// <summary>
	/// Listeners are added here and removed in OnDisable, so repeated enable cycles do not register
	/// them twice. The sprite is refreshed from the current link flag.
	/// </summary>
	void OnEnable () {
		btn.onClick.AddListener (BtnClick);
        EventDispatcher.AddListener<string>("personCenterSet", BluetootnResult);
        SetAnimImage (CommonStatic.IsLinkBlueToothB);
	}

	void OnDisable () {
		btn.onClick.RemoveListener (BtnClick);
        EventDispatcher.RemoveListener<string>("personCenterSet", BluetootnResult);
    }

    void BtnClick () {
        if (CommonStatic.IsLinkBlueToothB == false)
        {
            // Sends a request only when not already linked, passing the same key this component
            // listens on.
            blueTooth.RequestBlueTooth("personCenterSet");
        }

    }

    public void SetAnimImage (bool active) {
        animImage.sprite = active ? activeSprite : enActiveSprite;
    }

    /// <summary>
    /// "0" and "2" stop the animation and show the inactive sprite, and "1" stops it and shows the
    /// active sprite. "3" enables the Animator and plays it without changing the sprite. Any other
    /// value is ignored.
    /// </summary>
    public void BluetootnResult(string m_state) {
        switch (m_state)
            {
                case "0":
                    anim.SetBool("playing", false);
                    this.anim.enabled = false;
                    SetAnimImage(false);
                    break;
                case "1":
                    anim.SetBool("playing", false);
                    this.anim.enabled = false;
                    SetAnimImage(true);
                    break;
                case "2":
                    anim.SetBool("playing", false);
                    this.anim.enabled = false;
                    SetAnimImage(false);
                    break;
                case "3":
                    this.anim.enabled = true;
                    anim.SetBool("playing", true);
                    break;
            }
    }
}
