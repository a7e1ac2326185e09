/*
 * The plan-layout panel. Awake builds the furniture catalogue from the "Style" entries of the
 * template configuration, a tab and a grid per Component_column. Dragging an icon hides the
 * catalogue and raises DRAG_CREATE_FURNITURE with the icon's ComponentEnum, which PlanLayoutMode
 * turns into a piece that follows the finger. Its buttons open the catalogue and step the layout
 * history.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using QuateDor.ZHouse.UI;
using QuateDor.ZHouse.Models;

public class LayoutUI : MonoBehaviour
{
    private UIUnit componentUI;
    private RectTransform showMaskUI;

    private void Awake()
    {
        componentUI = transform.Find("ComponentUI").gameObject.AddComponent<UIUnit>();
        showMaskUI = transform.Find("ShowMask") as RectTransform;
        Transform tabTemplate = componentUI.transform.Find("Tap/button");
        Transform gridTemplate = componentUI.transform.Find("TapPage/grid");
        tabTemplate.gameObject.SetActive(false);
        gridTemplate.gameObject.SetActive(false);
        foreach (table.SampleDefine sample in Init.TemplateConfig.Sample)
        {
            if (sample.Component_Type != "Style")
            {
                continue;
            }
            Transform grid = gridTemplate.parent.Find(sample.Component_column);
            if (grid == null)
            {
                grid = Instantiate(gridTemplate.gameObject, gridTemplate.parent).transform;
                grid.name = sample.Component_column;
                GameObject tab = Instantiate(tabTemplate.gameObject, tabTemplate.parent);
                tab.name = sample.Component_column;
                tab.transform.Find("Label").GetComponent<Text>().text = sample.Column_name;
                Toggle toggle = tab.GetComponent<Toggle>();
                toggle.group = tabTemplate.parent.GetComponent<ToggleGroup>();
                toggle.onValueChanged.AddListener(grid.gameObject.SetActive);
                tab.SetActive(true);
                // The first column's tab starts on.
                toggle.isOn = gridTemplate.parent.childCount == 2;
                grid.gameObject.SetActive(toggle.isOn);
            }
            // The icon's name is the Component_ID, which the drag parses as a ComponentEnum.
            GameObject icon = Instantiate(grid.Find("button").gameObject, grid);
            icon.name = sample.Component_ID;
            icon.transform.Find("Text").GetComponent<Text>().text = sample.Component_Name;
            icon.transform.Find("icon").GetComponent<Image>().sprite = Resources.Load<Sprite>("ComponentIcon/" + sample.Component_Obj_Name);
            UIEvent.Get<Click>(icon).action = go => UIControl.UIPage.ShowPage<DebugShow>("将家具拖动至户型内相应位置");
            UIEvent.Get<BeginDrag>(icon).action = ComponentUIIconBeginDrag;
            icon.SetActive(true);
        }
        UIEvent.Get<Click>(transform.Find("Components").gameObject).action = go => ShowComponentUI(!componentUI.gameObject.activeSelf);
        UIEvent.Get<Click>(transform.Find("Undo").gameObject).action = go => Step(true);
        UIEvent.Get<Click>(transform.Find("Redo").gameObject).action = go => Step(false);
        componentUI.gameObject.SetActive(false);
        showMaskUI.gameObject.SetActive(false);
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0) && componentUI.Ready)
        {
            UIUtility.AutoHide(componentUI.RectTransform, () => ShowComponentUI(false));
        }
    }

    private void Step(bool undo)
    {
        if (undo)
        {
            Singleton<HouseDriver>.Instance.LayoutUndoRedo.Undo();
        }
        else
        {
            Singleton<HouseDriver>.Instance.LayoutUndoRedo.Redo();
        }
        SelectHelper.ForceDeSelect();
    }

    private void ComponentUIIconBeginDrag(GameObject go)
    {
        if (componentUI.Ready)
        {
            ShowComponentUI(false);
            EventDispatcher.Trigger("DRAG_CREATE_FURNITURE", (ComponentEnum)System.Enum.Parse(typeof(ComponentEnum), go.name));
        }
    }

    /// <summary>
    /// Slides the catalogue up into view with the mask on, or down out of view and the mask off.
    /// </summary>
    public void ShowComponentUI(bool isshow)
    {
        TweenCallback onStart = null;
        TweenCallback onComplete = null;
        if (isshow)
        {
            onStart = () => showMaskUI.gameObject.SetActive(true);
        }
        else
        {
            onComplete = () => showMaskUI.gameObject.SetActive(false);
        }
        componentUI.Show(isshow, componentUI.RectTransform.DOAnchorPos(isshow ? Vector2.zero : new Vector2(0, -517), 0.2f), onStart, onComplete);
    }
}
