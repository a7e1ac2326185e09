using UnityEngine;

public static class NativeInterface
{
    static AndroidJavaClass jc;
    static AndroidJavaObject jo;
    static NativeInterface()
    {
        jc = new AndroidJavaClass("com.vellabex.zhouse3d.MyUnityPlayer");
        jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
    }
    /// <summary>
    /// 返回按钮
    /// </summary>
    public static void OnBack()
    {
        jo.Call("onBack",string.Empty);
    }
    /// <summary>
    /// 保存并导出按钮
    /// </summary>
    /// <param name="msg"></param>

    public static void OpenHouseDialog(string msg)
    {
        jo.Call("openHouseDialog", msg);

    }
    /// <summary>
    /// 保存数据到本地
    /// </summary>
    /// <param name="path"></param>
    /// 
    public static void SaveHouseData(string path)
    {
        jo.Call("saveHouseData", path);
    }
    /// <summary>
    /// 保存相片编辑器显示的信息和默认图路径
    /// </summary>
    /// <param name="msg"></param>
    public static void SavePhotoEditData(string msg) {
        jo.Call("savePhotoEditData", msg);
    }

    /// <summary>
    /// json为""表示unity有保存json的文件夹
    /// 去改变方向
    /// </summary>
    /// <param name="json"></param>
    public static void SaveOrientation(string json="") {
        jo.Call("saveOrientation", json);
    }

    /// <summary>
    /// unity启动完成。但是只启动3d时，应该原生不应该显示
    /// </summary>
    /// <param name="data">无意义</param>
    public static void UnityStart(string data="") {
        jo.Call("unityStart",data);
    }

    /// <summary>
    /// 当启动UI完成时，当UI已经处于原生UI上方时，删除unityUI
    /// </summary>
    public static void UnityUIStart(string data = "") {
        jo.Call("unityUIStart", data);
    }

    /// <summary>
    /// 数据输入弹窗
    /// </summary>
    public static void ShowRoomNameInputText() {
        jo.Call("showRoomNameInputText");
    }

    /// <summary>
    /// 发送友盟统计数据
    /// </summary>
    public static void UmengEvent(string tag)
    {
        jo.Call("umEvent", tag);
    }

    /// <summary>
    /// 保存图片到相册
    /// </summary>
    /// <param name="path">路径</param>
    public static void SaveImgToPhotoAlbum(string path) {
        jo.Call("saveImgToPhotoAlbum", path);
    }
    /// <summary>
    /// 设置原生加载框的显示以及隐藏
    /// </summary>
    /// <param name="isShow"></param>
    public static void ShowNativeLoading(bool isShow) {
        if (isShow)
        {
            jo.Call("showUnityLoading");
        }
        else
        {
            jo.Call("hideUnityLoading");
        }
    }

    /// <summary>
    /// 调到原生界面
    /// </summary>
    /// <param name="viewId"></param>
    public static void ToView(string viewId) {
        jo.Call("toView",viewId);
    }


    /// <summary>
    /// 是否拥有权限
    /// </summary>
    /// <param name="permissionType"></param>
    public static bool IsHavePermission(string permissionType)
    {
       return jo.Call<bool>("isHavePermission", permissionType);
    }

}
