// Stand-in for Unity's player: the app's first scene, the objects the code looks up by name.
using System;
using System.Linq;
using MarchingBytes;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Models.Interface;
using UIControl;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>
    /// Makes the scene's root objects with the app's scripts: "Init" with AppStart; standalone, Init
    /// too; embedded (the app inside the Android host), "MsgManager", which the host talks to.
    /// </summary>
    public static void Load(bool embedded)
    {
        PlayerLoop.Reset();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        UIRoot.Instance.gameObject.AddComponent<PhoneBackKey>();
        new GameObject("Lighting").AddComponent<Light>();
        new GameObject("GridPlane").AddComponent<MeshRenderer>();
        new GameObject("EasyObjectPool").AddComponent<EasyObjectPool>();
        // What the project's prefabs hold that no code asks for by name: the 3D UI's scripts, its
        // names canvas lying flat, the keypad's and catalogue's buttons, the mode panel's buttons,
        // the compass's bar and editor, the walking camera's child and its height keeper.
        Transform ui = Resources.Load<GameObject>("prefab/3DUI").transform;
        ui.GetComponent<UIManager>();
        GameObject point = ui.Find("WorldUIRoot/Dynamic/DrawPoint").gameObject;
        point.layer = LayerMask.NameToLayer("2D");
        point.AddComponent<BoxCollider>();
        ui.Find("WorldUIRoot/Dynamic/DoorPoints").GetComponent<DoorPointUI>();
        ui.Find("WorldUIRoot/Dynamic/StaticPoint").GetComponent<StaticPointUI>();
        ui.Find("WorldUIRoot/Dynamic/StaticPointOnCopy").GetComponent<StaicPointOncopy>();
        ui.Find("WorldUIRoot/Dynamic/SelectLock").GetComponent<SelectLockManager>();
        ui.Find("WorldUIName").rotation = Quaternion.Euler(90, 0, 0);
        Transform names = ui.Find("ScreenUIRoot/Menu/RoomEditUI/RoomNameTabUI");
        names.parent.GetComponent<RoomEditUI>();
        for (int i = 0; i < 24; i++) names.Find((i < 12 ? "CommonRoomNames/" : "OtherRoomNames/") + i).GetComponent<UnityEngine.UI.Text>();
        Resources.Load<GameObject>("prefab/PlayerControlUI").transform.Find("PlayerControlUI/LittleMap").GetComponent<LittleMap>();
        Resources.Load<GameObject>("prefab/UI/3DUI/UserGuid").GetComponent<UserGuide>().BgObj.gameObject.SetActive(false);
        Transform numkey = Resources.Load<GameObject>("prefab/UI/3DUI/Numkey").transform, tabs = numkey.Find("Tap/ScrollView/Viewport/Content");
        for (int i = 0; i < 8; i++) tabs.Find(i + "/Label").GetComponent<UnityEngine.UI.Text>();
        for (int i = 0; i < 10; i++) numkey.Find("Number/Key/" + i).GetComponent<UnityEngine.UI.Button>();
        Transform catalogue = Resources.Load<GameObject>("prefab/UI/3DUI/DrawUI").transform.Find("NewComponents");
        for (int i = 0; i < 9; i++)
        {
            catalogue.Find("ClassificationPanel/content/" + i + "/Text").GetComponent<UnityEngine.UI.Text>();
            catalogue.Find("ClassificationView/Content/" + i);
        }
        Transform modes = Resources.Load<GameObject>("prefab/UI/3DUI/ViewModeUI").transform.Find("ViewModeTitle/ToggleGroup");
        foreach (string n in new[] { "2D", "3D", "Wander" }) modes.Find(n).GetComponent<UnityEngine.UI.Toggle>();
        // The plan-layout option is locked unless the user paid for it (LayoutOption on both panels).
        Resources.Load<GameObject>("prefab/UI/MyHouse").GetComponent<LayoutOption>();
        Resources.Load<GameObject>("prefab/UI/3DUI/ModePanelUI").GetComponent<LayoutOption>();
        Transform group = Resources.Load<GameObject>("prefab/UI/3DUI/ModePanelUI").transform.Find("ModePanel/Group");
        foreach (string n in new[] { "Draw", "Vertical", "Orientation", "Handpainted", "PlanLayout", "SunshineAnalysis", "SuspendedCeiling" }) group.Find(n);
        Transform compass = Resources.Load<GameObject>("CompassParent").GetComponent<CompassMgr>().transform;
        compass.Find("Compass").GetComponent<MyCompass>().thisBar = compass.Find("CompassBar").GetComponent<CompassBar>();
        Resources.Load<GameObject>("FPSController").GetComponent<CameraRepair>().transform.Find("FirstPersonCharacter");
        // The elevation's wall image tiles a wall texture of its own material.
        Resources.Load<GameObject>("prefab/UI/3DUI/VerticalUI").transform.Find("ComParent/Wall").GetComponent<UnityEngine.UI.Image>().material = new Material(Shader.Find("UI/Default")) { mainTexture = new Texture2D(128, 128) };
        // Copy figure and photo editor: the picture's drag and crop scripts on the trace editor; the
        // UI root's scaler and its camera (one unit a pixel); the photo editor's mark-area script and
        // eight text colours; the text mark's bubble, its input image and field.
        Transform edit = Resources.Load<GameObject>("prefab/UI/TextureEdite").transform;
        edit.Find("InputPanleBg/TarGetTexture").GetComponent<PeakCtrl>();
        edit.Find("RevisePanle").GetComponent<ReviseTexture>();
        UIRoot.Instance.gameObject.AddComponent<UnityEngine.UI.CanvasScaler>().referenceResolution = Config3D.PhoneSize;
        Camera uiCamera = UIRoot.Instance.uiCamera;
        uiCamera.orthographic = true;
        uiCamera.orthographicSize = Screen.height / 2f;
        uiCamera.transform.position = Vector3.back * 100;
        Transform photo = Resources.Load<GameObject>("UI/Photo/PhotoEditor/PhotoEditor_Panel").GetComponent<CanvasSetting>().transform;
        // The text colours' swatches, in TextColor's order: yellow, blue, pink, green, purple, red, white, black.
        Color[] swatches = { Color.yellow, Color.blue, new Color(1, 0.75f, 0.8f), Color.green, new Color(0.5f, 0, 0.5f), Color.red, Color.white, Color.black };
        for (int i = 0; i < 8; i++)
        {
            Transform swatch = photo.Find("EditTools/ColorSelect/" + i);
            swatch.GetComponent<UnityEngine.UI.Toggle>();
            swatch.Find("Background").GetComponent<Image>().color = swatches[i];
        }
        TextMark textMark = Resources.Load<GameObject>("UI/Photo/PhotoEditor/TextMark_Panel").GetComponent<TextMark>();
        textMark.textMarkPanelRectTransform = (RectTransform)textMark.transform.Find("TextMark");
        textMark.imageRectTransform = (RectTransform)textMark.transform.Find("TextMark/Image");
        var field = textMark.imageRectTransform.Find("InputField").GetComponent<UnityEngine.UI.InputField>();
        textMark.imageRectTransform.GetComponent<InputFieldController>().m_InputField = field;
        // The editor by touch. The hint that starts a new room is a graphic low on the screen (away from the
        // placeholders' panels in the middle); DrawUI's Components button opens the catalogue.
        Transform hint = ui.Find("WorldUIRoot/Dynamic/StaticPoint");
        hint.GetComponent<Image>();
        ((RectTransform)hint).anchoredPosition = new Vector2(0, -760);
        UnityEventTools.AddPersistentListener(catalogue.parent.Find("Components").GetComponent<Button>().onClick, catalogue.parent.GetComponent<DrawUI>().Components);
        // The doors' and windows' SVG icons, drawn at their model's default size (width by depth).
        foreach (ComponentEnum e in Enum.GetValues(typeof(ComponentEnum)))
            if (typeof(HouseDriver).Assembly.GetType("QuateDor.ZHouse.Models." + e) is Type model && typeof(DoorAndWindow).IsAssignableFrom(model))
            {
                Vector3 size = ((BoundComponent)Activator.CreateInstance(model)).Size;
                Resources.Load<SVGImporter.SVGAsset>("SVG/" + e).bounds = new Bounds(Vector3.zero, new Vector3(size.x, size.z));
            }
        // DrawUI's catalogue: one Button a part that the editor places (named by its ComponentEnum) and a
        // Style row of the template table (named by its Component_ID, as the other catalogues name theirs),
        // with its Text and icon; doors on page 0, windows 1, the other parts 2, a page a table column
        // from 3 (8 is the favourites). Pages lie side by side from the view's left edge, the items in rows
        // of seven low on the screen.
        var template = new table.Config();
        for (var load = new TemplateLoader().AndoridGetComponentTemplateBin(template); load.MoveNext();) { }
        var columns = template.Sample.Where(s => s.Component_Type == "Style").Select(s => s.Component_column).Distinct().ToList();
        var items = Enum.GetValues(typeof(ComponentEnum)).Cast<ComponentEnum>()
            .Where(e => e > 0 && (int)e < 100 && e != ComponentEnum.DrawPoint && typeof(IAlign).IsAssignableFrom(typeof(HouseDriver).Assembly.GetType(e + "Controller")))
            .Select(e => (name: e.ToString(), text: e.ToString(), page: e.ToString().Contains("Door") ? 0 : e.ToString().Contains("Window") ? 1 : 2))
            .Concat(template.Sample.Where(s => s.Component_Type == "Style").Select(s => (name: s.Component_ID, text: s.Component_Name, page: 3 + columns.IndexOf(s.Component_column))))
            .Select(i => (i.name, i.text, page: i.page < 8 ? i.page : i.page + 1)).ToList();
        ((RectTransform)catalogue).sizeDelta = new Vector2(750, 1000);
        ((RectTransform)catalogue.Find("ClassificationView")).sizeDelta = new Vector2(750, 300);
        ((RectTransform)catalogue.Find("ClassificationPanel")).sizeDelta = new Vector2(750, 80);
        ((RectTransform)catalogue.Find("ClassificationPanel")).anchoredPosition = new Vector2(0, -170);
        RectTransform content = (RectTransform)catalogue.Find("ClassificationView/Content"), bar = (RectTransform)catalogue.Find("ClassificationPanel/content");
        content.anchorMin = content.anchorMax = content.pivot = bar.anchorMin = bar.anchorMax = bar.pivot = new Vector2(0, 0.5f);
        bar.sizeDelta = new Vector2(110 * (items.Max(i => i.page) + 1), 80);
        for (int p = 0; p <= items.Max(i => i.page); p++)
        {
            var onPage = items.Where(i => i.page == p).ToList();
            RectTransform tab = (RectTransform)bar.Find(p.ToString());
            tab.anchorMin = tab.anchorMax = new Vector2(0, 0.5f);
            tab.anchoredPosition = new Vector2(55 + 110 * p, 0);
            tab.Find("Text").GetComponent<Text>().text = p < 3 ? new[] { "门", "窗", "结构" }[p] : p == 8 ? "收藏" : template.Sample.First(s => s.Component_column == columns[p < 8 ? p - 3 : p - 4]).Column_name;
            RectTransform page = (RectTransform)content.Find(p.ToString());
            page.anchorMin = page.anchorMax = page.pivot = new Vector2(0, 0.5f);
            page.sizeDelta = new Vector2(750, 300);
            page.anchoredPosition = new Vector2(780 * p, 0);
            for (int k = 0; k < onPage.Count; k++)
            {
                RectTransform item = (RectTransform)new GameObject(onPage[k].name, typeof(RectTransform)).transform;
                item.SetParent(page, false);
                item.anchorMin = item.anchorMax = new Vector2(0, 0.5f);
                item.anchoredPosition = new Vector2(53 + 107 * (k % 7), -230 - 80 * (k / 7));
                item.sizeDelta = new Vector2(100, 75);
                item.gameObject.AddComponent<Image>();
                item.gameObject.AddComponent<Button>();
                foreach (string n in new[] { "Text", "icon" }) new GameObject(n, typeof(RectTransform)).transform.SetParent(item, false);
                item.Find("Text").gameObject.AddComponent<Text>().text = onPage[k].text;
                item.Find("icon").gameObject.AddComponent<Image>();
            }
        }
        // View modes: the compass's confirm and close buttons. The ceiling panel's buttons, its tab (which
        // shows its page) and the catalogue's icon button template with its image, the templates hidden.
        // The walking camera's joystick walk, body and look (through its own camera, the pitch axis that
        // reads the phone's rotation); the walk-through's joystick with its graphic on the lower left of
        // the screen; the big map's script with the map camera, the map closed.
        MyCompass myCompass = compass.Find("Compass").GetComponent<MyCompass>();
        UnityEventTools.AddPersistentListener(compass.Find("Compass/Done").GetComponent<Button>().onClick, myCompass.downHandle);
        UnityEventTools.AddPersistentListener(compass.Find("Compass/Close").GetComponent<Button>().onClick, myCompass.closeHandle);
        Transform ceiling = Resources.Load<GameObject>("prefab/UI/3DUI/SuspendedCeilingUI").transform;
        SuspendedCeilingUI ceilingUI = ceiling.GetComponent<SuspendedCeilingUI>();
        UnityEventTools.AddPersistentListener(ceiling.Find("Components").GetComponent<Button>().onClick, ceilingUI.Components);
        UnityEventTools.AddPersistentListener(ceiling.Find("Undo").GetComponent<Button>().onClick, ceilingUI.Undo);
        UnityEventTools.AddPersistentListener(ceiling.Find("Redo").GetComponent<Button>().onClick, ceilingUI.Redo);
        UnityEventTools.AddPersistentListener(ceiling.Find("Center").GetComponent<Button>().onClick, ceilingUI.SetCameraCenter);
        ceiling.Find("SuspendedUI/Tap/button").gameObject.SetActive(false);
        foreach (RectTransform full in new[] { (RectTransform)ui.Find("ScreenUIRoot/Menu"), (RectTransform)ceiling })
        {
            full.anchorMin = full.sizeDelta = Vector2.zero;
            full.anchorMax = Vector2.one;
        }
        var panel = (RectTransform)ceiling.Find("SuspendedUI");
        panel.anchorMin = panel.pivot = Vector2.zero;
        panel.anchorMax = Vector2.right;
        panel.sizeDelta = new Vector2(0, 517);
        GameObject grid = new GameObject("grid", typeof(RectTransform), typeof(GridLayoutGroup)), icon = new GameObject("button", typeof(RectTransform), typeof(Image), typeof(Button));
        new GameObject("Text", typeof(RectTransform), typeof(Text)).transform.SetParent(icon.transform, false);
        new GameObject("icon", typeof(RectTransform), typeof(Image)).transform.SetParent(icon.transform, false);
        icon.transform.SetParent(grid.transform, false);
        ((RectTransform)icon.transform).anchoredPosition = new Vector2(-250, 100);
        grid.transform.SetParent(new GameObject("TapPage", typeof(RectTransform)).transform, false);
        grid.transform.parent.SetParent(panel, false);
        UnityEventTools.AddPersistentListener(ceiling.Find("SuspendedUI/Tap/button").GetComponent<Toggle>().onValueChanged, on => ceilingUI.OnToggleValueChanged(on, grid.transform.parent.gameObject));
        grid.SetActive(false);
        icon.SetActive(false);
        Transform fps = Resources.Load<GameObject>("FPSController").transform, eye = fps.Find("FirstPersonCharacter");
        fps.GetComponent<JoystickControl>();
        fps.GetComponent<CharacterController>();
        MouseLook look = eye.GetComponent<MouseLook>();
        look._camera = eye.GetComponent<Camera>();
        look.axes = MouseLook.RotationAxes.MouseY;
        Transform control = Resources.Load<GameObject>("prefab/PlayerControlUI").transform;
        var stick = (RectTransform)control.Find("PlayerControlUI/RotateJoystick");
        stick.GetComponent<EasyJoystick>().GetComponent<Image>();
        stick.anchorMin = Vector2.zero;
        stick.anchorMax = new Vector2(0.5f, 0.25f);
        stick.sizeDelta = Vector2.zero;
        control.GetComponent<PlayerControlUIManage>().playerModelCamera = control.Find("PlayerControlUI/AllRoomLMCamera").GetComponent<Camera>();
        control.Find("PlayerControlUI/LittleMap/AllRoomCanvas").GetComponent<Canvas>().enabled = false;
        // A house list row: its button opens the house (click_onclick); it knows the list and the no-data group.
        Transform houses = Resources.Load<GameObject>("prefab/UI/HouseList").transform, scroll = houses.Find("MeuUIPos/Scroll View");
        UIMultiScrollIndex row = scroll.GetComponent<UIWarpContent>().goItemPrefab.GetComponent<UIMultiScrollIndex>();
        row.ParentG = scroll.gameObject;
        row.noDataGroupG = houses.Find("NoDataGroup").gameObject;
        UnityEventTools.AddPersistentListener(row.GetComponent<Button>().onClick, row.click_onclick);
        // The world UI (draw point, door points, new-room hint) is a world space canvas lying flat, a
        // unit a pixel of the editor's first view (ten metres the screen's height): it stays put while
        // the 2D camera pans. The draw point's handle is a finger wide (80 units).
        Canvas world = ui.Find("WorldUIRoot").GetComponent<Canvas>();
        world.renderMode = RenderMode.WorldSpace;
        world.transform.rotation = Quaternion.Euler(90, 0, 0);
        world.transform.localScale = Vector3.one * (10f / Screen.height);
        point.GetComponent<BoxCollider>().size = new Vector3(80, 80, 1);
        // DrawUI's Undo, Redo and SetCameraCenter buttons; DoorPoints' two marker images with their
        // colliders; the custom thickness keypad's digit keys; the user guide's twenty steps (Bg, the
        // first-open page hidden), each with its continue and skip buttons, the first with its
        // don't-show button, the others with theirs; a Property child with its Target a keypad tab on
        // each component's model; the settings panel's auto-check toggle.
        DrawUI drawUI = catalogue.parent.GetComponent<DrawUI>();
        UnityEventTools.AddPersistentListener(drawUI.transform.Find("Undo").GetComponent<Button>().onClick, drawUI.Undo);
        UnityEventTools.AddPersistentListener(drawUI.transform.Find("Redo").GetComponent<Button>().onClick, drawUI.Redo);
        UnityEventTools.AddPersistentListener(drawUI.transform.Find("SetCameraCenter").GetComponent<Button>().onClick, drawUI.SetCameraCenter);
        for (int i = 0; i < 2; i++) ui.Find("WorldUIRoot/Dynamic/DoorPoints/" + i).GetComponent<BoxCollider>().GetComponent<Image>();
        Transform numberInput = Resources.Load<GameObject>("prefab/UI/3DUI/NumberInputUI").transform;
        for (int i = 0; i < 10; i++) numberInput.Find("Number/Key/" + i).GetComponent<Button>();
        Transform guide = Resources.Load<GameObject>("prefab/UI/3DUI/UserGuid").GetComponent<UserGuide>().BgObj;
        guide.name = "Bg";
        guide.parent.Find("FirstStepPage").gameObject.SetActive(false);
        for (int i = 0; i < 20; i++)
            foreach (string n in new[] { "GoonBut", "SkipBut", i == 0 ? "NoShowFirst" : "NoShow" }) guide.Find(i + "/" + n).GetComponent<Button>();
        foreach (string model in Enum.GetNames(typeof(ComponentEnum)).Concat(template.Sample.Select(s => s.Component_Obj_Name)).Where(n => !string.IsNullOrEmpty(n)).Distinct())
            for (int i = 0; i < 8; i++) Resources.Load<GameObject>("prefab/Com/" + model).transform.Find("Property/" + i + "/Target");
        Toggle autoCheck = modes.parent.parent.Find("SettingsPanel/Toggle/AutoCheck").GetComponent<Toggle>();
        UnityEventTools.AddPersistentListener(autoCheck.onValueChanged, on => autoCheck.GetComponentInParent<SettingsPanelUI>().ToggleAutoCheck(on));
        // What the prefabs keep out of the screen's middle, so that a touch there reaches the plan: the
        // title bar at the top, the settings panel at the right edge (which its code slides out of view),
        // the wall label's and the distance input's texts and the screenshot canvas's pictures take no touch.
        var modeUI = (RectTransform)modes.parent.parent;
        modeUI.anchorMin = modeUI.sizeDelta = Vector2.zero;
        modeUI.anchorMax = Vector2.one;
        var title = (RectTransform)modes.parent;
        title.anchorMin = title.anchorMax = new Vector2(0.5f, 1);
        title.anchoredPosition = new Vector2(0, -100);
        var settingsPanel = (RectTransform)modeUI.Find("SettingsPanel");
        settingsPanel.anchorMin = settingsPanel.anchorMax = settingsPanel.pivot = Vector2.one;
        settingsPanel.sizeDelta = new Vector2(430.5f, 1500);
        settingsPanel.anchoredPosition = new Vector2(430.5f, -137.5f);
        catalogue.parent.Find("WallLabel").GetComponent<WallLabelUI>();
        foreach (WallLabelUI label in catalogue.parent.GetComponentsInChildren<WallLabelUI>(true))
            foreach (string n in new[] { "Length", "Angle", "length", "angle" }) label.transform.Find(n).GetComponent<Text>().raycastTarget = false;
        Resources.Load<GameObject>("prefab/UI/3DUI/CopyFigure").GetComponent<CopyFigure>().DisInput.raycastTarget = false;
        var screenshot = ui.Find("HandPaintedScreenshotCanvas").GetComponent<HandPaintedScreenshotCanvas>();
        screenshot.Photo.raycastTarget = screenshot.Thum.raycastTarget = false;
        GameObject init = new GameObject("Init");
        init.AddComponent<AppStart>();
        if (embedded)
        {
            new GameObject("MsgManager").AddComponent<MsgManager>();
        }
        else
        {
            init.AddComponent<Init>();
            // The scene's SelectTexture, which SelectDrawMode's copy button asks (SelectTexture.Instance) and the
            // host answers by name: it outlives the page, whose CopyMode child holds none.
            init.AddComponent<SelectTexture>();
            new GameObject("CopyMode").transform.SetParent(Resources.Load<GameObject>("prefab/UI/SelectDrawMode").transform.Find("ButBg"), false);
        }
        // Copy figure and photo editor from the host. The UI root is its pages' canvas, seen by the UI
        // camera. The trace editor's input panel lies at the bottom; its crop panel, hidden until asked,
        // holds the rotate and scale handle over the picture and its mask; the draw point's handle on
        // the picture lies at the lower left. In the photo editor taps make marks in the middle of the
        // screen, the mark tools are one toggle group; the text mark's event triggers drag its bubble,
        // its field resizes it, its delete image (in its corner while it is selected) asks the delete
        // page, whose buttons answer.
        UIRoot.Instance.gameObject.AddComponent<Canvas>().worldCamera = uiCamera;
        ((RectTransform)edit.Find("InputPanleBg/InputPanle")).anchoredPosition = new Vector2(0, -560);
        Transform crop = edit.Find("RevisePanle");
        crop.gameObject.SetActive(false);
        foreach (string n in new[] { "Texture", "Bg0" }) crop.Find(n);
        crop.Find("RowBg/Row").GetComponent<RowRotateCtrl>().GetComponent<Image>();
        var handle = (RectTransform)ui.Find("WorldUIRoot/Dynamic/StaticPointOnCopy");
        handle.GetComponent<Image>();
        handle.anchoredPosition = new Vector2(-380, -760);
        ((RectTransform)photo.Find("EditTools/CreateSpace")).sizeDelta = new Vector2(750, 1000);
        Transform tools = photo.Find("EditTools/Menu_Button");
        foreach (string n in new[] { "None", "Ruler", "Texture", "Text" }) tools.Find(n).GetComponent<Toggle>().group = tools.GetComponent<ToggleGroup>();
        EventTrigger drag = textMark.textMarkPanelRectTransform.GetComponent<EventTrigger>();
        drag.triggers.Add(Trigger(EventTriggerType.BeginDrag, d => textMark.OnMarkBeginDrag()));
        drag.triggers.Add(Trigger(EventTriggerType.Drag, d => textMark.OnTextMarkDrag()));
        drag.triggers.Add(Trigger(EventTriggerType.EndDrag, d => textMark.OnMarkEndOfDrag()));
        UnityEventTools.AddPersistentListener(field.onValueChanged, text => textMark.OnInputFieldValueChange());
        var bin = (RectTransform)textMark.textMarkPanelRectTransform.Find("Delete_Image");
        textMark.m_Delete_Image = bin.gameObject;
        bin.GetComponent<Image>();
        bin.anchoredPosition = new Vector2(-35, 35);
        bin.sizeDelta = new Vector2(30, 30);
        bin.gameObject.SetActive(false);
        bin.gameObject.AddComponent<EventTrigger>().triggers.Add(Trigger(EventTriggerType.PointerClick, d => textMark.OnDeleteClick()));
        Transform delete = Resources.Load<GameObject>("UI/Photo/Delete_Panel").transform;
        UnityEventTools.AddPersistentListener(delete.Find("DeleteComponent_Panel/Sure_Button").GetComponent<Button>().onClick, delete.GetComponent<DeleteComponent>().OnSubmitClick);
        UnityEventTools.AddPersistentListener(delete.Find("DeleteComponent_Panel/Cancel_Button").GetComponent<Button>().onClick, delete.GetComponent<DeleteComponent>().OnCancelClick);
    }

    /// <summary>An event trigger's entry as a prefab holds it: the call is a persistent one.</summary>
    static EventTrigger.Entry Trigger(EventTriggerType id, UnityEngine.Events.UnityAction<BaseEventData> call)
    {
        var entry = new EventTrigger.Entry { eventID = id };
        UnityEventTools.AddPersistentListener(entry.callback, call);
        return entry;
    }
}

