/*
 * A numeric keypad pop-up that edits a string of digits for a caller. Display seeds the value,
 * with 0 shown as blank, and stores the caller's callbacks. The first key press after Display
 * replaces the seed instead of appending to it. Each edit refreshes the label with a " mm" suffix
 * and reports the new string to InputValueChange. Close reports the final string to InputCompleted
 * once and hides the pad. The OK button also fires "CloseSettingWall", and a click sent to
 * UIUtility.AutoHide can close the pad.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse.UI;

public class NumberInputUI : MonoBehaviour
{

    private static NumberInputUI instance;

    public static NumberInputUI Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Close clears InputCompleted so it fires once per display; InputValueChange stays set until
    /// the next Display.
    /// </summary>
    public Action<string> InputCompleted;
    public Action<string> InputValueChange;

    /// <summary>
    /// True right after Display. For example, with 1200 shown, pressing 5 gives "5", not "12005".
    /// </summary>
    private bool focus;
    private string inputValue;
    private Text inputField;

    private Button back;
    private Button ok;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // Display writes to inputField, which is only assigned here in Start.
        inputField = transform.Find("Input/InputField/Text").GetComponent<Text>();

        back = transform.Find("Number/Back").GetComponent<Button>();
        back.onClick.AddListener(Back);

        Transform key = transform.Find("Number/Key");
        Button[] buttons = key.GetComponentsInChildren<Button>();
        foreach (Button but in buttons)
        {
            // Each key appends its GameObject name, so the digit a key types comes from its name.
            UIEvent.Get<Click>(but.gameObject).action = NumClick;
        }

        ok = transform.Find("Number/OK").GetComponent<Button>();
        ok.onClick.AddListener(Ok);
        // At this point InputCompleted is still null, so this initial Close only hides the pad.
        Close();
    }

    public void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            UIUtility.AutoHide(transform as RectTransform, Close);
        }
    }

    public void Display(int value, Action<string> inputEnd, Action<string> inputChange)
    {
        focus = true;
        // A value of 0 opens with a blank field; any other value, such as -5, shows as its decimal
        // text "-5".
        if (value == 0)
            inputValue = string.Empty;
        else
            inputValue = value.ToString();

        SetInputFiled(inputValue);
        InputCompleted = inputEnd;
        InputValueChange = inputChange;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// The string reported may be empty; callers get text, not a number.
    /// </summary>
    public void Close()
    {
        if (InputCompleted != null)
        {
            InputCompleted(inputValue);
        }
        InputCompleted = null;
        gameObject.SetActive(false);
    }

    private void NumClick(GameObject go)
    {
        if (focus)
        {
            inputValue = string.Empty;
            focus = false;
        }
        // No length limit or parsing is applied here.
        inputValue += go.name;
        SetInputFiled(inputValue);
        if (InputValueChange != null)
        {
            InputValueChange(inputValue);
        }
    }

    private void Back()
    {
        // On an empty value, Back does nothing and fires no change callback.
        if (!string.IsNullOrEmpty(inputValue))
        {
            inputValue = inputValue.Remove(inputValue.Length - 1, 1);
            SetInputFiled(inputValue);
            if (InputValueChange != null)
            {
                InputValueChange(inputValue);
            }
        }
    }

    private void Ok()
    {
        SetInputFiled(inputValue);
        // The event fires before Close, so listeners run before InputCompleted receives the value.
        EventDispatcher.Trigger("CloseSettingWall");
        Close();
    }

    private void SetInputFiled(string content)
    {
        // The suffix is only for display; inputValue and the callbacks never include it.
        inputField.text = content + " mm";
    }
}
