/*
 * Covers the child InputField named Input with a button cloned from the Resources prefab
 * UI/Button, so that a click on the button activates the field. Setup stops early when the prefab,
 * the child, the Button or the InputField is missing.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnableDownInputField : MonoBehaviour
{
    void Start()
    {
        Object clickTemp = Resources.Load("UI/Button");
        if (clickTemp == null)
            return;
        Transform inputTran = transform.Find("Input");
        if (inputTran == null)
            return;
        GameObject clickObject = Instantiate(clickTemp) as GameObject;
        if (clickObject == null)
            return;
        Button btn = clickObject.GetComponent<Button>();
        if (btn == null)
            return;
        InputField inputComp = inputTran.gameObject.GetComponent<InputField>();
        if (inputComp == null)
            return;
        btn.onClick.AddListener(delegate ()
        {
            inputComp.ActivateInputField();
        });
        // The button gets the same parent as Input, so the copied anchors, offsets and pivot
        // produce the same rectangle. As a later sibling it is drawn over the field and receives
        // the click.
        clickObject.transform.SetParent(transform);
        clickObject.transform.position = inputTran.transform.position;
        clickObject.transform.rotation = inputTran.transform.rotation;
        clickObject.transform.localScale = inputTran.transform.localScale;


        RectTransform inputRect = inputTran.transform.GetComponent<RectTransform>();
        RectTransform clickRect = clickObject.transform.GetComponent<RectTransform>();
        clickRect.anchoredPosition = inputRect.anchoredPosition;
        clickRect.anchoredPosition3D = inputRect.anchoredPosition3D;
        clickRect.anchorMax = inputRect.anchorMax;
        clickRect.anchorMin = inputRect.anchorMin;
        clickRect.offsetMax = inputRect.offsetMax;
        clickRect.offsetMin = inputRect.offsetMin;
        clickRect.pivot = inputRect.pivot;
        clickRect.sizeDelta = inputRect.sizeDelta;
    }
}
