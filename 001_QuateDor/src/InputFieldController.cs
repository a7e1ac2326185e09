/*
 * Subscribes to the InputField's end-of-edit event in Start and offers a method that activates the
 * field for typing.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputFieldController : MonoBehaviour
{
    public InputField m_InputField;
    // Use this for initialization
    void Start()
    {
        m_InputField.onEndEdit.AddListener(OnInputFieldEndEdit);
    }

    public void OnSetEnableInputFieldClick()
    {
        m_InputField.ActivateInputField();
    }

    private void OnInputFieldEndEdit(string str)
    {
    }
}
