/*
 * Drives a panel that rotates and scales a picture behind a hollow mask, then captures the masked
 * area as a new Texture2D. Awake caches child and sibling transforms and records the picture's
 * starting anchored position and size. RowRotateCtrl calls SetImageSize while its handle is
 * dragged. Confirm hides the handle and hollow layer, captures the picture's rect at end of frame
 * and sends the result on "TEXTUREFROMREVISE". Cancel, by button or Escape, sends the edit image's
 * current texture on that same event. Both paths restore the picture's size and position and
 * re-enable PeakCtrl on the edit image.
 */
using System.Collections;
using System.Collections.Generic;
using UIControl;
using UnityEngine;
using UnityEngine.UI;

public class ReviseTexture : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; RowRotateCtrl reaches this panel only through this static field.
    /// </summary>
    public static ReviseTexture instance;

    private Transform reviseImage;//编辑图片的Ｇameobject引用
    private Transform editeImage;//编辑图片的ｒawimage引用
    private Texture targetTexture;
    private Transform maskImage;//遮罩的大图片引用
    private Transform rowImage;//变形的图片
    private Button cancleBut;//取消
    private Button sureBut;//确认
    public bool IsOnDrag;//是否开始拖拽
    /// <summary>
    /// Base scale recorded in Start; SetImageSize multiplies it by the factor from RowRotateCtrl.
    /// </summary>
    private float sacleX;//初始大小
    private float sacleY;
    private Transform maskHollow;//镂空层
    private Vector2 _texturePos;//存储初始位置
    private Vector2 _textureSize;//存储初始size
    private Texture2D shotTexture;
    private Transform maskImageOnedite;
    private Transform editePanleOnEdite;
    private Transform arrowImage;

    public void Awake()
    {
        instance = this;
        reviseImage = transform.Find("Texture");
        arrowImage = transform.Find("arrow");
        editeImage = transform.parent.Find("InputPanleBg/TarGetTexture");
        editePanleOnEdite = transform.parent.Find("InputPanleBg/EditeBut");
        maskImageOnedite = transform.parent.Find("InputPanleBg/Mask");
        maskImage = transform.Find("Bg0/mask");
        rowImage = transform.Find("RowBg/Row");
        cancleBut = transform.Find("ButPanle/QuitBut").GetComponent<Button>();
        cancleBut.onClick.AddListener(CancleBut);
        sureBut = transform.Find("ButPanle/SureBut").GetComponent<Button>();
        sureBut.onClick.AddListener(() =>
        {
            StartCoroutine(SureBut());
        });
        maskHollow = transform.Find("Bg0");

        // Recorded before any edit so ResetreviseTexture can put the picture back.
        _texturePos = reviseImage.GetComponent<RectTransform>().anchoredPosition;
        _textureSize = reviseImage.GetComponent<RectTransform>().sizeDelta;
    }

    private void Start()
    {
        ResetMask();
        sacleX = reviseImage.transform.localScale.x;
        sacleY = reviseImage.transform.localScale.y;
    }

    IEnumerator SureBut()
    {
        // The rotation handle and hollow layer are hidden here so the capture started next sees
        // only the picture.
        rowImage.gameObject.SetActive(false);
        maskHollow.gameObject.SetActive(false);
        StartCoroutine(GetEditedTexture(reviseImage.GetComponent<RectTransform>().rect, ShotStyle.Revise));
        yield return shotTexture;
        rowImage.gameObject.SetActive(true);
        maskHollow.gameObject.SetActive(true);
        // Listeners get shotTexture; CancleBut sends the edit image's texture on the same event
        // name.
        EventDispatcher.Trigger<Texture2D>("TEXTUREFROMREVISE", shotTexture);
        ResetreviseTexture();
        editeImage.GetComponent<PeakCtrl>().enabled = true;
    }

    void CancleBut()
    {
        // Once the panel is inactive, its Update stops, so Escape cannot trigger a second cancel.
        gameObject.SetActive(false);
        ResetreviseTexture();
        editeImage.GetComponent<PeakCtrl>().enabled = true;
        maskImageOnedite.gameObject.SetActive(true);
        editePanleOnEdite.gameObject.SetActive(true);
        // The RawImage texture is cast to Texture2D, which throws if it holds another texture
        // type.
        EventDispatcher.Trigger<Texture2D>("TEXTUREFROMREVISE", (Texture2D)editeImage.GetComponent<RawImage>().texture);
    }

    /// <summary>
    /// Sizes and places the mask image over the picture and stretches the hollow layer to full
    /// screen. It then hands both to MaskGuid to cut the hole.
    /// </summary>
    public void ResetMask()
    {
        Vector2 tSize = reviseImage.GetComponent<RectTransform>().sizeDelta;
        maskImage.GetComponent<RectTransform>().sizeDelta = tSize;
        Vector3 tPos = reviseImage.transform.position;
        maskImage.transform.position = tPos;
        maskHollow.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
        Debug.Log(maskImageOnedite.GetComponent<RectTransform>().sizeDelta);
        maskHollow.GetComponent<MaskGuid>().SetScreenSize(new Vector2(Screen.width, Screen.height));
        maskHollow.GetComponent<MaskGuid>().SetMask(maskImage.GetComponent<RectTransform>());
    }


    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && this.gameObject.activeSelf)
        {
            CancleBut();
        }
    }

    //拖拽旋转改变大小
    public void SetImageSize(float size)
    {
        // A factor of zero or below leaves the scale unchanged, but the rotation below is still
        // copied.
        if (size > 0)
        {
            reviseImage.transform.localScale = new Vector3(sacleX * size, sacleY * size, 1);
        }

        // The picture copies the handle's world rotation.
        reviseImage.transform.rotation = rowImage.GetComponent<RowRotateCtrl>().Getrotate();
    }

    /// <summary>
    /// Only size and anchored position are restored; scale and rotation stay as edited.
    /// </summary>
    public void ResetreviseTexture()
    {
        reviseImage.GetComponent<RectTransform>().sizeDelta = _textureSize;
        reviseImage.GetComponent<RectTransform>().anchoredPosition = _texturePos;

    }

    /// <summary>
    /// 生成临时立体图
    /// </summary>
    IEnumerator GetEditedTexture(Rect rect, ShotStyle shot)
    {
        // Setting the reference resolution to the screen size makes UI units match pixels during
        // capture; the last line restores the iPad or phone size from Config3D.
        UIRoot.Instance.GetComponent<CanvasScaler>().referenceResolution = new Vector2(Screen.width, Screen.height);
        Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        // ReadPixels reads the rendered frame, so it must run after rendering finishes.
        yield return new WaitForEndOfFrame();
        // Centred on screen and shifted up by the picture's anchored y. Example: a 1080x1920
        // screen, a 600x400 rect and anchored y 100 give x 540-300=240 and y 960-200+100=860.
        Rect screenRect = new Rect(Screen.width / 2 - rect.width / 2f, Screen.height / 2 - rect.height / 2f + reviseImage.GetComponent<RectTransform>().anchoredPosition.y, (int)rect.width, (int)rect.height);
        Debug.Log(screenRect);
        screenShot.ReadPixels(screenRect, 0, 0, false);
        screenShot.Apply();
        shotTexture = screenShot;
        UIRoot.Instance.GetComponent<CanvasScaler>().referenceResolution = Init.IsRunInIpad ? Config3D.IpadSize : Config3D.PhoneSize;
    }
}
