/*
 * A singleton that builds and drives the house editor. Init creates the Manager with its six
 * sub-managers, a ModeHandler object, three undo/redo stacks and the out/in wall controller. It
 * also subscribes to two events. The StartUp overloads put a new, given or JSON-loaded house into
 * HouseHelper.House. Most of them then pass through Enter, which upgrades old houses, builds
 * controllers and picks the first view mode. SwitchToMode turns a mode request into the
 * "SwitchViewMode" event, detouring through Draw mode when the compass has to be shown first. The
 * Exit methods release the handler, camera and house. GetHouseType sums up room names as "X室Y厅Z卫".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Unity;

public class HouseDriver : Singleton<HouseDriver>
{
    Manager manager;
    ModeHandler modeHandler;
    UndoRedo undoRedo;
    UndoRedo layoutUndoRedo;
    OutInWallController outInWall;
    UndoRedo suspendedUndoRedo; //悬浮移动捕捉到物体上使用

    /// <summary>
    /// Each property looks its manager up through manager on every access, so these are only usable
    /// after Init has run CreateManager.
    /// </summary>
    public CameraManager CMgr => manager.Get<CameraManager>();
    public VertexManager VMgr => manager.Get<VertexManager>();
    public WallManager WMgr => manager.Get<WallManager>();

    public RoomManager RMgr => manager.Get<RoomManager>();

    public HouseComponentManager HMgr => manager.Get<HouseComponentManager>();

    public LevelManager LMgr => manager.Get<LevelManager>();

    public UndoRedo UndoRedo => undoRedo;

    public UndoRedo LayoutUndoRedo => layoutUndoRedo;

    /// <summary>
    /// 悬浮物品UndoRedo
    /// </summary>
    public UndoRedo SuspendedUndoRedo => suspendedUndoRedo;

    public OutInWallController OutInWall => outInWall;

    protected override void Init()
    {
        // GlobalInit needs a scene object named "Lighting", and it must run before the managers
        // and mode handler are created.
        HandlerConfig();

        GlobalInit();

        CreateManager();

        modeHandler = new GameObject("Driver").AddComponent<ModeHandler>();

        undoRedo = new UndoRedo();
        // All three stacks share Record, which writes HouseCommand.cacheHouses to the house file
        // under an empty name.
        undoRedo.Record = Record;

        layoutUndoRedo = new UndoRedo();
        layoutUndoRedo.Record = Record;

        suspendedUndoRedo = new UndoRedo();
        suspendedUndoRedo.Record = Record;

        outInWall = new OutInWallController();


        // StartUp(House) and Enter trigger this event after a house is loaded, so the outer wall
        // is rebuilt for every house.
        EventDispatcher.AddListener("ReBuildOutWall" , outInWall.BuildWall);

       EventDispatcher.AddListener<string>("GETLOCALIDFROMNATIVE", GetLocalIdFromNative);
    }

    private void HandlerConfig()
    {
    }


    private void GlobalInit()
    {
        Global3D.DirectionLight = GameObject.Find("Lighting").transform;
        Global3D.DirectionLight.gameObject.AddComponent<UpdateWithCamera>();

        // The offset uses integer division of the screen width. For a width of 1000 it is (-200,
        // 166, 0).
        Global3D.AlignOffset = new Vector3(-Screen.width / 5, Screen.width / 6, 0);

        Global3D.Camera3DTarget = new GameObject("Center").transform;
        Global3D.Camera3DTarget.position = Vector3.zero;
    }


    private void CreateManager()
    {
        manager = new Manager();

        // Each manager is requested once here in a fixed order during Init, not first at some
        // later point of use.
        manager.Get<CameraManager>();
        manager.Get<VertexManager>();
        manager.Get<WallManager>();
        manager.Get<HouseComponentManager>();
        manager.Get<RoomManager>();
        manager.Get<LevelManager>();
    }

    private void Record()
    {
        HouseCacheTool.WriteHouseFile(string.Empty, HouseCommand.cacheHouses);
    }

    /// <summary>
    /// 程序启动 初始化
    /// </summary>
    public void StartUp()
    {
        Debug.Log("StartUp");
        // Called for a fresh house. The settings object keeps its defaults because Load is not
        // called. UI renders through the 2D camera, and the editor starts in Draw mode.
        HouseHelper.CreateHouse();

        DrawMode.drawSettingCfg = new DrawSettingCfg();
        UIManager.Instance.SetWorldCamera(CMgr.Camera2D);
        UIManager.Instance.gameObject.SetActive(true);

        SwitchToMode(ViewMode.Draw);

        // This first HouseCommand gives the undo stack a base state to return to.
        UndoRedo.AddCommand(new HouseCommand());

        StaticPointUI.Instance.Show(false);
        StaicPointOncopy.instance.Show(false);
        Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController().ShowDrawPoints(true);
    }



    public void GetLocalIdFromNative(string _msgwithlocalid)
    {
       Debug.Log("原生传入");
        // The order matters: old local data is released before the id from the native message is
        // applied and the UI is refreshed.
        Singleton<CreateLocalDataFile>.Instance.ReleaseData();
        Singleton<CreateLocalDataFile>.Instance.CreateLocalDataId(_msgwithlocalid);
        Singleton<CreateLocalDataFile>.Instance.RefreashUIData();
    }

    void SetNewHouseLocalID()
    {
        Singleton<CreateLocalDataFile>.Instance.CreateLocalDataId();
        Singleton<CreateLocalDataFile>.Instance.RefreashUIData();
    }

    /// <summary>
    /// 新建房屋
    /// </summary>
    public void StartUp(House house)
    {
        // Every manager and label registry is emptied before the new house replaces the old one.
        VMgr.Release();
        WMgr.Release();
        RMgr.Release();
        HMgr.Release();
        LMgr.Release();

        SizeHelper.Clear();
        LabelHelper.Clear();
        UIDebugHepler.Clear();

        // House is cleared before FillData runs, so the new house is filled while no house is
        // current.
        HouseHelper.House = null;
        house.FillData();
        HouseHelper.House = house;

        HouseHelper.House.ResetVerticesEnum();

        HouseHelper.CreateController();

        EventDispatcher.Trigger("ReBuildOutWall");

        // The static point UI is shown only while the draw point centre still equals
        // Config3D.UnInitVector3.
        if (!HMgr.GetDrawPointController().DrawPoint.Center.Equals((Config3D.UnInitVector3)))
        {
            StaticPointUI.Instance.Show(false);
        }
        else
        {
            StaticPointUI.Instance.Show(true);
        }
    }

    /// <summary>
    /// 新建房屋 为了处理缓存
    /// </summary>
    public void StartUp(House house, ViewMode mode)
    {
        // Unlike StartUp(House), this overload releases nothing before setting the house.
        house.FillData();
        HouseHelper.House = house;

        Enter(mode);
    }

    public void StartUp(string json, string houseId, ViewMode mode)
    {
        HouseHelper.LoadHouse(json, houseId);

        // The just-loaded data is stored as the last saved JSON.
        Singleton<LocalHouseDataSave>.Instance.SetLastTimeSaveDataJson(
            HouseHelper.ToJsonUsedData());

        Enter(mode);
    }

    void Enter(ViewMode mode)
    {
        Action loaded = null;

        ViewMode targetMode = mode;

        // On the first system load, the requested mode is remembered in Global3D.loadModel.
        if (Global3D.loadSystemFristTime)
        {
            Global3D.loadModel = mode;
        }

        if (HouseHelper.House != null)
        {

            // Houses older than version 2.1 are upgraded in place before controllers are created.
            if (HouseHelper.House.Version < 2.1F)
            {
                var command = new HouseUpgradeCommand();
                command.PassParam(HouseHelper.House);
                command.Execute();
            }

            // A RotationCompass of -1 means orientation is unset. The editor then starts in Draw
            // mode, and loaded opens the compass with DriveToSunshineAnalysisView as its done
            // action, so finishing the compass goes on to sunshine analysis.
            if (mode == ViewMode.SunshineAnalysis && CommonStatic.RotationCompass == -1F)
            {
                //未开启朝向
                mode = ViewMode.Draw;

                loaded = () =>
                {
                    if (CompassMgr.Instance)
                    {
                        CompassMgr.Instance.SetDoneAction = DriveToSunshineAnalysisView;

                        CompassMgr.Instance.Display(true);
                    }
                };
            }
            else if (mode == ViewMode.Orientation)
            {
                loaded = () =>
                {
                    if (CompassMgr.Instance)
                    {
                        CompassMgr.Instance.Display(true);
                    }
                };
            }
        }
        else
        {
            Debug.LogError("json parse error");
        }

        DrawMode.drawSettingCfg = new DrawSettingCfg();
        HouseHelper.CreateController();

        UIManager.Instance.SetWorldCamera(CMgr.Camera2D);
        UIManager.Instance.gameObject.SetActive(true);

        EventDispatcher.Trigger("ReBuildOutWall");
        // loaded runs only if SwitchToMode gets past its early returns.
        SwitchToMode(mode, loaded);
        UndoRedo.AddCommand(new HouseCommand());



        // In Draw mode, the draw point controller's eye position and visible wall lines are
        // refreshed for the loaded house.
        if (mode == ViewMode.Draw && HMgr.GetDrawPointController() != null)
        {
            HMgr.GetDrawPointController().UpdateEyePosition();
            HMgr.GetDrawPointController().UpdateCanSeeWallLine();
        }

        // This path only hides the static point UI. It never shows it.
        if (!HMgr.GetDrawPointController().DrawPoint.Center.Equals((Config3D.UnInitVector3)))
        {
            StaticPointUI.Instance.Show(false);
        }


    }

    /// <summary>
    /// Full teardown. Passing false keeps HouseHelper's record. Of the three stacks, only undoRedo
    /// and layoutUndoRedo are reset here.
    /// </summary>
    public void Exit(bool isClearRecord = true)
    {
        modeHandler.Release();

        if (CompassMgr.Instance != null)
        {
            CompassMgr.Instance.SetDoneAction = null;
        }

        UIManager.Instance.UIBlock(false);
        UIManager.Instance.gameObject.SetActive(false);

        CMgr.Exit();

        undoRedo.Reset();
        layoutUndoRedo.Reset();

        HouseCommand.Clear();

        if (isClearRecord)
        {
            HouseHelper.ClearRecord();
        }

        DoorPointUI.Instance.Clear();

        Global3D.mode = ViewMode.None;

        if (Singleton<GyroscopeControl>.Instance != null)
        {
            Singleton<GyroscopeControl>.Instance.Clear();
        }

        HouseHelper.ClearHouse();
    }

    /// <summary>
    /// Does the same as Exit, except that the undo stacks, HouseCommand cache and HouseHelper
    /// record are left as they are.
    /// </summary>
    public void ExitWithoutClearCache()
    {
        modeHandler.Release();

        if (CompassMgr.Instance != null)
        {
            CompassMgr.Instance.SetDoneAction = null;
        }

        UIManager.Instance.UIBlock(false);
        UIManager.Instance.gameObject.SetActive(false);

        CMgr.Exit();

        DoorPointUI.Instance.Clear();

        Global3D.mode = ViewMode.None;

        if (Singleton<GyroscopeControl>.Instance != null)
        {
            Singleton<GyroscopeControl>.Instance.Clear();
        }

        HouseHelper.ClearHouse();

    }

    /// <summary>
    /// Leaves the UIManager active and uses the camera's ExitToDraw2D in place of Exit. The compass
    /// done action is left unchanged.
    /// </summary>
    public void ExitToDraw2D()
    {
        modeHandler.Release();

        CMgr.ExitToDraw2D();
        undoRedo.Reset();
        layoutUndoRedo.Reset();

        HouseCommand.Clear();

        DoorPointUI.Instance.Clear();

        Global3D.mode = ViewMode.None;

        if (Singleton<GyroscopeControl>.Instance != null)
        {
            Singleton<GyroscopeControl>.Instance.Clear();
        }

        HouseHelper.ClearHouse();
    }

    public void SwitchToMode(ViewMode mode, Action loaded = null)
    {
        // Asking for the current mode fires no event and runs no loaded callback. Asking for Draw
        // again only shows the copy tip.
        if (Global3D.mode == mode)
        {
            if (mode == ViewMode.Draw)
            {
                CopyFigure.Instance.AppearDrawTip();
            }
            return;
        }

        //复制模式下 切换到非绘制模式界面释临时户型绳子和 释放制图部分引用
        if (CopyFigure.Instance.IsOpenCopyMode)
        {
            CopyFigure.Instance.HideFigureModeNotOnDraw(mode);
        }



        if (mode == ViewMode.SunshineAnalysis)
        {
            // -1 means orientation has not been set yet.
            if (HouseHelper.House.RotationCompass == -1F)
            {
                Debug.Log("未进行朝向设置");
                Action a = () =>
                {
                    CompassMgr.Instance.SetDoneAction = DriveToSunshineAnalysisView;
                    CompassMgr.Instance.Display(true);
                };

                // From Draw the compass opens at once. From any other mode, the editor switches to
                // Draw first and a runs as its loaded callback. The inner call takes the Draw
                // path, so the recursion ends there.
                if (Global3D.mode == ViewMode.Draw)
                {
                    a();
                }
                else
                {
                    SwitchToMode(ViewMode.Draw, a);
                }

                // Returning here holds back the sunshine switch until the compass done action
                // calls DriveToSunshineAnalysisView.
                return;
            }
        }
        else if (mode == ViewMode.Orientation)
        {
            // With a compass present, Orientation is shown over Draw mode, and only the title
            // changes to Orientation. Without a compass, the request falls back to Draw.
            if ((bool)CompassMgr.Instance)
            {
                if (Global3D.mode == ViewMode.Draw)
                {
                    CompassMgr.Instance.Display(true);
                }
                else
                {
                    SwitchToMode(ViewMode.Draw, () =>
                    {
                        CompassMgr.Instance.Display(true);
                    });
                }

                ViewModeUI.Instance.ChangeTitle(ViewMode.Orientation);

                return;
            }
            else
            {
                mode = ViewMode.Draw;
            }
        }

        // While the camera animation is tweening, the request is dropped and loaded is not run.
        if (DG.Tweening.DOTween.IsTweening(CMgr.CameraAnim))
        {
            return;
        }

        EventDispatcher.Trigger<ViewMode>("SwitchViewMode", mode);
        if (loaded != null)
        {
            loaded();
        }
    }

    void DriveToSunshineAnalysisView()
    {
        // The done action is cleared after use, so finishing the compass again does not re-enter
        // sunshine analysis.
        SwitchToMode(ViewMode.SunshineAnalysis);
        CompassMgr.Instance.SetDoneAction = null;
    }

    string ReplaceNumber(string roomname)
    {
        // Only ASCII digits are removed. For example, "次卧2" becomes "次卧".
        roomname = roomname.Replace("0", string.Empty);
        roomname = roomname.Replace("1", string.Empty);
        roomname = roomname.Replace("2", string.Empty);
        roomname = roomname.Replace("3", string.Empty);
        roomname = roomname.Replace("4", string.Empty);
        roomname = roomname.Replace("5", string.Empty);
        roomname = roomname.Replace("6", string.Empty);
        roomname = roomname.Replace("7", string.Empty);
        roomname = roomname.Replace("8", string.Empty);
        roomname = roomname.Replace("9", string.Empty);
        return roomname;
    }

    static List<string> roomKey = new List<string>() {
        "主卧",
        "次卧", "书房", "儿童房", "老人房", "保姆房", "衣帽间", "储物间", "多功能室"
    };

    static List<string> officeKey = new List<string>() { "客餐厅", "客厅", "餐厅" };
    static List<string> guardKey = new List<string>() { "主卫", "次卫", "客卫" };
    static List<string> withoutCountKey = new List<string>() { "门厅", "阳台", "厨房", "玄关", "走廊", "露台", "中厨", "西厨" };

    /// <summary>
    /// 获取XX室XX厅XX卫
    /// </summary>
    /// <returns></returns>
    public string GetHouseType()
    {
        // Each room name, without its digits, is checked against the room, hall and bathroom lists
        // in that order. Listed rooms like kitchen and balcony are skipped, and any unlisted name
        // counts as a room. For example, 主卧, 次卧1, 客餐厅, 主卫, 厨房, 阳台 and 影音室 give "3室1厅1卫".
        var rooms = HouseHelper.House.GetCurrentRooms();
        int roomCount = 0, officeCount = 0, guardCount = 0;
        string nostring = string.Empty;
        foreach (var room in rooms)
        {
            nostring = ReplaceNumber(room.Name);
            if (roomKey.Contains(nostring))
            {
                roomCount++;
            }
            else if (officeKey.Contains(nostring))
            {
                officeCount++;
            }
            else if (guardKey.Contains(nostring))
            {
                guardCount++;
            }
            else
            {
                if (withoutCountKey.Contains(nostring))
                {
                    continue;
                }
                else
                {
                    roomCount++;
                }
            }
        }
        return roomCount + "室" + officeCount + "厅" + guardCount + "卫";
    }
}
