/*
 * A panel for choosing wall thickness from the 120 or 200 presets, or a custom value typed into
 * NumberInputUI, written to HouseDrawingModel.WallThickness. The "don't show again" choice is
 * stored in PlayerPrefs and read back in Awake. While no custom value is being typed and the user
 * guide is inactive, a left click goes to UIUtility.AutoHide together with Close. Choosing a
 * preset advances the user guide and closes the panel after a short delay.
 */
using QuateDor.ZHouse.UI;
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Utils;

public class WallTicknessSettingUI : MonoBehaviour
{
    private Toggle tickness120;
    private Toggle tickness200;
    private Toggle ticknessCustomer;
    private ToggleGroup toggleGroup;
    private bool inputing = false;
    private Text customerText;
    private Image dot;
    private Toggle toggle;
    private RectTransform panel;
    Transform block;
    /// <summary>
    /// This field is static, so every instance shares the choice, and SetNoShowAgain persists it.
    /// </summary>
    private static bool noShowAgain = false;
    private NumberInputUI numberInputUI;
    const string NO_SHOW_AGAIN = "noshowagain";
    private static WallTicknessSettingUI instance;
    public static WallTicknessSettingUI Instance { get { return instance; } }


    void Awake()
    {
        // Instance refers to whichever panel ran Awake last.
        instance = this;
        block = transform.Find("Block");
        panel = transform.Find("ToggleGroupPanel") as RectTransform;
        toggleGroup = panel.GetComponent<ToggleGroup>();
        tickness120 = panel.Find("120").GetComponent<Toggle>();
        // SetTickness parses the clicked object's name, so these children must be named with the
        // thickness number.
        UIEvent.Get<Click>(tickness120.gameObject).action = SetTickness;
        tickness200 = panel.Find("200").GetComponent<Toggle>();
        UIEvent.Get<Click>(tickness200.gameObject).action = SetTickness;
        ticknessCustomer = panel.Find("TicknessCustomer").GetComponent<Toggle>();
        customerText = panel.Find("TicknessCustomer/CustomerText").GetComponent<Text>();
        dot = ticknessCustomer.transform.Find("Image").GetComponent<Image>();
        // A thickness that matches neither preset is shown in the custom label, and the dot image
        // is hidden.
        if (!Singleton<HouseDrawingModel>.Instance.WallThickness.EqualsWithEpsilonLower(0.12f)
            && !Singleton<HouseDrawingModel>.Instance.WallThickness.EqualsWithEpsilonLower(0.2f))
        {
            customerText.text = Singleton<HouseDrawingModel>.Instance.WallThickness.Round2Int().ToString();
            dot.enabled = false;
        }

        UIEvent.Get<Click>(ticknessCustomer.gameObject).action = SetCustomer;
        // GetInt returns 0 for a missing key, so on first run the panel is shown.
        noShowAgain = PlayerPrefs.GetInt(NO_SHOW_AGAIN) == 1 ? true : false;
        toggle = panel.Find("Toggle").GetComponentInChildren<Toggle>();
        toggle.isOn = noShowAgain;
        toggle.onValueChanged.AddListener(SetNoShowAgain);
        numberInputUI = UIManager.Instance.InitUI<NumberInputUI>();

        ShowSelectionBox();
        EventDispatcher.AddListener("CloseSettingWall", Close);
    }
    private void OnDestroy()
    {
        EventDispatcher.RemoveListener("CloseSettingWall", Close);
    }
    void Update()
    {
        // While a custom value is being typed, clicks never close the panel.
        if (inputing)
        {
            return;
        }
        if (Input.GetMouseButtonDown(0) && !UserGuide.Instance.IsActive())
        {
            UIUtility.AutoHide(panel, Close);
        }
    }
    public void Display()
    {
        // Does nothing unless "don't show again" is set, in which case the panel is destroyed at
        // once.
        if (noShowAgain)
        {
            Destroy(this.gameObject);
        }
    }
    private void ShowSelectionBox()
    {
        // Every toggle is cleared first so that exactly one matches the current thickness.
        toggleGroup.SetAllTogglesOff();
        var t = Singleton<HouseDrawingModel>.Instance.WallThickness;//获取墙厚
        if (t.EqualsWithEpsilonLower(0.12f))
        {
            tickness120.isOn = true;
        }
        else if (t.EqualsWithEpsilonLower(0.2f))
        {
            tickness200.isOn = true;
        }
        else
        {
            ticknessCustomer.isOn = true;
        }
    }
    public void ForceDisplay()
    {
        // Destroys the panel only while the user guide is active.
        if (UserGuide.Instance.IsActive())
        {
            Destroy(this.gameObject);
        }
    }
    public void Close()
    {
        // The number input created in Awake is destroyed along with the panel.
        if (numberInputUI)
        {
            Destroy(numberInputUI.gameObject);
        }
        Destroy(this.gameObject);
    }
    private void SetTickness(GameObject go)
    {
        // For example, the name "120" becomes 120 * 0.001f = 0.12f, the same value
        // ShowSelectionBox checks for the 120 preset.
        var ticknessCm = int.Parse(go.name);
        var ticknessM = ticknessCm * 0.001f;
        Singleton<HouseDrawingModel>.Instance.WallThickness = ticknessM;
        // Close is called by name after 0.2 seconds, so renaming it breaks this call. The guide
        // step is triggered at once.
        Invoke("Close", 0.2f);
        EventDispatcher.Trigger("UserGuideNextStep");
    }
    private void SetCustomer(GameObject go)
    {
        Debug.Log(inputing + "自定义厚度");
        // Ignores repeat clicks until InputCompleted clears the flag.
        if (inputing)
        {
            return;
        }
        var value = Singleton<HouseDrawingModel>.Instance.WallThickness.Round2Int();
        NumberInputUI.Instance.Display(value, InputCompleted, InputValueChange);
        inputing = true;
        dot.enabled = false;
        // While the value is typed, Block is hidden, the preset toggles are disabled, and the
        // custom toggle is forced on.
        block.gameObject.SetActive(false);
        tickness120.enabled = false;
        tickness200.enabled = false;
        ticknessCustomer.enabled = true;
        toggleGroup.NotifyToggleOn(ticknessCustomer);
    }
    private void InputCompleted(string value)
    {
        // An empty value keeps the previous thickness and shows the dot again. A non-empty value
        // goes through int.Parse and the same 0.001 scaling as the presets.
        if (!string.IsNullOrEmpty(value))
        {
            var ticknessCm = int.Parse(value);
            var ticknessM = ticknessCm * 0.001f;
            Singleton<HouseDrawingModel>.Instance.WallThickness = ticknessM;
            dot.enabled = false;
        }
        else
        {
            dot.enabled = true;
        }
        // The label takes the raw entry even when it is empty.
        customerText.text = value;
        inputing = false;
        block.gameObject.SetActive(true);
    }
    private void InputValueChange(string value)
    {
        customerText.text = value;
    }
    private void SetNoShowAgain(bool noShowAgain)
    {
        // The parameter hides the static field, so the class name is needed for the assignment.
        WallTicknessSettingUI.noShowAgain = noShowAgain;
        Debug.Log(noShowAgain + "noShowAgain");
        PlayerPrefs.SetInt(NO_SHOW_AGAIN, noShowAgain ? 1 : 0);
    }
}
