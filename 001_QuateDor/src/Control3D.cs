/*
 * Drives entry into and out of the house-drawing view through the shared HouseDriver singleton.
 * NewDraw starts a blank session. When cached houses exist and the newest one has walls, it asks
 * whether to load that house; on yes it replays every cached house into undo/redo. Each entry path
 * resets HouseHelper.forceUpgrade before starting the driver. The fresh-start branches share one
 * sequence: user guide, wall-thickness setup, then copy mode when a texture was passed and copy
 * mode was picked.
 */
using UnityEngine;
using QuateDor.ZHouse.Helper;
using System.Collections.Generic;
using QuateDor.ZHouse.Models;

/// <summary>
/// 提供3D画图模式下相关流程
/// </summary>
public class Control3D
{
    /// <summary>
    /// 新建画图(未进入)
    /// </summary>
    public static void NewDraw(TextureInfo Tinfo = null)
    {
        // The eye-distance and first-eye-switch preferences are keyed per user, so a new drawing
        // clears only the current user's values.
        PlayerPrefs.DeleteKey("eyeDistance" + ZHousePlayfabsDataClass.userInfoReturn().id);
        PlayerPrefs.DeleteKey("isFristSwitchEye" + ZHousePlayfabsDataClass.userInfoReturn().id);

        HouseHelper.forceUpgrade = false; Singleton<HouseDrawingModel>.Instance.Reset();
        // cache is a separate list copied before StartUp runs, and its last entry is treated as
        // the most recent house.
        List<House> cache = new List<House>(HouseCacheTool.GetHouses(string.Empty));

        Singleton<HouseDriver>.Instance.StartUp();
        if (cache.Count > 0)
        {
            // Shared "start new" path, used both as the cancel answer and as the message box's
            // auto-hide action. StartUserGuide runs while Init.IsSelectCopyMode is still set, so
            // the guide is skipped in copy mode. The flag is then cleared so copy mode opens only
            // once.
            System.Action noNewAction = () =>
            {
                HouseHelper.ClearRecord();
                cache = null;
                StartUserGuide();
                InitDate();
                if (Tinfo != null)
                {
                    if (CopyFigure.Instance != null)
                    {
                        if (Init.IsSelectCopyMode)
                        {
                            Init.IsSelectCopyMode = false;
                            CopyFigure.Instance.OpenCopyMode(Tinfo);
                        }
                    }
                }
            };
            MessageBoxUI.Instance.AutoHideAct = noNewAction;
            House house = cache[cache.Count - 1];

            // Only a newest house that has walls is offered for reload; one without walls falls
            // straight into the fresh-start path.
            if (house.GetCurrentWalls().Count > 0)
            {
                MessageBoxUI.Instance.Display(string.Empty,
                       "是否载入上一次户型数据",
                       () =>
                       {
                           // Confirming exits the current session while keeping its record and
                           // loads the newest house. It then rebuilds undo/redo by adding one
                           // HouseCommand per cached house, in cache order.
                           Singleton<HouseDriver>.Instance.Exit(true);
                           EnterDraw3D(house, ViewMode.Draw);
                           Singleton<HouseDriver>.Instance.UndoRedo.Reset();
                           HouseCommand.cacheHouses.Clear();
                           foreach (House h in cache)
                           {
                               h.FillData();
                               Singleton<HouseDriver>.Instance.UndoRedo.AddCommand(new HouseCommand(h));
                           }
                           cache = null;
                       }, noNewAction
                       );

            }
            else
            {
                StartUserGuide();
                InitDate();
                if (Tinfo != null)
                {
                    if (CopyFigure.Instance != null)
                    {
                        if (Init.IsSelectCopyMode)
                        {
                            Init.IsSelectCopyMode = false;
                            CopyFigure.Instance.OpenCopyMode(Tinfo);
                        }
                    }
                }
                cache = null;
            }
        }
        else
        {
            StartUserGuide();
            InitDate();
            if (Tinfo != null)
            {
                if (CopyFigure.Instance != null)
                {
                    if (Init.IsSelectCopyMode)
                    {
                        Init.IsSelectCopyMode = false;
                        CopyFigure.Instance.OpenCopyMode(Tinfo);
                    }
                }
            }
            cache = null;
        }

    }
    /// <summary>
    /// The guide opens only outside copy mode and only when the user has not finished it, and
    /// "noshowagain" is reset to 0 first.
    /// </summary>
    private static void StartUserGuide()
    {
        if (!Init.IsSelectCopyMode)
        {
            if (!ZHousePlayfabsDataClass.GetUserGuidOver())//未进入过引导页面
            {
                PlayerPrefs.SetInt("noshowagain", 0);
                UserGuide.Instance.IsOpen();
            }
        }
    }



    /// <summary>
    /// 清空画图
    /// </summary>
    public static void ClearDraw()
    {
        // Resets drawing state, creates a new house and fresh draw settings, and points the UI at
        // the 2D camera before switching to draw mode.
        HouseHelper.forceUpgrade = false; Singleton<HouseDrawingModel>.Instance.Reset();
        //清空之前的记录数据；
        HouseHelper.CreateHouse();
        DrawMode.drawSettingCfg = new DrawSettingCfg();

        UIManager.Instance.SetWorldCamera(Singleton<HouseDriver>.Instance.CMgr.Camera2D);
        UIManager.Instance.gameObject.SetActive(true);


        Singleton<HouseDriver>.Instance.SwitchToMode(ViewMode.Draw);
        // Static-point overlays are hidden while the draw points are shown for editing.
        StaticPointUI.Instance.Show(false);
        StaicPointOncopy.instance.Show(false);
        Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController().ShowDrawPoints(true);



        EventDispatcher.Trigger("ShowSaveTip", false);

    }
    /// <summary>
    /// Called on every fresh-start path; sets RotationCompass to -1 and opens the wall-thickness
    /// dialog.
    /// </summary>
    private static void InitDate()
    {
        Global3D.RotationCompass = -1;
        UIManager.Instance.InitUI<WallTicknessSettingUI>().Display();
    }
    /// <summary>
    /// 验证数据合法性
    /// </summary>
    /// <param name="json"></param>
    /// <returns></returns>
    static bool VerificationJson(string json)
    {
        // Rejects null or empty text, and text whose walls array is empty. The check is a plain
        // substring match, so it only catches the exact form "Walls":[] followed by a comma with
        // no spaces.
        if (string.IsNullOrEmpty(json))
        {
            return false;
        }

        if (json.Contains("\"Walls\":[],"))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 进入画图界面,载入相应的数据
    /// </summary>
    /// <param name="json"></param>
    /// <param name="houseId"></param>
    public static void EnterDraw3D(string json, string houseId, ViewMode mode)
    {
        // Unlike NewDraw, history comes only from the cache for this houseId and is filled with
        // FillDataCache. Undo/redo is reset after StartUp and then refilled one command per cached
        // house.
        List<House> cache = new List<House>(HouseCacheTool.GetHouses(houseId));
        HouseHelper.forceUpgrade = false;
        Singleton<HouseDriver>.Instance.StartUp(json, houseId, mode);
        Singleton<HouseDriver>.Instance.UndoRedo.Reset();
        HouseCommand.cacheHouses.Clear();
        foreach (House h in cache)
        {
            h.FillDataCache();
            Singleton<HouseDriver>.Instance.UndoRedo.AddCommand(new HouseCommand(h));
        }
    }

    /// <summary>
    /// Loads in draw mode without touching undo/redo, then raises RELOADLOCALDATASUCCESS.
    /// </summary>
    public static void LoadLocalDataEnterDrawMode(string json, string houseid)
    {
        HouseHelper.forceUpgrade = false;
        Singleton<HouseDriver>.Instance.StartUp(json, houseid, ViewMode.Draw);
        ReloadSuccess();
    }

    static void ReloadSuccess()
    {
        EventDispatcher.Trigger("RELOADLOCALDATASUCCESS");
    }

    static void ClearDrawDataForLoad()
    {
    }

    /// <summary>
    /// 查看模式与漫游模式
    /// </summary>
    /// <param name="house"></param>
    /// <param name="mode"></param>
    public static void EnterDraw3D(House house, ViewMode mode)
    {
        // Used for viewing and walkthrough with an in-memory House instead of JSON, and it leaves
        // undo/redo as it is.
        HouseHelper.forceUpgrade = false;
        Singleton<HouseDriver>.Instance.StartUp(house, mode);
    }

    /// <summary>
    /// 回到首页
    /// </summary>
    public static void BackHome(bool isClearRecord = true)
    {
        // isClearRecord goes straight to HouseDriver.Exit; BackHomeWithoutClearUndoRedo calls
        // ExitWithoutClearCache instead.
        Singleton<HouseDriver>.Instance.Exit(isClearRecord);
    }

    /// <summary>
    /// 不清理环绕返回页面
    /// </summary>
    public static void BackHomeWithoutClearUndoRedo()
    {
        Singleton<HouseDriver>.Instance.ExitWithoutClearCache();
    }


}
