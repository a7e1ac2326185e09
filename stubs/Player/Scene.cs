// Stand-in for Unity's player: the app's first scene, the objects the code looks up by name.
using System.Linq;
using MarchingBytes;
using UIControl;
using UnityEngine;
using UnityEngine.EventSystems;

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
        for (int i = 0; i < 8; i++) photo.Find("EditTools/ColorSelect/" + i).GetComponent<UnityEngine.UI.Toggle>();
        TextMark textMark = Resources.Load<GameObject>("UI/Photo/PhotoEditor/TextMark_Panel").GetComponent<TextMark>();
        textMark.textMarkPanelRectTransform = (RectTransform)textMark.transform.Find("TextMark");
        textMark.imageRectTransform = (RectTransform)textMark.transform.Find("TextMark/Image");
        var field = textMark.imageRectTransform.Find("InputField").GetComponent<UnityEngine.UI.InputField>();
        textMark.imageRectTransform.GetComponent<InputFieldController>().m_InputField = field;
        // The world UI (draw point, door points, new-room hint) is a world space canvas lying flat, a
        // hundred units a metre: it stays put while the 2D camera pans.
        Canvas world = ui.Find("WorldUIRoot").GetComponent<Canvas>();
        world.renderMode = RenderMode.WorldSpace;
        world.transform.rotation = Quaternion.Euler(90, 0, 0);
        world.transform.localScale = Vector3.one * 0.01f;
        // DrawUI's Undo, Redo and SetCameraCenter buttons; DoorPoints' two marker images with their
        // colliders; the custom thickness keypad's digit keys; the user guide's twenty steps (Bg),
        // each with its continue and skip buttons, the first with its don't-show button, the others
        // with theirs; a Property child with its Target a keypad tab on each component's model;
        // the settings panel's auto-check toggle.
        Transform drawUI = Resources.Load<GameObject>("prefab/UI/3DUI/DrawUI").transform;
        foreach (string n in new[] { "Undo", "Redo", "SetCameraCenter" })
            drawUI.Find(n).GetComponent<UnityEngine.UI.Button>().GetComponent<PersistentCall>().method = n;
        for (int i = 0; i < 2; i++) ui.Find("WorldUIRoot/Dynamic/DoorPoints/" + i).GetComponent<BoxCollider>().GetComponent<UnityEngine.UI.Image>();
        Transform numberInput = Resources.Load<GameObject>("prefab/UI/3DUI/NumberInputUI").transform;
        for (int i = 0; i < 10; i++) numberInput.Find("Number/Key/" + i).GetComponent<UnityEngine.UI.Button>();
        Transform guide = Resources.Load<GameObject>("prefab/UI/3DUI/UserGuid").GetComponent<UserGuide>().BgObj;
        guide.name = "Bg";
        guide.parent.Find("FirstStepPage").gameObject.SetActive(false);
        for (int i = 0; i < 20; i++)
            foreach (string n in new[] { "GoonBut", "SkipBut", i == 0 ? "NoShowFirst" : "NoShow" }) guide.Find(i + "/" + n).GetComponent<UnityEngine.UI.Button>();
        var templates = new table.Config();
        for (var load = new TemplateLoader().AndoridGetComponentTemplateBin(templates); load.MoveNext();) { }
        foreach (string model in System.Enum.GetNames(typeof(QuateDor.ZHouse.Models.ComponentEnum)).Concat(templates.Sample.Select(s => s.Component_Obj_Name)).Distinct())
            for (int i = 0; i < 8; i++) Resources.Load<GameObject>("prefab/Com/" + model).transform.Find("Property/" + i + "/Target");
        Resources.Load<GameObject>("prefab/UI/3DUI/ViewModeUI").transform.Find("SettingsPanel/Toggle/AutoCheck").GetComponent<UnityEngine.UI.Toggle>()
            .GetComponent<PersistentCall>().method = "ToggleAutoCheck";
        GameObject init = new GameObject("Init");
        init.AddComponent<AppStart>();
        if (embedded)
        {
            new GameObject("MsgManager").AddComponent<MsgManager>();
        }
        else
        {
            init.AddComponent<Init>();
        }
    }
}

/// <summary>
/// A call that the prefab's inspector sets (a persistent listener): on Awake the Button's click, or
/// the Toggle's change with its value, calls the method of that name on the nearest script above it.
/// </summary>
public class PersistentCall : MonoBehaviour
{
    public string method;

    void Awake()
    {
        if (GetComponents<UnityEngine.UI.Toggle>().Length > 0) GetComponent<UnityEngine.UI.Toggle>().onValueChanged.AddListener(v => Call(v));
        else GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => Call());
    }

    void Call(params object[] args)
    {
        MonoBehaviour target = GetComponentsInParent<MonoBehaviour>().First(b => b.GetType().GetMethod(method) != null);
        target.GetType().GetMethod(method).Invoke(target, args);
    }
}
