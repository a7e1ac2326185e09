/*
 * Hosts hand-painted mode. It has a chooser between the perspective and index sub-views, a
 * signature editor, and a save-success popup, and it writes exported images to disk and the photo
 * album. Show(true) resets every sub-view and overlay, then shows the chooser. The success popup's
 * dismissal calls Show(true) again, which closes the loop. Signature text is broadcast through the
 * "SignatureEditorText" event to the sub-views. EnterDraw3D uses the house id to decide whether a
 * newly entered house keeps the previous signature and camera state.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;
using System.IO;
using QuateDor.ZHouse.UI;

public class HandPaintedPanel : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the sub-views reach the panel through this field; the last panel to wake
    /// wins.
    /// </summary>
    public static HandPaintedPanel Instance;
    CanvasGroup canvasGroup;

    CanvasGroup ChangeHandPaintedView;
    Button HandPaintedIndexBtn;
    Button PerspectiveHandPaintedBtn;



    CanvasGroup SignatureUI;
    RectTransform SignatureEditor;
    InputField InputFieldName;
    GameObject CleanInputNameBtn;
    InputField InputFieldDate;
    GameObject SureBtn;
    string InputFieldNameStr = string.Empty;

    CanvasGroup DrawingFrameSuccessView;
    RectTransform successTip;
    Text SureText;

    string filePath = string.Empty;

    PerspectiveHandPaintedUI perspectiveHandPaintedUI;
    public PerspectiveHandPaintedUI PerspectiveHandPaintedUI
    {
        get
        {
            // Resolved lazily by child name, so it works even when it is called before Awake has
            // run.
            if (perspectiveHandPaintedUI == null)
            {
                perspectiveHandPaintedUI = transform.Find("PerspectiveHandPaintedUI").GetComponent<PerspectiveHandPaintedUI>();
            }
            return perspectiveHandPaintedUI;
        }
    }

    HandPaintedIndexUI handPaintedIndexUI;
    public HandPaintedIndexUI HandPaintedIndexUI
    {
        get
        {
            if (handPaintedIndexUI == null)
            {
                handPaintedIndexUI = transform.Find("HandPaintedIndexUI").GetComponent<HandPaintedIndexUI>();
            }
            return handPaintedIndexUI;
        }
    }

    void Awake()
    {
        Instance = this;
        canvasGroup = GetComponent<CanvasGroup>();
        ChangeHandPaintedView = transform.Find("ChangeHandPaintedUI").GetComponent<CanvasGroup>();
        HandPaintedIndexBtn = ChangeHandPaintedView.transform.Find("ChangeView/HandPaintedIndexBtn").GetComponent<Button>();
        HandPaintedIndexBtn.onClick.AddListener(delegate
        {
            // Each chooser button hides the chooser, shows one sub-view, raises an entry event,
            // and passes a fixed key to MsgManager.
            ShowChangeHandPaintedView(false);
            HandPaintedIndexUI.Show(true);
            EventDispatcher.Trigger("EnterHandPaintedIndexView");
            MsgManager.instant.HandpaintedModePartFunction("um_shouhui_index_unity");
        });
        PerspectiveHandPaintedBtn = ChangeHandPaintedView.transform.Find("ChangeView/PerspectiveHandPaintedBtn").GetComponent<Button>();
        PerspectiveHandPaintedBtn.onClick.AddListener(delegate
        {
            ShowChangeHandPaintedView(false);
            PerspectiveHandPaintedUI.Show(true);
            EventDispatcher.Trigger("EnterPerspectiveHandPaintedView");
            MsgManager.instant.HandpaintedModePartFunction("um_shouhui_toushi_unity");
        });

        SignatureUI = transform.Find("SignatureUI").GetComponent<CanvasGroup>();
        // A click on the dimmed backdrop closes the editor only when the pointer is outside the
        // editor rectangle. Clicks inside the rectangle are ignored.
        UIEvent.Get(SignatureUI.gameObject).action = (go) =>
        {
            if (UIManager.Instance != null)
            {
                // SignatureEditor is assigned just below; this works because the handler only runs
                // on later clicks.
                if (RectTransformUtility.RectangleContainsScreenPoint(SignatureEditor, UnityEngine.Input.mousePosition, UIManager.Instance.UICamera) == false)
                    HideSignatureUI(go);
            }
        };
        SignatureEditor = SignatureUI.transform.Find("SignatureEditor").GetComponent<RectTransform>();
        InputFieldName = SignatureEditor.Find("InputFieldName").GetComponent<InputField>();
        InputFieldName.onValueChanged.AddListener((string str) =>
        {
            // Truncating to 20 UTF-16 characters fires onValueChanged again with length 20, which
            // does not pass the check, so it does not loop.
            if (str.Length > 20)
            {
                UIControl.UIPage.ShowPage<DebugShow>("您输入的签名内容过长，建议20个汉字内");
                InputFieldName.text = str.Substring(0, 20);
            }
        });
        CleanInputNameBtn = InputFieldName.transform.Find("CleanInputNameBtn").gameObject;
        UIEvent.Get(CleanInputNameBtn.gameObject).action = (go) =>
        {
            InputFieldName.text = string.Empty;
        };
        InputFieldDate = SignatureEditor.Find("InputFieldDate").GetComponent<InputField>();



        SureBtn = SignatureEditor.Find("SureBtn").gameObject;
        UIEvent.Get(SureBtn.gameObject).action = SignatureEditorSure;
        // A zero-length hide starts the overlay hidden without a visible animation. The inactive
        // state is set in the tween's OnComplete.
        ShowSignatureUI(false, 0);

        DrawingFrameSuccessView = transform.Find("DrawingFrameSuccessUI").GetComponent<CanvasGroup>();
        UIEvent.Get(DrawingFrameSuccessView.gameObject).action = (go) =>
        {
            if (UIManager.Instance != null)
            {
                if (RectTransformUtility.RectangleContainsScreenPoint(successTip, UnityEngine.Input.mousePosition, UIManager.Instance.UICamera) == false)
                    HideDrawingFrameSuccessView(go);
            }
        };
        successTip = DrawingFrameSuccessView.transform.Find("successTip").GetComponent<RectTransform>();
        SureText = successTip.Find("SureText").GetComponent<Text>();
        UIEvent.Get(SureText.gameObject).action = HideDrawingFrameSuccessView;
        ShowDrawingFrameSuccessView(false, 0);

        // Other code can show or hide the whole panel by raising "ShowHandPaintedPanel" with a
        // bool.
        EventDispatcher.AddListener<bool>("ShowHandPaintedPanel", Show);
        EventDispatcher.AddListener<houseInfoClass>(HouseEvents.EnterDraw3D, EnterDraw3D);
        NativeInterface.IsHavePermission("writePermission");
    }

    void Start()
    {
        InitUI();
    }

    void OnDestroy()
    {
        EventDispatcher.RemoveListener<bool>("ShowHandPaintedPanel", Show);
        EventDispatcher.RemoveListener<houseInfoClass>(HouseEvents.EnterDraw3D, EnterDraw3D);
    }

    public void InitUI()
    {
        PerspectiveHandPaintedUI.InitUI();
        HandPaintedIndexUI.InitUI();
    }

    public void Release()
    {
        PerspectiveHandPaintedUI.Release();
        HandPaintedIndexUI.Release();
        ShowSignatureUI(false, 0);
        ShowDrawingFrameSuccessView(false, 0);
        // Fades the panel out without deactivating it; the sub-views and overlays are hidden at
        // once.
        canvasGroup.alpha = 1;
        canvasGroup.DOFade(0, 0.2f);
    }


    public void Show(bool isShow)
    {
        // The settings control is visible exactly when this panel is not.
        ViewModeUI.Instance.Settings.gameObject.SetActive(!isShow);
        gameObject.SetActive(isShow);
        if (isShow)
        {
            // Showing always restarts from the chooser: both sub-views are released and both
            // overlays are closed, whichever view was open before.
            PerspectiveHandPaintedUI.Release();
            HandPaintedIndexUI.Release();
            ShowSignatureUI(false, 0);
            ShowDrawingFrameSuccessView(false, 0);
            HouseDriver.Instance.CMgr.EnterHandPaintendMode();
            canvasGroup.alpha = 0f;
            canvasGroup.DOFade(1, 0.2f);
            EventDispatcher.Trigger(HouseEvents.SetTitleName, "手绘底稿");
        }
        // Runs for both values, so hiding the panel also hides the chooser.
        ShowChangeHandPaintedView(isShow);
    }
    void ShowChangeHandPaintedView(bool isShow)
    {
        ChangeHandPaintedView.gameObject.SetActive(isShow);
        if (isShow)
        {
            EventDispatcher.Trigger(HouseEvents.SetTitleName, "手绘底稿");
            // Re-centres the hand-painted camera on the house each time the chooser appears.
            HouseHelper.SetHandPaintedCameraLerpToHouseCenter();
        }
    }
    public void ShowSignatureUI(bool isShow, float delay = 0.2f)
    {
        if (isShow)
        {
            SignatureUI.gameObject.SetActive(true);
            SignatureUI.alpha = 0f;
            // Starting the editor edge-on (90° about Y) and rotating to zero gives a flip-in;
            // hiding does the reverse.
            SignatureEditor.localEulerAngles = new Vector3(0f, 90f, 0f);
            SignatureUI.DOFade(1, delay);
            SignatureEditor.DORotate(Vector3.zero, delay);
            // Reopening discards unconfirmed edits and shows the name last confirmed with the sure
            // button.
            InputFieldName.text = InputFieldNameStr;
        }
        else
        {
            SignatureUI.alpha = 1;
            SignatureEditor.localEulerAngles = Vector3.zero;
            SignatureUI.DOFade(0, delay).OnComplete(() =>
            {
                // The object is deactivated only after the fade finishes; with delay 0 that
                // happens at the tween's completion.
                SignatureUI.gameObject.SetActive(false);
            });
            SignatureEditor.DORotate(new Vector3(0f, 90f, 0f), delay);
        }
    }
    void HideSignatureUI(GameObject go)
    {
        ShowSignatureUI(false);
    }
    public void SignatureEditorSure(GameObject go)
    {
        // The broadcast caption is "name-date", but only the name part is remembered for reopening
        // and house changes.
        string str = InputFieldName.text + "-" + InputFieldDate.text;
        InputFieldNameStr = InputFieldName.text;
        EventDispatcher.Trigger("SignatureEditorText", str);
        HideSignatureUI(go);

    }

    void ShowDrawingFrameSuccessView(bool isShow, float delay = 0.2f)
    {
        if (isShow)
        {
            DrawingFrameSuccessView.gameObject.SetActive(true);
            DrawingFrameSuccessView.alpha = 0f;
            successTip.localEulerAngles = new Vector3(0f, 90f, 0f);
            DrawingFrameSuccessView.DOFade(1, delay);
            successTip.DORotate(Vector3.zero, delay);
        }
        else
        {
            DrawingFrameSuccessView.alpha = 1;
            successTip.localEulerAngles = Vector3.zero;
            DrawingFrameSuccessView.DOFade(0, delay).OnComplete(() =>
            {
                DrawingFrameSuccessView.gameObject.SetActive(false);
            });
            successTip.DORotate(new Vector3(0f, 90f, 0f), delay);
        }
    }

    void HideDrawingFrameSuccessView(GameObject go)
    {
        ShowDrawingFrameSuccessView(false);
        // Closing the success popup returns to the chooser through Show(true), which also releases
        // the sub-views.
        Show(true);
    }


    bool isCloseLoading = false;
    /// <summary>
    /// Writes the PNG to local storage first, then asks the native side to copy it to the photo
    /// album. isCloseLoading controls whether the loading indicator is closed after a successful
    /// album save.
    /// </summary>
    public void SavePhoto(Texture2D texture, string fileName, bool isCloseLoading = false)
    {
        this.isCloseLoading = isCloseLoading;
        string folderPath = Application.persistentDataPath;
        // In the Windows editor, images go to a fixed local folder, which is created if it is
        // missing, instead of persistentDataPath.
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            folderPath = "C:/知户型手绘底稿";
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
        }
        byte[] pngData = texture.EncodeToPNG();
        // When no house detail is loaded, a fixed default prefix replaces the community name in
        // the file name.
        string housename = HouseDrawingModel.housedetail == null ? "新建户型" : HouseDrawingModel.housedetail.community;
        filePath = folderPath + "/" + housename + fileName + ".png";
        File.WriteAllBytes(filePath, pngData);
        // The file is already written before this check. Without permission, loading is closed
        // whatever isCloseLoading says, and no success popup appears.
        if(NativeInterface.IsHavePermission("writePermission") == false)
        {
            NativeInterface.ShowNativeLoading(false);
            UIControl.UIPage.ShowPage<DebugShow>("照片存储权限未开启，请开启知户型APP存储权限");
            return;
        }
        NativeInterface.SaveImgToPhotoAlbum(filePath);
        if (isCloseLoading)
        {
            NativeInterface.ShowNativeLoading(false);
        }
        // Raised after every successful save, including the first of the index view's two saves.
        ShowDrawingFrameSuccessView(true);
    }

    void EnterDraw3D(houseInfoClass housedetail)
    {
        InputFieldName.text = housedetail.community;
        // The date field is reset to today in yyyy-MM-dd format on every entry, for both the same
        // house and a new one.
        InputFieldDate.text = System.DateTime.Now.ToString("yyyy-MM-dd");

        // A house counts as the same only when the last stored house's id equals the new id. The
        // first entry, with no stored house, is always a new house.
        isSameHouse = currentHouseIngoClass != null && currentHouseIngoClass.id.Equals(housedetail.id);
        if(isSameHouse == false)
        {
            // For a new house, both sub-views reset their first-show camera setup, and the
            // signature name starts from the community name.
            PerspectiveHandPaintedUI.isSetFirstRoomCenter = true;
            HandPaintedIndexUI.isShowFirst = true;
            InputFieldName.text = housedetail.community;
            InputFieldNameStr = InputFieldName.text;
            oldHouseProjectName = InputFieldName.text;
        }
        else
        {
            // For the same house, the last confirmed name is restored, so a custom signature
            // survives re-entry.
            InputFieldName.text = InputFieldNameStr;
            if(oldHouseProjectName.Equals(housedetail.community) == false)
            {
                InputFieldName.text = housedetail.community;
                // Example: the community changes from "A" to "C". If the confirmed name is still
                // "A", the field becomes "C". If the user had confirmed "B", the field stays "B".
                if(string.IsNullOrEmpty(InputFieldNameStr) == false && oldHouseProjectName != InputFieldNameStr)
                {
                    InputFieldName.text = InputFieldNameStr;
                }
                InputFieldNameStr = InputFieldName.text;
                oldHouseProjectName = InputFieldName.text;
                // The updated name is broadcast 0.1 s later so the index view captions follow the
                // new value.
                this.InvokeAction(0.1f, ()=>{
                    EventDispatcher.Trigger("SignatureEditorText",oldHouseProjectName);
                });
            }
            
        }

        // A house with an empty id is never stored, so it cannot become the reference for the next
        // same-house check.
        if (string.IsNullOrEmpty(housedetail.id) == false)
        {
            currentHouseIngoClass = housedetail;
        }

        if(isSameHouse == false)
        {
            string projectName = InputFieldName.text;
            // The name is copied into a local before the delayed broadcast, so the value sent is
            // the one from this entry.
            this.InvokeAction(0.1f, ()=>{
                EventDispatcher.Trigger("SignatureEditorText",projectName);
            });
        }
    }
    /// <summary>
    /// Last entered house with a non-empty id; the next EnterDraw3D compares its id with the new
    /// one.
    /// </summary>
    houseInfoClass currentHouseIngoClass;
    /// <summary>
    /// Community or signature name recorded at the last house change. It is compared with the
    /// incoming community to detect a rename.
    /// </summary>
    string oldHouseProjectName;
    public bool isSameHouse = false;
}
