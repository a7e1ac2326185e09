/*
 * Runs a numeric stepper on two buttons and a label. Awake finds the Minus, Add and Image/Text
 * children and wires the clicks, SetUp seeds a clamped value and range, and each click moves the
 * value by 10 and reports it through ValueCallback. UpdateMax can lower the ceiling later. Awake
 * must run before SetUp or UpdateMax, because both use the components it finds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class OpenWindowsPropertices : MonoBehaviour
{
    public Action<int> ValueCallback;

    public Button minus;
    public Button add;
    public Text valueText;

    int value;
    int min;
    int max;

    void Awake()
    {
        minus = transform.Find("Minus").GetComponent<Button>();
        minus.onClick.AddListener(Minus);

        add = transform.Find("Add").GetComponent<Button>();
        add.onClick.AddListener(Add);

        valueText = transform.Find("Image/Text").GetComponent<Text>();
    }


    public void SetUp(int value, int min, int max)
    {
        this.min = min;
        this.max = max;
        // Clamps the start value, so SetUp(120, 0, 100) shows 100; the buttons' interactable
        // states are left unchanged here.
        this.value = Mathf.Clamp(value, min, max);
        valueText.text = this.value.ToString();
    }


    public void UpdateMax(int max)
    {
        this.max = max;
        // At or above the new max, Add is disabled, and the callback fires only if clamping
        // actually lowered the value.
        if (value >= max)
        {
            int old = value;
            value = Mathf.Clamp(value, min, max);
            add.interactable = false;
            if (value != old)
            {
                valueText.text = value.ToString();
                if (ValueCallback != null)
                {
                    ValueCallback(value);
                }
            }
        }
        else
        {
            add.interactable = true;
        }
    }


    public void AddListener(Action<int> callback)
    {
        // Replaces any earlier subscriber, so only the last callback passed in receives values.
        ValueCallback = null;
        ValueCallback = callback;
    }
    void Minus()
    {
        int temp = value - 10;
        // From 5 with min 0, temp is -5, which clamps to 0, and Minus is disabled.
        if (temp <= min)
        {
            temp = Mathf.Clamp(temp, min, max);
            minus.interactable = false;
        }
        else
        {
            if (!minus.interactable)
            {
                minus.interactable = true;
            }
        }
        value = temp;
        valueText.text = value.ToString();

        if (!add.interactable)
        {
            add.interactable = true;
        }
        if (ValueCallback != null)
        {
            ValueCallback(value);
        }
    }

    void Add()
    {
        int temp = value + 10;
        // Mirrors Minus: reaching max clamps the value and disables Add, and any step re-enables
        // Minus.
        if (temp >= max)
        {
            temp = Mathf.Clamp(temp, min, max);
            add.interactable = false;
        }
        else
        {
            if (!add.interactable)
            {
                add.interactable = true;
            }
        }
        value = temp;
        valueText.text = value.ToString();
        if (!minus.interactable)
        {
            minus.interactable = true;
        }
        if (ValueCallback != null)
        {
            ValueCallback(value);
        }
    }
}
