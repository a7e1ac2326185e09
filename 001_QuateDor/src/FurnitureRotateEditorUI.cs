/*
 * The rotation panel for a placed piece of furniture. FurnitureEditorUI's rotate button raises
 * LAYOUT_SHOWROTATEUI, which opens it on the piece's current angle. The slider (0 to 360) and the
 * quarter-turn buttons turn the piece; OK records the turn in the layout history and closes it.
 */
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse;

public class FurnitureRotateEditorUI : MonoBehaviour
{
    private IFurniture furniture;
    private Slider slider;
    private Text angleText;

    private void Awake()
    {
        slider = transform.Find("Slider").GetComponent<Slider>();
        angleText = transform.Find("AngleText").GetComponent<Text>();
        slider.minValue = 0f;
        slider.maxValue = 360f;
        slider.onValueChanged.AddListener(OnAngle);
        transform.Find("LeftBtn").GetComponent<Button>().onClick.AddListener(() => slider.value = Mathf.Repeat(slider.value + 90f, 360f));
        transform.Find("RightBtn").GetComponent<Button>().onClick.AddListener(() => slider.value = Mathf.Repeat(slider.value - 90f, 360f));
        transform.Find("OkBtn").GetComponent<Button>().onClick.AddListener(Close);
        EventDispatcher.AddListener<IFurniture, float>("LAYOUT_SHOWROTATEUI", ShowUI);
        gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        EventDispatcher.RemoveListener<IFurniture, float>("LAYOUT_SHOWROTATEUI", ShowUI);
    }

    private void ShowUI(IFurniture target, float delay)
    {
        Close();
        slider.value = Mathf.Repeat(target.Prefab().localEulerAngles.y, 360f);
        angleText.text = Mathf.RoundToInt(slider.value) + "°";
        furniture = target;
        furniture.RotateBefore();
        gameObject.SetActive(true);
    }

    private void OnAngle(float angle)
    {
        angleText.text = Mathf.RoundToInt(angle) + "°";
        if (furniture != null)
        {
            furniture.RotateAngle(angle);
        }
    }

    private void Close()
    {
        if (furniture != null)
        {
            furniture.RotateAfter();
            furniture = null;
        }
        gameObject.SetActive(false);
    }
}
