/*
 * Process-wide scene state held in mutable static fields: the current, previous and next ViewMode,
 * the mode to return to when re-entering 3D, the floor index, camera and light transforms, and
 * loading and drawing flags. Each reader sees whatever value was last assigned.
 */
using UnityEngine;
using UnityEngine.Networking;
using QuateDor;
using QuateDor.ZHouse.Unity;
using QuateDor.ZHouse.Models;
using DG.Tweening;

public class Global3D
{
    #region 场景数据
    public static bool loadSystemFristTime = true;
    /// <summary>
    /// Unset enum statics start at value 0, so mode, preMode and nextMode begin as PLANS2D.
    /// </summary>
    public static ViewMode mode;
    public static ViewMode preMode;
    public static ViewMode nextMode;

    public static float RotationCompass = -1;
    public static ViewMode enter2DMode;             // 3d界面切换到2d界面时，如果当前3d是选购状态，那么重新进入3d界面时，需要回到之前看的位置

    public static int LevelIndex = 0;          // 楼层索引 0
    public static Transform DirectionLight;
    // 鸟瞰相机看到角度
    public static Transform Camera3DTarget;
    public static Vector3 AlignOffset = Vector3.zero; // 对齐时候的偏移量

    // 区划分，调整的图片
    public static GameObject ruhumenLogo;
    public static bool canDivideRoom = true;
    public static ViewMode loadModel = ViewMode.Draw;
    public static bool getLoadMyCompassData=false;



    public static bool drawindOutArea = true;  // 户型面积
    public static bool draw3DModelColor = true;    // 从2d转到3d

    #endregion
}
