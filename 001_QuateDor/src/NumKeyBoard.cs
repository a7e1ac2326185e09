/*
 * On-screen digit keypad that edits one measurement mark, found by matching its id among the
 * DimensionMark components under the keypad's parent. InitNumKeyBoard must run first to set the
 * starting text, the id and the digit limit. Each key press appends to m_CurrentValue and copies
 * it to both the keypad text and the mark's label. Bluetooth readings arrive through an event and
 * overwrite both labels directly. Cancel and submit only hide the keypad and deselect the
 * enclosing mark, because every keystroke has already updated the mark.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
/// <summary>
/// 数字键盘
/// </summary>
public class NumKeyBoard : MonoBehaviour
{
    public Text m_Text;
    private string m_CurrentValue = string.Empty;//当前数据
    /// <summary>
    /// Stays zero until InitNumKeyBoard runs, so key presses before that add nothing.
    /// </summary>
    private int m_CharacterLimitLength = 0;
    string m_id;
    /// <summary>
    /// 初始化数据
    /// </summary>
    private void Start()
    {
        // Removing before adding keeps at most one registration of this handler.
        EventDispatcher.RemoveListener<string>(EventName.BluetoothInput, BluetoothInput);
        EventDispatcher.AddListener<string>(EventName.BluetoothInput, BluetoothInput);
    }
    /// <summary>
    /// 蓝牙输入
    /// </summary>
    /// <param name="value"></param>
    void BluetoothInput(string value)
    {
        // The handler stays registered while the keypad is hidden, so inactive keypads ignore
        // readings.
        if (!gameObject.activeSelf)
        {
            return;
        }
        float num = 0f;
        // Unparsable text leaves num at zero, and zero readings are ignored. A reading of "1.25"
        // is shown as 1250.
        float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out num);
        if (num != 0)
        {
            m_CurrentValue = m_Text.text = (num * 1000).ToString();
            // m_CurrentValue takes the reading too, so later key presses and deletes continue from
            // the measured value.
            SetReLoadNumStr();
        }
    }
    /// <summary>
    /// 初始化键盘
    /// </summary>
    /// <param name="text"></param>
    /// <param name="characterLimitLength"></param>
    public void InitNumKeyBoard(string id, string text, int characterLimitLength = 6)
    {
        print(text);
        m_CurrentValue = m_Text.text = text;
        m_id = id;
        m_CharacterLimitLength = characterLimitLength;
        ShowInputNum();
    }
    /// <summary>
    /// 输入数字
    /// </summary>
    public void OnInputNumKeyClick()
    {
        // The digit comes from the clicked button's name, so buttons must be named like
        // "7_Button". Any other name adds nothing.
        string buttonName = EventSystem.current.currentSelectedGameObject.name;
        print(buttonName);
        // With the default limit of 6, a seventh digit is refused. The limit is not checked for
        // Bluetooth input.
        if (m_CurrentValue.Length < m_CharacterLimitLength)
        {
            switch (buttonName)
            {
                case "0_Button":
                    m_CurrentValue += "0";
                    UpdateData();
                    break;
                case "1_Button":
                    m_CurrentValue += "1";
                    UpdateData();
                    break;
                case "2_Button":
                    m_CurrentValue += "2";
                    UpdateData();
                    break;
                case "3_Button":
                    m_CurrentValue += "3";
                    UpdateData();
                    break;
                case "4_Button":
                    m_CurrentValue += "4";
                    UpdateData();
                    break;
                case "5_Button":
                    m_CurrentValue += "5";
                    UpdateData();
                    break;
                case "6_Button":
                    m_CurrentValue += "6";
                    UpdateData();
                    break;
                case "7_Button":
                    m_CurrentValue += "7";
                    UpdateData();
                    break;
                case "8_Button":
                    m_CurrentValue += "8";
                    UpdateData();
                    break;
                case "9_Button":
                    m_CurrentValue += "9";
                    UpdateData();
                    break;
            }
        }
    }
    /// <summary>
    /// 取消编辑
    /// </summary>
    public void CancelEditClick()
    {
        gameObject.SetActive(false);
        gameObject.GetComponentInParent<DimensionMark>().OnMarkDeSeleted();
    }
    /// <summary>
    /// 删除一个字符
    /// </summary>
    public void OnDeleteNumClick()
    {
        print(m_CurrentValue.Length);
        if (m_CurrentValue.Length > 0)
        {
            m_CurrentValue = m_CurrentValue.Remove(m_CurrentValue.Length - 1, 1);
            UpdateData();
        }
    }
    /// <summary>
    /// 删除当前输入
    /// </summary>
    public void OnDestroyCurrentInputFieldClick()
    {
        // Removes both the mark whose id matches and this keypad. If no mark matches, nothing is
        // destroyed.
        DimensionMark[] _DimensionMark = transform.parent.GetComponentsInChildren<DimensionMark>();

        for (int i = 0; i < _DimensionMark.Length; i++)
        {
            if (_DimensionMark[i].GetID == m_id)
            {
                Destroy(_DimensionMark[i].transform.gameObject);
                Destroy(gameObject);
                break;
            }
        }
    }
    /// <summary>
    /// 提交当前数据
    /// </summary>
    public void OnSubmintCurrentValueClick()
    {
        gameObject.SetActive(false);
        gameObject.GetComponentInParent<DimensionMark>().OnMarkDeSeleted();
    }
    /// <summary>
    /// 显示当前输入的数字
    /// </summary>
    void ShowInputNum()
    {
        print(m_CurrentValue);
        m_Text.text = m_CurrentValue;
    }
    /// <summary>
    /// 重新显示数据
    /// </summary>
    void ReLoadNumStr()
    {
        DimensionMark[] _DimensionMark = transform.parent.GetComponentsInChildren<DimensionMark>();

        for (int i = 0; i < _DimensionMark.Length; i++)
        {
            if (_DimensionMark[i].GetID == m_id)
            {
                // The mark's label lives at the child path InputField_Button/Text, and the first
                // mark with a matching id is used.
                _DimensionMark[i].transform.Find("InputField_Button/Text").GetComponent<Text>().text = m_CurrentValue;
                break;
            }
        }
    }
    void SetReLoadNumStr()
    {
        DimensionMark[] _DimensionMark = transform.parent.GetComponentsInChildren<DimensionMark>();

        for (int i = 0; i < _DimensionMark.Length; i++)
        {
            if (_DimensionMark[i].GetID == m_id)
            {
                // Copies the keypad text, which the Bluetooth path sets along with
                // m_CurrentValue.
                _DimensionMark[i].transform.Find("InputField_Button/Text").GetComponent<Text>().text = m_Text.text;
                break;
            }
        }
    }
    /// <summary>
    /// 更新数据
    /// </summary>
    void UpdateData()
    {
        ShowInputNum();
        ReLoadNumStr();
    }
}
