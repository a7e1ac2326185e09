/*
 * Keeps one instance of each view mode keyed by ViewMode, switches between them when a
 * "SwitchViewMode" event arrives, and forwards Unity's Update and LateUpdate to whichever mode is
 * current. A switch first records the requested and previous modes in Global3D. It then builds two
 * callbacks: the first tears down the outgoing mode and resets scene state shared by all modes,
 * and the second commits the new mode and shows it. When both modes fall inside ModeGroupMask, or
 * the old mode is HandpaintedMode, the callbacks run at once. Otherwise a pair of cameras is
 * chosen, and they are either swapped directly for HandpaintedMode or passed with the callbacks to
 * the camera manager's transition. The static mode field is shared by every instance; only the
 * second callback sets it, and Release clears it.
 */
using UnityEngine;
using QuateDor.ZHouse.Helper;


/// <summary>
/// 模式处理器
/// 调度不同模式之间的切换
/// </summary>
using System.Collections.Generic;
using QuateDor.ZHouse.Data;
using QuateDor.ZHouse.HouseLine;

public class ModeHandler : MonoBehaviour
{
    //模式分组掩码
    private const int ModeGroupMask = 2335;

    //当前模式
    public static IMode mode;
    //全部模式
    private Dictionary<ViewMode, IMode> modeDic;

    /// <summary>
    /// Created in Awake and released only through Release.
    /// </summary>
    private GridController gridController;

    /// <summary>
    /// Camera3DRotate found on, or added to, CMgr.CameraAnim during a switch; the field keeps the
    /// last one found, but most paths look it up again before use.
    /// </summary>
    private Camera3DRotate camera3DRotate;

    private void Awake()
    {
        // Paired with the RemoveListener call in OnDestroy, so a destroyed handler no longer
        // receives switch requests.
        EventDispatcher.AddListener<ViewMode>("SwitchViewMode", SwitchViewMode);

        // Keys are unique. A setmode missing from this table makes modeDic[setmode] throw inside
        // the first callback, after the current mode has already been hidden.
        modeDic = new Dictionary<ViewMode, IMode>();
        modeDic.Add(ViewMode.Draw, new DrawMode());
        modeDic.Add(ViewMode.Vertical, new VerticalMode());
        modeDic.Add(ViewMode.PlanLayout, new PlanLayoutMode());
        modeDic.Add(ViewMode.AreaList, new AreaListMode());
        modeDic.Add(ViewMode.Edit, new EditMode());
        modeDic.Add(ViewMode.View3D, new Mode3D());
        modeDic.Add(ViewMode.SunshineAnalysis, new SunshineAnalysisMode());
        modeDic.Add(ViewMode.PlayerCamera, new PlayerMode());
        modeDic.Add(ViewMode.HandpaintedMode, new HandpaintedMode());
        modeDic.Add(ViewMode.SuspendedCeiling, new SuspendedCeilingMode());

        // Each mode's OnStart runs once here, before any switch can show it.
        foreach (var item in modeDic)
        {
            item.Value.OnStart();
        }

        gridController = new GridController();
    }

    private void Update()
    {
        // mode is null until a switch's second callback has run, and again after Release, so
        // nothing is forwarded then.
        if (mode != null)
        {
            mode.OnUpdate();
        }
    }

    private void LateUpdate()
    {
        if (mode != null)
        {
            mode.OnLateUpdate();
        }
    }

    private void OnDestroy()
    {
        EventDispatcher.RemoveListener<ViewMode>("SwitchViewMode", SwitchViewMode);
    }


    /// <summary>
    /// Calls OnRelease on every mode and clears the current mode, but the event listener stays
    /// registered until OnDestroy.
    /// </summary>
    public void Release()
    {
        foreach (var item in modeDic)
        {
            item.Value.OnRelease();
        }
        mode = null;
        gridController.Release();
    }

    //调度方法
    private void SwitchViewMode(ViewMode setmode)
    {
        //判断是否已经在该空间内
        if (Global3D.mode == setmode)
        {
            // Requesting the current mode does nothing; Global3D.nextMode and preMode keep their
            // values.
            return;
        }

        Global3D.nextMode = setmode;
        // Leaving PlayerCamera does not overwrite preMode, so after a trip through the player
        // camera, preMode still holds the mode that was active before it.
        if (Global3D.mode != ViewMode.PlayerCamera)
        {
            Global3D.preMode = Global3D.mode;
        }
        //公共方法
        System.Action action1 = () =>
        {
            // First callback: hides the outgoing mode and runs PreShow on the incoming one.
            // Selection is cleared unless Edit is entered, and the player point light is on only
            // for PlayerCamera. The player control UI, both little-map cameras, the scene lights
            // and the little map are reset, and furniture icons are turned on.
            if (mode != null)
            {
                mode.Hide();
            }
            modeDic[setmode].PreShow();
            if (setmode != ViewMode.Edit)
            {
                SelectHelper.ForceDeSelect();
            }

            if (setmode == ViewMode.PlayerCamera)
            {
                Singleton<LightManager>.Instance.PlayerPointLight.enabled = true;
            }
            else
            {
                Singleton<LightManager>.Instance.PlayerPointLight.enabled = false;
            }

            UIManager.Instance.ResetPlayerControlUI(false,ViewMode.None);

            //关闭小地图相机
           Singleton<HouseDriver>.Instance.CMgr.LittleMapCamera.enabled = false;//关闭小地图相机
           Singleton<HouseDriver>.Instance.CMgr.LittleMapCameraFroAllRoom.enabled = false;
           Singleton<LightManager>.Instance.SetLightState(false);
            LittleMap.Instance.ShowLittleMap(false);
            Singleton<HouseDriver>.Instance.HMgr.ShowFurnitureIcon(true);
        };

        //公共方法
        System.Action action2 = () =>
        {
            // Second callback: Global3D.mode and the static mode change only here, so until it
            // runs the old mode is still reported as current.
            Global3D.mode = setmode;
            mode = modeDic[setmode];
            mode.Show();
        };

        //判断3d和2d模式
        if ((ModeGroupMask & (int)setmode) == (int)setmode && (ModeGroupMask & (int)Global3D.mode) == (int)Global3D.mode || Global3D.mode
            == ViewMode.HandpaintedMode)
        {
            // && binds tighter than ||, so this branch runs when both old and new modes are in the
            // mask group, or whenever the old mode is HandpaintedMode. The camera checks use
            // UnityEngine.Object's implicit bool, which is false for a missing or destroyed
            // camera.
            if (Singleton<HouseDriver>.Instance.CMgr.Camera3D)
            {
                Singleton<HouseDriver>.Instance.CMgr.Camera3D.enabled = false;
            }
            if (Singleton<HouseDriver>.Instance.CMgr.CameraPlayer)
            {
                Singleton<LightManager>.Instance.SetLightState(false);
                Singleton<HouseDriver>.Instance.CMgr.CameraPlayer.enabled = false;
            }

            //视图转换后,将视角跳到户型中心
            HouseHelper.SetHouseLerpToCenter();

            //背景图模式走这条线
            action1();
            // Both callbacks run immediately and in order, with no camera animation.
            action2();
        }
        else
        {

            //源相机
            Camera targetCamera;
            //目标相机
            Camera sourceCamera;


            //处理视角的运动逻辑
            //进入2d模式：
            if ((ModeGroupMask & (int)Global3D.mode) == (int)Global3D.mode)
            {
                // Reached when the old mode is in the mask group and the new one is not.
                // targetCamera is Camera2D, and sourceCamera is the camera picked for setmode.
                targetCamera = Singleton<HouseDriver>.Instance.CMgr.Camera2D;
                if (setmode == ViewMode.Edit)
                {
                    sourceCamera = Singleton<HouseDriver>.Instance.CMgr.CameraEdit;
                    // The anim camera is sent to the edit camera's CameraMovement distance and
                    // target; Camera3DRotate is added to CameraAnim on first use.
                    var cameraMovement = Singleton<HouseDriver>.Instance.CMgr.CameraEdit.gameObject.GetComponent<CameraMovement>();
                    camera3DRotate = Singleton<HouseDriver>.Instance.CMgr.CameraAnim.gameObject.GetComponent<Camera3DRotate>();
                    if (camera3DRotate == null)
                    {
                        camera3DRotate = Singleton<HouseDriver>.Instance.CMgr.CameraAnim.gameObject.AddComponent<Camera3DRotate>();
                    }
                    camera3DRotate.GoToTargetPostion(cameraMovement.Distance, cameraMovement.target);
                }
                else if (setmode == ViewMode.PlayerCamera)
                {
                    sourceCamera = Singleton<HouseDriver>.Instance.CMgr.CameraPlayer;
                    // The player camera is placed at the centre of the first room before the
                    // transition.
                    CameraRepair.instance.SetPlayerPostion(HouseHelper.FristRoomCenter());
                }
                else if (setmode == ViewMode.HandpaintedMode)
                {
                    sourceCamera = Singleton<HouseDriver>.Instance.CMgr.CameraHandPaintedTop;
                    HouseHelper.SetHandPaintedCameraLerpToHouseCenter();
                }
                else
                {
                    sourceCamera = Singleton<HouseDriver>.Instance.CMgr.Camera3D;
                    HouseHelper.SetHouseCenterPos();
                    var cam3DRotate = Singleton<HouseDriver>.Instance.CMgr.CameraAnim.gameObject.GetComponent<Camera3DRotate>();
                    if (cam3DRotate == null)
                    {
                        cam3DRotate = Singleton<HouseDriver>.Instance.CMgr.CameraAnim.gameObject.AddComponent<Camera3DRotate>();
                    }
                    // Every other new mode is treated as a 3D orbit view: the anim camera is
                    // driven to the current Camera3DCtrl distance and target.
                    cam3DRotate.GoToTargetPostion(Singleton<HouseDriver>.Instance.CMgr.Camera3D.GetComponent<Camera3DCtrl>().distance, Singleton<HouseDriver>.Instance.CMgr.Camera3D.GetComponent<Camera3DCtrl>().target);
                }
            }
            //进入3d模式
            else
            {
                // Reached when the old mode is outside the mask group. sourceCamera follows
                // setmode, and targetCamera follows the old mode.
                if (setmode == ViewMode.PlayerCamera)
                {
                    sourceCamera = Singleton<HouseDriver>.Instance.CMgr.CameraPlayer;
                    CameraRepair.instance.SetPlayerPostion(HouseHelper.FristRoomCenter());
                }
                else if (setmode == ViewMode.View3D)
                {
                    sourceCamera = Singleton<HouseDriver>.Instance.CMgr.Camera3D;
                    HouseHelper.SetHouseCenterPos();
                }
                else
                {
                    sourceCamera = Singleton<HouseDriver>.Instance.CMgr.Camera2D;
                    //调整点
                    Singleton<HouseDriver>.Instance.CMgr.Camera3D.GetComponent<Camera3DCtrl>().target.position = new Vector3(Singleton<HouseDriver>.Instance.CMgr.Camera2D.gameObject.transform.position.x, 0, Singleton<HouseDriver>.Instance.CMgr.Camera2D.gameObject.transform.position.z);
                }

                //编辑界面
                if (Global3D.mode == ViewMode.Edit)
                {
                    targetCamera = Singleton<HouseDriver>.Instance.CMgr.CameraEdit;
                    camera3DRotate = Singleton<HouseDriver>.Instance.CMgr.CameraAnim.gameObject.GetComponent<Camera3DRotate>();
                    // Leaving Edit drives the anim camera from Camera2DCtrl's targetHeight and
                    // Positon.
                    camera3DRotate.GoToTargetPostion(Singleton<HouseDriver>.Instance.CMgr.Camera2D.GetComponent<Camera2DCtrl>().targetHeight, Singleton<HouseDriver>.Instance.CMgr.Camera2D.GetComponent<Camera2DCtrl>().Positon);
                }
                //当前为游览界面
                else if (Global3D.mode == ViewMode.PlayerCamera)
                {
                    targetCamera = Singleton<HouseDriver>.Instance.CMgr.CameraPlayer;
                }
                else
                {
                    targetCamera = Singleton<HouseDriver>.Instance.CMgr.Camera3D;
                    // The 2D camera's position is refreshed from the 3D camera's distance before
                    // the animation starts.
                    Singleton<HouseDriver>.Instance.CMgr.Camera2D.GetComponent<Camera2DCtrl>().RefreshPosition(Singleton<HouseDriver>.Instance.CMgr.Camera3D.GetComponent<Camera3DCtrl>().distance);
                    camera3DRotate = Singleton<HouseDriver>.Instance.CMgr.CameraAnim.gameObject.GetComponent<Camera3DRotate>();
                    if (camera3DRotate == null)
                    {
                        camera3DRotate = Singleton<HouseDriver>.Instance.CMgr.CameraAnim.gameObject.AddComponent<Camera3DRotate>();
                    }

                    // Entering PlayerCamera skips the orbit move and clears RotateChange instead.
                    if (setmode != ViewMode.PlayerCamera)
                    {
                        camera3DRotate.GoToTargetPostion(Singleton<HouseDriver>.Instance.CMgr.Camera3D.GetComponent<Camera3DCtrl>().distance, Singleton<HouseDriver>.Instance.CMgr.Camera3D.GetComponent<Camera3DCtrl>().target);
                    }
                    else
                    {
                        camera3DRotate.RotateChange = false;
                    }
                }
            }
            //手绘模式直接切换相机
            if (setmode == ViewMode.HandpaintedMode)
            {
                // HandpaintedMode skips the animation. sourceCamera.enabled is set only inside the
                // activeSelf check, so an active but disabled source camera stays disabled.
                action1();
                targetCamera.enabled = false;
                if (!sourceCamera.gameObject.activeSelf)
                {
                    sourceCamera.gameObject.SetActive(true);
                    sourceCamera.enabled = true;
                }
                action2();
            }
            else
            {
                //相机切换动画，过程中调用切换回调
                Singleton<HouseDriver>.Instance.CMgr.Aniamtion(targetCamera, sourceCamera, action1, action2, Global3D.mode,
                    setmode);
            }

        }

        //设置摄像机中视图当前进入前状态
        if (setmode == ViewMode.PlanLayout)
        {
            // enter2DMode is updated only for PlanLayout, Draw and SuspendedCeiling, and other
            // modes leave the last of these in place. It is set as soon as the switch is
            // requested, whether or not the callbacks have run yet.
            Global3D.enter2DMode = ViewMode.PlanLayout;

        }

        else if (setmode == ViewMode.Draw)
        {
            Global3D.enter2DMode = ViewMode.Draw;
        }
        else if (setmode == ViewMode.SuspendedCeiling)
        {
            Global3D.enter2DMode = ViewMode.SuspendedCeiling;
        }

    }
}
