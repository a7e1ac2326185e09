/*
 * Runs the hand-painted plan screen, which has two camera modes: a top-down plan camera and a
 * perspective camera that a draggable, rotatable on-screen handle places and turns. Awake finds
 * every child control by a fixed hierarchy path and routes drags on the handle through MoveCamera
 * and RotateCamera. Those methods convert between screen pixels and canvas units using the
 * HouseDrawingModel resolutions, and they pass results on through EventDispatcher or the
 * perspective controller. Each mode switch re-renders the other camera into a fresh RenderTexture
 * for the preview thumbnail and flips the screen orientation. SaveImage captures screenshots and
 * moves to the export view, and the export button runs SavePhotoAlbum; isTopCamera decides which
 * mode every return and restore path re-enters.
 */
using System.Collections;
using QuateDor.ZHouse;
using QuateDor.ZHouse.UI;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Helper;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using QuateDor.ZHouse.Data.HouseJson;
using QuateDor.ZHouse.Unity;

public class PerspectiveHandPaintedUI : MonoBehaviour
{
    /// <summary>
    /// Last pointer position seen during a drag. Begin-drag sets it and MoveCamera updates it after
    /// each step, so movement is applied as per-event deltas rather than from the drag origin.
    /// </summary>
    private Vector3 mousePosition = Vector3.zero;
    
    private CanvasGroup canvasGroup;
    public RectTransform PerspectiveCtrlView;
    
    private RectTransform CameraHandleUI;
    private RectTransform MoveCameraUI;
    private Image RotateCameraUI;
    private Button PreviewBtn;
    private RawImage PreviewTexture;
    /// <summary>
    /// The render texture currently shown in the thumbnail, kept so SetPreviewTexture can release
    /// and destroy it when a new one replaces it.
    /// </summary>
    private RenderTexture previewRenderTexture;
    private Text PreviewText;

    private CanvasGroup GesturesDiagramUI;
    private RectTransform DirImage;

    private RectTransform ReturnBtn;
    /// <summary>
    /// The auto-hide timer and the show and hide tweens are stored so that every call to
    /// ShowGesturesDiagramUI can kill them first; otherwise an older pending hide could fade out a
    /// diagram that was just shown.
    /// </summary>
    private Tweener invokeActionTweener;
    private Tweener showGesturesDiagramUITweener;
    private Tweener hideGesturesDiagramUITweener;
    private RectTransform SaveImageBtn;

    public RectTransform PerspectiveExportView;
    private CanvasGroup PreviewImage;
    private RawImage PreviewRaw;
    private RawImage PreviewRawIcon;
    /// <summary>
    /// Opaque-wall and semi-transparent-wall captures of the perspective camera, both made in
    /// SaveImage; WallTransparentToggle swaps PreviewRaw between them.
    /// </summary>
    private Texture2D PreviewRawTexture;
    private Texture2D PreviewRawTransparentTexture;
    private Text PreviewRawText;
    private Toggle ShowThumToggle;
    private Toggle WallTransparentToggle;
    private RectTransform ReturnPerspectiveCtrlViewBtn;
    private RectTransform SignatureBtn;
    private RectTransform ExportBtn;



    public float moveSpeed = 1;
    public float rotateSpeed = 5;
    
    public bool IsTopCamera {
        get { return isTopCamera; }
    }
    
    /// <summary>
    /// True means the top-down plan is the main view and the perspective camera only feeds the
    /// thumbnail; false means the reverse.
    /// </summary>
    public bool isTopCamera = true;
    /// <summary>
    /// The first Show(true) triggers "SetFirstRoomCenter" and clears this flag, so each later Show
    /// triggers "SetRoomCenter" instead.
    /// </summary>
    public bool isSetFirstRoomCenter = true;

    void Awake ()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        // Every lookup below depends on these exact child names; if a child is renamed, Find
        // returns null and Awake throws when it reaches the next member access.
        PerspectiveCtrlView = transform.Find("PerspectiveCtrlView").GetComponent<RectTransform>();
        CameraHandleUI = PerspectiveCtrlView.Find("CameraHandleUI").GetComponent<RectTransform>();
        MoveCameraUI = CameraHandleUI.Find("MoveCameraUI").GetComponent<RectTransform>();
        RotateCameraUI = CameraHandleUI.Find("RotateCameraUI").GetComponent<Image>();

        // Both handles record the pointer on begin-drag, so the first Drag delta is measured from
        // where the touch started and not from a stale position.
        UIEvent.Get<BeginDrag>(MoveCameraUI.gameObject).action = delegate (GameObject go)
        {
            mousePosition = Input.mousePosition;
        };
        UIEvent.Get<Drag>(MoveCameraUI.gameObject).action = MoveCamera;
        UIEvent.Get<EndDrag>(MoveCameraUI.gameObject).action = delegate (GameObject go)
        {
            // Only the move handle announces the end of a drag; rotation has no end event.
            EventDispatcher.Trigger("MoveCameraHanderUIOver");
        };
        UIEvent.Get<BeginDrag>(RotateCameraUI.gameObject).action = delegate (GameObject go)
        {
            mousePosition = Input.mousePosition;
        };
        UIEvent.Get<Drag>(RotateCameraUI.gameObject).action = RotateCamera;
        
        PreviewBtn = PerspectiveCtrlView.Find("PreviewBtn").GetComponent<Button>();
        PreviewTexture = PreviewBtn.transform.Find("PreviewMask/PreviewTexture").GetComponent<RawImage>();
        
        UIEvent.Get<Click>(PreviewBtn.gameObject).action = Preview;
        PreviewText = PreviewBtn.transform.Find("Title/Text").GetComponent<Text>();

        GesturesDiagramUI = PerspectiveCtrlView.Find("GesturesDiagramUI").GetComponent<CanvasGroup>();
        GesturesDiagramUI.transform.localScale = Vector3.one * 1.7f;
        UIEvent.Get<Click>(GesturesDiagramUI.transform.Find("Bg").gameObject).action = delegate(GameObject go)
        {
            ShowGesturesDiagramUI(false);
        };
        DirImage = GesturesDiagramUI.transform.Find("DirImage").GetComponent<RectTransform>();
        // The diagram starts hidden and appears only through ShowGesturesDiagramUI(true) when
        // perspective mode is entered.
        GesturesDiagramUI.gameObject.SetActive(false);

        SaveImageBtn = PerspectiveCtrlView.Find("SaveImageBtn").GetComponent<RectTransform>();
        UIEvent.Get<Click>(SaveImageBtn.gameObject).action = SaveImage;

        ReturnBtn = PerspectiveCtrlView.Find("ReturnBtn").GetComponent<RectTransform>();
        // In top mode, Return leaves for the hand-painted panel; in perspective mode it first goes
        // back to top mode.
        UIEvent.Get<Click>(ReturnBtn.gameObject).action = delegate(GameObject go)
        {
            if (IsTopCamera)
            {
                HandPaintedPanel.Instance.Show(true);
            }
            else
            {
                SwitchTopCamera();
            }
            
        };

        PerspectiveExportView = transform.Find("PerspectiveExportView").GetComponent<RectTransform>();
        PreviewImage = PerspectiveExportView.Find("PreviewImage").GetComponent<CanvasGroup>();
        PreviewRaw = PreviewImage.transform.Find("RawImage").GetComponent<RawImage>();
        PreviewRawIcon = PreviewRaw.transform.Find("Mask/PreviewRawIcon").GetComponent<RawImage>();
        PreviewRawText = PreviewRaw.transform.Find("PreviewRawText").GetComponent<Text>();
        ShowThumToggle = PerspectiveExportView.Find("ShowThumToggle").GetComponent<Toggle>();
        WallTransparentToggle = PerspectiveExportView.Find("WallTransparentToggle").GetComponent<Toggle>();
        // Changes are ignored until SaveImage has produced both captures, so toggling before any
        // export does nothing.
        WallTransparentToggle.onValueChanged.AddListener(delegate (bool isOn) {
            if (PreviewRawTransparentTexture == null || PreviewRawTexture == null || PreviewRaw == null) {
                return;
            }
            PreviewRaw.texture = isOn ? PreviewRawTransparentTexture : PreviewRawTexture;
        });

        ReturnPerspectiveCtrlViewBtn = PerspectiveExportView.Find("ReturnPerspectiveCtrlViewBtn").GetComponent<RectTransform>();
        // Going back from export restores the control view and re-enters whichever mode was
        // active. Passing false for perspective mode skips the gesture diagram on the way back.
        UIEvent.Get<Click>(ReturnPerspectiveCtrlViewBtn.gameObject).action = delegate(GameObject go)
        {
            ShowPerspectiveCtrlView(true);
            ShowPerspectiveExportView(false);
            if (isTopCamera)
            {
                SwitchTopCamera();
            }
            else
            {
                SwitchPerspectiveCamera(false);
            }
        };

        SignatureBtn = PerspectiveExportView.Find("SignatureBtn").GetComponent<RectTransform>();
        UIEvent.Get<Click>(SignatureBtn.gameObject).action = delegate(GameObject go)
        {
            HandPaintedPanel.Instance.ShowSignatureUI(true);
        };

        ExportBtn = PerspectiveExportView.Find("ExportBtn").GetComponent<RectTransform>();
        UIEvent.Get<Click>(ExportBtn.gameObject).action = delegate(GameObject go)
        {
            StartCoroutine(SavePhotoAlbum());
        };

        // Removed in OnDestroy, so the dispatcher stops calling into this component once it is
        // destroyed.
        EventDispatcher.AddListener<string>("SignatureEditorText", SignatureEditorText);
    }

    void Start ()
    {
        // 0.33333334 fills a third of the ring. SetRotateCameraUIAmount then turns it by half that
        // arc: 360 × 0.333 ≈ 120 degrees of fill, rotated 60 degrees.
        SetRotateCameraUIAmount(0.33333334f);
    }

    void OnDestroy() {
        EventDispatcher.RemoveListener<string>("SignatureEditorText", SignatureEditorText);
    }

    public void InitUI ()
    {
        //初始化手绘透视摄像机
        Singleton<HouseDriver>.Instance.CMgr.CameraHandPaintedPerspective.transform.localPosition = new Vector3(0, 1.4f, 0);
        Singleton<HouseDriver>.Instance.CMgr.CameraHandPaintedPerspective.transform.localEulerAngles = new Vector3(0, 0, 0);
        CameraHandleUI.localEulerAngles = Vector3.zero;
        Show(false);
    }
    
    public void Release()
    {
        // Alpha is forced to 1 so the 0.2 s fade always starts from fully visible, and Show(false)
        // deactivates the object only when the fade completes. The remaining steps run at once:
        // both cameras are turned off and their target textures cleared.
        canvasGroup.alpha = 1;

        canvasGroup.DOFade(0, 0.2f).OnComplete(delegate
        {
            Show(false);
        });

        isTopCamera = true;

        Singleton<HouseDriver>.Instance.CMgr.CameraHandPaintedPerspective.gameObject.SetActive(false);
        Singleton<HouseDriver>.Instance.CMgr.CameraHandPaintedTop.gameObject.SetActive(false);
        CameraHandleUI.DOScale(Vector3.zero, 0.2f);

        Singleton<HouseDriver>.Instance.CMgr.CameraHandPaintedPerspective.targetTexture = null;
        Singleton<HouseDriver>.Instance.CMgr.CameraHandPaintedTop.targetTexture = null;

        GesturesDiagramUI.gameObject.SetActive(false);
        ShowPerspectiveCtrlView(false);
        ShowPerspectiveExportView(false);
    }

    public void Show(bool isShow)
    {
        // Show(true) fades in from alpha 0, enters top mode and shows the control view. It then
        // re-centres through an event while the rotate ring is made invisible and faded back in
        // over 1 s after a 0.5 s delay.
        gameObject.SetActive(isShow);

        if (isShow)
        {
            //默认打开水印
            ShowThumToggle.isOn = true;
            canvasGroup.alpha = 0;
            canvasGroup.DOFade(1, 0.2f);

            SwitchTopCamera();

            ShowPerspectiveCtrlView(true);
            ShowPerspectiveExportView(false);

            if (isSetFirstRoomCenter)
            {
                EventDispatcher.Trigger("SetFirstRoomCenter");
                RotateCameraUI.DOFade(0,0);
                RotateCameraUI.DOFade(1, 1).SetDelay(0.5f);
                isSetFirstRoomCenter = false;
            }
            else
            {
                EventDispatcher.Trigger("SetRoomCenter");
                RotateCameraUI.DOFade(0, 0);
                RotateCameraUI.DOFade(1, 1).SetDelay(0.5f);
            }
        }
    }

    public void ShowGesturesDiagramUI(bool isShow , float delay = 0.6f)
    {
        if (isShow)
        {
            // All three tweeners are killed first, so a pending auto-hide from an earlier show
            // cannot fire against this one.
            invokeActionTweener.Kill();
            showGesturesDiagramUITweener.Kill();
            hideGesturesDiagramUITweener.Kill();

            GesturesDiagramUI.alpha = 1;
            GesturesDiagramUI.gameObject.SetActive(true);
            DirImage.localScale = Vector3.zero;
            // DirImage pops from zero to full size over `delay` seconds after a 0.2 s wait, and
            // OutBack gives it a small overshoot.
            showGesturesDiagramUITweener = DirImage.DOScale(Vector3.one, delay).SetDelay(0.2f).SetEase(Ease.OutBack);
            // The hide is scheduled through InvokeAction with 5, and its tweener is kept so the
            // next show or hide can cancel it.
            invokeActionTweener = this.InvokeAction(5, delegate
            {
                ShowGesturesDiagramUI(false);
            });
        }
        else
        {
            invokeActionTweener.Kill();
            showGesturesDiagramUITweener.Kill();
            hideGesturesDiagramUITweener.Kill();
            // Alpha is reset to 1 so the one-second fade starts from full even if an earlier fade
            // was killed halfway. The object is deactivated only when the fade completes.
            GesturesDiagramUI.alpha = 1;
            hideGesturesDiagramUITweener = GesturesDiagramUI.DOFade(0, 1).OnComplete(delegate
            {
                GesturesDiagramUI.gameObject.SetActive(false);
            });
        }
    }

    private void MoveCamera (GameObject go)
    {
        
        // The pixel delta is scaled into canvas units: x by DevelopingResolution.x / Screen.width
        // and y by FitResolution.y / Screen.height. For example, with a width of 750 on a 1500 px
        // screen, a 100 px drag moves the handle 50 units times moveSpeed.
        Vector2 item = Input.mousePosition - mousePosition;
        item = new Vector2(item.x * (HouseDrawingModel.DevelopingResolution.x / Screen.width), item.y * (HouseDrawingModel.FitResolution.y / Screen.height));
        CameraHandleUI.anchoredPosition += (item * moveSpeed);
        mousePosition = Input.mousePosition;
        SetCameraHandleUIPosition();
    }

    private void SetCameraHandleUIPosition()
    {
        // This is the reverse of MoveCamera's scaling, back to screen pixels. The top camera maps
        // the point to the world, with the Vector2 widened to z = 0. The perspective camera's
        // current height is kept, so only its horizontal position changes.
        Vector2 item = CameraHandleUI.anchoredPosition;
        item = new Vector2(item.x * (Screen.width / HouseDrawingModel.DevelopingResolution.x), item.y * (Screen.height / HouseDrawingModel.FitResolution.y));
        Vector3 mousePosition = Singleton<HouseDriver>.Instance.CMgr.CameraHandPaintedTop.ScreenToWorldPoint(item);
        EventDispatcher.Trigger("SetPerspectiveCameraPosition", new Vector3(mousePosition.x,Singleton<HouseDriver>.Instance.CMgr.CameraHandPaintedPerspective.transform.position.y, mousePosition.z));
    }

    public void FollowCameraPosition (float size)
    {
        // This is the inverse path: the perspective camera's world position is projected through
        // the top camera and scaled into canvas units, so the handle sits over the camera in the
        // plan.
        Vector2 item = Singleton<HouseDriver>.Instance.CMgr.CameraHandPaintedTop.WorldToScreenPoint(Singleton<HouseDriver>.Instance.CMgr.CameraHandPaintedPerspective.transform.position);
        item = new Vector2(item.x * (HouseDrawingModel.DevelopingResolution.x / Screen.width), item.y * (HouseDrawingModel.FitResolution.y / Screen.height));
        CameraHandleUI.anchoredPosition = item;
    }

    private void RotateCamera (GameObject go)
    {
        // The handle's canvas position is converted to screen pixels so it can be compared with
        // the pointer. The angle from up to the pointer direction, as computed by
        // MathHelper.Angle_360, becomes the handle's z rotation.
        Vector2 from = CameraHandleUI.anchoredPosition;
        from = new Vector2(from.x * (Screen.width / HouseDrawingModel.DevelopingResolution.x), from.y * (Screen.height / HouseDrawingModel.FitResolution.y));
        Vector3 normalized = ((Vector2)Input.mousePosition - from).normalized;
        float ex = MathHelper.Angle_360(Vector3.up, normalized);
        SetCameraHandleUIAngles(new Vector3(0, 0, ex));
    }

    public void SetCameraHandleUIAngles (Vector3 eluer)
    {
        // The handle's z angle is mirrored into the camera's yaw as y = -z while x and z stay as
        // they are. For example, a handle at 90 degrees gives a yaw of -90. UI z rotation is
        // counterclockwise on screen, while yaw seen from above turns clockwise, so the negation
        // keeps the two turning the same way in the plan.
        CameraHandleUI.eulerAngles = eluer;
        Vector3 eulerAngles = Singleton<HouseDriver>.Instance.CMgr.CameraHandPaintedPerspective.transform.eulerAngles;
        eulerAngles.y = -eluer.z;
        Singleton<HouseDriver>.Instance.CMgr.HandPaintedPerspectiveCtrl.SetRotate(eulerAngles);
    }

    public void FollowCameraEluerAngle (float angle)
    {
        // This is the reverse of SetCameraHandleUIAngles: the handle's z angle is set to the
        // negated camera yaw.
        Vector3 eulerAngles = Singleton<HouseDriver>.Instance.CMgr.CameraHandPaintedPerspective.transform.eulerAngles;
        CameraHandleUI.eulerAngles = new Vector3(0, 0, -eulerAngles.y);
    }

    void Preview(GameObject go)
    {
        if (IsTopCamera)
        {
            SwitchPerspectiveCamera();
        }
        else
        {
            SwitchTopCamera();
        }
    }

    public void SwitchTopCamera ()
    {
        // Top mode runs in portrait. The perspective camera renders into a new 210×144 ARGB32
        // texture with 8× antialiasing for the thumbnail, and the top camera's null target sends
        // it to the screen. Render() fills the texture at once, and the enabled camera keeps
        // drawing into it on later frames.
        SwitchVerticalScreen();

        isTopCamera = true;
        PreviewBtn.transform.localScale = Vector3.one;
        ((RectTransform)PreviewBtn.transform).anchoredPosition = new Vector2(150, -250);
        PreviewText.text = "3D图纸预览";
        PreviewTexture.rectTransform.sizeDelta = new Vector2(210, 144);
        if (Init.IsRunInIpad)
        {
            PreviewTexture.rectTransform.sizeDelta = new Vector2(310, 222);
        }
        Singleton<HouseDriver>.Instance.CMgr.CameraHandPaintedPerspective.gameObject.SetActive(true);
        Singleton<HouseDriver>.Instance.CMgr.CameraHandPaintedPerspective.enabled = true;
        Singleton<HouseDriver>.Instance.CMgr.CameraHandPaintedTop.gameObject.SetActive(true);
        Singleton<HouseDriver>.Instance.CMgr.CameraHandPaintedTop.enabled = true;
        CameraHandleUI.DOScale(Vector3.one, 0.2f);

        Singleton<HouseDriver>.Instance.CMgr.CameraHandPaintedTop.targetTexture = null;
        RenderTexture renderTexture = new RenderTexture(210, 144, 32, RenderTextureFormat.ARGB32);
        renderTexture.antiAliasing = 8;
        Singleton<HouseDriver>.Instance.CMgr.CameraHandPaintedPerspective.targetTexture = renderTexture;
        Singleton<HouseDriver>.Instance.CMgr.CameraHandPaintedPerspective.Render();
        RenderTexture.active = renderTexture;
        SetPreviewTexture(renderTexture);

        GesturesDiagramUI.gameObject.SetActive(false);
    }

    private void SwitchPerspectiveCamera (bool isShowGesturesDiagramUI = true)
    {
        // Perspective mode runs in landscape and hides the handle by scaling it to zero. The top
        // camera renders into a screen-sized texture without a depth buffer for the thumbnail, and
        // the perspective camera draws to the screen.
        SwitchHorizontalScreen();

        isTopCamera = false;
        PreviewBtn.transform.localScale = Vector3.one * 1.7f;
        ((RectTransform)PreviewBtn.transform).anchoredPosition = new Vector2(200, -200);
        PreviewText.text = "2D图纸预览";
        PreviewTexture.rectTransform.sizeDelta = new Vector2(210, 373);
        if (Init.IsRunInIpad)
        {
            PreviewTexture.rectTransform.sizeDelta = new Vector2(276.48f, 368.64f);
        }
        Singleton<HouseDriver>.Instance.CMgr.CameraHandPaintedPerspective.gameObject.SetActive(true);
        Singleton<HouseDriver>.Instance.CMgr.CameraHandPaintedPerspective.enabled = true;
        Singleton<HouseDriver>.Instance.CMgr.CameraHandPaintedTop.gameObject.SetActive(true);
        Singleton<HouseDriver>.Instance.CMgr.CameraHandPaintedTop.enabled = true;
        CameraHandleUI.DOScale(Vector3.zero, 0.2f);

        Singleton<HouseDriver>.Instance.CMgr.CameraHandPaintedPerspective.targetTexture = null;
        RenderTexture renderTexture = new RenderTexture(Screen.width, Screen.height, 0);
        Singleton<HouseDriver>.Instance.CMgr.CameraHandPaintedTop.targetTexture = renderTexture;
        Singleton<HouseDriver>.Instance.CMgr.CameraHandPaintedTop.Render();
        RenderTexture.active = renderTexture;
        SetPreviewTexture(renderTexture);

        ShowGesturesDiagramUI(isShowGesturesDiagramUI);
    }

    private void SwitchHorizontalScreen()
    {
        // Landscape hides the Android status bar and the view-mode and mode panels, doubles the
        // save and return buttons and moves them to y 250; SwitchVerticalScreen undoes each of
        // these steps.
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        AndroidStatusBar.statusBarState = AndroidStatusBar.States.Hidden;
        
        ViewModeUI.Instance.gameObject.SetActive(false);
        ModePanelUI.instance.gameObject.SetActive(false);
        
        SaveImageBtn.localScale = Vector3.one * 2;
        ReturnBtn.localScale = Vector3.one*2;
        SaveImageBtn.anchoredPosition = new Vector2(SaveImageBtn.anchoredPosition.x, 250);
        ReturnBtn.anchoredPosition = new Vector2(ReturnBtn.anchoredPosition.x, 250);
    }

    private void SwitchVerticalScreen()
    {
        Screen.orientation = ScreenOrientation.Portrait;
        AndroidStatusBar.statusBarState = AndroidStatusBar.States.VisibleOverContent;
        
        ViewModeUI.Instance.gameObject.SetActive(true);
        ModePanelUI.instance.gameObject.SetActive(true);
        
        SaveImageBtn.localScale = Vector3.one;
        ReturnBtn.localScale = Vector3.one;
        SaveImageBtn.anchoredPosition = new Vector2(SaveImageBtn.anchoredPosition.x, 150);
        ReturnBtn.anchoredPosition = new Vector2(ReturnBtn.anchoredPosition.x, 150);
    }

    private void SetPreviewTexture(Texture texture)
    {
        // The previous render texture is released and destroyed unless it is the same object being
        // set again. A texture that is not a RenderTexture leaves the field null, so it is never
        // destroyed here.
        if (previewRenderTexture != null && previewRenderTexture != texture)
        {
            previewRenderTexture.Release();
            Destroy(previewRenderTexture);
        }
        previewRenderTexture = texture as RenderTexture;
        PreviewTexture.texture = texture;
    }

    private void SetRotateCameraUIAmount(float amount)
    {
        float eluer = 360 * amount;
        RotateCameraUI.rectTransform.localEulerAngles = new Vector3(0, 0, eluer * 0.5f);
        RotateCameraUI.fillAmount = amount;
    }

    private void ShowPerspectiveCtrlView (bool isShow ,float delay = 0.2f)
    {
        PerspectiveCtrlView.gameObject.SetActive(isShow);
    }

    private void ShowPerspectiveExportView(bool isShow, float delay = 0.2f)
    {
        PerspectiveExportView.gameObject.SetActive(isShow);
        // The title switches between the export-preview text and the base-sketch text to match
        // which view is visible.
        EventDispatcher.Trigger(HouseEvents.SetTitleName, isShow ? "导出预览" : "手绘底稿");
    }

    private void SaveImage(GameObject go)
    {
        // Labels are hidden so that they do not appear in the captures, and they are shown again
        // at the end.
        Singleton<HouseDriver>.Instance.HMgr.ShowLabel(false);
        Singleton<HouseDriver>.Instance.RMgr.ShowHideLabel(false);
        Texture2D texture2D = null;
        UIManager.Instance.HandPaintedScreenshotCanvas.GetScreenshotCameraTexture(Singleton<HouseDriver>.Instance.CMgr.CameraHandPaintedTop ,out texture2D);
        Texture2D texture2D2 = null;

        // The perspective camera is captured twice, with wall alpha 120 and with 255. The alpha is
        // left at 120 afterwards, which matches the transparent capture shown by default.
        Singleton<HouseDriver>.Instance.CMgr.SetWallApha(120);
        PreviewRawTransparentTexture = UIManager.Instance.HandPaintedScreenshotCanvas.GetScreenshotCameraTexture(Singleton<HouseDriver>.Instance.CMgr.CameraHandPaintedPerspective, out texture2D2);
        Singleton<HouseDriver>.Instance.CMgr.SetWallApha(255);
        PreviewRawTexture = UIManager.Instance.HandPaintedScreenshotCanvas.GetScreenshotCameraTexture(Singleton<HouseDriver>.Instance.CMgr.CameraHandPaintedPerspective, out texture2D2);
        Singleton<HouseDriver>.Instance.CMgr.SetWallApha(120);

        PreviewRaw.texture = PreviewRawTransparentTexture;
        // Setting isOn to true fires the listener only if the value changes, and either way
        // PreviewRaw ends on the transparent capture.
        WallTransparentToggle.isOn = true;
        WallTransparentToggle.gameObject.SetActive(false);

        PreviewRawIcon.texture = texture2D;
        ShowPerspectiveCtrlView(false);
        ShowPerspectiveExportView(true);

        // Re-entering the current mode points both cameras back at their targets after the
        // captures.
        if (isTopCamera)
        {
            SwitchTopCamera();
        }
        else
        {
            SwitchPerspectiveCamera(false);
        }

        // The export view is forced to portrait even when perspective mode had switched to
        // landscape.
        SwitchVerticalScreen();

        MsgManager.instant.HandpaintedModePartFunction("um_shouhui_toushiExit_unity");
        Singleton<HouseDriver>.Instance.HMgr.ShowLabel(true);
        Singleton<HouseDriver>.Instance.RMgr.ShowHideLabel(true);
    }

    public IEnumerator SavePhotoAlbum()
    {
        // Labels are hidden and the export rect is set before the loading indicator appears. The
        // wait for end of frame lets the current frame finish rendering before the capture.
        Singleton<HouseDriver>.Instance.HMgr.ShowLabel(false);
        Singleton<HouseDriver>.Instance.RMgr.ShowHideLabel(false);

        Singleton<HouseDriver>.Instance.CMgr.SetHandpaintedExportRect();
        NativeInterface.ShowNativeLoading(true);
        yield return new WaitForEndOfFrame();

        // The watermark and wall-transparency choices come from the two export toggles.
        Texture2D perspectivePhoto = UIManager.Instance.HandPaintedScreenshotCanvas.GetExportToPhotoAlbumTexture(Singleton<HouseDriver>.Instance.CMgr.CameraHandPaintedPerspective, ShowThumToggle.isOn, WallTransparentToggle.isOn);

        // The file name combines a timestamp of the current local time with a fixed suffix;
        // afterwards the preview rect and the labels are restored.
        HandPaintedPanel.Instance.SavePhoto(perspectivePhoto, "-" + System.DateTime.Now.ToString("-[yyyy年MM月dd日 HH-mm-ss]-") + "手绘底稿",true);
        Singleton<HouseDriver>.Instance.CMgr.SetHandpaintedPreviewRect();

        Singleton<HouseDriver>.Instance.HMgr.ShowLabel(true);
        Singleton<HouseDriver>.Instance.RMgr.ShowHideLabel(true);
    }

    private void SignatureEditorText (string str)
    {
        // Shows the text received from the "SignatureEditorText" event as the caption on the
        // export preview.
        PreviewRawText.text = str;
    }
}
