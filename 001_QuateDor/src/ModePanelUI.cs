/*
 * A pop-up menu for switching between view modes. Awake wires the "MoreMode" button to open and
 * close the panel and wires every child of Group to ChangeMode. It also maps child names to
 * ViewMode values. ShowUI hides the button for the current mode and scales the other buttons in
 * one after another. It also refreshes the solar and hand-painted lock icons from the user's
 * operation permissions. ChangeMode either asks HouseDriver to switch modes or, for a locked mode,
 * sends the user to a MsgManager view. A left click outside the Group buttons closes the panel.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse.UI;

public class ModePanelUI : MonoBehaviour
{
    /// <summary>
    /// Holds whether the panel is open; CheckHide and ShowMode(GameObject) read it to decide
    /// whether to close or toggle.
    /// </summary>
    public bool isShow;
    public float animSpeed = 0.3f;
    public float dis = 16.2f;
    public static ModePanelUI instance;
    private RectTransform group;
    private bool isAnim;
    Image solarLockUI;
    Image paintLockUI;
    Image gyroLockUI;
    /// <summary>
    /// Keys must equal the names of Group's children. ChangeMode uses the map forward, and ShowUI
    /// uses it in reverse to find the current mode's button.
    /// </summary>
    Dictionary<string, ViewMode> name2Mode;
    GameObject modePanel;
    Transform mode;
    //提示框
    Transform tipPanle;
    Button tipBut;
    RectTransform tipHideRect;
    public List<Transform> modeList = new List<Transform>();

    private void Awake()
    {
        instance = this;
        // The "HIDEDRAWBUTTON" event shows or hides only the MoreMode button, not the panel.
        EventDispatcher.AddListener<bool>("HIDEDRAWBUTTON", showModeUI);
        mode = transform.Find("MoreMode");
        UIEvent.Get<Click>(mode.gameObject).action = ShowMode;
        modePanel = transform.Find("ModePanel").gameObject;
        group = modePanel.transform.Find("Group") as RectTransform;
        for (int i = 0; i < group.childCount; i++)
        {
            UIEvent.Get<Click>(group.GetChild(i).gameObject).action = ChangeMode;
        }
        // Each lock icon is the first child of its mode button. Solar and hand-painted start
        // locked until ShowUI checks permissions. The orientation lock is turned off here and
        // nothing below turns it on.
        solarLockUI = group.Find("SunshineAnalysis").GetChild(0).GetComponent<Image>();
        solarLockUI.enabled = true;
        paintLockUI = group.Find("Handpainted").GetChild(0).GetComponent<Image>();
        paintLockUI.enabled = true;

        gyroLockUI = group.Find("Orientation").GetChild(0).GetComponent<Image>();
        gyroLockUI.enabled = false;

        modePanel.SetActive(false);
        name2Mode = new Dictionary<string, ViewMode>();
        name2Mode.Add("Draw", ViewMode.Draw);
        name2Mode.Add("Vertical", ViewMode.Vertical);
        name2Mode.Add("Orientation", ViewMode.Orientation);
        name2Mode.Add("Handpainted", ViewMode.HandpaintedMode);//手绘模式
        name2Mode.Add("PlanLayout", ViewMode.PlanLayout);
        name2Mode.Add("SunshineAnalysis", ViewMode.SunshineAnalysis);//日照分析的key
        name2Mode.Add("SuspendedCeiling", ViewMode.SuspendedCeiling);


#region 提示框
        tipPanle = transform.Find("Tip");
        tipBut = transform.Find("Tip/Button").GetComponent<Button>();
        tipHideRect = transform.Find("Tip/Image") as RectTransform;
        tipBut.onClick.AddListener(() =>
        {
            tipPanle.gameObject.SetActive(false);
        });
#endregion
        // modeList keeps Group's child order, and ShowUI uses each button's index as its animation
        // delay step.
        for (int i = 0; i < group.childCount; i++)
        {
            modeList.Add(group.GetChild(i));
        }
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            CheckHide();
            // The tip closes on an outside click only when running on iPad; on other platforms
            // only its button closes it.
            if (tipPanle.gameObject.activeSelf && Init.IsRunInIpad)
            {
                UIUtility.AutoHide(tipHideRect, () =>
                {
                    tipPanle.gameObject.SetActive(false);
                });
            }

        }
    }

    /// <summary>
    /// Each Group child's rect is tested against the mouse position through the UI camera. One hit
    /// keeps the panel open; a press that misses every button closes it.
    /// </summary>
    public void CheckHide()
    {
        if (isShow)
        {
            bool isInGroup = false;
            for (int i = 0; i < group.childCount; i++)
            {
                if (RectTransformUtility.RectangleContainsScreenPoint
                (group.GetChild(i) as RectTransform, Input.mousePosition, UIManager.Instance.UICamera))
                {
                    isInGroup = true;
                    break;
                }
            }
            if (!isInGroup)
            {
                ShowUI(false);
            }
        }
    }

    public void ShowUI(bool isShow)
    {
        // While in hand-painted mode, HandPaintedPanel is hidden when the menu opens and shown
        // again when it closes. The hide happens before the tween check, so it runs even when
        // ShowUI returns early.
        if (Global3D.mode == ViewMode.HandpaintedMode && isShow)
        {
            HandPaintedPanel.Instance.gameObject.SetActive(false);
        }
        // If DOTween reports a tween on group.gameObject, the call returns without changing isShow
        // or the panel.
        if (DOTween.IsTweening(group.gameObject, false))
        {
            return;
        }
        isAnim = true;

        modePanel.SetActive(true);
        isAnim = false;
        this.isShow = isShow;
        modePanel.SetActive(this.isShow);

        if (Global3D.mode == ViewMode.HandpaintedMode && !isShow)
        {
            HandPaintedPanel.Instance.gameObject.SetActive(true);
        }

        if (isShow)
        {
            string nameStr = null;
            ViewMode viewMode = Global3D.mode;
            // In View3D or PlayerCamera the button to hide is found from enter2DMode. For example,
            // a user who entered 3D from Vertical does not see the Vertical button.
            if (Global3D.mode == ViewMode.View3D || Global3D.mode == ViewMode.PlayerCamera)
            {
                viewMode = Global3D.enter2DMode;
            }

            // All seven values in the map are distinct, so at most one key matches. With no match,
            // nameStr stays null and every button is shown.
            foreach (var item in name2Mode)
            {
                if (item.Value == viewMode)
                {
                    nameStr = item.Key;
                }
            }
            for (int i = 0; i < modeList.Count; i++)
            {
                modeList[i].gameObject.SetActive(false);
            }
            // Each shown button grows from scale zero to one over 0.2 s after a delay of i*0.05 s.
            // The button at index 3 starts after 0.15 s, and the skipped current-mode index still
            // takes up its slot.
            for (int i = 0; i < modeList.Count; i++)
            {
                if (!string.IsNullOrEmpty(nameStr) && modeList[i].name.Equals(nameStr))
                {
                    continue;
                }
                modeList[i].gameObject.SetActive(true);
                modeList[i].localScale = Vector3.zero;
                modeList[i].DOScale(Vector3.one, 0.2f).SetDelay(i * 0.05f);
            }
        }
        // A lock icon shows while the permission is missing. Both icons are refreshed on every
        // show and hide.
        solarLockUI.enabled = !IsExistOperationDTO("/zhouse/solar");
        paintLockUI.enabled = !IsExistOperationDTO("/zhouse/paint");
    }

    /// <summary>
    /// Returns false when there is no user info, so both locked modes show as locked and are
    /// refused.
    /// </summary>
    public bool IsExistOperationDTO(string url)
    {
        userInfoClass userInfo = ZHousePlayfabsDataClass.userInfoReturn();
        if (userInfo == null)
        {
            return false;
        }
        return userInfo.IsExistOperationDTO(url);
    }

    private void ChangeMode(GameObject go)
    {
        if (isAnim)
        {
            return;
        }
        // A clicked name that is not in the map changes nothing but still closes the panel at the
        // end.
        if (name2Mode.ContainsKey(go.name))
        {
            ViewMode viewMode = name2Mode[go.name];

            if (viewMode == ViewMode.SunshineAnalysis)
            {
                // Without the permission, the panel closes and MsgManager gets a view code and an
                // unlock event name. The mode stays as it is.
                if (!IsExistOperationDTO("/zhouse/solar"))
                {
                    ShowUI(false);
                    MsgManager.instant.JumpView("0000");
                    MsgManager.instant.UnlocokFunction("um_unlockRizhao_unity");
                    return;
                }
            }else if (viewMode == ViewMode.HandpaintedMode)
            {
                if (!IsExistOperationDTO("/zhouse/paint"))
                {
                    ShowUI(false);
                    MsgManager.instant.JumpView("0002");
                    MsgManager.instant.UnlocokFunction("um_unlockShouhui_unity");
                    return;
                }
            }
            // Switches through HouseDriver, then falls through to close the panel.
            Singleton<HouseDriver>.Instance.SwitchToMode(name2Mode[go.name], null);
        }
        ShowUI(false);
    }

    /// <summary>
    /// Toggles the panel from the MoreMode button and forces the current selection to be cleared.
    /// </summary>
    public void ShowMode(GameObject go)
    {
        ShowUI(!isShow);
        SelectHelper.ForceDeSelect();
    }

    public void ShowMode(bool isShow)
    {
        ShowUI(isShow);
    }

    public void showModeUI(bool tbool)
    {
        mode.gameObject.SetActive(tbool);
    }

}
