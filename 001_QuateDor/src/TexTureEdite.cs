/*
 * Runs the image editing page, where the user rotates, mirrors or crops the picked image and sets
 * a door length that sizes a scale guide over it. The image arrives through the ENTERCOPYFIGURE
 * event and is fitted to the canvas. InitCopyFigure then records that fitted size and position as
 * the baseline that ResetTarGetState and ReSetEditPanle restore. Cropping hides the controls,
 * screenshots the displayed image and shows the revise panel; the cropped result comes back
 * through TEXTUREFROMREVISE. The sure button packs the size, angle, mirror and quarter-turn state
 * into a TextureInfo for Control3D.NewDraw and destroys the page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TexTureEdite : ZHouseUIPage
{
    #region ui
    private Button quitBut, inputBut, sureBut, rotateBut, reviseBut, mirroBut;
    private RectTransform targetTexture, reviseTexture, keyInputWindow, maskPanle, editePanle;
    private Button keyCancleBut, keySureBut, keyClearBut;
    #endregion

    #region data
    /// <summary>
    /// Z angle in degrees: 0 or a negative multiple of 90 down to -360, changed only by
    /// RotateTexture and ResetTarGetState.
    /// </summary>
    private float ang;
    //ui大小
    private Vector2 targetSize;
    //绘制纹理ui是否横着放
    public static bool isTextureRotat;
    //大小位置调整纹理的位置及大小
    private Vector2 reviseTexturePos, reviseTextureSize;
    /// <summary>
    /// Baseline size and position of the displayed image, taken in InitCopyFigure and restored on
    /// every reset.
    /// </summary>
    private Vector2 sizeToRevise, posToRevise;
    /// <summary>
    /// Set by GetEditedTexture to the screen capture that ReviseTextureBut passes to the revise
    /// panel.
    /// </summary>
    private Texture2D shotTexture;
    private Quaternion defultAng;
    #endregion
    //输入门的尺寸
    private string inputNumstr = "900";
    /// <summary>
    /// 1 when normal and -1 when mirrored; copied into TextureInfo.mirroState.
    /// </summary>
    private float scaleOnMirro = 1;
    public TexTureEdite() : base(UIControl.UIType.Normal, UIControl.UIMode.HideOther, UIControl.UICollider.None)
    {
        uiPath = "prefab/UI/TextureEdite";
    }
    /// <summary>
    /// Subscribes to both events first, so a texture broadcast after ShowPage reaches
    /// InitCopyFigure, then caches each child the page uses by its path under this page.
    /// </summary>
    public override void Awake(GameObject go)
    {
        EventDispatcher.AddListener<Texture2D>("TEXTUREFROMREVISE", ReSetEditPanle);
        EventDispatcher.AddListener<Texture2D>("ENTERCOPYFIGURE", InitCopyFigure);

        editePanle = transform.Find("InputPanleBg/EditeBut") as RectTransform;
        maskPanle = transform.Find("InputPanleBg/Mask") as RectTransform;

        reviseRow = transform.Find("RevisePanle/RowBg/Row") as RectTransform;
        reviseRowBg = transform.Find("RevisePanle/RowBg") as RectTransform;
        reviseTexture = transform.Find("RevisePanle/Texture") as RectTransform;

        keyInputWindow = transform.Find("InputPanleBg/Inputwindow") as RectTransform;
        inputWindow = transform.Find("InputPanleBg/Inputwindow/RawImage") as RectTransform;
        windowInput = transform.Find("InputPanleBg/Inputwindow/RawImage/InputField").GetComponent<InputField>();

        targetTexture = transform.Find("InputPanleBg/TarGetTexture") as RectTransform;
        inputPanle = transform.Find("InputPanleBg/InputPanle") as RectTransform;

        quitBut = transform.Find("InputPanleBg/InputPanle/QuitBut").GetComponent<Button>();
        // Quit resets everything, including the door length back to 900, before destroying the
        // page and stepping back.
        quitBut.onClick.AddListener(() =>
        {
            ResetTarGetState(true);
            UnityEngine.Object.Destroy(gameObject);
            UIControl.UIPage.ClosePage();
            MsgManager.instant.OnBack();
        });

        inputBut = transform.Find("InputPanleBg/InputPanle/InputBut/BUt").GetComponent<Button>();
        inputBut.onClick.AddListener(() => { SetInputActive(true); });
        inputText = transform.Find("InputPanleBg/InputPanle/InputBut/Text").GetComponent<Text>();

        sureBut = transform.Find("InputPanleBg/InputPanle/SureBut").GetComponent<Button>();
        sureBut.onClick.AddListener(() =>
        {
            // The info is built before ResetTarGetState runs, so it carries the edited size, angle
            // and mirror state rather than the defaults.
            TextureInfo info = new TextureInfo
            {
                size = targetTexture.sizeDelta,
                rotate = this.ang,
                mirroState = this.scaleOnMirro,
                isRotate = TexTureEdite.isTextureRotat,
                texture = (Texture2D)targetTexture.GetComponent<RawImage>().texture,
            };
            UIControl.UIPage.ClosePage<TexTureEdite>();
            UnityEngine.Object.Destroy(gameObject);
            // Inside the host the editor page is open beneath; from the home screen it opens now.
            if (MsgManager.instant == null) UIControl.UIPage.ShowPage<Draw3D>();
            Control3D.NewDraw(info);
            ResetTarGetState(true);
        });

        rotateBut = transform.Find("InputPanleBg/EditeBut/Rotate").GetComponent<Button>();
        rotateBut.onClick.AddListener(RotateTexture);

        reviseBut = transform.Find("InputPanleBg/EditeBut/Revise").GetComponent<Button>();
        // The capture coroutine is started on UIRoot rather than on this page, and it waits for
        // the end of the frame.
        reviseBut.onClick.AddListener(() => { UIControl.UIRoot.Instance.StartCoroutine(ReviseTextureBut()); });

        mirroBut = transform.Find("InputPanleBg/EditeBut/Mirror").GetComponent<Button>();
        mirroBut.onClick.AddListener(MirroTexture);

        keyCancleBut = transform.Find("InputPanleBg/Inputwindow/RawImage/Cancle").GetComponent<Button>();
        keyCancleBut.onClick.AddListener(() => { SetInputActive(false); });
        keySureBut = transform.Find("InputPanleBg/Inputwindow/RawImage/Sure").GetComponent<Button>();
        keySureBut.onClick.AddListener(KeySure);
        keyClearBut = transform.Find("InputPanleBg/Inputwindow/RawImage/InputField/clear").GetComponent<Button>();
        keyClearBut.onClick.AddListener(() => { transform.Find("InputPanleBg/Inputwindow/RawImage/InputField").GetComponent<InputField>().text = string.Empty; });

        // The state button may be absent, but the StatePanle close handlers below are attached
        // without such a check.
        stateBut = transform.Find("stateBut") as RectTransform;
        if (stateBut != null)
        {
            stateBut.GetComponent<Button>().onClick.AddListener(() =>
            {
                transform.Find("StatePanle").gameObject.SetActive(true);
            });
        }
        transform.Find("StatePanle/RawImage/CloseBut").GetComponent<Button>().onClick.AddListener(() =>
        {
            transform.Find("StatePanle").gameObject.SetActive(false);
        });
        transform.Find("StatePanle").GetComponent<Button>().onClick.AddListener(() =>
        {
            transform.Find("StatePanle").gameObject.SetActive(false);
        });
        // canvasSize is the bound FitScreen fits against, and the reference resolution
        // GetEditedTexture restores after a capture.
        canvasSize = Init.IsRunInIpad ? Config3D.IpadSize : Config3D.PhoneSize;
        // When the page is opened with a texture as data, that texture is shown at once, without
        // waiting for ENTERCOPYFIGURE.
        if (data != null)
        {
            var tex = data as Texture2D;
            ResetTarGetState(true);
            FitScreen(tex);
            sizeToRevise = targetTexture.sizeDelta;
        }
        // Draws the scale guide for the current door length, which is 900 mm on a fresh page.
        FreshMaskSize(inputNumstr);
    }

    public override void Refresh()
    {

    }
    /// <summary>
    /// Resets before base.Back, so the static isTextureRotat does not carry over to the next page.
    /// </summary>
    public override void Back()
    {
        ResetTarGetState(true);
        base.Back();
        UnityEngine.Object.Destroy(gameObject);
    }
    /// <summary>
    /// Resets first and fits afterwards, so the new image's fitted size, not an old baseline,
    /// becomes sizeToRevise.
    /// </summary>
    private void InitCopyFigure(Texture2D tex)
    {
        ResetTarGetState(true);
        FitScreen(tex);
        sizeToRevise = targetTexture.sizeDelta;
        defultAng = targetTexture.rotation;
        posToRevise = Vector2.zero;
    }
    /// <summary>
    /// Opening focuses the input field and moves the window to y 440; closing moves it back to 353.
    /// </summary>
    private void SetInputActive(bool tbool)
    {
        keyInputWindow.gameObject.SetActive(tbool);
        if (tbool)
        {
            windowInput.ActivateInputField();
            inputWindow.anchoredPosition = new Vector2(0, 440);
        }
        else
        {
            inputWindow.anchoredPosition = new Vector2(0, 353);
        }
    }
    /// <summary>
    /// Only scales the image down, never up, to fit canvasSize; with a 750x1334 canvas, a 1000x500
    /// image gets 0.75 and becomes 750x375, and when both sides exceed, the smaller ratio is the one
    /// kept.
    /// </summary>
    private void FitScreen(Texture2D tex)
    {
        targetTexture.GetComponent<RawImage>().texture = tex;
        targetTexture.GetComponent<RawImage>().color = Color.white;

        //检测图片是否超出屏幕
        float resultScale = 1f;
        if (tex.width > canvasSize.x)
        {
            resultScale = canvasSize.x / tex.width;
        }
        if (tex.height > canvasSize.y)
        {
            resultScale = Mathf.Min(resultScale, canvasSize.y / tex.height);
        }
        targetTexture.sizeDelta = new Vector2(tex.width * resultScale, tex.height * resultScale);
    }
    /// <summary>
    /// Steps -90 per click through 0, -90, -180, -270 and -360, then wraps to -90. At -90 or -270,
    /// ang divided by 90 is odd, so the static isTextureRotat becomes true; at 0, -180 and -360 it
    /// is false.
    /// </summary>
    private void RotateTexture()
    {
        ang = ang <= -360 ? 0 : ang;
        ang -= 90;
        targetTexture.rotation = Quaternion.Euler(targetTexture.rotation.x, targetTexture.rotation.y, ang);
        isTextureRotat = Math.Abs(ang / 90) % 2 > 0;
    }
    /// <summary>
    /// After a quarter turn the image's local y axis lies along the screen's horizontal, so y is
    /// flipped instead of x to keep the mirror left-right on screen.
    /// </summary>
    private void MirroTexture()
    {
        Debug.Log(isclick);
        isclick = !isclick;
        scaleOnMirro = isclick ? -1 : 1;
        if (isTextureRotat)
        {
            targetTexture.localScale = new Vector3(1, scaleOnMirro, targetTexture.localScale.z);
        }
        else
        {
            targetTexture.localScale = new Vector3(scaleOnMirro, 1, targetTexture.localScale.z);
        }
    }
    private RectTransform stateBut, inputPanle, reviseRow, reviseRowBg;
    private InputField windowInput;
    private Text inputText;
    /// <summary>
    /// Resets with isQuit false so the entered door length survives, and hides the controls and
    /// mask so only the image appears in the capture. Yielding shotTexture waits one frame, by
    /// which point the end-of-frame capture has set it.
    /// </summary>
    private IEnumerator ReviseTextureBut()
    {
        ResetTarGetState(false);
        targetTexture.GetComponent<PeakCtrl>().enabled = false;
        editePanle.gameObject.SetActive(false);
        maskPanle.gameObject.SetActive(false);
        stateBut.gameObject.SetActive(false);
        inputPanle.gameObject.SetActive(false);
        UIControl.UIRoot.Instance.StartCoroutine(GetEditedTexture(targetTexture.rect, ShotStyle.Edite));
        yield return shotTexture;
        FitTextureSize(shotTexture);
    }
    private Vector2 canvasSize;
    /// <summary>
    /// Mirror toggle; MirroTexture derives scaleOnMirro from it.
    /// </summary>
    private bool isclick;
    private RectTransform inputWindow;
    /// <summary>
    /// isQuit true also restores the door length to 900; false keeps the value the user entered.
    /// </summary>
    private void ResetTarGetState(bool isQuit)
    {
        PeakCtrl.instance.ResetMoveState();
        ang = 0;
        scaleOnMirro = 1;
        isclick = false;
        isTextureRotat = false;
        targetTexture.localScale = new Vector3(1, 1, targetTexture.localScale.z);
        targetTexture.sizeDelta = sizeToRevise;
        targetTexture.rotation = Quaternion.Euler(targetTexture.rotation.x, targetTexture.rotation.y, ang);
        targetTexture.anchoredPosition = posToRevise;
        inputNumstr = isQuit?"900":inputNumstr;
    }
    private void FitTextureSize(Texture2D tex)
    {
        // The image area is the background less 100 in width, plus 140 in height on phone: 650x890
        // at y 180 on phone, or 852x952 at y 112 on iPad.
        Vector2 rowSize = !Init.IsRunInIpad ? new Vector2(700, 700) : new Vector2(902, 902);
        Vector2 BgSize = !Init.IsRunInIpad ? new Vector2(750, 750) : new Vector2(952, 952);

        reviseRow.sizeDelta = rowSize;
        reviseRowBg.sizeDelta = BgSize;
        reviseRowBg.anchoredPosition = Init.IsRunInIpad ? new Vector2(0, -128) : Vector2.zero;

        reviseTexture.GetComponent<RawImage>().texture = tex;
        reviseTexture.sizeDelta = Init.IsRunInIpad ? new Vector2(BgSize.x - 100, BgSize.y) : new Vector2(BgSize.x - 100, BgSize.y + 140);
        reviseTexture.anchoredPosition = Init.IsRunInIpad ? new Vector2(0, 112) : new Vector2(0, 180);

        reviseTexturePos = reviseTexture.anchoredPosition;
        reviseTextureSize = reviseTexture.sizeDelta;
        //看纹理是否为竖向图片
        if (reviseTextureSize.y < tex.height)
        {
            // The image is taller than the area, so it is fitted by height with its aspect kept;
            // for example, 1080x1920 on phone becomes about 501x890.
            float proportion = reviseTextureSize.y / tex.height;
            reviseTexture.anchoredPosition = new Vector2(reviseTexturePos.x, reviseTexturePos.y);
            reviseTexture.sizeDelta = new Vector2(tex.width * proportion, reviseTextureSize.y);
        }
        else if (reviseTextureSize.y >= tex.height)
        {
            // The image is shorter than the area, so it keeps its natural size and moves down by
            // half the gap; for example, a height of 690 on phone shifts y from 180 to 80.
            float posY = (tex.height - reviseTextureSize.y) / 2f;
            reviseTexture.anchoredPosition = new Vector2(reviseTexturePos.x, reviseTexturePos.y + posY);
            reviseTexture.sizeDelta = new Vector2(tex.width, tex.height);
        }

        // On iPad, an image narrower than 60% of the screen is widened to that width, its height
        // is scaled to match, and y moves up by half the height gained over the texture's pixel
        // height.
        if (Init.IsRunInIpad && tex.width< Screen.width*0.6f)
        {
            float proportion = Screen.width * 0.6f / tex.width;
            int oldTextureHeigh = tex.height;
            reviseTexture.sizeDelta = new Vector2(Screen.width * 0.6f, tex.height * proportion);
            float posY = (reviseTexture.sizeDelta.y - oldTextureHeigh) / 2;
            reviseTexture.anchoredPosition = new Vector2(reviseTexture.anchoredPosition.x, reviseTexture.anchoredPosition.y + posY);
        }
        transform.Find("RevisePanle").gameObject.SetActive(true);
        ReviseTexture.instance.ResetMask();
    }
    /// <summary>
    /// Accepts 80 to 4500 mm inclusive; empty input is ignored, and out-of-range values show a
    /// message and leave the window open.
    /// </summary>
    private void KeySure()
    {
        string num = transform.Find("InputPanleBg/Inputwindow/RawImage/InputField").GetComponent<InputField>().text;
        if (string.IsNullOrEmpty(num))
        {
            return;
        }

        int value;
        if (!int.TryParse(num, out value))
        {
            return;
        }

        if (value < 80)
        {
            UIControl.UIPage.ShowPage<DebugShow>("数值已超过最小限制");
            return;
        }
        else if (value > 4500)
        {
            UIControl.UIPage.ShowPage<DebugShow>("数值已超过最大限制");
            return;
        }
        FreshMaskSize(num);
        keyInputWindow.gameObject.SetActive(false);
        this.inputNumstr = num;
        inputText.text = "房门长度" + num + "mm";
    }
    /// <summary>
    /// The guide square's side is the length divided by 10 with integer division, so 900 gives 90
    /// and 4500 gives 450; the boundary lines sit 2 units outside each edge, and the mm labels sit
    /// above the top and beside the right side.
    /// </summary>
    private void FreshMaskSize(string num)
    {
        MaskGuid maskWindow = maskPanle.GetComponent<MaskGuid>();
        maskWindow.material.color = new Color(0f, 0f, 0f, 121f / 255);
        maskPanle.sizeDelta = new Vector2(Screen.width, Screen.height);
        RectTransform target = transform.Find("InputPanleBg/Mask/target") as RectTransform;

        target.sizeDelta = new Vector2(int.Parse(num) / 10, int.Parse(num) / 10);
        maskWindow.SetScreenSize(new Vector2(Screen.width, Screen.height));
        maskWindow.SetMask(target);

        RectTransform lx1 = transform.Find("InputPanleBg/Mask/LineX1") as RectTransform;
        RectTransform lx2 = transform.Find("InputPanleBg/Mask/LineX2") as RectTransform;
        RectTransform ly1 = transform.Find("InputPanleBg/Mask/LineY1") as RectTransform;
        RectTransform ly2 = transform.Find("InputPanleBg/Mask/LineY2") as RectTransform;

        lx1.anchoredPosition = new Vector2(target.anchoredPosition.x - target.sizeDelta.x / 2 - 2, lx1.anchoredPosition.y);
        lx2.anchoredPosition = new Vector2(target.anchoredPosition.x + target.sizeDelta.x / 2 + 2, lx2.anchoredPosition.y);
        ly1.anchoredPosition = new Vector2(ly1.anchoredPosition.x, target.anchoredPosition.y - target.sizeDelta.y / 2 - 2);
        ly2.anchoredPosition = new Vector2(ly2.anchoredPosition.x, target.anchoredPosition.y + target.sizeDelta.y / 2 + 2);

        RectTransform textx = transform.Find("InputPanleBg/Mask/TextX") as RectTransform;
        RectTransform texty = transform.Find("InputPanleBg/Mask/TextY") as RectTransform;

        textx.GetComponent<Text>().text = num + "mm";
        texty.GetComponent<Text>().text = num + "mm";

        textx.anchoredPosition = new Vector2(target.anchoredPosition.x, target.anchoredPosition.y + target.sizeDelta.y / 2 + 20);
        texty.anchoredPosition = new Vector2(target.anchoredPosition.x + target.sizeDelta.x / 2 + 50, target.anchoredPosition.y);
    }
    /// <summary>
    /// Shows the cropped texture at the baseline size with zero rotation and restores the controls
    /// that were hidden for the capture.
    /// </summary>
    public void ReSetEditPanle(Texture2D tex)
    {
        editePanle.gameObject.SetActive(true);
        maskPanle.gameObject.SetActive(true);
        stateBut.gameObject.SetActive(true);
        inputPanle.gameObject.SetActive(true);

        targetTexture.transform.rotation = Quaternion.Euler(0, 0, 0);

        targetTexture.GetComponent<RawImage>().texture = tex;
        targetTexture.GetComponent<RawImage>().color = Color.white;
        targetTexture.sizeDelta = sizeToRevise;

        transform.Find("RevisePanle").gameObject.SetActive(false);
        FreshMaskSize(inputNumstr);
    }
    /// <summary>
    /// Sets the reference resolution to the screen size so UI units equal pixels, then waits for
    /// rendering to finish as ReadPixels requires. It then reads a rect of the image's size centred
    /// on the screen, which matches the image only while it sits centred, and finally restores
    /// canvasSize.
    /// </summary>
    private IEnumerator GetEditedTexture(Rect rect, ShotStyle shot)
    {
        UIControl.UIRoot.Instance.GetComponent<CanvasScaler>().referenceResolution = new Vector2(Screen.width, Screen.height);
        Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);

        yield return new WaitForEndOfFrame();

        Rect screenRect = new Rect(Screen.width/2 - rect.width / 2, Screen.height/2 - rect.height / 2, (int)rect.width, (int)rect.height);
        Debug.Log(screenRect);
        screenShot.ReadPixels(screenRect, 0, 0, false);
        screenShot.Apply();

        shotTexture = screenShot;
        UIControl.UIRoot.Instance.GetComponent<CanvasScaler>().referenceResolution = canvasSize;

        yield break;
    }
}
/// <summary>
/// Edit result passed to Control3D.NewDraw: the displayed size, the z angle from 0 to -360, the
/// mirror sign of 1 or -1, the quarter-turn flag and the texture being shown.
/// </summary>
public class TextureInfo
{
    public Vector2 size;
    public Texture2D texture;
    public float rotate;
    public float mirroState;
    public bool isRotate;
}
