/*
 * On startup, adds a child object carrying BlueToothDataCall and copies the inspector IsIpad flag
 * into Init; Start then sets up touch input from that flag, starts template loading and applies
 * the log switch.
 */
using UnityEngine;
using UnityEngine.Playables;
/// <summary>
/// 用于app启动时进行的逻辑
/// </summary>
public class AppStart : MonoBehaviour
{
    public bool IsIpad;
    public bool isDebug = false;

    public bool isLog = true;


    private void Awake()
    {
        AddBlueTooth();
        IfRunInIpad();
        //给init脚本赋初值 
        Init.IsRunInIpad = IsIpad;

    }

    private void IfRunInIpad(){
    }

    // Use this for initialization
    /// <summary>
    /// 启动脚本
    /// </summary>
    void Start()
    {
        // Reads Init.IsRunInIpad, which Awake has already set, because Awake runs before Start.
        Singleton<JumpRoomByFingerTouch>.Instance.SetCanvanTouch(Init.IsRunInIpad);
        InitConfig();
        Debug.unityLogger.logEnabled=isLog;
    }

    /// <summary>
    /// 加载配置文件
    /// </summary>
    void InitConfig()
    {
        //获取模板数量
        TemplateLoader tempLoader = new TemplateLoader();
        StartCoroutine(tempLoader.AndoridGetComponentTemplateBin(Init.TemplateConfig));
        URLManager.source = Platform.android.ToString();

    }
    void AddBlueTooth()
    {
        var go = new GameObject("BlueCall");
        go.transform.SetParent(this.transform, false);
        go.AddComponent<BlueToothDataCall>();
    }
}
