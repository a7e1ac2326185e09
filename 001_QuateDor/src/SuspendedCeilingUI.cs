/*
 * Builds the ceiling catalogue panel and drives it. Awake turns every "Ceiling" entry in the
 * template configuration into a tab grid and an icon button. Start wires each button's click to a
 * hint and its drag start to the DRAG_CREATE_SwitchSuspendedCeiling event that the ceiling mode
 * handles. The panel slides in and out with a tween, and a mask follows its visibility. Undo,
 * Redo, centring and panel toggling are exposed for buttons, and each one also clears the
 * selection.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using QuateDor.ZHouse.UI;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Helper;

public class SuspendedCeilingUI : MonoBehaviour
{
    private UIUnit componentUI;
    private RectTransform showMaskUI;
    private ToggleGroup tg;
    private Toggle firstToggle;
    private SuspendedUI suspendedUI;
    Transform _content;
    Transform _tappage;

    private void Awake()
    {
        RectTransform componentIcon = transform.Find("SuspendedUI") as RectTransform;
        componentUI = componentIcon.gameObject.AddComponent<UIUnit>();
        showMaskUI = transform.Find("ShowMask") as RectTransform;
        suspendedUI = transform.Find("SuspendedUI").GetComponent<SuspendedUI>();
        tg = transform.Find("SuspendedUI/Tap/ScrollView/Viewport/Content").GetComponent<ToggleGroup>();

        _content = transform.Find("SuspendedUI/Tap/ScrollView/Viewport/Content");
        _tappage = transform.Find("SuspendedUI/TapPage");
        // Entries are grouped by Component_column: the first entry of a column creates its tab and
        // grid, and later entries reuse that grid found by name.
        for (int i = 0; i < Init.TemplateConfig.Sample.Count; i++)
        {
            if (Init.TemplateConfig.Sample[i].Component_Type == "Ceiling")
            {
                GameObject Grid;
                if (_tappage.transform.Find(Init.TemplateConfig.Sample[i].Component_column) != null)
                {
                    Grid = _tappage.transform.Find(Init.TemplateConfig.Sample[i].Component_column).gameObject;
                }
                else
                {
                    // A copy of the tab button template is named after the column, labelled with
                    // Column_name and moved to x = 0.
                    GameObject obj = Instantiate(transform.Find("SuspendedUI/Tap/button").gameObject, transform.Find("SuspendedUI/Tap"));
                    obj.GetComponent<RectTransform>().localPosition = new Vector3(0, obj.GetComponent<RectTransform>().localPosition.y
                        , obj.GetComponent<RectTransform>().localPosition.z);
                    obj.name = Init.TemplateConfig.Sample[i].Component_column;
                    obj.transform.Find("Label").gameObject.GetComponent<Text>().text = Init.TemplateConfig.Sample[i].Column_name;
                    obj.transform.Find("HeightLabel").gameObject.GetComponent<Text>().text = Init.TemplateConfig.Sample[i].Column_name;
                    obj.SetActive(true);
                    Grid = Instantiate(_tappage.transform.Find("grid").gameObject, _tappage.transform.Find("grid").position, _tappage.transform.Find("grid").rotation, _tappage);
                    Grid.transform.localScale = new Vector3(1, 1, 1);
                    Grid.name = Init.TemplateConfig.Sample[i].Component_column;
                    // Cell width is a quarter of the grandparent's width, so four icons fit per
                    // row; cell height stays as in the template.
                    Grid.GetComponent<GridLayoutGroup>().cellSize = new Vector2(transform.parent.parent.GetComponent<RectTransform>().sizeDelta.x / 4, Grid.GetComponent<GridLayoutGroup>().cellSize.y);
                    Grid.SetActive(true);
                }

                GameObject button2 = Instantiate(Grid.transform.Find("button").gameObject, Grid.transform.Find("button").position, Grid.transform.Find("button").rotation, Grid.transform);
                button2.transform.localScale = new Vector3(1, 1, 1);
                // The button name is the Component_ID, which ComponentUIIconBeginDrag later parses
                // as a ComponentEnum.
                button2.name = Init.TemplateConfig.Sample[i].Component_ID;
                button2.AddComponent<Outline>().effectColor = new Color(0.46f, 0.46f, 0.46f, 0.5f);
                button2.transform.Find("Text").GetComponent<Text>().text = Init.TemplateConfig.Sample[i].Component_Name;
                // The icon sprite is loaded from Resources under ComponentIcon/ using
                // Component_Obj_Name, then sized to its native size.
                button2.transform.Find("icon").GetComponent<Image>().sprite = Resources.Load("ComponentIcon/" + Init.TemplateConfig.Sample[i].Component_Obj_Name, typeof(Sprite)) as Sprite;
                button2.transform.Find("icon").GetComponent<Image>().SetNativeSize();
                button2.SetActive(true);
            }
        }
    }

    public void OnToggleValueChanged(bool isOn, GameObject obj)
    {
        obj.SetActive(isOn);
    }

    private void OnEnable()
    {

    }

    private void Start()
    {
        // Passing true includes inactive buttons, so the catalogue buttons created in Awake are
        // wired even though the panel is hidden right after.
        Button[] btns = componentUI.GetComponentsInChildren<Button>(true);
        foreach (Button btn in btns)
        {
            UIEvent.Get<Click>(btn.gameObject).action += ComponentInfoTip;
            UIEvent.Get<BeginDrag>(btn.gameObject).action += ComponentUIIconBeginDrag;
        }
        componentUI.gameObject.SetActive(false);
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (componentUI.Ready)
            {
                // Each left press while the panel is ready goes to UIUtility.AutoHide with a
                // callback that slides the panel away.
                UIUtility.AutoHide(componentUI.RectTransform, () => ShowComponentUI(false));
            }
        }
    }

    #region 页面事件

    public void Undo()
    {
        // Undo steps back the ceiling history, where SuspendedCeilingMode records created pieces.
        Singleton<HouseDriver>.Instance.SuspendedUndoRedo.Undo();
        SelectHelper.ForceDeSelect();
    }

    public void Redo()
    {
        Singleton<HouseDriver>.Instance.SuspendedUndoRedo.Redo();
        SelectHelper.ForceDeSelect();
    }

    public void SetCameraCenter()
    {
        HouseHelper.SetHouseLerpToCenter();
        SelectHelper.ForceDeSelect();
    }

    public void Components()
    {
        // Toggles the panel based on whether it is currently active in the hierarchy.
        bool isShow = !componentUI.gameObject.activeInHierarchy;
        ShowComponentUI(isShow);
        SelectHelper.ForceDeSelect();
    }
    #endregion

    private void ComponentInfoTip(GameObject go)
    {
        UIControl.UIPage.ShowPage<DebugShow>("将吊顶拖动至户型内相应位置");
    }

    private void ComponentUIIconBeginDrag(GameObject go)
    {
        if (componentUI.Ready)
        {
            ShowComponentUI(false);
            // Enum.Parse throws if the button name is not a ComponentEnum member name.
            ComponentEnum component = (ComponentEnum)System.Enum.Parse(typeof(ComponentEnum), go.name);
            Debug.Log(component);
            EventDispatcher.Trigger("DRAG_CREATE_SwitchSuspendedCeiling", component);
        }
    }

    public void ShowComponentUI(bool isshow)
    {
        TweenCallback callback1 = null;
        TweenCallback callback2 = null;
        Vector2 endpos;
        // Showing slides the panel to anchor (0,0) and hands over the callback that turns the mask
        // on; hiding slides it to (0,-517) and hands over the callback that turns the mask off.
        // Both slides take 0.2 seconds.
        if (isshow)
        {
            callback1 = () => showMaskUI.gameObject.SetActive(true);
            endpos = Vector2.zero;
        }
        else
        {
            callback2 = () => showMaskUI.gameObject.SetActive(false);
            endpos = new Vector2(0, -517);
        }
        componentUI.Show(isshow, componentUI.RectTransform.DOAnchorPos(endpos, 0.2f), callback1, callback2);
    }
}
