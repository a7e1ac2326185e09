/*
 * Builds and drives the app's main menu page. Awake runs once: it prepares the local database
 * tables, checks the app version, posts a location log and wires the menu buttons. Refresh fills
 * the personal panel and backdrop from the current user's info, choosing one of five layouts by
 * the user's label and loading a cached or downloaded portrait. A side personal panel slides in
 * from the show button and slides out through moduleBack, which the panel's back button and Back
 * both use. Back can tell the panel is open because opening moves BgGroup to a positive x and
 * closing returns it to 0.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UIControl;
using UnityEngine.SceneManagement;
using QuateDor.ZHouse.Unity.Http;
using System;
using QuateDor.ZHouse.Unity.Managers;
using DG.Tweening;
using System.Net;
using QuateDor.ZHouse.Unity;
using QuateDor.ZHouse.Data;
using QuateDor.ZHouse.HouseLine;
public class MainScene : ZHouseUIPage
{
    /// <summary>
    /// Registers the page as a Normal page that hides other pages and has no collider, loaded from
    /// the prefab at uiPath.
    /// </summary>
    public MainScene() : base(UIType.Normal, UIMode.HideOther, UICollider.None)
    { uiPath = "prefab/UI/MainScene"; }
    /// <summary>
    /// Banner text shown on phones when the user's label contains the fourth label string checked
    /// in Refresh.
    /// </summary>
    string liyuStr= "你想拥有自由与灵感，我却只能赠你时间和力量";
    /// <summary>
    /// Banner text shown on phones for users with no label, or with the first label string checked
    /// in Refresh.
    /// </summary>
    string commonStr= "我不相信手掌的纹路，但我相信手指的力量";
    /// <summary>
    /// Setup order matters. zhouseText_vec3Pos and DCIcoG must be captured here, before any
    /// Refresh, because every Refresh branch reads or toggles them. The banner position is taken
    /// from the prefab's untouched layout, so later branches can restore it.
    /// </summary>
    public override void Awake(GameObject go)    {        
        // Starts Unity's location service before SendLocationLog reads Input.location.lastData a
        // few lines later.
        Input.location.Start();
        CreatNullDb();
        zhouseText_vec3Pos = gameObject.transform.Find("BgGroup/ZhouseText").GetComponent<RectTransform>().localPosition;
        RequestAppVersion();
        SendLocationLog();
        DCIcoG = gameObject.transform.Find("BgGroup/DCIco").gameObject;
        personalInit();
        gameObject.transform.Find("CAD&PersonalGroup/CADButton").GetComponent<Button>().onClick.AddListener(delegate {
            UIControl.UIPage.ShowPage<CustomCAD>();
        });
        gameObject.transform.Find("BgGroup/CreatHouseBtn").GetComponent<Button>().onClick.AddListener(delegate{
            UIControl.UIPage.ShowPage<SelectDrawMode>();
            
        });
        gameObject.transform.Find("BgGroup/MyHouseBtn").GetComponent<Button>().onClick.AddListener(delegate{
            UIControl.UIPage.ShowPage<HouseList>();
            
        });
        gameObject.transform.Find("BgGroup/LivePhotoBtn").GetComponent<Button>().onClick.AddListener(delegate{
            UIControl.UIPage.ShowPage<SpotPhoto>();
        });
        gameObject.transform.Find("BgGroup/TutorialBtn").GetComponent<Button>().onClick.AddListener(delegate{
            UIControl.UIPage.ShowPage<NoviceTutorial>();
            
        });
        // Opens the personal panel by sliding it right into view while pushing the button group
        // and the background group off to the right. BgGroup starts 0.15s late so it trails the
        // panel. iPad offsets are roughly double the phone offsets because the iPad canvas is
        // wider. The positive BgGroup x left by this tween is what Back checks.
        gameObject.transform.Find("CAD&PersonalGroup/ShowPersonalBtn").GetComponent<Button>().onClick.AddListener(delegate{
            if(Init.IsRunInIpad){
                gameObject.transform.Find("Personal").transform.DOLocalMoveX(-768,0.3f).SetEase(Ease.OutSine);
                gameObject.transform.Find("CAD&PersonalGroup").transform.DOLocalMoveX(1386,0.3f).SetEase(Ease.OutSine);
                gameObject.transform.Find("BgGroup").transform.DOLocalMoveX(1435,0.25f).SetEase(Ease.OutSine).SetDelay(0.15f);
            }else{
                gameObject.transform.Find("Personal").transform.DOLocalMoveX(-375,0.3f).SetEase(Ease.OutSine);
                gameObject.transform.Find("CAD&PersonalGroup").transform.DOLocalMoveX(650,0.3f).SetEase(Ease.OutSine);
                gameObject.transform.Find("BgGroup").transform.DOLocalMoveX(645,0.25f).SetEase(Ease.OutSine).SetDelay(0.15f);
            }
        });
        
        
    }

    

    /// <summary>
    /// Asks the server for the latest version for this device type and shows the Appversion page
    /// only when the client is older.
    /// </summary>
    void RequestAppVersion(){
        List<HttpGetParams> getParam = new List<HttpGetParams>{
            new HttpGetParams("device-type", URLManager.source)
        };
                
        HttpManager.RequestGet(RequestType.getVersion, (HttpResponse response) =>{
            if(response.Code == HttpRequestStates.Success){
                var myresponse = JsonUtility.FromJson<appVersionClass>(response.Data);
                // The text "beta" is stripped from both strings before they are parsed as
                // System.Version. For example, server "1.3.0" against client "1.2.9beta" compares
                // 1.3.0 with 1.2.9, so the update page opens. Client "1.3.0beta" against server
                // "1.3.0" compares as equal and returns early.
                var serverVersion = new Version(myresponse.data.versionNumber.Replace("beta",string.Empty));
                var clientVersion = new Version(Application.version.Replace("beta",string.Empty));
                if(clientVersion>=serverVersion){
                    return;
                }
                // Only a successful response reaches this point. Any other response code is
                // ignored silently, and the menu stays as it is.
                UIControl.UIPage.ShowPage<Appversion>(myresponse.data);
                
            }
            
        },getParam);
    }
    /// <summary>
    /// Posts the user's ids and the device's last known longitude and latitude as JSON. The
    /// callback is null, so the response is never read.
    /// </summary>
    void SendLocationLog(){
        RequestLocationClass requestLocationClass = new RequestLocationClass();
        requestLocationClass.userId = ZHousePlayfabsDataClass.userInfoReturn().id;
        requestLocationClass.passportId = ZHousePlayfabsDataClass.userInfoReturn().passportId;
        requestLocationClass.companyId = ZHousePlayfabsDataClass.userInfoReturn().companyId;
        requestLocationClass.lng = Input.location.lastData.longitude.ToString();
        requestLocationClass.lat = Input.location.lastData.latitude.ToString();
        HttpManager.RequestPost(RequestType.getLoginLatLng, JsonUtility.ToJson(requestLocationClass), null);
    }
    /// <summary>
    /// base.Back runs first. After that, the personal panel is slid shut only if BgGroup sits right
    /// of 0, which is true only after the show-panel tween has moved it.
    /// </summary>
    public override void Back()
    {
        base.Back();
        if(gameObject.transform.Find("BgGroup").transform.localPosition.x >0){
        moduleBack(); }
    }
    /// <summary>
    /// Opens houselistData.db and, for each of the two record tables, creates the table if it is
    /// missing, otherwise calls addcolumn on the existing table. This runs on every Awake, so the
    /// two checks must be safe to repeat.
    /// </summary>
    private void CreatNullDb()
    {
        // 1.定义数据库
        DataService DataService = new DataService("houselistData.db");
        bool bl = DataService.TableExist<houselistData>();
        if (!bl)
        {
            DataService.CreateTable<houselistData>();//3.创建户型数据列表表       
        }
        else
        {
            DataService.addcolumn<houselistData>();
        }
        bool bl1 = DataService.TableExist<customerInfoData>();
        if (!bl1)
        {
            DataService.CreateTable<customerInfoData>();
        }
        else
        {
            DataService.addcolumn<customerInfoData>();
        }

    }
    GameObject DCIcoG;
    Vector3 zhouseText_vec3Pos;
    /// <summary>
    /// Redraws the page for the current user and does nothing when no user info is available. The
    /// label is checked against four strings in a fixed order, and the first match wins. A
    /// non-empty label that matches none of them changes nothing in the layout, so whatever an
    /// earlier Refresh set stays on screen.
    /// </summary>
    public override void Refresh()
    {
        var userInfo = ZHousePlayfabsDataClass.userInfoReturn();
        if(userInfo ==null ) return;
        // Users without a nickname see their phone number as the display name.
        if(userInfo.nickname == string.Empty){
            gameObject.transform.Find("Personal/Bg/photoBg/nickName").GetComponent<Text>().text = userInfo.phone;
        }else{
            gameObject.transform.Find("Personal/Bg/photoBg/nickName").GetComponent<Text>().text = userInfo.nickname;
        }
        // The portrait is cached per user under
        // persistentDataPath/ZhouseData/<id>/UserHeadportraitPhoto.PNG. A cached file is loaded
        // directly. Otherwise the user's folder is created, the image is downloaded synchronously,
        // and it is loaded only if the download actually wrote the file.
        if (userInfo.headPortrait != string.Empty && userInfo.headPortrait !=null) {
            string path = Application.persistentDataPath + "/ZhouseData/" + ZHousePlayfabsDataClass.userInfoReturn().id + "/UserHeadportraitPhoto.PNG";
            if (File.Exists(path)){
                    LoadUserHeadportraitPhoto(path);
            }else{
                if (!Directory.Exists(Application.persistentDataPath + "/ZhouseData/" + ZHousePlayfabsDataClass.userInfoReturn().id))
                {
                    Directory.CreateDirectory(Application.persistentDataPath + "/ZhouseData/" + ZHousePlayfabsDataClass.userInfoReturn().id);
                }
                LoadDownHeadportraitPhotoFromOSS(userInfo.headPortrait,path);
                // LoadDownHeadportraitPhotoFromOSS catches a WebException and returns without
                // writing a file, so this check keeps LoadUserHeadportraitPhoto from reading a
                // missing path.
                if (File.Exists(path))
                LoadUserHeadportraitPhoto(path);
            }
        };
        // No-label layout: the redeem-code row and its divider are shown, so AboutMe moves down to
        // y=-300 and the button background grows to 360 high. The three-row height of 360 equals
        // the two-row 240 of the other branches plus one 120-unit row.
        if (ZHousePlayfabsDataClass.userInfoReturn().label == string.Empty || ZHousePlayfabsDataClass.userInfoReturn().label ==null) {
            gameObject.transform.Find("Personal/Bg/buttonGroup/RedeemCode").gameObject.SetActive(true);
            gameObject.transform.Find("Personal/Bg/buttonGroup/line2").gameObject.SetActive(true);
            gameObject.transform.Find("Personal/Bg/buttonGroup/AboutMe").gameObject.GetComponent<RectTransform>().localPosition = new Vector3(0,-300,0);
            gameObject.transform.Find("Personal/Bg/buttonGroup/Bg").gameObject.GetComponent<RectTransform>().sizeDelta = Init.IsRunInIpad?new Vector2(1280,360):new Vector2(650,360);
            gameObject.transform.Find("Personal/Bg/photoBg/HeadPortraitVIP").gameObject.SetActive(false);
            DCIcoG.SetActive(false);
            if(Init.IsRunInIpad){
                gameObject.transform.Find("BgGroup/ZhouseText").gameObject.SetActive(false);
                gameObject.transform.Find("BgGroup/RawImage").gameObject.SetActive(false);
            }else{
            gameObject.transform.Find("BgGroup/ZhouseText").GetComponent<Text>().text=commonStr;
            // On phones the banner is lifted to y=470, keeping the x and z captured in Awake. The
            // label branches below put it back at the captured position.
            gameObject.transform.Find("BgGroup/ZhouseText").GetComponent<RectTransform>().localPosition = new Vector3(zhouseText_vec3Pos.x,470,zhouseText_vec3Pos.z);
            }
            gameObject.transform.Find("Bg").GetComponent<RawImage>().texture = new ResourceManager(Init.IsRunInIpad?"UI/mainScene/Ipad":"UI/mainScene").Load<Texture>("sy_tp");

        }else if(ZHousePlayfabsDataClass.userInfoReturn().label.Contains("知户型典藏用户")) {
            gameObject.transform.Find("Personal/Bg/buttonGroup/RedeemCode").gameObject.SetActive(false);
            gameObject.transform.Find("Personal/Bg/buttonGroup/line2").gameObject.SetActive(false);
            gameObject.transform.Find("Personal/Bg/buttonGroup/AboutMe").gameObject.GetComponent<RectTransform>().localPosition = new Vector3(0,-180,0);
            gameObject.transform.Find("Personal/Bg/buttonGroup/Bg").gameObject.GetComponent<RectTransform>().sizeDelta = Init.IsRunInIpad?new Vector2(1280,240):new Vector2(650,240);
            gameObject.transform.Find("Personal/Bg/photoBg/HeadPortraitVIP").gameObject.SetActive(true);
            gameObject.transform.Find("Personal/Bg/photoBg/HeadPortraitVIP").GetComponent<RawImage>().texture = new ResourceManager(Init.IsRunInIpad?"UI/mainScene/Ipad":"UI/mainScene").Load<Texture>("head_gezx_dcb");
            
            if(Init.IsRunInIpad){
                gameObject.transform.Find("BgGroup/ZhouseText").gameObject.SetActive(false);
                gameObject.transform.Find("BgGroup/RawImage").gameObject.SetActive(false);
                DCIcoG.SetActive(false);
            }else{
                gameObject.transform.Find("BgGroup/ZhouseText").GetComponent<Text>().text=commonStr;
                // The DCIco badge is shown only in this branch and only on phones. Every other
                // path hides it.
                DCIcoG.SetActive(true);
            }
            gameObject.transform.Find("BgGroup/ZhouseText").GetComponent<RectTransform>().localPosition =zhouseText_vec3Pos;
            gameObject.transform.Find("Bg").GetComponent<RawImage>().texture =  new ResourceManager(Init.IsRunInIpad?"UI/mainScene/Ipad":"UI/mainScene").Load<Texture>("bg_home_dcb");

        }else if(ZHousePlayfabsDataClass.userInfoReturn().label.Contains("知户型礼遇用户")) {
            gameObject.transform.Find("Personal/Bg/buttonGroup/RedeemCode").gameObject.SetActive(false);
            gameObject.transform.Find("Personal/Bg/buttonGroup/line2").gameObject.SetActive(false);
            gameObject.transform.Find("Personal/Bg/buttonGroup/AboutMe").gameObject.GetComponent<RectTransform>().localPosition = new Vector3(0,-180,0);
            gameObject.transform.Find("Personal/Bg/buttonGroup/Bg").gameObject.GetComponent<RectTransform>().sizeDelta =Init.IsRunInIpad? new Vector2(1280,240):new Vector2(650,240);
            gameObject.transform.Find("Personal/Bg/photoBg/HeadPortraitVIP").gameObject.SetActive(true);
            gameObject.transform.Find("Personal/Bg/photoBg/HeadPortraitVIP").GetComponent<RawImage>().texture = new ResourceManager(Init.IsRunInIpad?"UI/mainScene/Ipad":"UI/mainScene").Load<Texture>("head_gezx_liyu");
            DCIcoG.SetActive(false);
            if(Init.IsRunInIpad){
                gameObject.transform.Find("BgGroup/ZhouseText").gameObject.SetActive(false);
                gameObject.transform.Find("BgGroup/RawImage").gameObject.SetActive(false);
            }else{
                gameObject.transform.Find("BgGroup/ZhouseText").GetComponent<Text>().text=liyuStr;
            }
            gameObject.transform.Find("BgGroup/ZhouseText").GetComponent<RectTransform>().localPosition = zhouseText_vec3Pos;
            gameObject.transform.Find("Bg").GetComponent<RawImage>().texture = new ResourceManager(Init.IsRunInIpad?"UI/mainScene/Ipad":"UI/mainScene").Load<Texture>("bg2_home_liyu");

        }else if(ZHousePlayfabsDataClass.userInfoReturn().label.Contains("知户型迈测用户")) {
            gameObject.transform.Find("Personal/Bg/buttonGroup/RedeemCode").gameObject.SetActive(false);
            gameObject.transform.Find("Personal/Bg/buttonGroup/line2").gameObject.SetActive(false);
            gameObject.transform.Find("Personal/Bg/buttonGroup/AboutMe").gameObject.GetComponent<RectTransform>().localPosition = new Vector3(0,-180,0);
            gameObject.transform.Find("Personal/Bg/buttonGroup/Bg").gameObject.GetComponent<RectTransform>().sizeDelta =Init.IsRunInIpad? new Vector2(1280,240):new Vector2(650,240);
            gameObject.transform.Find("Personal/Bg/photoBg/HeadPortraitVIP").gameObject.SetActive(true);
            gameObject.transform.Find("Personal/Bg/photoBg/HeadPortraitVIP").GetComponent<RawImage>().texture = new ResourceManager(Init.IsRunInIpad?"UI/mainScene/Ipad":"UI/mainScene").Load<Texture>("head_gezx_dcb");
            // For these users the banner text is cleared but left active, and on iPad only the
            // RawImage is hidden.
            gameObject.transform.Find("BgGroup/ZhouseText").GetComponent<Text>().text=string.Empty;
            DCIcoG.SetActive(false);
            if(Init.IsRunInIpad){
            gameObject.transform.Find("BgGroup/RawImage").gameObject.SetActive(false);}
            gameObject.transform.Find("BgGroup/ZhouseText").GetComponent<RectTransform>().localPosition = zhouseText_vec3Pos;
            gameObject.transform.Find("Bg").GetComponent<RawImage>().texture = new ResourceManager(Init.IsRunInIpad?"UI/mainScene/Ipad":"UI/mainScene").Load<Texture>("bg3_home_maice");

        }else if(ZHousePlayfabsDataClass.userInfoReturn().label.Contains("知户型党建用户")) {
            gameObject.transform.Find("Personal/Bg/buttonGroup/RedeemCode").gameObject.SetActive(false);
            gameObject.transform.Find("Personal/Bg/buttonGroup/line2").gameObject.SetActive(false);
            gameObject.transform.Find("Personal/Bg/buttonGroup/AboutMe").gameObject.GetComponent<RectTransform>().localPosition = new Vector3(0,-180,0);
            gameObject.transform.Find("Personal/Bg/buttonGroup/Bg").gameObject.GetComponent<RectTransform>().sizeDelta = Init.IsRunInIpad?new Vector2(1280,240):new Vector2(650,240);
            gameObject.transform.Find("Personal/Bg/photoBg/HeadPortraitVIP").gameObject.SetActive(true);
            gameObject.transform.Find("Personal/Bg/photoBg/HeadPortraitVIP").GetComponent<RawImage>().texture = new ResourceManager(Init.IsRunInIpad?"UI/mainScene/Ipad":"UI/mainScene").Load<Texture>("head_gezx_dcb");
            gameObject.transform.Find("BgGroup/ZhouseText").GetComponent<Text>().text=string.Empty;
            DCIcoG.SetActive(false);
            if(Init.IsRunInIpad){
            gameObject.transform.Find("BgGroup/RawImage").gameObject.SetActive(false);}
            gameObject.transform.Find("BgGroup/ZhouseText").GetComponent<RectTransform>().localPosition = zhouseText_vec3Pos;
            gameObject.transform.Find("Bg").GetComponent<RawImage>().texture =  new ResourceManager(Init.IsRunInIpad?"UI/mainScene/Ipad":"UI/mainScene").Load<Texture>("bg4_home_dangjian");
        }
    }
    /// <summary>
    /// Records where the button group sits before any slide tween, so moduleBack can return it
    /// there, and wires the personal panel's buttons. The panel's Back button closes the panel
    /// through moduleBack rather than leaving the page.
    /// </summary>
    private void personalInit()
    {
        _showBtnInitLocalPos = gameObject.transform.Find("CAD&PersonalGroup").transform.localPosition;
        gameObject.transform.Find("Personal/Back").GetComponent<Button>().onClick.AddListener(moduleBack);
        gameObject.transform.Find("Personal/Bg/buttonGroup/PersonalCenter").GetComponent<Button>().onClick.AddListener(delegate
        {
            UIControl.UIPage.ShowPage<PersonalCenter>();
        });
        gameObject.transform.Find("Personal/Bg/buttonGroup/AboutMe").GetComponent<Button>().onClick.AddListener(delegate
        {
            UIControl.UIPage.ShowPage<AboutMe>();
        });
        gameObject.transform.Find("Personal/Bg/buttonGroup/RedeemCode").GetComponent<Button>().onClick.AddListener(delegate
        {
            UIControl.UIPage.ShowPage<RedeemCode>();
        });
         gameObject.transform.Find("Personal/Bg/buttonGroup/SubTools").GetComponent<Button>().onClick.AddListener(delegate
        {
            UIControl.UIPage.ShowPage<SubTools>();
        });

    }
    Vector3 _showBtnInitLocalPos;
    /// <summary>
    /// Reverses the show-panel tween. The panel slides far left after a 0.1s delay, the button
    /// group returns to its recorded x, and BgGroup returns to 0, which is the closed state Back
    /// tests for.
    /// </summary>
    void moduleBack()
    {
        if(Init.IsRunInIpad){
                gameObject.transform.Find("Personal").transform.DOLocalMoveX(-2304,0.3f).SetEase(Ease.InSine).SetDelay(0.1f);
                gameObject.transform.Find("CAD&PersonalGroup").transform.DOLocalMoveX(_showBtnInitLocalPos.x,0.3f).SetEase(Ease.InSine);
                gameObject.transform.Find("BgGroup").transform.DOLocalMoveX(0,0.25f).SetEase(Ease.InSine);
        }else{
                gameObject.transform.Find("Personal").transform.DOLocalMoveX(-1150,0.3f).SetEase(Ease.InSine).SetDelay(0.1f);
                gameObject.transform.Find("CAD&PersonalGroup").transform.DOLocalMoveX(_showBtnInitLocalPos.x,0.3f).SetEase(Ease.InSine);
                gameObject.transform.Find("BgGroup").transform.DOLocalMoveX(0,0.25f).SetEase(Ease.InSine);
        }
    }
    Text DebugText;
    /// <summary>
    /// Downloads the bytes at url in one blocking call and writes them to localPath, replacing any
    /// existing file. Only WebException is caught and logged. On that path no file is created,
    /// which Refresh relies on.
    /// </summary>
    private void LoadDownHeadportraitPhotoFromOSS(string url,string localPath){
        try{
        WebClient webClient = new WebClient();
        webClient.Credentials = CredentialCache.DefaultCredentials;//获取或设置用于对向 Internet 资源的请求进行身份验证的网络凭据。
        byte[] pageData = webClient.DownloadData(url);
        Debug.Log(pageData.Length);
        var fs = System.IO.File.Create(localPath);
        fs.Write(pageData, 0, pageData.Length);
        fs.Flush();
        fs.Close();
        }catch(WebException e){
            Debug.LogWarning(e.Message);
        }
    }

    Texture2D _headTexture;
    Sprite _headSprite;
    /// <summary>
    /// Replaces the on-screen portrait with the image file at Path. The previous sprite and texture
    /// are destroyed first so that repeated Refresh calls do not pile up unused textures.
    /// </summary>
    private void LoadUserHeadportraitPhoto(string Path){
        byte[] bytes = System.IO.File.ReadAllBytes(Path);
        if (_headSprite != null) UnityEngine.Object.Destroy(_headSprite);
        if (_headTexture != null) UnityEngine.Object.Destroy(_headTexture);
        // The 200x200 size is only an initial allocation, because LoadImage resizes the texture to
        // the decoded image. For that reason the sprite rect below is built from texture.width and
        // texture.height after loading.
        Texture2D texture = new Texture2D(200, 200);
        _headTexture = texture;
        ImageConversion.LoadImage(texture, bytes);
        texture.Apply();
        // The chained assignment keeps the new sprite in _headSprite, so the next call can destroy
        // it, and also sets it on the HeadPortrait Image. The pivot is at the bottom-left corner.
        gameObject.transform.Find("Personal/Bg/photoBg/HeadPortrait").GetComponent<Image>().sprite =
        _headSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));

    }



}
