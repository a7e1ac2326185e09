/*
 * Drives the hand-painted index view, which has two sub-views: a control view for moving the
 * bird's-eye camera between four preset points, and an export preview. SaveIndexViewPhoto captures
 * a top-camera image and a bird's-eye image into the preview. SavePhotoAlbum then exports both
 * through HandPaintedPanel.SavePhoto. Signature text arrives through the "SignatureEditorText"
 * event and is stamped on both previews. HandPaintedPanel owns this component: it calls InitUI,
 * Show and Release, and sets isShowFirst back to true when a different house is loaded.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.UI;

public class HandPaintedIndexUI : MonoBehaviour
{
    CanvasGroup HandPaintedIndexView;
    RectTransform LeftViewBtn;
    RectTransform RightViewBtn;
    RectTransform SaveIndexViewPhotoBtn;
    /// <summary>
    /// Current bird's-eye preset, kept in 0..3 by the arrow buttons and set back to 0 only on a
    /// first Show.
    /// </summary>
    int cameraPointIndex = 0;

    RectTransform ReturnBtn;

    CanvasGroup BirdEyeImage;
    RawImage BirdEyeRaw;
    RawImage BirdEyeRawIcon;
    Text BirdEyeIText;

    CanvasGroup TopEyeImage;
    RawImage TopEyeRaw;
    RawImage TopEyeRawIcon;
    Text TopEyeText;

    Toggle ShowThumToggle;
    RectTransform ReturnIndexCtrlViewBtn;
    RectTransform SignatureBtn;
    RectTransform ExportBtn;

    RectTransform IndexCtrlView;
    RectTransform IndexExportView;

    /// <summary>
    /// When true, the next Show(true) resets the bird's-eye camera to preset 0. It is cleared after
    /// that first use.
    /// </summary>
    public bool isShowFirst = true;

    /// <summary>
    /// Child lookups are by exact path, so renaming a child in the hierarchy makes Find return null
    /// and GetComponent throw here.
    /// </summary>
    void Awake()
    {
        IndexCtrlView = transform.Find("IndexCtrlView").GetComponent<RectTransform>();
        IndexExportView = transform.Find("IndexExportView").GetComponent<RectTransform>();

        HandPaintedIndexView = GetComponent<CanvasGroup>();
        LeftViewBtn = IndexCtrlView.transform.Find("LeftViewBtn").GetComponent<RectTransform>();
        UIEvent.Get(LeftViewBtn.gameObject).action = delegate
        {
            // Wraps backwards through the four presets: from 0, one press gives -1, which becomes
            // 3.
            cameraPointIndex--;
            if (cameraPointIndex < 0)
            {
                cameraPointIndex = 3;
            }
            HouseDriver.Instance.CMgr.CameraBirdEyeViewCtrl.MoveToTargetIndex(cameraPointIndex);
        };

        RightViewBtn = IndexCtrlView.transform.Find("RightViewBtn").GetComponent<RectTransform>();
        UIEvent.Get(RightViewBtn.gameObject).action = delegate
        {
            // Wraps forwards: from 3, one press gives 4, which becomes 0.
            cameraPointIndex++;
            if (cameraPointIndex > 3)
            {
                cameraPointIndex = 0;
            }
            HouseDriver.Instance.CMgr.CameraBirdEyeViewCtrl.MoveToTargetIndex(cameraPointIndex);
        };

        SaveIndexViewPhotoBtn = IndexCtrlView.transform.Find("SaveIndexViewPhotoBtn").GetComponent<RectTransform>();
        UIEvent.Get(SaveIndexViewPhotoBtn.gameObject).action = SaveIndexViewPhoto;

        ReturnBtn = IndexCtrlView.transform.Find("ReturnBtn").GetComponent<RectTransform>();
        UIEvent.Get(ReturnBtn.gameObject).action = (_) =>
        {
            // Goes back to the panel's view chooser; HandPaintedPanel.Show(true) releases this
            // view as part of that.
            HandPaintedPanel.Instance.Show(true);
        };

        BirdEyeImage = IndexExportView.transform.Find("BirdEyeImage").GetComponent<CanvasGroup>();
        BirdEyeRaw = BirdEyeImage.transform.Find("RawImage").GetComponent<RawImage>();
        BirdEyeRawIcon = BirdEyeRaw.transform.Find("Mask/BirdEyeRawIcon").GetComponent<RawImage>();
        BirdEyeIText = BirdEyeRaw.transform.Find("BirdEyeIText").GetComponent<Text>();

        TopEyeImage = IndexExportView.transform.Find("TopEyeImage").GetComponent<CanvasGroup>();
        TopEyeRaw = TopEyeImage.transform.Find("RawImage").GetComponent<RawImage>();
        TopEyeRawIcon = TopEyeRaw.transform.Find("Mask/TopEyeRawIcon").GetComponent<RawImage>();
        TopEyeText = TopEyeRaw.transform.Find("TopEyeText").GetComponent<Text>();

        ShowThumToggle = IndexExportView.transform.Find("ShowThumToggle").GetComponent<Toggle>();

        ReturnIndexCtrlViewBtn = IndexExportView.transform.Find("ReturnIndexCtrlViewBtn").GetComponent<RectTransform>();
        UIEvent.Get(ReturnIndexCtrlViewBtn.gameObject).action = (_) =>
        {
            ShowIndexCtrlView(true);
            ShowIndexExportView(false);
        };

        SignatureBtn = IndexExportView.transform.Find("SignatureBtn").GetComponent<RectTransform>();
        UIEvent.Get(SignatureBtn.gameObject).action = (_) =>
        {
            HandPaintedPanel.Instance.ShowSignatureUI(true);
        };

        ExportBtn = IndexExportView.transform.Find("ExportBtn").GetComponent<RectTransform>();
        UIEvent.Get(ExportBtn.gameObject).action = delegate
        {
            // Runs as a coroutine because the export waits for end of frame before each capture.
            StartCoroutine(SavePhotoAlbum());
        };

        // Both preview captions follow whatever signature string is broadcast; the listener is
        // removed in OnDestroy.
        EventDispatcher.AddListener<string>("SignatureEditorText", SignatureEditorText);
    }

    void OnDestroy()
    {
        EventDispatcher.RemoveListener<string>("SignatureEditorText", SignatureEditorText);
    }
    public void InitUI()
    {
        // Starts hidden; the panel shows this view only when its index button is pressed.
        Show(false);
    }

    public void Release()
    {
        Show(false);
        ShowIndexCtrlView(false);
        ShowIndexExportView(false);
    }

    public void Show(bool isShow)
    {
        // The object is activated before the camera work and fade so that DOFade runs on an active
        // view.
        gameObject.SetActive(isShow);
        if (isShow)
        {
            if (isShowFirst)
            {
                cameraPointIndex = 0;
                // The camera is set up once per house, so returning to this view keeps the last
                // preset unless isShowFirst was reset.
                HouseDriver.Instance.CMgr.CameraBirdEyeViewCtrl.InitCamera();
                HouseDriver.Instance.CMgr.CameraBirdEyeViewCtrl.MoveToTargetIndex(cameraPointIndex, 1);
                isShowFirst = false;
            }
            // Alpha is forced to 0 first so the 0.2 s fade always starts from fully transparent.
            HandPaintedIndexView.alpha = 0f;
            HandPaintedIndexView.DOFade(1, 0.2f);
            ShowIndexCtrlView(true);
            ShowIndexExportView(false);
        }
    }

    void ShowIndexCtrlView(bool isShow, float delay = 0.2f)
    {
        IndexCtrlView.gameObject.SetActive(isShow);
    }
    void ShowIndexExportView(bool isShow, float delay = 0.2f)
    {
        IndexExportView.gameObject.SetActive(isShow);
        // Sets the shared title to one of two fixed strings, chosen by which sub-view is visible.
        EventDispatcher.Trigger(HouseEvents.SetTitleName, isShow ? "导出预览" : "手绘底稿");
        // Every switch of the export view turns the thumbnail option back on, so an earlier choice
        // is not kept.
        ShowThumToggle.isOn = true;
    }



    void SaveIndexViewPhoto(GameObject go)
    {
        // Labels are hidden only for the captures and shown again at the end of the method.
        HouseDriver.Instance.HMgr.ShowLabel(false);
        HouseDriver.Instance.RMgr.ShowHideLabel(false);
        // The DrawModeSize overlay is refreshed for the top capture only and released before the
        // bird's-eye capture.
        DrawModeSize.Instance.Refresh();
        HouseHelper.SetHandPaintedCameraLerpToHouseCenter();
        Texture2D topTexture = null;
        TopEyeRaw.texture = UIManager.Instance.HandPaintedScreenshotCanvas.GetScreenshotCameraTexture(HouseDriver.Instance.CMgr.CameraHandPaintedTop, out topTexture);

        DrawModeSize.Instance.Release();

        Texture2D birdEyeTexture = null;
        BirdEyeRaw.texture = UIManager.Instance.HandPaintedScreenshotCanvas.GetScreenshotCameraTexture(HouseDriver.Instance.CMgr.CameraBirdEyeView, out birdEyeTexture);
        // Each large preview gets the other camera's capture as its icon: the bird's-eye icon
        // holds the top image and the top icon holds the bird's-eye image.
        BirdEyeRawIcon.texture = topTexture;
        TopEyeRawIcon.texture = birdEyeTexture;
        ShowIndexCtrlView(false);
        ShowIndexExportView(true);
        MsgManager.instant.HandpaintedModePartFunction("um_shouhui_indexExit_unity");
        HouseDriver.Instance.HMgr.ShowLabel(true);
        HouseDriver.Instance.RMgr.ShowHideLabel(true);
    }

    public IEnumerator SavePhotoAlbum()
    {
        HouseDriver.Instance.HMgr.ShowLabel(false);
        HouseDriver.Instance.RMgr.ShowHideLabel(false);
        // Switches the camera to the export rect; SetHandpaintedPreviewRect restores the preview
        // rect after both saves.
        HouseDriver.Instance.CMgr.SetHandpaintedExportRect();
        NativeInterface.ShowNativeLoading(true);
        // Waits for the end of the frame so the rect and label changes are rendered before the
        // first capture.
        yield return new WaitForEndOfFrame();
        DrawModeSize.Instance.Refresh();
        // The toggle state decides whether the exported images include the thumbnail.
        Texture2D topPhoto = UIManager.Instance.HandPaintedScreenshotCanvas.GetExportToPhotoAlbumTexture(HouseDriver.Instance.CMgr.CameraHandPaintedTop, ShowThumToggle.isOn, false);
        DrawModeSize.Instance.Release();
        // The first save leaves the native loading indicator on; only the second save passes true
        // so it is closed after the last image.
        HandPaintedPanel.Instance.SavePhoto(topPhoto, System.DateTime.Now.ToString("[yyyy年MM月dd日 HH-mm-ss]-") + "手绘平面索引图");
        yield return new WaitForEndOfFrame();
        Texture2D birdEyePhoto = UIManager.Instance.HandPaintedScreenshotCanvas.GetExportToPhotoAlbumTexture(HouseDriver.Instance.CMgr.CameraBirdEyeView, ShowThumToggle.isOn, false);
        HandPaintedPanel.Instance.SavePhoto(birdEyePhoto, System.DateTime.Now.ToString("[yyyy年MM月dd日 HH-mm-ss]-") + "手绘鸟瞰索引图", true);
        HouseDriver.Instance.CMgr.SetHandpaintedPreviewRect();
        HouseDriver.Instance.HMgr.ShowLabel(true);
        HouseDriver.Instance.RMgr.ShowHideLabel(true);
    }

    void SignatureEditorText(string str)
    {
        // The same text goes to both captions, so the two exported images carry matching
        // signatures.
        BirdEyeIText.text = str;
        TopEyeText.text = str;
    }
}
