/*
 * Lets the user rename a room by picking from two tabbed lists of preset names or by typing a
 * custom name, and adds a numeric suffix when the chosen name collides with other rooms on the
 * current level. SetRoomController is the entry point: it stores the room being edited and slides
 * the name panel in. A click on a name, or OK in the custom box, goes through SetRoomName, which
 * runs a rename command, records an undo step, ends editing and closes both panels. The controller
 * field is shared by all of these steps and is cleared after each rename or cancel, so a rename
 * needs SetRoomController to have been called first.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse.UI;

public class RoomEditUI : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so Instance returns the most recently woken component.
    /// </summary>
    private static RoomEditUI instance;

    // 常见房间名字列表
    private string[] CommonRoomName = { "客餐厅", "客厅", "餐厅", "主卧", "次卧", "儿童房", "书房", "厨房", "主卫", "次卫", "阳台", "门厅" };
    // 其他房间名字列表
    private string[] OtherRoomName = { "老人房", "保姆房", "衣帽间", "储物间", "玄关", "走廊", "露台", "客卫", "中厨", "西厨", "多功能室", "+自定义" };

    /// <summary>
    /// Room under edit, set by SetRoomController and reset to null after every rename or cancel.
    /// </summary>
    private RoomController controller;
    // 房间名字TabUI面板
    private RectTransform roomNameTabUI;
    // 自定义房间名字UI面板
    private RectTransform customRoomNameUI;
    // 自定义房间名字Bg
    private RectTransform customRoomNameUIBg;
    // 常见or其他房间名字的Tap分组
    private ToggleGroup tap;
    // 常见房间名字Tap页
    private Toggle commonRoomNamesTG;
    // 其他房间名字Tap页
    private Toggle otherRoomNamesTg;
    // 常见房间名字
    private RectTransform commonRoomNames;
    // 其他房间名字
    private RectTransform otherRoomNames;
    // 点击区域
    private RectTransform touchRect;
    // 点空白处关闭房间TabUI
    private RectTransform Bg;
    // 是否显示房间名字TabUI
    private bool isShowRoomName;
    // 是否显示自定义房间名字
    private bool isShowCustomRoomName;
    // 房间昵称输入框
    private InputField InputFieldNickName;
    private Button CancelBtn;
    private Button OKBtn;

    public static RoomEditUI Instance
    {
        get
        {
            return instance;
        }
    }

    private void Awake()
    {
        // Every part is found by hierarchy path, so a renamed or missing child makes the next
        // GetComponent or member access throw.
        instance = this;
        roomNameTabUI = transform.Find("RoomNameTabUI") as RectTransform;
        customRoomNameUI = transform.Find("CustomRoomNameUI") as RectTransform;
        customRoomNameUIBg = transform.Find("CustomRoomNameUI/Bg") as RectTransform;
        commonRoomNames = transform.Find("RoomNameTabUI/CommonRoomNames") as RectTransform;
        otherRoomNames = transform.Find("RoomNameTabUI/OtherRoomNames") as RectTransform;
        // The other-names list starts hidden, so the common tab is what shows first.
        otherRoomNames.gameObject.SetActive(false);
        tap = transform.Find("RoomNameTabUI/Tap").GetComponent<ToggleGroup>();
        commonRoomNamesTG = transform.Find("RoomNameTabUI/Tap/commonRoomName").GetComponent<Toggle>();
        otherRoomNamesTg = transform.Find("RoomNameTabUI/Tap/otherRoomName").GetComponent<Toggle>();
        touchRect = transform.Find("RoomNameTabUI/TouchRect") as RectTransform;
        Bg = transform.Find("Bg") as RectTransform;
        InputFieldNickName = transform.Find("CustomRoomNameUI/Bg/InputFieldNickName").GetComponent<InputField>();
        if (customRoomNameUIBg != null)
        {
            // Raises the custom-name box by half its height plus 60; a box 400 high moves up 260.
            customRoomNameUIBg.anchoredPosition += new Vector2(0, customRoomNameUIBg.sizeDelta.y * 0.5f + 60f);
        }
        //确定按钮
        OKBtn = transform.Find("CustomRoomNameUI/Bg/OKBtn").GetComponent<Button>();
        OKBtn.onClick.AddListener(OnOk);
        //取消按钮
        CancelBtn = transform.Find("CustomRoomNameUI/Bg/CancelBtn").GetComponent<Button>();
        CancelBtn.onClick.AddListener(OnCancle);
    }

    // Use this for initialization
    void Start()
    {
        Init();
    }

    // Update is called once per frame
    void Update()
    {
        //鼠标点下
        if (Input.GetMouseButtonDown(0))
        {
            // While the user guide is active, clicks outside the panel never close it.
            if (UserGuide.Instance.IsActive()) { return; }
            //如果不在TouchRect区域内则关闭房间TabUI
            if (!RectTransformUtility.RectangleContainsScreenPoint(touchRect, Input.mousePosition, UIManager.Instance.UICamera))
            {
                // A press outside TouchRect, tested with the UI camera, closes the name panel only
                // when it is open.
                if (isShowRoomName)
                {
                    ShowRoomTabUI(false);
                }
            }
        }
    }

    public static List<string> markRoom = new List<string>() { "主卧", "次卧", "书房", "儿童房", "老人房", "保姆房", "衣帽间", "储物间" };

    // 初始化
    void Init()
    {
        //设置常见房间名字
        for (int i = 0; i < CommonRoomName.Length; i++)
        {
            // 设置文本
            StartCoroutine(SetText(commonRoomNames.GetChild(i).GetComponent<Text>(), CommonRoomName[i], commonRoomNames));
        }
        // As in the loop above, names are written to children by index, so each list needs at
        // least twelve children; the texts are filled by coroutines that wait for the end of the
        // frame.
        for (int i = 0; i < OtherRoomName.Length; i++)
        {
            // 设置文本
            StartCoroutine(SetText(otherRoomNames.GetChild(i).GetComponent<Text>(), OtherRoomName[i], otherRoomNames));
        }
        //Tap
        commonRoomNamesTG.onValueChanged.AddListener((isActive) =>
        {
            //保证打开后再显示列表
            commonRoomNames.gameObject.SetActive(isActive);
            // The selected tab label turns orange and the other one turns white.
            commonRoomNamesTG.GetComponentInChildren<Text>(true).color = isActive ? new Color(243 / 255f, 107 / 255f, 27 / 255f) : Color.white;
        });
        otherRoomNamesTg.onValueChanged.AddListener((isActive) =>
        {
            otherRoomNames.gameObject.SetActive(isActive);
            otherRoomNamesTg.GetComponentInChildren<Text>(true).color = isActive ? new Color(243 / 255f, 107 / 255f, 27 / 255f) : Color.white;
        });
        // The component starts with no room under edit and with both panels closed.
        controller = null;
        ShowRoomTabUI(false);
        ShowCustomRoomUI(false);
    }

    IEnumerator SetText(Text text, string textName, Transform parent)
    {
        // Text is written only at the end of the frame. The object is also renamed because
        // SetRoomName(GameObject) reads the room name back from the clicked object.
        yield return new WaitForEndOfFrame();
        text.gameObject.name = textName;
        text.text = textName;

        // The entry containing the custom marker, which is the last item of OtherRoomName, opens
        // the custom-name box; every other entry renames the room when clicked.
        if (textName.Contains("自定义"))
        {
            text.color = new Color(243 / 255f, 105 / 255f, 27 / 255f);
            UIEvent.Get<Click>(text.gameObject).action = (go) =>
            {
                ShowCustomRoomUI(true);
            };
        }
        else
        {
            text.color = new Color(0.2f, 0.2f, 0.2f);
            UIEvent.Get<Click>(text.gameObject).action = SetRoomName;

        }
    }


    // 显示房间TapUI
    public void ShowRoomTabUI(bool isShow)
    {
        // Calls made during the 0.2 s slide are ignored completely, and Bg and isShowRoomName are
        // not touched either.
        if (DOTween.IsTweening(roomNameTabUI)) { return; }
        Bg.gameObject.SetActive(isShow);
        isShowRoomName = isShow;
        TweenCallback onStart = null; TweenCallback endcallback = null; Vector2 v2 = Vector2.zero;
        // Showing slides the panel to anchored position zero, activates it when the tween starts,
        // and resets it to the common tab. Hiding slides it down by its own height plus the tab
        // bar height, so 500 + 80 gives y -580, and deactivates it when the tween completes.
        if (isShow)
        {
            onStart = () => { roomNameTabUI.gameObject.SetActive(true); };
            commonRoomNamesTG.isOn = true;
            otherRoomNamesTg.isOn = false;
        }
        else
        {
            endcallback = () => { roomNameTabUI.gameObject.SetActive(false); };
            v2 = new Vector2(0, - roomNameTabUI.sizeDelta.y - tap.GetComponent<RectTransform>().sizeDelta.y);
        }
        // At user-guide step 9 the panel is deactivated at once with no animation, even on a show
        // request. Bg and isShowRoomName have already been updated by this point.
        if (UserGuide.Instance.IsActive() && UserGuide.Instance.GetCurrStep() == 9)
        {
            roomNameTabUI.gameObject.SetActive(false);
            return;
        }
        roomNameTabUI.DOAnchorPos(v2, 0.2f).OnStart(onStart).OnComplete(endcallback);
    }

    // 显示自定义房间UI
    void ShowCustomRoomUI(bool isShow)
    {
        isShowCustomRoomName = isShow;
        // The input is cleared each time, so reopening never shows old text.
        InputFieldNickName.text = string.Empty; ;
        customRoomNameUI.gameObject.SetActive(isShow);
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(InputFieldNickName.gameObject);

        if (isShow)
        {
            // Opening the custom box also closes the name panel.
            ShowRoomTabUI(false);
        }
    }

    // 设置房间名字
    void SetRoomName(GameObject roomGameObject)
    {
        if (roomGameObject != null)
        {
            // The clicked object's name is the room name that SetText assigned to it.
            SetRoomName(roomGameObject.name);

        }
    }

    void SetRoomName(string roomName)
    {
        // An empty name does nothing and leaves the room in edit.
        if (!string.IsNullOrEmpty(roomName))
        {
            RoomNameCommand command = new RoomNameCommand(controller.Room);
            // The command gets the de-duplicated name from ReSetRoomsName, and then a HouseCommand
            // is pushed onto the undo stack.
            command.PassModifyValue(ReSetRoomsName(roomName));
            command.Execute();
            Singleton<HouseDriver>.Instance.UndoRedo.AddCommand(new HouseCommand());
            controller.ExitEdit();
            controller = null;
            ShowRoomTabUI(false);
            ShowCustomRoomUI(false);
            // The user guide advances after every rename.
            EventDispatcher.Trigger("UserGuideNextStep");
        }
    }

    string ReSetRoomsName(string name)
    {
        // If the room already has this name, the name is kept without a suffix.
        if (controller.Room.Name == name)
        {
            return name;
        }
        string m_name = name;
        // Returns null when no level controller exists for Global3D.LevelIndex.
        LevelController levelController = Singleton<HouseDriver>.Instance.LMgr.GetController(Global3D.LevelIndex);

        if (levelController == null)
        {
            return null;
        }
        var rooms = levelController.level.Rooms;
        if (rooms.Count < 0)
        {
            return null;
        }

        List<string> roomName = new List<string>();
        foreach (var room in rooms)
        {
            if (IsSameNameGroup(room.Name, name))
            {
                roomName.Add(room.Name);
            }
        }
        // This picks the first free suffix, or keeps the room's own suffix. With rooms N and N1
        // and a new name N, step 0 finds N1 taken and moves to N2, and step 1 finds N2 free,
        // giving N2. With no other room named N, the loop is skipped and the result is plain N.
        for (int i = 0; i < roomName.Count; i++)
        {
            if (controller.Room.Name == name + (i + 1))
            {
                m_name = name + (i + 1);
                break;
            }
            else
            {
                if (roomName.Contains(name + (i + 1)))
                {
                    m_name = name + (i + 2);
                    continue;
                }
                else
                {
                    m_name = name + (i + 1);
                    break;
                }
            }
        }


        return m_name;
    }

    // 房间名字是否为name本身或name加数字后缀
    private static bool IsSameNameGroup(string roomName, string name)
    {
        // Matches the exact name, or the name followed by digits only. For name N, the names N and
        // N12 match, while N1a and NX do not.
        if (roomName == name) { return true; }
        if (roomName.Length <= name.Length || !roomName.StartsWith(name, System.StringComparison.Ordinal)) { return false; }
        for (int i = name.Length; i < roomName.Length; i++)
        {
            if (!char.IsDigit(roomName[i])) { return false; }
        }
        return true;
    }

    public void SetRoomController(RoomController controller)
    {
        // Opening the panel and advancing the guide both depend on this call coming before any
        // rename.
        this.controller = controller;
        ShowRoomTabUI(true);
        EventDispatcher.Trigger("UserGuideNextStep");
    }

    #region 确定取消

    void OnOk()
    {
        // Pressing OK with an empty box acts like Cancel.
        if (string.IsNullOrEmpty(InputFieldNickName.text))
        {
            OnCancle();
            return;
        }
        SetRoomName(InputFieldNickName.text);
    }

    void OnCancle()
    {
        // Cancel closes the box and ends editing without renaming.
        ShowCustomRoomUI(false);
        controller.ExitEdit();
        controller = null;
    }

    #endregion
}
