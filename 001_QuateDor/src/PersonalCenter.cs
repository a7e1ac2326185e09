/*
 * Personal center page. Awake shows the version text and wires each button to open its page.
 * Refresh shows the user's name and loads a locally stored head photo. Hide frees the loaded photo
 * objects and then destroys the page object. The photo's texture and sprite are kept in fields so
 * each new load and each Hide can destroy the previous pair.
 */
using System.IO;
using UIControl;
using UnityEngine;
using UnityEngine.UI;

public class PersonalCenter : ZHouseUIPage
{
    public PersonalCenter():base( UIType.Normal, UIMode.HideOther, UICollider.None)
    {
        uiPath = "prefab/UI/PersonalCenter";
    }

    public override void Awake(GameObject go)
    {
        gameObject.transform.Find("CurrentVersion/VersionNo").GetComponent<Text>().text = HouseDrawingModel.VersionNumber;
        gameObject.transform.Find("ClearCache").GetComponent<Button>().onClick.AddListener(() =>
        {
            UIPage.ShowPage<ClearCache>();
        });
        //返回按钮
        gameObject.transform.Find("topBar/BackBtn").GetComponent<Button>().onClick.AddListener(() =>
        {            
            UIPage.ClosePage();
        });
        //点击更换头像图片入口
        gameObject.transform.Find("GetPhotoTypeBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            UIPage.ShowPage<EditHeadportraitPhoto_Panel>();
        });
        //点击修改昵称入口 ReviseNickNameBtn
        gameObject.transform.Find("ReviseNickNameBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            UIPage.ShowPage<ReviseNickName>();

        });
        //修改密码
        gameObject.transform.Find("ResetPassWordBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            UIPage.ShowPage<ResetPassWord>();

        });
        //新手教程
        gameObject.transform.Find("UserGuid").GetComponent<Button>().onClick.AddListener(() =>
        {
            //先修改字段值
            ZHousePlayfabsDataClass.SetUserGuidStaus(1);
            // The stored guide status and the IsEnterGuideOnPC flag are both set before Draw3D is
            // shown, and this page is closed afterward.
            Init.IsEnterGuideOnPC = true;
            UIPage.ShowPage<Draw3D>();
            UIPage.ClosePage<PersonalCenter>();
        });
        //反馈
        gameObject.transform.Find("FeedBackBtn").GetComponent<Button>().onClick.AddListener(() =>
        {

            UIPage.ShowPage<FeedBack>();
        });
        //退出登录
        gameObject.transform.Find("QuitBtn").GetComponent<Button>().onClick.AddListener(() =>
        {

            UIPage.ShowPage<Quit>();
        });
        //自定义CAD
        gameObject.transform.Find("CustomCADBtn").GetComponent<Button>().onClick.AddListener(() =>
        {

            UIPage.ShowPage<CustomCAD>();
        });
        
        
    }

    public override void Refresh()
    {
        //刷新将昵称传入
        userInfoClass userInfo = ZHousePlayfabsDataClass.userInfoReturn();
        if (userInfo==null)
        {
            return;
        }
        // An empty nickname falls back to the phone number.
        if (userInfo.nickname == string.Empty)
        {
            gameObject.transform.Find("ReviseNickNameBtn/userName").GetComponent<Text>().text = userInfo.phone;
        }
        else
        {
            gameObject.transform.Find("ReviseNickNameBtn/userName").GetComponent<Text>().text = userInfo.nickname;
        }
        //寻找本地是否有图片
        string headpath = Application.persistentDataPath + "/ZhouseData/" + ZHousePlayfabsDataClass.userInfoReturn().id + "/UserHeadportraitPhoto.PNG";
        // The photo is loaded only when this user's UserHeadportraitPhoto.PNG exists under
        // persistentDataPath/ZhouseData/<user id> and the user record has a headPortrait value;
        // otherwise the image keeps its current sprite.
        if (File.Exists(headpath) && userInfo.headPortrait!=null)
        {
            LoadUserHeadportraitPhoto(headpath);
        }
    }
    public override void Hide()
    {
        base.Hide();
        ReleaseHeadportraitPhoto();
        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// Texture and sprite currently shown as the head photo; this page creates them, so it must
    /// destroy them.
    /// </summary>
    private Texture2D headTexture;
    private Sprite headSprite;

    /// <summary>
    /// Destroys the sprite, then the texture, and clears both fields, so a second call finds
    /// nothing to destroy.
    /// </summary>
    private void ReleaseHeadportraitPhoto()
    {
        if (headSprite != null) GameObject.Destroy(headSprite);
        if (headTexture != null) GameObject.Destroy(headTexture);
        headSprite = null;
        headTexture = null;
    }

    /// <summary>
    /// The 200 by 200 size is only initial: LoadImage resizes the texture to the image, so a 512 by
    /// 512 PNG gives a 512 by 512 sprite with its pivot at the bottom-left (0, 0). The old pair is
    /// released only after the Image points at the new sprite, and the new pair is stored after
    /// that release so it is not destroyed.
    /// </summary>
    private void LoadUserHeadportraitPhoto(string Path) {
        string FileName = Path;
        byte[] pix = File.ReadAllBytes(FileName);
        Texture2D texture = new Texture2D(200, 200);
        texture.LoadImage(pix);
        texture.Apply();
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
        gameObject.transform.Find("GetPhotoTypeBtn/HeadPortrait_Image").GetComponent<Image>().sprite = sprite;
        ReleaseHeadportraitPhoto();
        headTexture = texture;
        headSprite = sprite;
    }
}
