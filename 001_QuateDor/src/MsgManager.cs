/*
 * Bridges the Unity scene and the native Android host. OpenUnity reads a message file, and
 * OpenView waits for Start to report that Unity is ready, then loads the message into
 * MessageUtility's shared state and either opens a special view or loads a house into a ViewMode.
 * Leaving goes through JumpView or BackNative, which compare the current house JSON with the
 * stored threeDData and then either save through OnSaveData, which writes msg.txt and hands its
 * path to the native side, or exit at once through OnBack. Both routes end in CloseUnityUI, which
 * resets the scene and NativeParam; ExitMsg decides whether Unity closes and which native view
 * follows, and dispatcher events are forwarded as Umeng tags.
 */
using System;
using System.Collections;
using System.IO;
using UIControl;
using UnityEngine;
using QuateDor.ZHouse;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Unity;
using QuateDor.ZHouse.Unity.Managers;

/// <summary>
/// 负责客户端与本地app通信的类
/// </summary>
public class MsgManager : MonoBehaviour
{
    public static MsgManager instant;
    public ExitMessage ExitMsg=new ExitMessage();
    /// <summary>
    /// The same file is used for every save: OnSaveData rewrites it and then passes its path to
    /// NativeInterface.SaveHouseData.
    /// </summary>
    string msgFilePath = string.Empty;
 
    /// <summary>
    /// Held from OpenHouseDialog until SaveHouseData hands it to BackNative.
    /// </summary>
    string houseJson= string.Empty;
    [TextArea(0,10)]
    public string  HouseData=string.Empty;
    /// <summary>
    /// Set at the end of Start; OpenView polls it every frame, so messages that arrive early wait
    /// until Unity is ready.
    /// </summary>
    bool unityIsStart;
    /// <summary>
    /// Carries the result of OpenDraw3D, since a coroutine cannot return a value; OpenView reads it
    /// after yielding on that coroutine.
    /// </summary>
    bool enterDraw3DFailed;
    void Awake()
    {
        msgFilePath = Application.persistentDataPath + "/msg.txt";
        instant = this;
        EventDispatcher.AddListener<ViewMode>("SwitchViewMode", ChangeMode);
        EventDispatcher.AddListener<string>("HandPaintedPartFunction",HandpaintedModePartFunction);
        EventDispatcher.AddListener<string>("UnlocokFunction", UnlocokFunction);
        EventDispatcher.AddListener<bool>("ObliqueDraw", ObliqueDraw);

        //打开异常上报
        ExceptHandler.Init("YOUR_EXCEPTION_APP_ID");
    }

    /// <summary>
    /// Waits 0.2 s, shows Draw3D, then waits two fixed steps before telling the native side that
    /// Unity is up and letting OpenView proceed.
    /// </summary>
    IEnumerator Start() {
        yield return new WaitForSeconds(0.2f);
        UIPage.ShowPage<Draw3D>();//unity已经启动，设置UI的初始状态
        yield return new WaitForFixedUpdate();
        yield return new WaitForFixedUpdate();

        NativeInterface.UnityStart();
        unityIsStart = true;

    }

    /// <summary>
    /// 跳转到d当前原生界面
    /// </summary>
    /// <param name="viewId"></param>
    public void JumpView(string viewId)
    {
        string json = QuateDor.ZHouse.Helper.HouseHelper.ToJson();
        // Marks this exit as leaving Unity and jumping to viewId. Create flows with no controllers
        // in HouseDriver's WMgr go straight back, while with controllers the native dialog is
        // opened and the JSON kept for SaveHouseData. Other flows ask to save only when the house
        // changed; otherwise BackNative with empty JSON falls through to OnBack.
        SetExitMsg(true, viewId);
        if (MessageUtility.NativeParam.IsCreate())
        {
            if (Singleton<HouseDriver>.Instance.WMgr.Controllers.Count <= 0)
            {
                BackNative();
            }
            else
            {
                var houseType = Singleton<HouseDriver>.Instance.GetHouseType();
                OpenHouseDialog(json, houseType);
            }
        }
        else
        {
            if (IsHouseModify(json))
            {
                MessageBoxUI.Instance.Display(string.Empty, "是否保存数据去解锁功能?", () =>
                {
                    SaveModifyHouse(json);
                });
            }
            else
            {
                BackNative();
            }
        }
    }
    /// <summary>
    /// 退回原生。首先先判断数据是否修改，若修改则保存，若无修改，则直接退回。如果是创建第一个户型或新手引导则先弹窗提醒
    /// </summary>
    ///<param name="json">当前数据json</param>
    public void BackNative(string json="")
    {       
        // An empty type means CloseUnityUI has already reset the message, so nothing is saved;
        // empty or unchanged JSON also exits without saving.
        if (MessageUtility.NativeParam.type==string.Empty || !IsHouseModify(json))
        {
            OnBack();
            return;
        }
        else
        {
            SaveModifyHouse(json);
        }
    }
    /// <summary>
    /// 保存当前户型数据
    /// </summary>
    /// <param name="json"></param>
    public void SaveModifyHouse(string json)
    {
        Debug.Log("户型数据修改了");
        // Create flows have no loaded house, so a new record is made; the JSON becomes its
        // threeDData, which later IsHouseModify calls compare against.
        if (MessageUtility.HouseParam.houseData == null)
        {
            MessageUtility.HouseParam.houseData = new houseInfoClass();
        }
        houseInfoClass houseDetail = MessageUtility.HouseParam.houseData;
        houseDetail.threeDData = json;
        StartCoroutine(OnSaveData(houseDetail));
    }
    /// <summary>
    /// 判断当前户型数据是否修改
    /// </summary>
    /// <param name="json"></param>
    /// <returns></returns>
    public bool IsHouseModify(string json)
    {
        // Empty JSON counts as unchanged and a missing house record as changed; otherwise this is
        // an exact string comparison, so equal data written in a different order still counts as a
        // change.
        if (string.IsNullOrEmpty(json))
        {
            return false;
        }
        houseInfoClass houseDetail = MessageUtility.HouseParam.houseData;
        if (houseDetail == null)
        {
            return true;
        }
        return !houseDetail.threeDData.Equals(json);

    }

    IEnumerator OnSaveData(houseInfoClass houseDetail)
    {     
        // The steps run in order: show loading, keep the exit flag, turn create types into Draw,
        // write msg.txt, wait one fixed step, hide loading, then notify the native side and
        // optionally jump and close.
        NativeInterface.ShowNativeLoading(true);
        MessageUtility.NativeParam.exit=ExitMsg.IsExitUnity;//存储退出unity的状态,当退出unity后会重置消息类型，此时带回原生官长的exit值应为之前值
        if (MessageUtility.NativeParam.IsCreate())
            MessageUtility.NativeParam.type = OpenUnityView.Draw;//带入原生的文件处理类型不能是创建第一个户型或新手引导，否则原生会进行创建房间或者json错误，会导致闪退
        MessageUtility.SaveHouseParamToLocal(houseDetail,msgFilePath);
        
        yield return new WaitForFixedUpdate();
        NativeInterface.ShowNativeLoading(false);

        NativeInterface.SaveHouseData(msgFilePath);
        if (!string.IsNullOrEmpty(ExitMsg.JumpViewId))
        {
            NativeInterface.ToView(ExitMsg.JumpViewId);
        }
        if (ExitMsg.IsExitUnity)
        {
            CloseUnityUI(string.Empty);
        }
    }

    public void SetExitMsg(bool isExitUnity,string viewId="")
    {
        ExitMsg.IsExitUnity = isExitUnity;
        ExitMsg.JumpViewId = viewId;
    }

    /// <summary>
    /// 退回native,退回前不需要做任何保存工作
    /// </summary>
    public void OnBack()
    {
        // With IsExitUnity false, nothing is sent and the scene stays open.
        if (!ExitMsg.IsExitUnity)
        {
            return;
        }
        NativeInterface.OnBack();
        if (!string.IsNullOrEmpty(ExitMsg.JumpViewId))
        {
            NativeInterface.ToView(ExitMsg.JumpViewId);
        }
        CloseUnityUI(string.Empty);
    }
    /// <summary>
    /// close unity界面
    /// 充值3dhouse
    /// 关闭不需要显示的unityUI
    /// 打开3dUI
    /// </summary>
    /// <param name="msg"></param>
    public void CloseUnityUI(string msg) {

        // Leaves copy mode, closes the photo editor, returns the 3D view home with its record
        // cleared, shows Draw3D and clears the drawing.
        if (CopyFigure.Instance.IsOpenCopyMode)
        {
            CopyFigure.Instance.CloseCopyMode();
        }
        UIPage.ClosePage<PhotoEditor_Panel>();
        Control3D.BackHome(isClearRecord: true);
        UIPage.ShowPage<Draw3D>();
        Control3D.ClearDraw();
        //重置消息
        MessageUtility.NativeParam = new NativeMessage();
    }
    /// <summary>
    /// 打开保存户型弹窗
    /// </summary>
    /// <param name="json"></param>
    /// <param name="msg"></param>
    public void OpenHouseDialog(string json = "",string msg="")
    {
        houseJson = json;
        NativeInterface.OpenHouseDialog(msg);
    }

    #region 接口调用
    public void SaveHouseData()
    {
        // Reuses the JSON kept by OpenHouseDialog; BackNative saves it only if it differs from the
        // stored house.
        BackNative(houseJson);
    }


    /// <summary>
    /// 统计数据
    /// </summary>
    /// <param name="mode"></param>
    void ChangeMode(ViewMode mode) {

        // Only these three modes send a tag; any other mode sends nothing.
        if (mode == ViewMode.SunshineAnalysis)
        {
            UmengEvent("um_sunShine_unity");
        }
        else if (mode == ViewMode.PlayerCamera)
        {
            UmengEvent("um_roam_unity");
        }
        else if (mode == ViewMode.HandpaintedMode)
        {
            UmengEvent("um_shouhui_unity");
        }

    }
    void ObliqueDraw(bool isOn) {
        // Sends the same tag whether isOn is true or false.
        UmengEvent("um_biasLine_unity");
    }

    /// <summary>
    /// 统计解锁功能
    /// </summary>
    /// <param name="umeventTag"></param>
    public void UnlocokFunction(string umeventTag)
    {
        UmengEvent(umeventTag);
    }
    /// <summary>
    /// 统计部分手绘模式功能是否打开
    /// </summary>
    /// <param name="umeventTag"></param>
    public void HandpaintedModePartFunction(string umeventTag)
    {
        UmengEvent(umeventTag);
    }

    /// <summary>
    /// 设置友盟统计数据，数据包含事件标记
    /// </summary>
    public void UmengEvent(string tag)
    {
        // Empty or null tags are dropped.
        if (!string.IsNullOrEmpty(tag))
        {
            NativeInterface.UmengEvent(tag);
        }
    }

    public void getUserInfo(string m_userInfoStr)
    {
        // Parses the user record, registers its phone with HttpManager, saves the record and
        // rebroadcasts the raw string on GetUserInfo.
        userInfoClass userInfo = JsonUtility.FromJson<userInfoClass>(m_userInfoStr);
        HttpManager.SetPhone(userInfo.phone);
        ZHousePlayfabsDataClass.userInfoSave(userInfo);
        EventDispatcher.Trigger<string>(QuateDor.ZHouse.HouseEvents.GetUserInfo, m_userInfoStr);
    }
    /// <summary>
    /// 打开unity
    /// </summary>
    /// <param name="path">文件路径</param>
    public void OpenUnity(string path)
    {
        Debug.Log(path);
        // The file is read synchronously; the view opens later in OpenView once Unity has started.
        string str = File.ReadAllText(path);
        StartCoroutine(OpenView(str));
    }
    /// <summary>
    /// 保存修改后的照片
    /// </summary>
    /// <param name="path"></param>
    public void SavePhotoEditData(string path)
    {
        // Passes the edited photo path to the native side, closes the Unity UI and hides the
        // native loading box.
        NativeInterface.SavePhotoEditData(path);
        CloseUnityUI(string.Empty);//保存完成后直接关闭界面
        NativeInterface.ShowNativeLoading(false);
    }

    IEnumerator OpenView(string json) {
        while (!unityIsStart)
        {
            yield return null;
        }
        #region  更新消息和户型数据
        NativeMessage message = JsonUtility.FromJson<NativeMessage>(json);
        // Every open starts from default exit settings (leave Unity, no jump), a fresh house
        // record and copy mode off.
        ExitMsg = new ExitMessage();
        MessageUtility.NativeParam = message;
        if (CopyFigure.Instance.IsOpenCopyMode)
        {
            CopyFigure.Instance.CloseCopyMode();
        }
        MessageUtility.HouseParam = new NativeHouseInfo();
        //更新标志
        Init.IsSelectCopyMode = false;

        #endregion
        Debug.Log("打开类型:" + message.type);
        ViewMode viewMode = ViewMode.None;
        // CopyFigure, PhotoEditor, CreateHouse and NewGuide set up their UI here and leave
        // viewMode unset; the seven editing types only pick a ViewMode, and unknown types are
        // logged.
        switch (message.type)
        {
            case OpenUnityView.CopyFigure:  //拷贝照片
                NativeInterface.UnityUIStart();
                NativeCopyfigure figureData = JsonUtility.FromJson<NativeCopyfigure>(message.data);
                OpenCopyMode(figureData);
                break;
            case OpenUnityView.PhotoEditor:
                NativeInterface.UnityUIStart();
                PhotoJsonStuct.MarkData markdata = JsonUtility.FromJson<PhotoJsonStuct.MarkData>(message.data);
                UIPage.ShowPage<PhotoEditor_Panel>(markdata);
                break;
            case OpenUnityView.CreateHouse:  //打开新户型
            case OpenUnityView.NewGuide:
                if (message.type == OpenUnityView.NewGuide)//根据新手引导状态进行设置,包括新手引导，和框线引导
                {
                    ZHousePlayfabsDataClass.SetUserGuidStaus(1);
                }
                Control3D.BackHome();
                UIPage.ShowPage<Draw3D>();
                // A new house starts without stored data and with a fresh drawing, and
                // UnityUIStart is sent one fixed step later.
                Singleton<HouseDriver>.Instance.GetLocalIdFromNative("createnewdataid");
                Control3D.NewDraw(null);
                yield return new WaitForFixedUpdate();
                NativeInterface.UnityUIStart();
                break;
            case OpenUnityView.Draw:
                viewMode = ViewMode.Draw;
                break;
            case OpenUnityView.Vertical:
                viewMode = ViewMode.Vertical;
                break;
            case OpenUnityView.Orientation:
                viewMode = ViewMode.Orientation;
                break;
            case OpenUnityView.SunshineAnalysis:
                viewMode = ViewMode.SunshineAnalysis;
                break;
            case OpenUnityView.PlanLayout:
                viewMode = ViewMode.PlanLayout;
                break;
            case OpenUnityView.HandpaintedMode:
                viewMode = ViewMode.HandpaintedMode;
                break;
            case OpenUnityView.SuspendedCeiling:
                viewMode = ViewMode.SuspendedCeiling;
                break;
            default:
                Debug.Log("打开unity,界面类型错误:" + message.type);
                break;
        } 
        if (viewMode != default(ViewMode))
        {   
            // Only these types carry a NativeHouseInfo in message.data, so the house record is
            // parsed here.
            MessageUtility.HouseParam = JsonUtility.FromJson<NativeHouseInfo>(message.data);
            yield return StartCoroutine(OpenDraw3D(viewMode));
            if (enterDraw3DFailed)
            {
                // A failed scene load leaves Unity through OnBack with no jump target.
                SetExitMsg(true);
                OnBack();
                yield break;
            }
            yield return new WaitForFixedUpdate();
            //待办
            if (UIManager.Instance.DrawUI != null)
                UIManager.Instance.DrawUI.GetCollectList();
            NativeInterface.UnityUIStart();
        }
    }
    /// <summary>
    /// 打开3d
    /// </summary>
    /// <param name="type">3d类型</param>
    public IEnumerator OpenDraw3D(ViewMode type)
    {
        // Writes the to-do file from cacheData before entering the scene. A null houseDetail or
        // any exception from EnterDraw3D is caught, logged and reported through enterDraw3DFailed;
        // otherwise FreshFigureWithData fires one fixed step later.
        enterDraw3DFailed = false;
        NativeHouseInfo house = MessageUtility.HouseParam;
        houseInfoClass houseDetail = house.houseData;
        MessageUtility.SaveCacheData(house.houseId, house.cacheData);
        Control3D.BackHome();
        UIPage.ShowPage<Draw3D>(houseDetail);
        try
        {
            Control3D.EnterDraw3D(houseDetail.threeDData, house.houseId, type);
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
            enterDraw3DFailed = true;
            yield break;
        }
        yield return new WaitForFixedUpdate();
        EventDispatcher.Trigger("FreshFigureWithData", houseDetail, type);
    }
    /// <summary>
    /// 获取配置文件：URL
    /// </summary>
    /// <param name="configJson"></param>
    public void getConfig(string configJson)
    {
        ConfigBase config = JsonUtility.FromJson<ConfigBase>(configJson);
        QuateDor.ZHouse.Unity.Managers.HttpManager.SetServerUrl(config.webURL);
        // Backslashes are removed and a slash is appended, so "a\/b" becomes "a/b/"; HttpManager
        // receives the unmodified value.
        URLManager.webURL = config.webURL.Replace("\\", string.Empty) + "/";
        URLManager.ossURl = config.ossURl;
        URLManager.ossBucketName = config.ossBucketName;
        URLManager.accessKeyId = config.accessKeyId;
        URLManager.accessKeySecret = config.accessKeySecret;
        URLManager.shareUrl = config.shareUrl;
        URLManager.serverType = config.serverType;
    }

    void OpenCopyMode(NativeCopyfigure data)
    {
        // The flag is set before anything else, and null data opens the texture editor. A local
        // path is tried before a URL, and with neither, CheckMerryPermission is called on a reused
        // or newly added SelectTexture.
        Init.IsSelectCopyMode = true;
        if (data == null)
        {
            UIPage.ShowPage<TexTureEdite>();
            return;
        }
        SelectTexture select = GetComponent<SelectTexture>() ?? gameObject.AddComponent<SelectTexture>();
        if (!string.IsNullOrEmpty(data.localPath))   //本地图片
        {
            select.GetTextureBylocal(data.localPath);
        }
        else if (!string.IsNullOrEmpty(data.imgUrl))   //网络图片
        {
            select.PickImageFromUrl(data.imgUrl);
        }
        else
        {
            select.CheckMerryPermission();
        }
    }


    #endregion

    public void OnGUI()
    {
    }

}
