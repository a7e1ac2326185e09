/*
 * Drives the Bluetooth scan screen. The button sends a request through the BlueCall object under
 * the personCenterSet key, and the result comes back through EventDispatcher on the same key. A
 * result of "3" starts scanning; any other result redraws the idle view from
 * CommonStatic.IsLinkBlueToothB, blue if linked and grey if not. Update cycles the rings and
 * sweeps TextL only while AnimB is set and TextN is active.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using UIControl;
using LitJson;
using QuateDor.ZHouse;
using QuateDor.ZHouse.Data.HouseJson;
using QuateDor.ZHouse.Unity;

public class BlueAnim : MonoBehaviour
{
    /// <summary>
    /// Phase 0 to 3, recomputed from Time.time every frame.
    /// </summary>
    private int currentindex = 0;
    /// <summary>
    /// Needs at least three entries, because Update indexes 0 to 2 without checking.
    /// </summary>
    public RawImage[] AnimR;
    private BlueAnim instace;
    public Image TextL;
    private GameObject TextN;
    private GameObject TextLineSuccess;
    private GameObject TextNoLineSuccess;

    /// <summary>
    /// Start clears this through SetLinkBlueState, so nothing animates until StartAnim runs.
    /// </summary>
    private bool AnimB = true;
    //设置动画初始点
    void Start()
    {
        TextLineSuccess = this.transform.Find("LineSuccessText").gameObject;
        TextLineSuccess.SetActive(false);

        TextNoLineSuccess = this.transform.Find("LineNoText").gameObject;
        TextN = this.transform.Find("TextN").gameObject;
        TextN.SetActive(false);
        instace = this;
        SetLinkBlueState();



        gameObject.transform.Find("ConnectBlueToothButton").GetComponent<Button>().onClick.AddListener(
         () =>
         {

             BlueToothEnet();
         });
        // Uses the same key as the request, so this screen's results reach BluetootnResult.
        EventDispatcher.AddListener<string>(BlueEnterType.personCeterSet, BluetootnResult);
    }


    void OnDestroy()
    {
        EventDispatcher.RemoveListener<string>(BlueEnterType.personCeterSet, BluetootnResult);
    }

    void BlueToothEnet()
    {

        // Needs a scene object named BlueCall that carries BlueToothDataCall.
        GameObject.Find("BlueCall").GetComponent<BlueToothDataCall>().RequestBlueTooth(BlueEnterType.personCeterSet);
    }

    public void BluetootnResult(string m_state)
    {
        // Only the string "3" starts scanning; every other value falls back to the linked or
        // unlinked view.
        if (m_state == "3")
        {
            StartAnim();
        }
        else
        {
            SetLinkBlueState();
        }
    }

    public void StartAnim()
    {
        currentindex = 0;
        if (TextN != null)
        {
            TextN.SetActive(true);
        }
        if (TextLineSuccess != null)
        {
            TextLineSuccess.SetActive(false);
        }
        if (TextNoLineSuccess)
        {
            TextNoLineSuccess.SetActive(false);
        }
        Text labelT = this.transform.Find("ConnectBlueToothButton/Text").GetComponent<Text>();
        if (labelT != null)
        {
            labelT.text = "正在扫描中";
        }
        AnimB = true;
        RawImage colorRaw = this.GetComponent<RawImage>();
        if (colorRaw != null)
        {
            colorRaw.color = new Color32(119, 155, 213, 255);
        }
    }

    public void SetLinkBlueState()
    {
        // Stops the animation first, so Update does not overwrite the colours set below.
        AnimB = false;
        RawImage colorRaw = this.GetComponent<RawImage>();
        Text labelT = this.transform.Find("ConnectBlueToothButton/Text").GetComponent<Text>();
        if (CommonStatic.IsLinkBlueToothB)
        {
            if (AnimR != null && AnimR.Length > 2)
            {
                AnimR[0].color = new Color32(119, 155, 213, 255);
                AnimR[1].color = new Color32(119, 155, 213, 255);
                AnimR[2].color = new Color32(119, 155, 213, 255);
            }
            if (colorRaw != null)
            {
                colorRaw.color = new Color32(119, 155, 213, 255);
            }
            if (labelT != null)
            {
                labelT.text = "点击图标可断开连接";
            }

            if (TextN != null)
            {
                TextN.SetActive(false);
            }

            if (TextNoLineSuccess != null)
            {
                TextNoLineSuccess.SetActive(false);
            }

            if (TextLineSuccess != null)
            {
                TextLineSuccess.SetActive(true);
            }

            if (TextL != null)
            {
                TextL.fillAmount = 0;
            }
        }
        else
        {
            if (AnimR != null && AnimR.Length > 2)
            {
                AnimR[0].color = new Color32(208, 208, 208, 255);
                AnimR[1].color = new Color32(208, 208, 208, 255);
                AnimR[2].color = new Color32(208, 208, 208, 255);
            }
            if (labelT != null)
            {
                labelT.text = "点击图标扫描可用设备";
            }
            if (colorRaw != null)
            {
                colorRaw.color = new Color32(208, 208, 208, 255);
            }

            if (TextN != null)
            {
                TextN.SetActive(false);
            }

            if (TextLineSuccess != null)
            {
                TextLineSuccess.SetActive(false);
            }
            if (TextNoLineSuccess != null)
            {
                TextNoLineSuccess.SetActive(true);
            }


            if (TextL != null)
            {
                TextL.fillAmount = 0;
            }
        }
    }
    void Update()
    {
        if (!AnimB)
        {
            return;

        }
        if (!TextN.active)
        {
            return;
        }

        // Gives four half-second phases per two-second cycle; for example, Time.time 1.3 gives
        // 2.6, which is phase 2.
        currentindex = (int)(2 * Time.time % 4);
        if (currentindex != 3)
        {

            // Phases 0 to 2 turn ring currentindex blue, so the rings light up one after another.
            if (AnimR[currentindex].color.r != 119f / 255f)
            {
                this.GetComponent<RawImage>().color = new Color32(119, 155, 213, 255);
                AnimR[currentindex].color = new Color32(119, 155, 213, 255);
            }
        }
        if (currentindex == 3)
        {
            // Phase 3 turns every ring and the root grey, so the next cycle starts empty.
            if (AnimR[0].color.r != 153f / 255f)
            {
                AnimR[0].color = new Color32(208, 208, 208, 255);
                AnimR[1].color = new Color32(208, 208, 208, 255);
                AnimR[2].color = new Color32(208, 208, 208, 255);
                this.GetComponent<RawImage>().color = new Color32(208, 208, 208, 255);
            }
        }

        // Climbs 0.3 per second and wraps, which restarts the sweep about every 3.3 seconds.
        if (TextL.fillAmount >= 1f)
        {
            TextL.fillAmount = 0;
        }
        TextL.fillAmount += 0.3f * Time.deltaTime;
    }
}
