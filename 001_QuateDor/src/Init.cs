using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using DG.Tweening;
using QuateDor.ZHouse.Unity;
using QuateDor.ZHouse.Data;

/// <summary>
/// 初始化类
/// </summary>
public class Init : ZHouseHttpBest
{
   
    /// <summary>
    /// 判断是否是ipad颜色设置版
    /// </summary>
    public static bool IsRunInIpad = false;
    public static bool IsSetEnterdoor=false;
    public static bool IsEnterGuideOnPC = false;
    public static bool IsSelectCopyMode = false;

    public static table.Config TemplateConfig = new table.Config();

    public RunType RunMode = RunType.debug;
    private GameObject _vPlayerObj;
    private bool IsIpad = false;//IOS和Android重写一下这些变量
    public bool isLoadHouseData;


    private void IfRunInIpad()
    {
    }

    private void Start()
    {
        IfRunInIpad();
        IsRunInIpad = IsIpad;
        InitConfig();
        Singleton<JumpRoomByFingerTouch>.Instance.SetCanvanTouch(IsRunInIpad);
        if( IsIpadPlatform() == IsIpad)
        {
            _vPlayerObj = Instantiate(Resources.Load("prefab/VideoPlayer")) as GameObject;
            StartCoroutine(PlayVideo());
            return;
        }
        // 版本判断不一致，有可能真机 IsIpad 为 false, IsIpadPlatform == true
        // 如果不播放视频则直接进入 欢迎界面或者主界面
        InitApp();
    }

    private void InitConfig()
    {
        ConfigBase mConfig;
        if (RunMode == RunType.debug)
        {
            mConfig = new DebugConfig();
        }
        else
        {
            mConfig = new ReleaseConfig();
        }
        URLManager.webURL = mConfig.webURL;
        URLManager.ossURl = mConfig.ossURl;
        URLManager.ossBucketName = mConfig.ossBucketName;
        URLManager.accessKeyId = mConfig.accessKeyId;
        URLManager.accessKeySecret = mConfig.accessKeySecret;
        URLManager.shareUrl = mConfig.shareUrl;
        URLManager.serverType = mConfig.serverType;
        QuateDor.ZHouse.Unity.Managers.HttpManager.SetServerUrl(mConfig.webURL);
        TemplateLoader mTemplateLoader = new TemplateLoader();
        StartCoroutine(mTemplateLoader.AndoridGetComponentTemplateBin(TemplateConfig)); //将模板数据类加载进RAM中
#if UNITY_STANDALONE_WIN||UNITY_EDITOR
        URLManager.source = Platform.win.ToString();
#elif UNITY_STANDALONE_OSX
        URLManager.source = Platform.mac.ToString();
#elif UNITY_ANDROID
        URLManager.source = Platform.android.ToString();
#elif UNITY_IOS
        URLManager.source = Platform.ios.ToString();
#endif
    }


    private void InitApp()
    {
        if (_vPlayerObj != null)
            Destroy(_vPlayerObj);
        IOSStatusBar.SetStatusBarStyle(0);
        
        // 清理旧的图纸
        ClearCache();

        string state = ZHousePlayfabsDataClass.RoundStateReturn();
        // 如果是空的话设置 team是3 ，单人是0
        if (state == string.Empty)
        {
#if UNITY_ANDROID
            ZHousePlayfabsDataClass.RoundSetPartem(false);
#elif UNITY_IOS
            ZHousePlayfabsDataClass.RoundSetPartem(false);
#endif
        }
        if (state == "0")
        {
            CommonStatic.RoundNoB = false;
        }
        else
        {
            CommonStatic.RoundNoB = false;
        }

        // 检查是否登录
        userInfoClass user = ZHousePlayfabsDataClass.userInfoReturn();
        if (user == null || string.IsNullOrEmpty(user.id))
        {
#if UNITY_STANDALONE_WIN || UNITY_EDITOR
            UIControl.UIPage.ShowPage<HomePage>();
#elif UNITY_STANDALONE_OSX
            UIControl.UIPage.ShowPage<HomePage>();
#elif UNITY_ANDROID
            UIControl.UIPage.ShowPage<HomePage>();
#elif UNITY_IOS
            UIControl.UIPage.ShowPage<QR>();
#endif  
        }
        else
        {
            QuateDor.ZHouse.Unity.Managers.HttpManager.SetPhone(user.phone);
            UIControl.UIPage.ShowPage<MainScene>();
        }
#if !UNITY_EDITOR
        Input.location.Start();
#endif
    }


    IEnumerator PlayVideo()
    {
        if (_vPlayerObj == null)
            yield break;
        AudioSource _vAudio = _vPlayerObj.AddComponent<AudioSource>();
        VideoPlayer _vPlayer = _vPlayerObj.GetComponent<VideoPlayer>();
        _vPlayer.errorReceived += OnPlayError;
        Button btnBack = _vPlayerObj.GetComponentInChildren<Button>(true);
        if (btnBack != null)
            btnBack.onClick.AddListener(() =>
            {
                InitApp();
                StopVideoPlayer(_vPlayer);
            });
        _vPlayer.playOnAwake = false;
        _vAudio.playOnAwake = false;
        _vPlayer.source = VideoSource.Url;
        _vPlayer.url = GetVideoUrl();
        _vPlayer.audioOutputMode = VideoAudioOutputMode.AudioSource;
        _vPlayer.EnableAudioTrack(0, true);
        _vPlayer.SetTargetAudioSource(0, _vAudio);
        _vPlayer.Prepare();
        while (_vPlayer != null && !_vPlayer.isPrepared)
        {
            Debug.Log("Preparing Video");
            yield return null;
        }
        if (_vPlayer == null)
            yield break;
        _vPlayer.Play();
        _vAudio.Play();
        btnBack.gameObject.SetActive(true);
        while (_vPlayer != null && _vPlayer.isPlaying)
        {
            Debug.LogWarning("Video Time: " + Mathf.FloorToInt((float)_vPlayer.time));
            yield return null;
        }
        if (_vPlayer == null)
            yield break;
        InitApp();
        StopVideoPlayer(_vPlayer);
    }

    void StopVideoPlayer(UnityEngine.Video.VideoPlayer videoPlayer)
    {
        videoPlayer.errorReceived -= OnPlayError;
        videoPlayer.Stop();
        videoPlayer.clip = null;
        videoPlayer = null;
    }

    private void OnPlayError(VideoPlayer vPlayer, string errorMsg)
    {
        StopVideoPlayer(vPlayer);
        InitApp();
    }

    bool IsIpadPlatform()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor ||
            Application.platform == RuntimePlatform.IPhonePlayer)
        {
            float val = (Screen.width * 1f) / Screen.height;
            if (Mathf.Abs(val - 0.75f) < 0.1f)
                return true;
        }
        return false;
    }

    private string GetVideoUrl()
    {
        string fileName;
        fileName = IsRunInIpad ? "load_ani_ipad.mp4" : "load_ani.mp4";
        return Application.streamingAssetsPath + "/" + fileName;
    }

    private  void OnGUI()
    {
        if (URLManager.serverType!= "test")
        {
            return;
        }
        GUI.color = new Color(1,1,1,0.4f);
        GUIStyle style = new GUIStyle();
        style.fontSize = 30;
        style.normal.textColor = new Color(0.9f, 0.0f, 0.0f, 1.0f);
        GUI.Label(new Rect(Screen.width - 250, 100, 750, 200), URLManager.source + Application.version, style);
    }


    /// <summary>
    /// 清楚缓存
    /// </summary>
    void ClearCache()
    {
        bool isFirstLogin = PlayerPrefs.GetInt("isFirstLogin", 1) == 1; //判断互动是否不是初次进入
        PlayerPrefs.SetInt("isFirstLogin", 0);  
        if (isFirstLogin)
        {
            FileCache.DelUserAllFileCache(false);
        }

    }
}
