/*
 * Runs the drawing screen's overlay UI: a sliding component catalogue split into numbered category
 * pages, a favourites page named "8" that is synced with a server, a Bluetooth distance history,
 * and hooks for wall labels and undo/redo. Awake wires the buttons and ends with GetCompentConfig,
 * which indexes category buttons and pages by child order and then lays out the favourites page.
 * Three views move together: the category bar, the component content and a gear strip. Dragging
 * either the content or the gear moves the other and highlights the category whose page sits under
 * the viewport point. Distances arrive as "BluetoothInput" events and are kept as millimetre
 * history rows; SetWallLenth applies a chosen value to the wall being drawn.
 */
using Dest.Math;
using System;
using System.Collections.Generic;
using DG.Tweening;
using QuateDor.ZHouse;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Utils;
using QuateDor.ZHouse.UI;
using QuateDor.ZHouse.Unity;
using QuateDor.ZHouse.Unity.Http;
using QuateDor.ZHouse.Unity.Managers;
using UIControl;
using UnityEngine;
using UnityEngine.UI;
using IxdaDor;
using Extension = QuateDor.ZHouse.Models.Extension;

public class DrawUI : ZHouseHttpBest
{
    /// <summary>
    /// Sliding catalogue panel; its Ready flag gates dragging components out and the auto-hide in
    /// Update.
    /// </summary>
    UIUnit componentUI;
    RectTransform showMaskUI;
    public WallLabelUI wallLabelUI;
    Button btnConnBluetooth,btnGetDistance,btnHistroy;
    ScrollRect distanceScroll;
    BlueToothDataCall blueTooth;
    Animator anim;

    /// <summary>
    /// History rows in insertion order: index 0 is the oldest reading, although each new row is
    /// displayed first.
    /// </summary>
    List<GameObject> histroyList;
    GameObject distParentObj, distItem;
    /// <summary>
    /// AddDistanceToScroll trims only when more than this many rows exist before adding, so the
    /// list settles at six rows.
    /// </summary>
    const int MaxHistroyCount = 5;
    GameObject ScrolBg;

    /// <summary>
    /// Local copy of the user's favourites. Awake starts it with an empty list so the first layout
    /// treats the user as having none until the server list arrives.
    /// </summary>
    ComponentListCallback componentList;
    GameObject promptObj;
    bool isClosePromp;

    /// <summary>
    /// Reference UI width used to centre pages and the category bar: 1536 on iPad and 750
    /// elsewhere.
    /// </summary>
    private float DevelopmentWidth
    {
        get
        {
            if (Init.IsRunInIpad)
            {
                return 1536;
            }
            return 750;
        }
    }

    private float DevelopmentHeight
    {
        get
        {
            if (Init.IsRunInIpad)
            {
                return 2048;
            }
            return 1334;
        }
    }

    void Awake()
    {
        // The order of steps matters: btn1_left, btn2_right and componentList must exist before
        // GetCompentConfig runs, because it highlights the first category and lays out favourites
        // straight away.
        RectTransform NewComponents = transform.Find("NewComponents") as RectTransform;
        componentUI = NewComponents.gameObject.AddComponent<UIUnit>();
        showMaskUI = transform.Find("ShowMask") as RectTransform;
        collectionToggle = transform.Find("NewComponents/CollectionToggle").GetComponent<Toggle>();
        // The favourite toggle stays hidden until a component is selected, and
        // ComponentClickHandle reparents it onto that item.
        collectionToggle.gameObject.SetActive(false);
        promptObj= NewComponents.Find("GearPanel/Prompt").gameObject;
        UIEvent.Get<Click>(collectionToggle.gameObject).action += CollectionToggleClick;
        componentUI.gameObject.SetActive(false);
        wallLabelUI = transform.Find("WallLabel").GetComponent<WallLabelUI>();
        btnConnBluetooth = transform.Find("Bluetooth/BtnConnect").GetComponent<Button>();
        btnGetDistance = transform.Find("Bluetooth/BtnGetDistance").GetComponent<Button>();
        btnHistroy = transform.Find("Bluetooth/BtnHistroy").GetComponent<Button>();
        // Needs a scene object named BlueCall carrying the Bluetooth bridge; Awake throws if it is
        // absent.
        blueTooth = GameObject.Find("BlueCall").GetComponent<BlueToothDataCall>();
        btn1_left = transform.Find("NewComponents/GearPanel/btn1_left").GetComponent<Button>();
        btn2_right = transform.Find("NewComponents/GearPanel/btn2_right").GetComponent<Button>();
        distanceScroll = transform.Find("Bluetooth/ScrollList").GetComponent<ScrollRect>();
        distParentObj = distanceScroll.transform.Find("Content").gameObject;
        distItem = distParentObj.transform.Find("Item").gameObject;
        componentList = new ComponentListCallback();
        componentList.data = new List<ComponentDataInfo>();
        ScrolBg = transform.Find("Bluetooth/Image").gameObject;

        histroyList = new List<GameObject>();

        btnConnBluetooth.onClick.AddListener(()=> {
            // The request name matches the event that OnEnable subscribes BluetootnResult to, so
            // connection progress comes back there.
            if (!CommonStatic.IsLinkBlueToothB)
            {
                blueTooth.RequestBlueTooth("personCenterSet");
            }
        });
        btnGetDistance.onClick.AddListener(() => {
            if (CommonStatic.IsLinkBlueToothB)
            {
                blueTooth.getDistance();
            }
        });
        btnHistroy.onClick.AddListener(() => {
            // The toggle does nothing while there is no history.
            if (histroyList.Count >0)
            {
                // The background reads the scroll's state before the scroll flips, so both end up
                // in the same visible state.
                ScrolBg.gameObject.SetActive(!distanceScroll.gameObject.activeSelf);
                distanceScroll.gameObject.SetActive(!distanceScroll.gameObject.activeSelf);
                
            }
        });
        btn1_left.onClick.AddListener(() => {
            // Snaps the content to its left edge and selects the first category. Which category
            // that is depends on whether favourites currently sit first.
            compomentContent.anchoredPosition = new Vector2(0, compomentContent.anchoredPosition.y);
            SetClassification(classificationContent.GetChild(0).name);
        });
        btn2_right.onClick.AddListener(() => {
            // A negative x equal to the full content width pushes the content to its far end
            // before the last category is selected.
            compomentContent.anchoredPosition = new Vector2(-compomentContent.sizeDelta.x, compomentContent.anchoredPosition.y);
            SetClassification(classificationContent.GetChild(classificationContent.childCount - 1).name);
        });
        anim = btnConnBluetooth.transform.Find("Image").GetComponent<Animator>();
        
        // Both button visibility and the spinner are reset from the stored link flag before any
        // event can arrive.
        SetBluetoothState(CommonStatic.IsLinkBlueToothB);
        SetAnimState(false);
        GetCompentConfig();
        
    }
    
    /// <summary>
    /// go is the toggle itself. Because ComponentClickHandle parents the toggle under the selected
    /// item, the parent's name is that item's component code.
    /// </summary>
    private void CollectionToggleClick(GameObject go)
    {
        ComponentCollectDto data = new ComponentCollectDto();
        data.houseComponentCode = go.transform.parent.name;
        data.userId = ZHousePlayfabsDataClass.userInfoReturn().id;
        data.passportId = ZHousePlayfabsDataClass.userInfoReturn().passportId;
        data.companyId = ZHousePlayfabsDataClass.userInfoReturn().companyId;
        // By the time this click fires the toggle has already flipped, so isOn holds the state the
        // user wants.
        if (collectionToggle.isOn)
        {
            Collect(true,data);

        }
        else
        {
            // Removing a favourite needs confirmation. Cancelling turns the toggle back on so it
            // again matches the list, which stays unchanged.
            MessageBoxUI.Instance.Display(string.Empty, "确定取消收藏？\n\n<size=26><color=#999999>此构件将从您的收藏夹中移除</color></size>", delegate {
                Collect(false, data);
            }, delegate {
                if (collectionToggle != null)
                {
                    collectionToggle.isOn = true;
                }
            });
        }
    }

    Transform classificationContent;
    ScrollRect componentsView;
    RectTransform compomentContent;
    /// <summary>
    /// Category pages keyed by name, filled in GetCompentConfig by pairing child j of the category
    /// bar with child j of the content.
    /// </summary>
    Dictionary<string, RectTransform> compomentDictionary = new Dictionary<string, RectTransform>();
    Vector2 compomentContentTargetPos = Vector2.zero;

    Transform componentItem;

    /// <summary>
    /// Category label texts keyed by the same names; SetButtonText restyles all of them and then
    /// highlights one.
    /// </summary>
    Dictionary<string, Text> classificationDictionary = new Dictionary<string, Text>();
    Vector2 classificationContentTargetPos = Vector2.zero;

    Button btn1_left, btn2_right;
    RectTransform gearRect;

    Toggle collectionToggle;
    /// <summary>
    /// 拿到构件配置表数据
    /// 以及对应分类按钮功能
    /// </summary>
    void GetCompentConfig()
    {
        // Category children are named by integer strings, because SetButtonText parses them with
        // int.Parse.
        classificationContent = transform.Find("NewComponents/ClassificationPanel/content");
        componentsView = transform.Find("NewComponents/ClassificationView").GetComponent<ScrollRect>();
        compomentContent = componentsView.transform.Find("Content") as RectTransform;

        componentsView.GetComponent<ScrollRect>().onValueChanged.AddListener(ComponentsViewHandle);
        if (Init.IsRunInIpad)
        {
            transform.Find("NewComponents/GearPanel").gameObject.SetActive(false);
        }
        gearRect = transform.Find("NewComponents/GearPanel/GearView/content") as RectTransform;
        gearRect.parent.GetComponent<ScrollRect>().onValueChanged.AddListener(GearViewHandle);
        foreach (Button btn in compomentContent.GetComponentsInChildren<Button>(true))
        {
            // Gives the icon the same component code as its button. Collected copies register
            // dragging on this icon, and ComponentUIIconBeginDrag parses the dragged object's
            // name.
            btn.transform.GetChild(1).name = btn.name;
            UIEvent.Get<BeginDrag>(btn.gameObject).action += ComponentUIIconBeginDrag;
            // The Button component is turned off, and selection comes through the UIEvent click
            // registered below.
            btn.enabled = false;
            UIEvent.Get<Click>(btn.gameObject).action += ComponentClickHandle;
            // compoentObjs is the catalogue that favourites are looked up in by code when copies
            // are built.
            compoentObjs.Add(btn.gameObject);
        }
        componentItem = componentsView.transform.Find("item");
        // Pairing by index relies on the category bar and the content having their children in the
        // same order; UpdataCollectPanel moves page "8" in both together to keep it that way.
        for (  int i = classificationContent.childCount, j = 0; j < i; j++)
        {
            UIEvent.Get<Click>(classificationContent.GetChild(j).gameObject).action += ClassificationClick;
            Text text = classificationContent.GetChild(j).GetComponentInChildren<Text>();
            compomentDictionary.Add(compomentContent.GetChild(j).gameObject.name, compomentContent.GetChild(j).GetComponent<RectTransform>());
            classificationDictionary.Add(classificationContent.GetChild(j).gameObject.name, text);
        }
        // The first category is highlighted and centred before favourites are laid out.
        // UpdataCollectPanel may then move page "8" to the front.
        ClassificationClick(classificationContent.GetChild(0).gameObject);
        UpdataCollectPanel();
    }

    /// <summary>
    /// 收藏主界面开关
    /// </summary>
    private bool isHaveCollect;
    /// <summary>
    /// 构件界面选中按钮
    /// </summary>
    GameObject oldObj;

    private float collectValue=0;

    List<GameObject> compoentObjs = new List<GameObject>();

    /// <summary>
    /// 构件点击函数，包括收藏
    /// </summary>
    /// <param name="go"></param>
    void ComponentClickHandle(GameObject go)
	{
        // Selection is blocked while the user guide runs.
        if (UserGuide.Instance != null && UserGuide.Instance.IsActive())
        {
            return;
        }
        // Items whose Text child is hidden cannot be selected.
        if (!go.transform.Find("Text").gameObject.activeSelf)
        {
            return;
        }
        // The toggle shows whether this component's code is already in the favourites list.
        collectionToggle.isOn = !(componentList.data.Find(x => x.houseComponentCode.Equals(go.name)) == null);
       
        // A second click on the same item deselects it and hides the toggle.
        if (go.Equals(oldObj))
        {
            //重复点击
            collectionToggle.gameObject.SetActive(false);
            oldObj = null;
            go.GetComponent<Image>().color = Color.white;
            return;
        }
        go.GetComponent<Image>().color =new Color32(238,238,238,255);
        if (oldObj)
        {
            oldObj.GetComponent<Image>().color = Color.white;
        }

        oldObj = go;
        // The toggle keeps its world position during reparenting and is then pinned near the
        // item's corner at (-10, -10).
        collectionToggle.transform.SetParent(go.transform,true);
        (collectionToggle.transform as RectTransform).anchoredPosition = new Vector2(-10, -10);
        collectionToggle.gameObject.SetActive(true);
        // Items inside the favourites list are favourites by definition, so the toggle is forced
        // on.
        if (go.transform.parent.name == "collectList")
        {
            collectionToggle.isOn = true;
        }
    }

    /// <summary>
    /// Replaces the whole local favourites list with the server's copy. Nothing changes when the
    /// request fails or the user has no passportId.
    /// </summary>
    public  void  GetCollectList()
    {
       string passportId= ZHousePlayfabsDataClass.userInfoReturn().passportId;
        if (string.IsNullOrEmpty(passportId))
        {
                Debug.Log("passportId为空");
            return;
        }
        List<HttpGetParams> data = new List<HttpGetParams> { new HttpGetParams("passportId", passportId) };
        HttpManager.RequestGet(RequestType.DrawUIGetCollect, delegate (HttpResponse response)
        {
            if (response.Code == HttpRequestStates.Success)
            {
                componentList = JsonUtility.FromJson<ComponentListCallback>(response.Data);
                UpdataCollectPanel();
            }
        },data);
    }

    /// <summary>
    /// The local list changes only after the server reports success, so the UI never shows a change
    /// the server refused.
    /// </summary>
    private void Collect(bool isCollect, ComponentCollectDto collectDto)
    {
        if (isCollect)
        {
            HttpManager.RequestPost(RequestType.DrawUICollectComponent, JsonUtility.ToJson(collectDto), delegate (HttpResponse response)
            {
                if (response.Code == HttpRequestStates.Success)
                {
                    ComponentCollectCallback info = JsonUtility.FromJson<ComponentCollectCallback>(response.Data);
                    // The record the server returns is appended, not the one that was sent.
                    componentList.data.Add(info.data);
                    UIPage.ShowPage<DebugShow>("收藏成功");
                    UpdataCollectPanel();
                }
            });
        }
        else
        {
            HttpManager.RequestPost(RequestType.DrawUICancelCollectComponent, JsonUtility.ToJson(collectDto), delegate (HttpResponse response)
            {
                if (response.Code == HttpRequestStates.Success)
                {
                    ComponentCollectCallback info = JsonUtility.FromJson<ComponentCollectCallback>(response.Data);
                    // The record to remove is found by the code the server returns. Find yields
                    // null when nothing matches, and List.Remove(null) then removes nothing.
                    ComponentDataInfo outComponentDataInfo = componentList.data.Find(x => x.houseComponentCode.Equals(info.data.houseComponentCode));
                    componentList.data.Remove(outComponentDataInfo);
                    UIPage.ShowPage<DebugShow>("取消收藏");
                    UpdataCollectPanel();
                }
            });
        }
    }

    /// <summary>
    /// 更新界面
    /// </summary>
    void UpdataCollectPanel()
    {
        // Page "8" holds both an empty-state page and the favourites list, which are shown
        // alternately.
        GameObject emptyPage = compomentContent.Find("8/EmptyPage").gameObject;

        Transform collectListView = compomentContent.Find("8/collectList");//要保持不变，不能再setAsFirstSibling，因为它在后期是根据8是第几个子位置进行相应记算的！会导致  ComponentClickHandle 里的逻辑错误

        Transform btnTransform = classificationContent.Find("8");
        Transform compomentTransform= compomentContent.Find("8");
        // A null or empty list counts as no favourites.
        if (componentList.data == null || componentList.data.Count ==0)
        {
            //没有收藏
            isHaveCollect = false;
            // With no favourites the category button and page "8" go to the end of both strips;
            // with favourites they go to the front. Both move together so the index pairing holds.
            btnTransform.SetAsLastSibling();
            compomentTransform.SetAsLastSibling();
        }
        else
        {
            //有收藏
            isHaveCollect = true;
            btnTransform.SetAsFirstSibling();
            compomentTransform.SetAsFirstSibling();
        }
        emptyPage.SetActive(!isHaveCollect);
        UpdataCollectView(collectListView);
    }

    void UpdataCollectView(Transform collectListView)
    {

        // The list object is visible only when favourites exist.
        collectListView.gameObject.SetActive(isHaveCollect);
        if (!isHaveCollect)
        {
            //没有收藏
            collectValue = 0;
            (collectListView.parent as RectTransform).sizeDelta = new Vector2(750, 566);
            SetCompomentContentSize();
            return;
        }
        int collectCount = componentList.data.Count;
        //有子物体时剩余的创建
        float collectLine = (collectCount / 2) + (collectCount % 2);
        collectValue = -collectLine * 187.5f - 30;
        RectTransform hRect = collectListView as RectTransform;
        RectTransform vRect = collectListView.parent as RectTransform;
        hRect.sizeDelta = new Vector2(collectLine * 187.5f, hRect.sizeDelta.y);
        vRect.sizeDelta = new Vector2(collectLine * 187.5f, 566);
        int collListCount = collectListView.childCount;
        // More pooled copies than favourites: the extra copies are hidden and the first
        // collectCount copies are rebound to the current list.
        if (collListCount > collectCount)
        {
            //设置多余的子物体隐藏
            for (int i = 0; i < collListCount; i++)
            {
                if (i >= collectCount)
                {
                    collectListView.GetChild(i).gameObject.SetActive(false);
                }
                else
                {
                    // Label and icon sprite are copied from the catalogue button with the same
                    // code.
                    GameObject outObj = compoentObjs.Find(x => x.name.Equals(componentList.data[i].houseComponentCode));
                    if (outObj == null)
                    {
                        continue;
                    }
                    collectListView.GetChild(i).gameObject.SetActive(true);
                    collectListView.GetChild(i).GetChild(0).GetComponent<Text>().text = outObj.transform.GetChild(0).GetComponent<Text>().text;
                    collectListView.GetChild(i).GetChild(1).GetComponent<Image>().sprite = outObj.transform.GetChild(1).GetComponent<Image>().sprite;
                    // Both the copy and its icon are renamed to the code, because clicks, the
                    // favourite toggle and drag parsing all read names.
                    collectListView.GetChild(i).name = componentList.data[i].houseComponentCode;
                    collectListView.GetChild(i).transform.GetChild(1).name = componentList.data[i].houseComponentCode;
                    collectListView.GetChild(i).GetComponent<Image>().color = Color.white;
                    if (collectListView.GetChild(i).transform.childCount > 2)
                    {
                        // A third child, if present, is hidden on every copy.
                        collectListView.GetChild(i).transform.GetChild(2).gameObject.SetActive(false);
                    }

                }
            }

        }
        else
        {
            //创建替换物体
            for (int i = 0; i < collectCount; i++)
            {
                var outObject = compoentObjs.Find(x => x.name.Equals(componentList.data[i].houseComponentCode));
                // A favourite whose code has no catalogue button is skipped, leaving that slot as
                // it was.
                if (outObject == null)
                {
                    continue;
                }
                GameObject outCollectObj = null;
                if (i >= collListCount)
                {
                    //创建新的
                    outCollectObj = Instantiate(outObject);
                    outCollectObj.transform.SetParent(collectListView);
                    outCollectObj.transform.localScale = Vector3.one;
                    outCollectObj.transform.localPosition = Vector3.zero;
                    outCollectObj.name = outObject.name;
                    UIEvent.Get<BeginDrag>(outCollectObj.transform.GetChild(1).gameObject).action += ComponentUIIconBeginDrag;

                    UIEvent.Get<Click>(outCollectObj).action += ComponentClickHandle;
                }
                else
                {
                    outCollectObj = collectListView.GetChild(i).gameObject;
                }
                outCollectObj.SetActive(true);
                outCollectObj.transform.GetChild(0).GetComponent<Text>().text = outObject.transform.GetChild(0).GetComponent<Text>().text;
                outCollectObj.transform.GetChild(1).GetComponent<Image>().sprite = outObject.transform.GetChild(1).GetComponent<Image>().sprite;
                outCollectObj.GetComponent<Image>().color = Color.white;
                if (outCollectObj.transform.childCount > 2)
                {
                    outCollectObj.transform.GetChild(2).gameObject.SetActive(false);
                }
                outCollectObj.name = componentList.data[i].houseComponentCode;
                outCollectObj.transform.GetChild(1).name = componentList.data[i].houseComponentCode;
            }
        }
       
        if (isHaveCollect)
        {
            // The total width changed, so it is recomputed and the gear is realigned to the
            // content.
            SetCompomentContentSize();
            SetGearRectAnchoredPosition(new Vector2(compomentContent.anchoredPosition.x, gearRect.anchoredPosition.y));
        }
        //刷新组件排序
        HorizontalLayoutGroup hori = compomentContent.GetComponent<HorizontalLayoutGroup>();
        // Disabling and re-enabling the layout group forces the new sibling order and sizes to be
        // laid out again.
        hori.enabled = false;
        hori.enabled = true;
    }

    /// <summary>
    /// 齿轮拖动调用构件内容和按钮下方选中
    /// </summary>
    /// <param name="arg0"></param>
    void GearViewHandle(Vector2 arg0)
    {
        // Gear scrolling moves the content first; the highlight is then derived from the new
        // content position.
        GearRectDriveCompomentContentMove();
        // At the left edge with favourites present, the first category (the favourites) is
        // highlighted directly rather than hit-tested.
        if (compomentContent.anchoredPosition.x >= 0 && isHaveCollect)
        {
            foreach (var value in classificationDictionary.Values)
            {
                value.fontSize = 30;
                value.color = Color.black;
            }
            classificationDictionary[classificationContent.GetChild(0).name].fontSize = 44;
            classificationDictionary[classificationContent.GetChild(0).name].color = new Color32(254, 107, 27, 255);
            return;
        }
        // The viewport's pivot in screen space is the probe point. Whichever page rectangle
        // contains it becomes the highlighted category.
        Vector2 altarWorldPos = UIManager.Instance.UICamera.WorldToScreenPoint(compomentContent.parent.position);
        foreach (RectTransform value in compomentDictionary.Values)
        {
            if (RectTransformUtility.RectangleContainsScreenPoint(value, altarWorldPos, UIManager.Instance.UICamera))
            {
                SetButtonText(value.name);
            }
        }
    }

    /// <summary>
    /// 构件拖动调用构件按钮下方选中
    /// </summary>
    /// <param name="arg0"></param>
    void ComponentsViewHandle(Vector2 arg0)
    {
        // Content scrolling drags the gear along at the same x.
        SetGearRectAnchoredPosition(new Vector2(compomentContent.anchoredPosition.x, gearRect.anchoredPosition.y));
        // While the pointer is held the highlight is not updated, so it follows only once the
        // content moves on its own after release.
        if (Input.GetMouseButton(0))
        {
            return;
        }
        Vector2 altarWorldPos = UIManager.Instance.UICamera.WorldToScreenPoint(compomentContent.parent.position);
        foreach (RectTransform value in compomentDictionary.Values)
        {
            if (RectTransformUtility.RectangleContainsScreenPoint(value, altarWorldPos, UIManager.Instance.UICamera))
            {
                SetButtonText(value.name);
            }
        }
    }

    /// <summary>
    /// 组件按钮点击
    /// </summary>
    /// <param name="compomentClass"></param>
    void ClassificationClick(GameObject compomentClass)
    {
        SetClassification(compomentClass.name);
    }

    /// <summary>
    /// 点击组件设置构件显示位置
    /// </summary>
    void SetClassification(string className)
    {
        SetButtonText(className);
        RectTransform target = compomentDictionary[className];
        // Centres the page in the reference width. For example, with a width of 750, a page 566
        // wide and page x = 1200, averagePos = 92 and the target x is -1108.
        float averagePos = (DevelopmentWidth - target.sizeDelta.x) * 0.5f;
        compomentContentTargetPos = new Vector2(-target.anchoredPosition.x + averagePos, compomentContent.anchoredPosition.y);
        // Small first pages would give a positive offset, so the content is clamped to its left
        // edge.
        if (compomentContentTargetPos.x > 0)
        {
            compomentContentTargetPos.x = 0;
        }
        ClassificationDriverCompomentContentAndGearMove(compomentContentTargetPos);
    }

    /// <summary>
    /// 设置按钮颜色，大小
    /// </summary>
    /// <param name="name"></param>
    void SetButtonText(string name)
    {
        // Every label is reset before one is highlighted, so exactly one stands out.
        foreach (var value in classificationDictionary.Values)
        {
            value.fontSize = 30;
            value.color = Color.black;
        }
        classificationDictionary[name].fontSize = 44;
        classificationDictionary[name].color = new Color32(254, 107, 27, 255);
        //移动分类按钮背景位置
        RectTransform bg = classificationContent as RectTransform;
        RectTransform target =  classificationDictionary[name].rectTransform.parent as RectTransform;
        float averagePos = DevelopmentWidth * 0.5f;
        // Puts the chosen button at mid-screen. For example, with button x = 900 and a width of
        // 750, the target x is -900 + 375 = -525.
        classificationContentTargetPos = new Vector2(-target.anchoredPosition.x + averagePos, bg.anchoredPosition.y);
        // Clamping at either end also disables the arrow that would scroll past it.
        if (classificationContentTargetPos.x >= 0)
        {
            classificationContentTargetPos.x = 0;
            btn1_left.interactable = false;
        }
        else
        {
            btn1_left.interactable = true;
        }
        // Right clamp example: with a bar 1200 wide and x = -525, 525 + 750 ≥ 1200, so x becomes
        // -450 and the right arrow is disabled.
        if (Extension.Abs(classificationContentTargetPos.x) + DevelopmentWidth >= bg.sizeDelta.x)
        {
            classificationContentTargetPos.x = -bg.sizeDelta.x + DevelopmentWidth;
            btn2_right.interactable = false;
        }
        else
        {
            btn2_right.interactable = true;
        }
        // A new bar move is ignored while a previous tween still runs.
        if (DOTween.IsTweening(bg) == false)
        {
           
            // The first three categories snap into place and later ones tween for 0.2 s. A
            // non-numeric name throws here.
            if (int.Parse(name) < 3)
            {
                bg.anchoredPosition = classificationContentTargetPos;
            }
            else
            {
                bg.DOAnchorPos(classificationContentTargetPos, 0.2f).SetEase(Ease.Linear);
            }
        }
        // Without favourites the empty page "8" is also centred in the content, because no scroll
        // event does it.
        if (name.Equals("8"))
        {
            if (!isHaveCollect)
            {
                RectTransform tran = compomentDictionary["8"];
                averagePos = (DevelopmentWidth - tran.sizeDelta.x) * 0.5f;
                compomentContentTargetPos = new Vector2(-tran.anchoredPosition.x + averagePos, compomentContent.anchoredPosition.y);
                ClassificationDriverCompomentContentAndGearMove(compomentContentTargetPos);
            }

        }
    }

    /// <summary>
    /// 点击组件按钮驱动构件内容位置和齿轮条位置
    /// </summary>
    /// <param name="targetPos"></param>
    private void ClassificationDriverCompomentContentAndGearMove(Vector2 targetPos)
    {
        compomentContent.DOAnchorPos(targetPos, 0.3f);
        // The gear jumps at once while the content tweens. Dividing by scrollSmooth keeps the same
        // ratio that GearRectDriveCompomentContentMove multiplies back.
        gearRect.anchoredPosition = new Vector2(targetPos.x / scrollSmooth, gearRect.anchoredPosition.y);
    }

    /// <summary>
    /// 设置构件大小和齿轮大小
    /// </summary>
    private void SetCompomentContentSize()
    {
        float contentWight = 0;
        for (int i = 0; i < compomentContent.childCount; i++)
        {
            contentWight += compomentContent.GetChild(i).GetComponent<RectTransform>().sizeDelta.x;
        }
        // Adds 30 of spacing between pages. For example, widths 750 + 566 + 750 give 2066 + 2 × 30
        // = 2126.
        compomentContent.sizeDelta = new Vector2(contentWight + (compomentContent.childCount - 1) * 30, compomentContent.sizeDelta.y);
        gearRect.sizeDelta = new Vector2(compomentContent.sizeDelta.x / scrollSmooth, gearRect.sizeDelta.y);
        // One gear image per 15 units of width. For example, (2126 - 5) / 15 + 1 ≈ 142.4, which
        // truncates to 142.
        float count = (gearRect.sizeDelta.x - 5) / 15 + 1;
        GameObject gearChild = gearRect.Find("Image").gameObject;
        // Only the missing gear images are created; extra ones are never removed when the width
        // shrinks.
        for (int i = gearRect.childCount; i < (int)count; i++)
        {
            GameObject obj = UnityEngine.Object.Instantiate(gearChild);
            obj.transform.parent = gearRect;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// 设置自动移动齿轮条的位置
    /// </summary>
    /// <param name="position"></param>
    private void SetGearRectAnchoredPosition(Vector2 position)
    {
        gearRect.anchoredPosition = position;
    }

    private float scrollSpeed = 10;
    /// <summary>
    /// A value of 1 keeps the gear and the content equal in width and in offset.
    /// </summary>
    private float scrollSmooth = 1;
    /// <summary>
    /// 齿轮条调起构件移动
    /// </summary>
    private void GearRectDriveCompomentContentMove()
    {
        // Maps the gear offset to the content by their width ratio, which is 1 while scrollSmooth
        // is 1.
        compomentContent.anchoredPosition = new Vector2(gearRect.anchoredPosition.x * (compomentContent.sizeDelta.x / gearRect.sizeDelta.x), compomentContent.anchoredPosition.y);
        // The prompt appears only when the content sits at or past its left edge.
        if (compomentContent.anchoredPosition.x >= 0)
        {
            promptObj.SetActive(true);
        }
        else
        {
            promptObj.SetActive(false);
        }

    }

    /// <summary>
    /// 蓝牙输入外墙长度
    /// </summary>
    /// <param name="value">距离</param>
    private void BluetoothInput(string value)
    {
        float distanceValue = 0;
        // Text that fails to parse leaves 0 and is ignored like any non-positive reading.
        float.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out distanceValue);
        if (distanceValue > 0)
        {
            // Readings arrive in metres and are stored in millimetres; for example, "0.964"
            // becomes 964.
            AddDistanceToScroll((distanceValue*1000).ToString());
        }
        
    }
    /// <summary>
    /// value is a length in millimetres. Nothing happens while an object is being edited, or when
    /// no draw point exists or its centre still equals the uninitialised marker.
    /// </summary>
    public void SetWallLenth(string value,bool updatePos=true)
    {
        WallManager wMgr = Singleton<HouseDriver>.Instance.WMgr;
        //当虚拟墙存在时，赋给虚拟墙，否则动态设置还未创建的墙体
        if (!string.IsNullOrEmpty(value)&&SelectHelper.currentEdit == null)
        {
            DrawPointController dp = Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController();
            if (dp == null || dp.DrawPoint.Center.EqualsWithEpsilonLower(Config3D.UnInitVector3, 0.001f))
            {
                return;
            }
            Debug.Log("修改长度："+value);
            float result = 0;
            float.TryParse(value, out result);
            //设置虚拟端头定位墙体的长度
            if(wMgr.FictitiousWallBC != null)
            {    
                wMgr.FictitiousWallBC.OffsetLength((result - wMgr.FictitiousWallBC.Wall.GetLength() * 1000) * 0.001f);
                wMgr.FictitiousWallBC.DeSelect();
            }
            else
            {
                WallBase wall = GetCurDrawWall();
                float ifPlus = 0;
                Vector3 vec;
                bool isPlusDir = true;
                // Falls back to the wall found under the draw point; the sign of ifPlus says which
                // end to grow from.
                if (wall == null)
                {
                    wall = dp.GetWallBaseForDrawWallsInTheWall(HouseHelper.House.GetCurrentWalls(),ref ifPlus);
                }
                if (wall == null)
                {
                    return;
                }
                if (ifPlus >= 0)
                {
                    vec = wall.GetDirection();
                }
                else
                {
                    vec = -wall.GetDirection();
                    isPlusDir = false;
                }
                   
                Debug.Log("修改长度result："+result);
                // Zero, which includes unparseable text, changes nothing.
                if (result != 0)
                {
                    if (CommonStatic.RoundNoB)
                    {
                        result = result.Round2Int();

                    }

                    // The inner length is used in the same unit as result. For example, 3000
                    // entered against 2800 gives a change of 0.2 m, and no change at all returns
                    // early.
                    float lastLen = wall.GetInWallLength(null);
                    float value3 = (result - lastLen) * 0.001f;

                    if(value3 == 0)
                    {
                        return;
                    }


                    List<Segment2> list = new List<Segment2>();

                    List<WallBase> connectWalls = HouseHelper.House.FindWallListByVertexID(wall.V2.Id);
                    WallBase next = HouseHelper.House.FindSecondVertexSideWall(wall.V1, wall.V2);

                    // Checks whether the growth would overrun the following wall that meets at V2.
                    if (next != null&& connectWalls.Count>1)
                    {
                        Debug.Log("存在下一面墙");
                        // Growth longer than the following wall redraws from V1 along the wall's
                        // direction to the full entered length.
                        if ((result - lastLen) * 0.001f > next.GetLength())
                        {
                            Debug.Log("过长");
                            Singleton<HouseDrawingModel>.Instance.StartPos = wall.V1.P;
                            Singleton<HouseDrawingModel>.Instance.EndPos = wall.V1.P + wall.GetDirection() * result * 0.001f;
                            //更新数据
                            if (connectWalls.Count == 2)
                            {
                                Template2<Template2<Vector3>> wallPair = new Template2<Template2<UnityEngine.Vector3>>(new Template2<Vector3>(connectWalls[0].V1.P, connectWalls[0].V2.P), new Template2<Vector3>(connectWalls[1].V1.P, connectWalls[1].V2.P));
                                Singleton<HouseDriver>.Instance.WMgr.CombineWall(wallPair.v1.v1, wallPair.v1.v2, wallPair.v2.v1, wallPair.v2.v2);
                                Singleton<HouseDriver>.Instance.VMgr.Delete(HouseHelper.FindSameVertexDuringTwoWalles(connectWalls[0], connectWalls[1]).Id);
                                dp.ModifyDrawPoint(Singleton<HouseDrawingModel>.Instance.EndPos);
                                Singleton<HouseDriver>.Instance.HMgr.UpdateDrawPointAlignID(ref dp);
                            }
                            // A draw point with no alignment ends drawing and builds the room.
                            // Otherwise a virtual wall is created from V1 to the vertex at the
                            // draw point, and the eye position and visible wall line are
                            // refreshed.
                            if (string.IsNullOrEmpty(dp.AlignId))
                            {
                                Singleton<ProcessEvent>.Instance.AddEvent(ProcessEventType.DrawingEnd);
                                Singleton<ProcessEvent>.Instance.AddEvent(ProcessEventType.BuildRoom);
                            }
                            else
                            {
                                Singleton<HouseDriver>.Instance.HMgr.UpdateDrawPointAlignID(wall.V1);
                                Vertex lastVertex = HouseHelper.House.FindCurrentLevelVertex(dp.DrawPoint.Center);
                                FictitiousWallBaseController fw = Singleton<HouseDriver>.Instance.WMgr.CreateFictitiousWallHandler(wall.V1, lastVertex, Config3D.WALL_TICKNESS);

                                //保证临时墙体可编辑
                                if(SelectHelper.currentEdit != null && SelectHelper.currentEdit is FictitiousWallBaseController)
                                {
                                    Singleton<HouseDriver>.Instance.WMgr.FictitiousWallBC.RefreshEditData();
                                } 

                                dp.UpdateEyePosition();
                                dp.UpdateCanSeeWallLine();
                            }
                            return;
                        }
                    }


                    //更新墙体数据
                    WallBaseLengthCommand command = new WallBaseLengthCommand(wall);

                    command.PassValue(vec, value3, isPlusDir);
                    command.Execute();
                    Singleton<ProcessEvent>.Instance.AddEvent(ProcessEventType.AutoDraw);

                    if (updatePos)
                    {
                        Vector3 targetLogictPos = wall.V2.P;
                        if (ifPlus < 0)
                        {
                            targetLogictPos = wall.V1.P;
                        }
                        Vector3 devicePos = Singleton<HouseDriver>.Instance.CMgr.Camera2D.WorldToViewportPoint(targetLogictPos);
                        // Pans only when the moved end leaves the central 0.4 to 0.9 viewport box
                        // on either axis; for example, viewport x = 0.95 pans, and 0.6 does not.
                        if (devicePos.y > 0.9f || devicePos.y < 0.4f || devicePos.x > 0.9f || devicePos.x < 0.4f)
                        {
                            HouseHelper.SetHouseMoveToDrawPoint(targetLogictPos);
                        }
                    }
                   

                }
            }
        }
    }

    /// <summary>
    /// Returns the wall only when the last wall lies in one of the chains SearchSingleWalls
    /// reports; otherwise it returns null.
    /// </summary>
    public WallBase GetCurDrawWall()
    {
        var wall = Singleton<HouseDriver>.Instance.WMgr.LastWall();

        if(wall == null)
        {
            return null;
        }
        Dictionary<string, Vector3[]> dics = HouseHelper.House.GetCurrentLevel().SearchSingleWalls();
        foreach (var item in dics)
        {
            // Each pair of consecutive points in a chain is resolved to a wall and compared with
            // the last wall.
            for (int i = 0; i < item.Value.Length - 1; i++)
            {
                WallBase value1 = HouseHelper.FindWall(item.Value[i], item.Value[i + 1]);
                if (value1 == null)
                {
                    continue;
                }
                if (value1 == wall.Wall)
                {
                    return value1;
                }
            }
        }
        return null;
    }

    public void AddDistanceToScroll(string value)
    {
        // Each row is 70 units tall.
        int height = 70;
        //历史记录超出，则删除第一条
        if (histroyList.Count > MaxHistroyCount)
        {
            GameObject delObj = histroyList[0];
            delObj.GetComponentInChildren<Button>().onClick.RemoveAllListeners();
            histroyList.RemoveAt(0);
            Destroy(delObj);
        }

        GameObject distItemObj = Instantiate(distItem);
        distItemObj.transform.SetParent(distParentObj.transform,false);
        // The newest reading is shown at the top.
        distItemObj.transform.SetAsFirstSibling();
        distItemObj.GetComponentInChildren<Text>().text = value + "mm";
        distItemObj.SetActive(true);
        distItemObj.transform.Find("Image").gameObject.SetActive(true);
        // The closure captures this row's own value, so tapping it later applies exactly that
        // reading.
        distItemObj.GetComponentInChildren<Button>().onClick.AddListener(()=> {
            SetWallLenth(value);
        });


        histroyList.Add(distItemObj);
        // The oldest row, shown last, has its Image child hidden.
        histroyList[0].transform.Find("Image").gameObject.SetActive(false);

        RectTransform tf = distParentObj.GetComponent<RectTransform>();
        tf.sizeDelta = new Vector2(tf.sizeDelta.x, height * histroyList.Count);

        RectTransform scrollTr = distanceScroll.GetComponent<RectTransform>();
        // At most three rows are visible. For example, five readings give a 210-unit scroll area
        // and a 246-unit background.
        int scrollHeight = histroyList.Count <= 3 ? histroyList.Count * height : 3 * height;
        RectTransform scrollbg = ScrolBg.GetComponent<RectTransform>();
        scrollbg.sizeDelta = new Vector2(scrollbg.sizeDelta.x, scrollHeight + 36);
        scrollTr.sizeDelta = new Vector2(scrollTr.sizeDelta.x, scrollHeight);
        // Scrolls to the top so the new reading is in view.
        distanceScroll.verticalNormalizedPosition = 1;
        ScrolBg.gameObject.SetActive(true);
        distanceScroll.gameObject.SetActive(true);
        btnHistroy.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the history, destroys every row and hides the history button until the next reading
    /// arrives.
    /// </summary>
    public void ClearHistroy()
    {
        ScrolBg.gameObject.SetActive(false);
        distanceScroll.gameObject.SetActive(false);
        foreach (var item in histroyList)
        {
            Destroy(item);
        }
        histroyList.Clear();
        btnHistroy.gameObject.SetActive(false);
    }
    /// <summary>
    /// 添加监听
    /// </summary>
    void OnEnable()
    {
        EventDispatcher.AddListener<string>("BluetoothInput", BluetoothInput);
        EventDispatcher.AddListener<string>("personCenterSet", BluetootnResult);

        // The link state is re-read from the device bridge each time the screen is enabled.
        CommonStatic.IsLinkBlueToothB = blueTooth.IsConnectBluetooth();
        SetBluetoothState(CommonStatic.IsLinkBlueToothB);
        SetAnimState(false);

    }

    void OnDisable()
    {
        EventDispatcher.RemoveListener<string>("BluetoothInput", BluetoothInput);
        EventDispatcher.RemoveListener<string>("personCenterSet", BluetootnResult);

        // History is cleared whenever this screen is disabled, so readings never carry over.
        ClearHistroy();
    }

    public void BluetootnResult(string m_state)
    {
        // Any state string not listed is ignored.
        switch (m_state)
        {
            case "0"://连接失败
            case "2"://连接断开
                // Failure and disconnection both close the loading page and reset the buttons.
                UIPage.ClosePage<Loading>();
                SetAnimState(false);
                SetBluetoothState(false);
                //蓝牙断开清空历史记录
                ScrolBg.gameObject.SetActive(false);
                distanceScroll.gameObject.SetActive(false);
                ClearHistroy();
                break;
            case "1"://连接成功
                UIPage.ClosePage<Loading>();
                SetAnimState(false);
                SetBluetoothState(true);
                break;
            case "3"://搜索设备
                UIPage.ShowPage<Loading>("搜索设备");
                SetAnimState(true);
                break;
        }
    }

    private void SetAnimState(bool isPlay)
    {
        // Shows the spinner image and hides the static icon while searching.
        anim.gameObject.GetComponent<Image>().enabled = isPlay;
        anim.SetBool("playing", isPlay);
        btnConnBluetooth.transform.Find("Icon").gameObject.SetActive(!isPlay);
    }

    private void SetBluetoothState(bool isConnect)
    {
        // The connect button and the get-distance button are never shown together.
        btnConnBluetooth.gameObject.SetActive(!isConnect);    
        btnGetDistance.gameObject.SetActive(isConnect);
    }

    public bool IsShowDistanceHistroy()
    {
        return distanceScroll.gameObject.activeSelf;
    }
    /// <summary>
    /// 测试用的
    /// </summary>
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Any press outside the selected item deselects it and hides the favourite toggle.
            if (oldObj != null&&!RectTransformUtility.RectangleContainsScreenPoint(oldObj.GetComponent<RectTransform>(), Input.mousePosition, UIManager.Instance.UICamera))
            {
                collectionToggle.gameObject.SetActive(false);
                oldObj.GetComponent<Image>().color = Color.white;
                oldObj = null;
            }
            bool isTipMessageBox = RectTransformUtility.RectangleContainsScreenPoint(MessageBoxUI.Instance.transform.Find("Background").GetComponent<RectTransform>(), Input.mousePosition, UIManager.Instance.UICamera);
            // A press counts as on the message box only while the box is active.
            if (!MessageBoxUI.Instance.gameObject.activeSelf)
            {
                isTipMessageBox = false;
            }
            // The open panel auto-hides on outside presses, except on the message box or during
            // the user guide.
            if (componentUI.Ready && !isTipMessageBox)
            {
                if (UserGuide.Instance == null || !UserGuide.Instance.IsActive())
                {
                    UIUtility.AutoHide(componentUI.RectTransform, delegate { ShowComponentUI(false); });

                    isClosePromp = true;
                }
            }
        }
        // Key A feeds four sample readings through the same event path as the device.
        if (Input.GetKeyDown(KeyCode.A))
        {
            EventDispatcher.Trigger("BluetoothInput", "0.964");
            EventDispatcher.Trigger("BluetoothInput", "0.968");
            EventDispatcher.Trigger("BluetoothInput", "0.963");
            EventDispatcher.Trigger("BluetoothInput", "2");
        }
    }

    public void Undo()
    {
        Singleton<HouseDriver>.Instance.UndoRedo.Undo();
        SelectHelper.ForceDeSelect();
        // The label is reset through the DrawUI that UIManager holds, and the selected wall id is
        // cleared.
        UIManager.Instance.DrawUI.SetLength("0");
        Singleton<HouseDrawingModel>.Instance.SelectWallId = string.Empty;
    }

    public void Redo()
    {
        Singleton<HouseDriver>.Instance.UndoRedo.Redo();
        SelectHelper.ForceDeSelect();
    }

    public void SetCameraCenter()
    {
        HouseHelper.SetHouseLerpToCenter();
        SelectHelper.ForceDeSelect();
    }

    

    
    public void Components()
    {
        EventDispatcher.Trigger("UserGuideNextStep");
        // Opening the panel always starts at the content's left edge with the first category
        // selected.
        compomentContent.anchoredPosition = new Vector2(0, compomentContent.anchoredPosition.y);
        SetClassification(classificationContent.GetChild(0).name);
        bool value = !componentUI.gameObject.activeInHierarchy;
        ShowComponentUI(true);
        SelectHelper.ForceDeSelect();
    }

    public void WallLabelClick(GoDelegate click)
    {
        // Assignment replaces any earlier click handler instead of adding another one.
        UIEvent.Get<Click>(wallLabelUI.gameObject).action = click;
    }
    public void ShowWallLabel(bool isShow)
    {
        if (wallLabelUI)
        {
            wallLabelUI.Show(isShow);
        }
    }

    /// <summary>
    /// Each setter shows the label before writing to it and does nothing when no label component
    /// exists.
    /// </summary>
    public void SetLength(string label)
    {
        if (wallLabelUI)
        {
            ShowWallLabel(true);
            wallLabelUI.SetLength(label);
        }
    }

    public void SetAngle(string angle)
    {
        if (wallLabelUI)
        {
            ShowWallLabel(true);
            // A degree sign is appended, so callers pass only the number.
            wallLabelUI.SetAngle(angle + "°");
        }
    }

    void ComponentInfoTip(GameObject go)
    {
        // Shows a hint telling the user to drag components into the plan.
        UIPage.ShowPage<DebugShow>("将构件拖动至户型内相应位置");
    }

    void ComponentUIIconBeginDrag(GameObject go)
    {
        if (componentUI.Ready)
        {
            ShowComponentUI(false);
            // The dragged object's name must be a ComponentEnum member name, or Enum.Parse throws.
            ComponentEnum com = (ComponentEnum)Enum.Parse(typeof(ComponentEnum), go.name);
            // The panel hides first, then the drag event carries the component type to whatever
            // creates it.
            EventDispatcher.Trigger("DragCreateCom", com);
        }
    }

    public void ShowComponentUI(bool isshow)
    {
        Debug.Log("--" + isshow);
        EventDispatcher.Trigger("ISSHOWDRAWUI", isshow);
        // The 2D camera is locked while the panel is shown.
        Camera2DCtrl.unControllable = isshow;
        TweenCallback onStart = null;
        TweenCallback onComplete = null;
        Vector2 target;
        // Showing slides the panel to y = 0 with the mask on from the start; hiding slides it to y
        // = -363 and removes the mask at the end.
        if (isshow)
        {
            onStart = delegate
            {
                showMaskUI.gameObject.SetActive(true);
            };
            target = Vector2.zero;
        }
        else
        {
            onComplete = delegate
            {
                showMaskUI.gameObject.SetActive(false);
            };
            target = new Vector2(0, -363);
        }
        // The favourites page and its button are hidden while the user guide runs, and the content
        // is reset to its start.
        compomentDictionary["8"].gameObject.SetActive(!UserGuide.Instance.IsActive());
        classificationDictionary["8"].transform.parent.gameObject.SetActive(!UserGuide.Instance.IsActive());
        if (UserGuide.Instance.IsActive())
        {
            compomentContent.anchoredPosition = new Vector2(0, compomentContent.anchoredPosition.y);
        }
        // On guide step 9 the mask is hidden and the panel is not animated at all.
        if (UserGuide.Instance.IsActive() && UserGuide.Instance.GetCurrStep() == 9)
        {
            showMaskUI.gameObject.SetActive(false);
            return;
        }

        componentUI.Show(isshow, 
                         componentUI.RectTransform.DOAnchorPos(target, 0.2f), 
                         onStart, 
                         onComplete);
    }
}
