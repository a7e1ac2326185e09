/*
 * Drives a numeric keypad panel that edits the dimensions of one selected item in millimetres.
 * Display takes an IEdit, fills tapLabel2Value and oldTapLabel2Value from its parameter values,
 * shows one toggle per parameter and opens on the toggle at keyindex. Key presses and Bluetooth
 * strings build inputValue, and SetValue writes it into tapLabel2Value for the active tab. Ok
 * takes the difference from the loaded value in metres, passes it to Execute, reloads both maps
 * and moves on to the next tab. Close hands every tab value to SelectHelper.currentEdit.ApplyEdit,
 * hides the panel and destroys the line and label built for suspended ceilings.
 */
using UnityEngine.UI;
using UnityEngine;
using DG;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using QuateDor.ZHouse.UI;
using System;
using DG.Tweening;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Utils;
using QuateDor.ZHouse.Models.Interface;
using UIControl;
using VelnerexRuntime;

public class NumkeyUI : MonoBehaviour
{
    /// <summary>
    /// Line object drawn across the selected ceiling margin; Display creates it only for a
    /// SuspendedCeilingController, and Close destroys it.
    /// </summary>
    GameObject margin;
    /// <summary>
    /// Floating text that shows the typed margin value beside margin; it is created and destroyed
    /// together with margin.
    /// </summary>
    Text label;

    /// <summary>
    /// Index of the tab clicked last; Ok increments it to move the selection to the following tab.
    /// </summary>
    private int tapcount = 0;
    /// <summary>
    /// Assigned in Awake, so Instance stays null until this component has woken.
    /// </summary>
    private static NumkeyUI instance;
    /// <summary>
    /// Digits typed for the active tab; Back trims its last character, and SetValue copies it into
    /// tapLabel2Value.
    /// </summary>
    private string inputValue;

    //data
    Transform tap;
    ToggleGroup toggleGroup;
    /// <summary>
    /// Set by a tab click or by Ok, so that the next digit key starts a new value instead of
    /// appending to the shown one.
    /// </summary>
    bool focus;
    Text inputField;
    ScrollRect scrollRect;
    Button back, ok;
    Transform content;
    Transform left;
    Image leftIcon;
    Transform right;
    Image rightIcon;
    /// <summary>
    /// Maps a tab index to the value held for that tab, as a millimetre string; SetValue overwrites
    /// it while typing, and UpdateTapLabel reloads it from the edit.
    /// </summary>
    Dictionary<int, string> tapLabel2Value;
    /// <summary>
    /// Values as UpdateTapLabel loaded them; typing leaves them unchanged, so Ok can measure the
    /// change against them and failed checks can restore the display from them.
    /// </summary>
    Dictionary<int, string> oldTapLabel2Value;
    /// <summary>
    /// Parameter names of the current edit; Execute parses the entry at lastTapIndex as an
    /// EditParams enum name.
    /// </summary>
    string[] tapLabels;
    /// <summary>
    /// Tab whose value is being typed; it is read from the numeric object name of the toggle and
    /// selects the entry SetValue and Execute use.
    /// </summary>
    private int lastTapIndex;
    Text lastText;
    Button setEnterDoorBtn;
    IEdit currentEdit;
    Toggle setWallBearingToggle;
    /// <summary>
    /// False when Display was told to block length input; tabs 0 and 1 then appear greyed and start
    /// from 0.
    /// </summary>
    bool isForbidSetUI = true;
    /// <summary>
    /// Digits currently shown in inputField, without the unit suffix.
    /// </summary>
    string currentInput = string.Empty;

    /// <summary>
    /// Rich-text unit suffix appended after every value shown in inputField; ResetInputEndColor
    /// swaps its colour to grey in blocked mode and to black otherwise.
    /// </summary>
    string ENDINPUT = "<size=32><color=#000000> mm</color></size>";
    void ResetInputEndColor(string colorcode)
    {
        ENDINPUT = "<size=32><color=#" + colorcode + "> mm</color></size>";
    }
    Color normalColor = Color.white;
    /// <summary>
    /// Highlight colour for the text of the selected tab; normalColor restores the tab that was
    /// selected before.
    /// </summary>
    Color lightingColor = Config3D.DrawingColor;
    public NumkeyUI()
    {

    }
    public static NumkeyUI Instance
    {
        get
        {
            return instance;
        }
    }
    /// <summary>
    /// currentEdit serves Close, tab clicks and the bearing toggle, while Ok and Execute act on
    /// SelectHelper.currentEdit.
    /// </summary>
    public void Display(IEdit edit, int keyindex = 0, bool isForbidSetWallLengthUI = true)
    {
        currentEdit = edit;
        isForbidSetUI = isForbidSetWallLengthUI;
        // Doors get the entrance-door button, and it is clickable only when the Id does not
        // contain DOOR.
        if (edit is DoorBaseController)
        {
            setEnterDoorBtn.gameObject.SetActive(true);
            ShowSetEnterDoorBtn(!(edit as DoorBaseController).Id.Contains("DOOR"));
        }
        else
            setEnterDoorBtn.gameObject.SetActive(false);

        // For a suspended ceiling, build a hidden label and a two-point orange LineRenderer;
        // OnTapClick places and shows them over the chosen margin, and Close destroys them.
        if (edit is SuspendedCeilingController)
        {
            label = LabelHelper.Create("suspendedlabel", "400");
            label.gameObject.layer = LayerMask.NameToLayer("UI");
            label.fontSize = 20;
            label.gameObject.GetComponent<RectTransform>().position = new Vector3(label.gameObject.GetComponent<RectTransform>().position.x, label.gameObject.GetComponent<RectTransform>().position.y, -10);
            label.color = Config3D.RoomLabelColor;
            label.gameObject.SetActive(false);
            margin = new GameObject();
            margin.SetActive(false);
            margin.AddComponent<LineRenderer>();
            margin.GetComponent<LineRenderer>().material = new Material(Shader.Find("Unlit/Color"));
            margin.GetComponent<LineRenderer>().material.color = new Color(1f, 0.4f, 0.06f, 0.76f);
            margin.GetComponent<LineRenderer>().positionCount = 2;
            margin.GetComponent<LineRenderer>().widthMultiplier = 0.05f;
        }

        string[] taps = edit.EditParams;
        int[] descs = edit.EditParamsValue;
        // Loading the maps first lets the simulated click on the starting toggle below show that
        // tab's value.
        UpdateTapLabel(edit);
        if (edit != null && taps != null && descs != null)
        {
            // Every label needs exactly one value; on a mismatch the method logs and returns
            // before the panel is shown.
            if (taps.Length != descs.Length)
            {
                Debug.Log("参数不匹配");
                return;
            }
            scrollRect.horizontalNormalizedPosition = 0;
            // The scroll was just reset to the start, so the left arrow is drawn in the grey used
            // for the scroll limit.
            leftIcon.color = new Color32(0x99, 0x99, 0x99, 0xff);
            gameObject.SetActive(true);
            if (UIManager.Instance)
                UIManager.Instance.ModePanelUI.gameObject.SetActive(false);
            // Scroll arrows appear only with four or more tabs, matching the step of three tabs
            // per arrow click.
            left.gameObject.SetActive(taps.Length <= 3 ? false : true);
            right.gameObject.SetActive(taps.Length <= 3 ? false : true);
            SetTapLabel(taps);
            // keyindex picks the starting toggle; it must be below the child count, because
            // GetChild runs outside the try block.
            Toggle toggle = toggleGroup.transform.GetChild(keyindex).GetComponent<Toggle>();
            try
            {
                toggle.isOn = true;
                toggleGroup.NotifyToggleOn(toggle);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }

            // For walls, the bearing toggle mirrors the wall type, and the scroll view is
            // stretched to full width, overriding the insets SetTapLabel just set. The content is
            // shifted 50 units left per keyindex, so keyindex 2 places it at x = -100.
            if (edit is WallBaseController)
            {
                bool toggleValue = (edit as WallBaseController).Wall.Type == ComponentEnum.WallBaseBearing ? true : false;
                setWallBearingToggle.isOn = toggleValue;
                setWallBearingToggle.gameObject.SetActive(true);
                scrollRect.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
                scrollRect.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
                content.GetComponent<HorizontalLayoutGroup>().spacing = -25;
                content.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-keyindex * 50, -50.5f, 0);
            }
            // Runs the click action of the toggle, which is OnTapClick, so the starting tab gets
            // highlighted and loaded exactly as on a user click.
            UIEvent.Get<Click>(toggle.gameObject).OnAction();

            // Toggle objects are named by their index, so the name gives the tab index that
            // SetValue and Execute will use.
            lastTapIndex = int.Parse(toggle.gameObject.name);
            // Close removes this listener again, so Bluetooth values only reach the panel while it
            // is open.
            EventDispatcher.AddListener<string>("BluetoothInput", BluetoothInput);
            if (currentEdit is SuspendedCeilingController)
            {
                RefreshSetWallUI();
            }
            else
            {
                // In blocked mode the panel is greyed and shows 0 instead of the loaded value;
                // otherwise the normal orange look is restored.
                if (!isForbidSetWallLengthUI)
                {
                    ForbidSetWallLengthUI();
                    inputField.text = 0 + ENDINPUT;
                    currentInput = "0";
                }
                else
                {
                    RefreshSetWallUI();
                }
            }
        }
    }
    public void Close()
    {
        // Collects one int per tab entry; empty or non-numeric strings become 0 through TryParse.
        List<int> listValue = new List<int>();
        foreach (var item in tapLabel2Value)
        {
            int val = 0;
            int.TryParse(item.Value, out val);
            listValue.Add(val);
        }
        // Values go to SelectHelper.currentEdit rather than currentEdit, and nothing is applied
        // when no item is selected.
        if (SelectHelper.currentEdit != null)
        {
            SelectHelper.currentEdit.ApplyEdit(listValue.ToArray());
        }
        if (toggleGroup)
            toggleGroup.SetAllTogglesOff();
        // margin and label exist only after a suspended-ceiling Display; the checks cover every
        // other case, including the Close call at the end of Start.
        if (margin != null)
        {
            Destroy(margin.GetComponent<LineRenderer>().material);
            Destroy(margin);
        }
        if (label != null)
            Destroy(label.gameObject);
        gameObject.SetActive(false);
        if (UIManager.Instance)
            UIManager.Instance.ModePanelUI.gameObject.SetActive(true);
        // Unsubscribes the handler added in Display, then clears currentEdit, so the bearing
        // toggle and tab clicks no longer reach the item.
        EventDispatcher.RemoveListener<string>("BluetoothInput", BluetoothInput);
        currentEdit = null;
    }
    private void Awake()
    {
        // The maps are created here because Start ends with Close, which enumerates
        // tapLabel2Value.
        instance = this;
        tapLabel2Value = new Dictionary<int, string>();
        oldTapLabel2Value = new Dictionary<int, string>();
    }
    private void Start()
    {
        // Controls are found by fixed child paths, so renaming or moving a child in the prefab
        // breaks these lookups.
        tap = transform.Find("Tap");
        inputField = transform.Find("Input/InputField/Text").GetComponent<Text>();
        back = transform.Find("Number/Back").GetComponent<Button>();
        back.onClick.AddListener(Back);
        Transform key = transform.Find("Number/Key");
        // The object name of each key button is the text NumClick appends, so those objects are
        // named by their digit.
        Button[] buttons = key.GetComponentsInChildren<Button>();
        foreach (var btn in buttons)
        {
            UIEvent.Get<Click>(btn.gameObject).action = NumClick;
        }
        ok = transform.Find("Number/OK").GetComponent<Button>();
        ok.onClick.AddListener(Ok);
        setEnterDoorBtn = transform.Find("setEnterDoorBtn").GetComponent<Button>();
        setEnterDoorBtn.onClick.AddListener(OnSetEnterDoor);
        scrollRect = transform.Find("Tap/ScrollView").GetComponent<ScrollRect>();
        content = transform.Find("Tap/ScrollView/Viewport/Content");
        toggleGroup = content.GetComponent<ToggleGroup>();
        setWallBearingToggle = content.Find("setWallBearingToggle").GetComponent<Toggle>();
        // Every child of the toggle group except the bearing toggle is a tab and gets OnTapClick;
        // += keeps any action already attached.
        foreach (var item in toggleGroup.transform)
        {

            Transform itemTran = (Transform)item;
            if (itemTran.gameObject == setWallBearingToggle.gameObject)
            {
                UIEvent.Get<Click>(itemTran.gameObject).action += OnSetWallBearing;
            }
            else
            {
                UIEvent.Get<Click>(itemTran.gameObject).action += OnTapClick;
            }
        }
        left = transform.Find("Tap/Left");
        leftIcon = left.GetComponentInChildren<Image>();
        right = transform.Find("Tap/Right");
        rightIcon = right.GetComponentInChildren<Image>();
        // Scrolls back by the share of three tabs over 0.3 seconds; with 6 tabs the step is 3 / 6
        // = 0.5, so 0.8 tweens to 0.3. Below 0.05 the click does nothing.
        UIEvent.Get<Click>(left.gameObject).action = (go) =>
         {
             float value = scrollRect.horizontalNormalizedPosition;
             if (value < 0.05f)
                 return;
             float valueOffset = 3f / tapLabel2Value.Count;
             DOTween.To(v =>
             {
                 scrollRect.horizontalNormalizedPosition = v;
             }, value, value - valueOffset, 0.3f);
         };
        // Mirror of the left arrow: it steps forward by 3 / tab count and ignores clicks above
        // 0.95.
        UIEvent.Get<Click>(right.gameObject).action = (go) =>
        {
            float value = scrollRect.horizontalNormalizedPosition;
            if (value > 0.95f)
                return;
            float valueOffset = 3f / tapLabel2Value.Count;
            DOTween.To(v =>
            {
                scrollRect.horizontalNormalizedPosition = v;
            }, value, value + valueOffset, 0.3f);
        };
        // Each arrow turns grey once the scroll reaches its end and white otherwise; the white
        // check avoids reassigning an unchanged colour.
        scrollRect.onValueChanged.AddListener(v =>
        {
            if (v.x <= 0)
            {
                leftIcon.color = (Color32)new Color32(0x99, 0x99, 0x99, 0xff);
            }
            else
            {
                if (leftIcon.color != Color.white)
                    leftIcon.color = Color.white;
            }

            if (v.x >= 1)
            {
                rightIcon.color = (Color32)new Color32(0x99, 0x99, 0x99, 0xff);
            }
            else
            {
                if (rightIcon.color != Color.white)
                    rightIcon.color = Color.white;
            }
        });

        // Closing here leaves the panel hidden until Display is called.
        Close();
    }
    void OnSetWallBearing(GameObject go)
    {
        // Click handler of the bearing toggle: it passes the toggle state to the current wall,
        // then calls WMgr.UpdateWallBearing; for other edits it does nothing.
        if (currentEdit is WallBaseController)
        {
            WallBaseController edit = currentEdit as WallBaseController;
            edit.SetWallBearing(setWallBearingToggle.isOn);
            Singleton<HouseDriver>.Instance.WMgr.UpdateWallBearing();
        }
    }
    void RefreshUIData()
    {
        // Redraws the shown value with the current suffix, so a colour change from
        // ResetInputEndColor becomes visible.
        inputField.text = currentInput + ENDINPUT;
    }
    /// <summary>
    /// 禁止设置墙长
    /// </summary>
    public void ForbidSetWallLengthUI()
    {
        // Shows the Image overlay and sets the OK button and input text to 0.4 grey, then redraws
        // so the grey suffix applies at once.
        transform.Find("Image").gameObject.SetActive(true);
        transform.Find("Number/OK").GetComponent<Image>().color = new Color(0.4f,0.4f,0.4f,1);
        transform.Find("Input/InputField/Text").GetComponent<Text>().color = new Color(0.4f, 0.4f, 0.4f, 1);
        ResetInputEndColor("666666");
        RefreshUIData();
    }
    public void RefreshSetWallUI()
    {
        // Reverses ForbidSetWallLengthUI: hides the overlay and sets OK and the input text to
        // orange 247, 107, 27. The text is not redrawn here, so the black suffix appears with the
        // next write to inputField.
        transform.Find("Image").gameObject.SetActive(false);
        transform.Find("Number/OK").GetComponent<Image>().color = new Color(247.0f / 255.0f, 107.0f / 255.0f, 27.0f / 255.0f, 1.0f);
        transform.Find("Input/InputField/Text").GetComponent<Text>().color = new Color(247.0f / 255.0f, 107.0f / 255.0f, 27.0f / 255.0f, 1.0f);
        ResetInputEndColor("000000");
    }
    public void Update()
    {
        // Every left mouse release passes the panel rectangle to UIUtility.AutoHide.
        if (Input.GetMouseButtonUp(0))
        {
            UIUtility.AutoHide(transform as RectTransform);
        }
    }
    /// <summary>
    /// 展开间距的时候刷新UI颜色，0，1的label
    /// </summary>
    void RefreshUIColor(int index,bool isForbidSetUI)
    {
        // Acts only in blocked mode, where tabs 0, 1 and 5 go grey and all other tabs go orange;
        // in normal mode the colours are left as they are.
        if (!isForbidSetUI)
        {
            switch (index)
            {
                case 0:
                    ForbidSetWallLengthUI();
                    break;
                case 1:
                    ForbidSetWallLengthUI();
                    break;
                case 5:
                    ForbidSetWallLengthUI();
                    break;
                default:
                    RefreshSetWallUI();
                    break;
            }
        }

    }

    void OnTapClick(GameObject obj)
    {
        // Recorded so that Ok knows which tab to advance from.
        tapcount = int.Parse(obj.name);
        // The next digit key replaces the loaded value instead of appending to it.
        focus = true;
        EventSystem.current.SetSelectedGameObject(inputField.gameObject);
        // Restores the previous tab text to white before highlighting the clicked one.
        if (lastText)
            lastText.color = normalColor;
        lastText = obj.GetComponentInChildren<Text>();
        if (lastText)
            lastText.color = lightingColor;

        //前台清空
        inputField.text = string.Empty;
        int idx = int.Parse(obj.name);
        // A stored value is shown truncated to an integer, so 1234.6 shows as 1234. Without one,
        // inputValue is cleared and the input stays empty.
        if (tapLabel2Value.ContainsKey(idx) && !string.IsNullOrEmpty(tapLabel2Value[idx]))
        {
            inputValue = tapLabel2Value[idx];
            RefreshUIColor(idx,isForbidSetUI);
            inputField.text = (int)(float.Parse(inputValue)) + ENDINPUT;
            currentInput = (int)(float.Parse(inputValue)) + string.Empty; 
            if (currentEdit is SuspendedCeilingController)
            {
                RefreshSetWallUI();
            }
            else
            {
                // In blocked mode, tabs 0 and 1 show 0, while tapLabel2Value and inputValue keep
                // the loaded value.
                if (!isForbidSetUI)
                {
                    switch (idx)
                    {
                        case 0:
                            inputField.text = 0 + ENDINPUT;
                            currentInput = "0";
                            break;
                        case 1:
                            inputField.text = 0 + ENDINPUT;
                            currentInput = "0";
                            break;
                        default:
                            break;
                    }
                }
            }

        }
        else inputValue = string.Empty;
        lastTapIndex = idx;

        SuspendedCeilingController currentEditSuspend = currentEdit as SuspendedCeilingController;
        // Tabs 0 to 3 each start the line at a named side of the ceiling prefab and run it along
        // that side's local up axis for the matching ChildSize. The label goes halfway along,
        // lowered by Config3D.RoomY; any other tab hides both.
        if (currentEdit is SuspendedCeilingController)
        {
            switch (idx)
            {
                case 0:
                    margin.GetComponent<LineRenderer>().SetPosition(0, currentEditSuspend.Prefab().Find("SquareCeiling-top").position);
                    margin.GetComponent<LineRenderer>().SetPosition(1, currentEditSuspend.Prefab().Find("SquareCeiling-top").rotation * new Vector3(0, ((currentEditSuspend.BoundComponent) as Furniture).ChildSizeUP, 0) + currentEditSuspend.Prefab().Find("SquareCeiling-top").position);
                    margin.SetActive(true);
                    LabelHelper.Update("suspendedlabel", currentEditSuspend.Prefab().Find("SquareCeiling-top").rotation * new Vector3(((currentEditSuspend.BoundComponent) as Furniture).ChildSizeUP / 2, ((currentEditSuspend.BoundComponent) as Furniture).ChildSizeUP / 2, 0) + currentEditSuspend.Prefab().Find("SquareCeiling-top").position - new Vector3(0, Config3D.RoomY));
                    label.text = inputValue;
                    label.gameObject.SetActive(true);
                    break;
                case 1:
                    margin.GetComponent<LineRenderer>().SetPosition(0, currentEditSuspend.Prefab().Find("SquareCeiling-right").position);
                    margin.GetComponent<LineRenderer>().SetPosition(1, currentEditSuspend.Prefab().Find("SquareCeiling-right").rotation * new Vector3(0, ((currentEditSuspend.BoundComponent) as Furniture).ChildSizeRight, 0) + currentEditSuspend.Prefab().Find("SquareCeiling-right").position);
                    margin.SetActive(true);
                    LabelHelper.Update("suspendedlabel", currentEditSuspend.Prefab().Find("SquareCeiling-right").rotation * new Vector3(((currentEditSuspend.BoundComponent) as Furniture).ChildSizeRight / 2, ((currentEditSuspend.BoundComponent) as Furniture).ChildSizeRight / 2, 0) + currentEditSuspend.Prefab().Find("SquareCeiling-right").position - new Vector3(0, Config3D.RoomY));
                    label.text = inputValue;
                    label.gameObject.SetActive(true);
                    break;
                case 2:
                    margin.GetComponent<LineRenderer>().SetPosition(0, currentEditSuspend.Prefab().Find("SquareCeiling-down").position);
                    margin.GetComponent<LineRenderer>().SetPosition(1, currentEditSuspend.Prefab().Find("SquareCeiling-down").rotation * new Vector3(0, ((currentEditSuspend.BoundComponent) as Furniture).ChildSizeDown, 0) + currentEditSuspend.Prefab().Find("SquareCeiling-down").position);
                    margin.SetActive(true);
                    LabelHelper.Update("suspendedlabel", currentEditSuspend.Prefab().Find("SquareCeiling-down").rotation * new Vector3(((currentEditSuspend.BoundComponent) as Furniture).ChildSizeDown / 2, ((currentEditSuspend.BoundComponent) as Furniture).ChildSizeDown / 2, 0) + currentEditSuspend.Prefab().Find("SquareCeiling-down").position - new Vector3(0, Config3D.RoomY));
                    label.text = inputValue;
                    label.gameObject.SetActive(true);
                    break;
                case 3:
                    margin.GetComponent<LineRenderer>().SetPosition(0, currentEditSuspend.Prefab().Find("SquareCeiling-left").position);
                    margin.GetComponent<LineRenderer>().SetPosition(1, currentEditSuspend.Prefab().Find("SquareCeiling-left").rotation * new Vector3(0, ((currentEditSuspend.BoundComponent) as Furniture).ChildSizeLeft, 0) + currentEditSuspend.Prefab().Find("SquareCeiling-left").position);
                    margin.SetActive(true);
                    LabelHelper.Update("suspendedlabel", currentEditSuspend.Prefab().Find("SquareCeiling-left").rotation * new Vector3(((currentEditSuspend.BoundComponent) as Furniture).ChildSizeLeft / 2, ((currentEditSuspend.BoundComponent) as Furniture).ChildSizeLeft / 2, 0) + currentEditSuspend.Prefab().Find("SquareCeiling-left").position - new Vector3(0, Config3D.RoomY));
                    label.text = inputValue;
                    label.gameObject.SetActive(true);
                    break;
                default:
                    margin.SetActive(false);
                    label.gameObject.SetActive(false);
                    break;
            }
        }
        else
        {
            // Other edits only announce the selected tab index through PropertyChange.
            EventDispatcher.Trigger<int>("PropertyChange", idx);
        }



    }

    void SetTapLabel(string[] taps)
    {
        // An empty or null list leaves the previous labels and visible tabs in place.
        if (taps == null || taps.Length == 0)
            return;
        tapLabels = taps;
        int tapsLength = taps.Length;
        // Inactive Text components are included, so hidden tabs are relabelled too; there must be
        // at least as many Text components as taps.
        Text[] labels = tap.GetComponentsInChildren<Text>(true);
        for (int i = 0; i < taps.Length; i++)
        {
            labels[i].text = taps[i];
        }
        for (int i = 0; i < content.childCount; i++)
        {
            // Only the first taps.Length children of content stay visible, so tab i always matches
            // label i.
            content.GetChild(i).gameObject.SetActive(i < tapsLength ? true : false);
        }

        //修改边界
        float width = (transform as RectTransform).rect.width * 0.5f;
        float off = width - tapsLength * 102.5f;
        if (off < 58f)
            off = 58;
        scrollRect.GetComponent<RectTransform>().offsetMax = new Vector2(-off, 0);
        scrollRect.GetComponent<RectTransform>().offsetMin = new Vector2(off, 0);
        content.GetComponent<HorizontalLayoutGroup>().spacing = 5;
    }
    void Back()
    {
        // Drops the last typed character and stores the result; if nothing is typed, nothing
        // happens.
        if (!string.IsNullOrEmpty(inputValue))
        {
            inputValue = inputValue.Remove(inputValue.Length - 1, 1);
            SetValue(inputValue);
        }
    }
    void Clean()
    {
        // Stores an empty value for the active tab, so Close would apply 0 for it.
        inputValue = string.Empty;
        SetValue(inputValue);
    }
    void NumClick(GameObject go)
    {
        // The first key after a tab click or Ok starts a new value, so with 2400 shown, pressing 3
        // then 0 gives 30 rather than 240030.
        if (focus)
        {
            inputValue = string.Empty;
            focus = false;
        }
        inputValue += go.name;
        SetValue(inputValue);
    }

    void Ok()
    {
        if (SelectHelper.currentEdit == null) return;
        focus = true;
        // The offset is typed minus loaded millimetres times 0.001, so changing 2400 to 2700
        // passes 0.3 as offset and 2700 as inputVal.
        float oldValue = float.Parse(oldTapLabel2Value[lastTapIndex]);
        float inputVal;
        float.TryParse(tapLabel2Value[lastTapIndex], out inputVal);
        float value = (inputVal - oldValue) * 0.001f;
        Execute(value, inputVal);
        // Reloads both maps from the edit, so the next Ok measures from the values just applied.
        UpdateTapLabel(SelectHelper.currentEdit);
  
        // Ceilings and other edits both advance to the next tab while one exists, scrolling right
        // by three tabs' share once past index 2.
        if(SelectHelper.currentEdit is SuspendedCeilingController)
        {
            ++tapcount;
            if (tapcount < SelectHelper.currentEdit.EditParamsValue.Length&&toggleGroup.transform.GetChild(tapcount)!=null)
            {
                OnTapClick(toggleGroup.transform.GetChild(tapcount).gameObject);
                toggleGroup.transform.GetChild(tapcount).gameObject.GetComponent<Toggle>().isOn = true;
                if(tapcount>2)
                {
                    float temp = scrollRect.horizontalNormalizedPosition;
                    float valueoffset = 3f / tapLabel2Value.Count;
                    if (temp <= 0.95f)
                    DOTween.To(v =>
                    {
                        scrollRect.horizontalNormalizedPosition = v;
                    }, temp, temp + valueoffset, 0.3f);
                }

                // When the next tab is margin 1 to 3, the margin just applied is copied in as its
                // pending value with a plain mm suffix, so pressing Ok again applies the same
                // margin to the next side.
                if (tapcount < 4)
                {
                    inputField.text = inputVal + " mm";
                    tapLabel2Value[tapcount] = inputVal.ToString();
                }
            }
        }
        else
        {
            ++tapcount;
            if (tapcount < SelectHelper.currentEdit.EditParamsValue.Length && toggleGroup.transform.GetChild(tapcount) != null)
            {
                OnTapClick(toggleGroup.transform.GetChild(tapcount).gameObject);
                toggleGroup.transform.GetChild(tapcount).gameObject.GetComponent<Toggle>().isOn = true;
                if (tapcount > 2)
                {
                    float temp = scrollRect.horizontalNormalizedPosition;
                    if (temp > 0.95f)
                        return;
                    float valueoffset = 3f / tapLabel2Value.Count;
                    DOTween.To(v =>
                    {
                        scrollRect.horizontalNormalizedPosition = v;
                    }, temp, temp + valueoffset, 0.3f);
                }
            }
        }
        
    }

    public void UpdateTapLabel(IEdit edit)
    {
        // Walls and fictitious walls without a Wall leave both maps unchanged.
        if (edit == null || edit.EditParams == null || edit.EditParamsValue == null)
            return;
        if (edit is WallBaseController)
        {
            if ((edit as WallBaseController).Wall == null)
                return;
        }
        else if (edit is FictitiousWallBaseController)
        {
            FictitiousWallBaseController fictitiousWallBaseController = edit as FictitiousWallBaseController;
            if (fictitiousWallBaseController.Wall==null)
                return;
        }
        string[] taps = edit.EditParams;
        int[] descs = edit.EditParamsValue;
        // Both maps are cleared and refilled, so loaded and current values agree again after every
        // load.
        tapLabel2Value.Clear();
        oldTapLabel2Value.Clear();
        if (edit is WallBaseController)
        {
            // Walls and fictitious walls take their values from EditParamsValueMeath instead of
            // EditParamsValue; every other edit copies EditParamsValue directly.
            var descMeasure = (edit as WallBaseController).EditParamsValueMeath(true, true);
            for (var i = 0; i < descMeasure.Length; ++i)
            {
                tapLabel2Value[i] = descMeasure[i].ToString();
                oldTapLabel2Value[i] = tapLabel2Value[i];
            }
        }
        else if (edit is FictitiousWallBaseController)
        {
            FictitiousWallBaseController fictitiousWallBaseController = edit as FictitiousWallBaseController;
            var tapValue = fictitiousWallBaseController.EditParamsValueMeath(true);
            for (int i = 0; i < tapValue.Length; ++i)
            {
                tapLabel2Value[i] = tapValue[i].ToString();
                oldTapLabel2Value[i] = tapLabel2Value[i];
            }
        }
        else
        {
            for (int i = 0; i < descs.Length; i++)
            {
                tapLabel2Value[i] = descs[i].ToString();
                oldTapLabel2Value[i] = tapLabel2Value[i];
            }
        }
    }
    void Execute(float offset,float inputVal)
    {
        // Applies offset in metres, or inputVal in millimetres, to the selected edit, depending on
        // the EditParams name of the active tab.
        if (lastTapIndex != -1)
        {
            string key = tapLabels[lastTapIndex];
            IEdit edit = SelectHelper.currentEdit;
            // Enum.Parse throws if the tab label is not an EditParams name, so labels must match
            // enum members exactly.
            EditParams editParams = (EditParams)Enum.Parse(typeof(EditParams), key);
            // The success message is shown before any limit check; a rejected value shows its own
            // message after it.
            UIPage.ShowPage<DebugShow>("修改成功");
            // Ceiling parameters are set as absolute sizes, so 300 mm becomes 0.3, and EditSave
            // then stores the ceiling.
            if (SelectHelper.currentEdit is SuspendedCeilingController)
            {
                SuspendedCeilingController currentEditSuspend = edit as SuspendedCeilingController;
                switch (editParams)
                {
                    case EditParams.边距1:
                        ((currentEditSuspend.BoundComponent) as Furniture).ChildSizeUP = inputVal * 0.001f;
                        break;
                    case EditParams.边距2:
                        ((currentEditSuspend.BoundComponent) as Furniture).ChildSizeRight = inputVal * 0.001f;
                        break;
                    case EditParams.边距3:
                        ((currentEditSuspend.BoundComponent) as Furniture).ChildSizeDown = inputVal * 0.001f;
                        break;
                    case EditParams.边距4:
                        ((currentEditSuspend.BoundComponent) as Furniture).ChildSizeLeft = inputVal * 0.001f;
                        break;
                    case EditParams.高度:
                        currentEditSuspend.BoundComponent.Size.y = inputVal * 0.001f;
                        break;
                    default:
                        break;
                }
                currentEditSuspend.EditSave();
            }
            else
            {
                switch (editParams)
                {
                    case EditParams.墙长:
                    case EditParams.长度:
                    case EditParams.宽度:
                        // Lengths above 999999 mm are rejected. For beams the limit is MaxLength
                        // in millimetres, so MaxLength 3.2 allows up to 3200, and a rejection
                        // restores the old value as digits only.
                        if (inputVal > 999999f)
                        {
                            UIPage.ShowPage<DebugShow>("已超出最大长度");
                            return;
                        }
                        if (edit is BeamBaseController && (edit as BeamBaseController).MaxLength * 1000 < inputVal)
                        {
                            UIPage.ShowPage<DebugShow>("无法超出当前墙体长度");
                            inputField.text = ((int)float.Parse(oldTapLabel2Value[lastTapIndex])).ToString();
                            return;
                        }
                        IOffsetLength i_length = edit as IOffsetLength;
                        if (i_length != null)
                        {
                            // The draw action type is set before OffsetLength, so the length
                            // change is recorded as input-driven drawing.
                            Singleton<HouseDrawingModel>.Instance.drawActionType = DrawActionType.InputDataDraw;
                            i_length.OffsetLength(offset);
                        }
                        break;
                    case EditParams.墙厚:
                    case EditParams.厚度:
                        IOffsetWidth i_width = edit as IOffsetWidth;
                        if (i_width != null)
                        {
                            i_width.OffsetWidth(offset);
                        }
                        break;
                    case EditParams.墙高:
                    case EditParams.高度:
                        IOffsetHeight i_height = edit as IOffsetHeight;
                        ///判断提示
                        if (HouseHelper.House.GetCurrentWalls().Count > 0 && edit is BoundComponentController)
                        {
                            float calcEx = 0.001f;
                            WallBase wallBase = HouseHelper.House.GetCurrentWalls()[0];
                            if (inputVal - wallBase.Height * 1000 > calcEx)
                            {
                                UIPage.ShowPage<DebugShow>("无法超出当前墙体高度");
                                inputField.text = ((int)float.Parse(oldTapLabel2Value[lastTapIndex])).ToString();
                                return;
                            }
                        }

                        if (i_height != null)
                        {
                            i_height.OffsetHeight(offset);
                        }

                        break;
                    case EditParams.边距:
                    case EditParams.边距1:
                        IOffsetHMargin i_hmargin = edit as IOffsetHMargin;
                        if (i_hmargin != null)
                        {
                            i_hmargin.OffsetHMargin(offset);
                        }
                        break;
                    case EditParams.边距2:
                        IOffsetVMargin i_vmargin = edit as IOffsetVMargin;
                        if (i_vmargin != null)
                        {
                            i_vmargin.OffsetVMargin(offset);
                        }
                        break;
                    case EditParams.台面:
                        IOffsetTableBorad i_table = edit as IOffsetTableBorad;
                        if (i_table != null)
                        {
                            i_table.OffsetTableBorad(offset);
                        }
                        break;
                    case EditParams.距地:
                        // Wall furniture must fit under the last wall, so a 2.8 wall and a 0.6
                        // item allow a floor distance of up to 2200.
                        if (edit is TheWallFurnitureController)
                        {
                            TheWallFurnitureController wallFurnitureController = edit as TheWallFurnitureController;
                            float itemHeight = wallFurnitureController.BoundComponent.Size.y * 1000;
                            float temp = float.Parse(tapLabel2Value[lastTapIndex]);
                            if (temp > Singleton<HouseDriver>.Instance.WMgr.LastWallBase().Height * 1000 - itemHeight)
                            {
                                UIPage.ShowPage<DebugShow>("超出限制高度");
                                inputField.text = ((int)float.Parse(oldTapLabel2Value[lastTapIndex])).ToString();
                                return;
                            }
                        }
                        IOffsetDistance2Floor i_distance = edit as IOffsetDistance2Floor;
                        if (i_distance != null)
                        {
                            i_distance.OffsetDistance2Floor(offset);
                        }
                        break;
                    case EditParams.距顶:
                        // Uses the same bound as the floor distance and applies it through
                        // OffsetDistance2Floor; edits that are not a FurnitureController are left
                        // unchanged.
                        if (edit is FurnitureController)
                        {
                            FurnitureController furnitureController = edit as FurnitureController;
                            float itemHeight1 = furnitureController.BoundComponent.Size.y * 1000;
                            float typedDistance2Floor = float.Parse(tapLabel2Value[lastTapIndex]);
                            if (typedDistance2Floor > Singleton<HouseDriver>.Instance.WMgr.LastWallBase().Height * 1000 - itemHeight1)
                            {
                                UIPage.ShowPage<DebugShow>("低于限制高度");
                                inputField.text = ((int)float.Parse(oldTapLabel2Value[lastTapIndex])).ToString();
                                return;
                            }
                            furnitureController.OffsetDistance2Floor(offset);
                        }

                        break;
                    case EditParams.深度:
                        IOffsetDepth i_depth = edit as IOffsetDepth;
                        if (i_depth != null)
                        {
                            i_depth.OffsetDepth(offset);
                        }
                        break;
                    case EditParams.直径:
                        IOffsetDiameter i_diameter = edit as IOffsetDiameter;
                        i_diameter.OffsetDiameter(offset);
                        break;
                    case EditParams.墙长备注:
                        IRemarkLength i_remarklength = edit as IRemarkLength;
                        i_remarklength.RemarkLength(offset);
                        break;
                    case EditParams.踏步宽:
                        IStepWidth i_stepwidth = edit as IStepWidth;
                        if (i_stepwidth != null)
                        {
                            i_stepwidth.OffsetStepWidth(offset);
                        }
                        break;
                    case EditParams.踏步高:
                        IStepHeight i_stepheight = edit as IStepHeight;
                        if(i_stepheight!=null)
                        {
                            i_stepheight.OffsetStepHeight(offset);
                        }
                        break;
                    case EditParams.地板长度:
                        IPavingLength i_pavinglength = edit as IPavingLength;
                        if(i_pavinglength!=null)
                        {
                            i_pavinglength.PavingLength(offset);
                        }
                        break;
                    case EditParams.地板宽度:
                        IPavingWidth i_pavingwidth = edit as IPavingWidth;
                        if(i_pavingwidth!=null)
                        {
                            i_pavingwidth.PavingWidth(offset);
                        }
                        break;
  
                    // Parameters with no case here are only logged.
                    default:
                        Debug.Log("error edit");
                        break;
                }
            }
            // Bound components refresh their data after any change, and the bearing state is
            // updated for every edit.
            if (currentEdit is BoundComponentController)
            {
                ((BoundComponentController) currentEdit).RefreshData();
            }
            Singleton<HouseDriver>.Instance.WMgr.UpdateWallBearing();
        }
    }
    void BluetoothInput(string value)
    {
        float val = 0;
        float.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out val);
        // Zero or unparsable input is ignored; otherwise the value goes through Round2Int and
        // becomes the active tab's value, just like typed digits.
        if (val != 0)
        {
            inputValue = val.Round2Int().ToString();
            SetValue(inputValue);
        }
    }
    void SetValue(string value)
    {
        // Single write path for typed values: it updates the display, currentInput and the entry
        // of the active tab, which Ok and Close read.
        inputField.text = value + ENDINPUT;
        currentInput = value;
        tapLabel2Value[lastTapIndex] = value;
    }

    void OnSetEnterDoor()
    {
        // Asks for confirmation first; only the yes button sends SETENTERDOOR with the Id of the
        // selected door.
        MessageBoxUI.Instance.Display(string.Empty, "是否确定设置为入户门？", "<size=24><color=#999999>注：设置后将无法取消</color></size>",
            "是", "否", () =>
             {
                 EventDispatcher.Trigger<string>("SETENTERDOOR", (SelectHelper.currentEdit as DoorBaseController).Id);//设置入户门
             }, null
         );
    }

    public void ShowSetEnterDoorBtn(bool enabled)
    {
        // Disabling the button also hides its first child.
        setEnterDoorBtn.interactable = enabled;
        setEnterDoorBtn.transform.GetChild(0).gameObject.SetActive(enabled);
    }
}
