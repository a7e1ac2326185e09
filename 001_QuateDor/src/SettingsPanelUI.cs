/*
 * Provides a side panel with drawing settings, a manual save button and a list of local backups.
 * Start applies each setting's stored value from DrawMode.drawSettingCfg and then wires its toggle
 * to a handler. Each handler broadcasts an event, updates the config and saves it, both at startup
 * and on every change. The backup list is rebuilt from CreateLocalDataFile whenever its toggle
 * turns on, and each add or clear resizes the container through RefreshBackupListUISize. ShowUI
 * slides the panel in or out and, when hiding, resets the backup toggle.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using QuateDor.ZHouse;
using QuateDor.ZHouse.Models;
using System;
using QuateDor.ZHouse.UI;

/// <summary>
/// 辅助设置面板
/// </summary>
public class SettingsPanelUI : UIUnit
{
    /// <summary>
    /// 当前是否显示
    /// </summary>
    public bool isShow = false;

    /// <summary>
    /// Assigned in Start, so it stays null until this component's first Start has run.
    /// </summary>
    public static SettingsPanelUI Instance;
    private Toggle BackupListToggle;            //备份按钮
    private RectTransform BackupList;           //备份列表
    private RectTransform EmptyItem;            //备份空列表
    private RectTransform toggleParent;
    public bool isReturnDraw = true;
    private List<BackupItem> backupItemList = new List<BackupItem>();          //备份列表
    /// <summary>
    /// Holds the flip tweens from the last ReplaceBackupItem, so the next call can stop them before
    /// it starts new ones.
    /// </summary>
    private List<Tweener> tweeners = new List<Tweener>();           //刷新列表动画的tweener

    private void Start()
    {

        Instance = this;
        toggleParent = transform.Find("Toggle").GetComponent<RectTransform>();
        // 手动备份
        Button onSaveButton = toggleParent.Find("SaveHouse/saveBtn").GetComponent<Button>();
        UIEvent.Get<Click>(onSaveButton.gameObject).action = go =>
        {
            Debug.Log("这里进行手动存档操作");
            // A manual save broadcasts the save event, closes the panel and restarts the autosave
            // timer.
            EventDispatcher.Trigger("SAVELOCALHOUSEHAND");
            ShowUI(false); //保存完以后关闭面板
            EventDispatcher.Trigger(HouseEvents.ReStartAutoSaveTimer); //同时重置定时存档的计时
        };

        // 备份列表按钮
        BackupListToggle = toggleParent.Find("BackupListToggle").GetComponent<Toggle>();
        Image BackupListToggleBg = BackupListToggle.transform.Find("Background").GetComponent<Image>();

        // 备份列表
        BackupList = toggleParent.Find("BackupList").GetComponent<RectTransform>();
        EmptyItem = BackupList.Find("EmptyItem").GetComponent<RectTransform>();

        //toggle 监听
        BackupListToggle.onValueChanged.AddListener((isOn) =>
        {
            // The toggle's background image is hidden while the list is open.
            BackupListToggleBg.enabled = !isOn;
            if (isOn)
            {
                // offsetMin.y shifts by half the list height. With a list 300 high, it is -150
                // when open and +150 when closed.
                toggleParent.offsetMin = new Vector2(0, -BackupList.sizeDelta.y * 0.5f);
            }
            else
            {
                toggleParent.offsetMin = new Vector2(0, BackupList.sizeDelta.y * 0.5f);
            }
            if (isOn)
            {
                // Opening reloads the list from local data every time. Closing keeps the items and
                // only resizes.
                UpdateBackupList(Singleton<CreateLocalDataFile>.Instance.LocalHouseDataForUIs());
            }
            else
            {
                RefreshBackupListUISize();
            }
        });

        // 斜线绘制模式
        Toggle toggleComponment = toggleParent.Find("ObliqueDraw").GetComponentInChildren<Toggle>();
        // Same pattern for each setting. If no Toggle is found, that setting is skipped. isOn is
        // set before the listener is added, so it is the explicit call that applies the stored
        // value, which also rebroadcasts and saves it. A stored 1 means on; any other value means
        // off.
        if (toggleComponment)
        {
            toggleComponment.isOn = DrawMode.drawSettingCfg.ObliqueDraw == 1 ? true : false;
            ToggleObliqueDraw(toggleComponment.isOn);
            toggleComponment.onValueChanged.AddListener(ToggleObliqueDraw);
        }
        // 展示指北针
        toggleComponment = toggleParent.Find("Orientation").GetComponentInChildren<Toggle>();
        if (toggleComponment)
        {
            toggleComponment.isOn = DrawMode.drawSettingCfg.Orientation == 1 ? true : false;
            ToggleOrientation(toggleComponment.isOn);
            toggleComponment.onValueChanged.AddListener(ToggleOrientation);
        }
        // 吸附网格
        toggleComponment = toggleParent.Find("Grid").GetComponentInChildren<Toggle>();
        if (toggleComponment)
        {
            toggleComponment.isOn = DrawMode.drawSettingCfg.Grid == 1 ? true : false;
            ToggleGrid(toggleComponment.isOn);
            toggleComponment.onValueChanged.AddListener(ToggleGrid);
        }
        // 展示尺寸标注
        toggleComponment = toggleParent.Find("Size").GetComponentInChildren<Toggle>();
        if (toggleComponment)
        {
            toggleComponment.isOn = DrawMode.drawSettingCfg.Size == 1 ? true : false;
            ToggleSize(toggleComponment.isOn);
            toggleComponment.onValueChanged.AddListener(ToggleSize);

        }
        // 拖动绘制点进行编辑
        toggleComponment = toggleParent.Find("DragEndToEdit").GetComponentInChildren<Toggle>();
        if (toggleComponment)
        {
            toggleComponment.isOn = DrawMode.drawSettingCfg.DragEndToEdit == 1 ? true : false;
            ToggleDragEndToEdit(toggleComponment.isOn);
            toggleComponment.onValueChanged.AddListener(ToggleDragEndToEdit);
        }
        // 绘制圆弧点
        toggleComponment = toggleParent.Find("Round").GetComponentInChildren<Toggle>();
        if (toggleComponment)
        {
            toggleComponment.isOn = DrawMode.drawSettingCfg.Round == 1 ? true : false;
            ToggleRound(toggleComponment.isOn);
            toggleComponment.onValueChanged.AddListener(ToggleRound);
        }
    }

    #region 方法


    /// <summary>
    /// 添加一条备份数据列表项
    /// </summary>
    /// <param name="item"></param>
    public void AddBackupItem(LocalHouseDataForUI item)
    {
        // The prefab is loaded on every call. The instance is parented to BackupList with its
        // scale and local position reset.
        GameObject BackupItemPrefab = Resources.Load<GameObject>("BackupItem");
        GameObject go = GameObject.Instantiate(BackupItemPrefab, Vector3.zero, Quaternion.identity, BackupList);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        BackupItem bi = go.GetComponent<BackupItem>();
        bi.FillInfo(item);
        backupItemList.Add(bi);
        // Resizing happens after each single add, so AddBackupItems resizes once per item.
        RefreshBackupListUISize();
    }

    /// <summary>
    /// 添加多个备份列表
    /// </summary>
    /// <param name="items"></param>
    public void AddBackupItems(List<LocalHouseDataForUI> items)
    {
        for (int i = 0; i < items.Count; i++)
        {
            AddBackupItem(items[i]);
        }
    }

    /// <summary>
    /// 替换备份列表项（FileName不一致则进行替换）
    /// </summary>
    /// <param name="item"></param>
    public void ReplaceBackupItem(LocalHouseDataForUI item)
    {
        // Items are matched by DataIndex, and only the first match is refilled. If nothing
        // matches, no item changes, but the animation below still runs.
        BackupItem backup = backupItemList.Find(delegate (BackupItem backupitem) { return backupitem.LocalHouseData.DataIndex == item.DataIndex; });
        if (backup != null)
        {
            backup.FillInfo(item);
        }

        for (int i = 0; i < tweeners.Count; i++)
        {
            // Running flips are stopped without being completed.
            tweeners[i].Kill(false);
        }
        tweeners.Clear();

        for (int i = 0; i < backupItemList.Count; i++)
        {
            backupItemList[i].transform.eulerAngles = new Vector3(90, 0, 0);
            // Each item is set to 90° on X and rotated back to zero in 0.1 s, delayed by i × 0.1
            // s, so the fourth item starts at 0.3 s.
            Tweener tweener = backupItemList[i].transform.DOLocalRotate(Vector3.zero, 0.1f).SetDelay(i * 0.1f);
            tweeners.Add(tweener);
        }
    }

    /// <summary>
    /// 替换备份列表多项
    /// </summary>
    /// <param name="items"></param>
    public void ReplaceBackupItems(List<LocalHouseDataForUI> items)
    {
        for (int i = 0; i < items.Count; i++)
        {
            // Each replacement restarts the whole animation, so only the run started by the last
            // item plays out.
            ReplaceBackupItem(items[i]);
        }
    }

    /// <summary>
    /// 清空备份内容栏
    /// </summary>
    public void ClearBackupList()
    {
        foreach (BackupItem item in backupItemList)
        {
            // Item objects are destroyed and the list is emptied before resizing, so the empty
            // placeholder appears.
            Destroy(item.gameObject);
        }
        backupItemList.Clear();
        RefreshBackupListUISize();
    }
    /// <summary>
    /// 更新备份列表数据
    /// </summary>
    /// <param name="items"></param>
    public void UpdateBackupList(List<LocalHouseDataForUI> items)
    {
        ClearBackupList();
        AddBackupItems(items);
    }

    /// <summary>
    /// 刷新备份内容栏大小以及列表位置
    /// </summary>
    public void RefreshBackupListUISize()
    {
        // With no items, the placeholder is shown and the container takes the placeholder's size.
        EmptyItem.gameObject.SetActive(backupItemList.Count <= 0);
        if (backupItemList.Count <= 0)
        {
            BackupList.sizeDelta = EmptyItem.sizeDelta;
        }
        else
        {
            // The width is 430 and the height is 80 per item plus 10 between items, so 3 items
            // give 3×80 + 2×10 = 260.
            BackupList.sizeDelta = new Vector2(430, backupItemList.Count * 80 + (backupItemList.Count - 1) * 10);
            EmptyItem.SetAsLastSibling(); //将空列表置于最后
        }
    }
    #endregion

    /// <summary>
    /// 点击其他区域将此面板隐藏
    /// </summary>
    public void CheckHide()
    {
        // A click that lands on an open message box does not hide this panel.
        if (MessageBoxUI.Instance && MessageBoxUI.Instance.gameObject.activeSelf && UIUtility.IsHitUIRect(MessageBoxUI.Instance.GetComponent<RectTransform>(), UIManager.Instance.UICamera))
        {
            return;
        }

        // Nothing happens until the inherited ready flag is set; AutoHide is given the panel rect
        // and a callback that hides the panel.
        if (ready)
        {
            UIUtility.AutoHide(rectTransform, () =>
            {
                ShowUI(false);
            }
            );
        }
    }

    /// <summary>
    /// 显示后期加载的界面
    /// </summary>
    public void ShowUI(bool isShow)
    {
        // At guide step 17, showing the panel forces DragEndToEdit on, and that toggle's listener
        // saves the setting.
        if (isShow && UserGuide.Instance.IsActive() && UserGuide.Instance.GetCurrStep() == 17)
        {
            Toggle toggle = transform.Find("Toggle").Find("DragEndToEdit").GetComponentInChildren<Toggle>();
            toggle.isOn = true;
        }

        TweenCallback endCallback = () =>
        {
            // The isShow field changes only when the 0.2 s slide finishes, so during the slide it
            // still reports the previous state.
            this.isShow = isShow;
        };
        Vector2 v2;
        if (isShow)
        {
            // The panel rests at x 0 when shown and at x 430.5 when hidden.
            v2 = new Vector2(0, -137.5f);
        }
        else
        {
            v2 = new Vector2(430.5f, -137.5f);

        }
        Show(isShow, RectTransform.DOAnchorPos(v2, 0.2f), null, endCallback);
        // Draw buttons are hidden while the panel is shown and restored when it hides.
        EventDispatcher.Trigger<bool>("HIDEDRAWBUTTON", !isShow);
        transform.Find("Image").gameObject.SetActive(isShow);
        if (!isShow)
        {
            // Turning the backup toggle off fires its listener only if it was on, which sets
            // offsetMin back. offsetMax is then reset to zero.
            BackupListToggle.isOn = false;
            toggleParent.offsetMax = Vector2.zero;
        }
    }


    #region 功能模块方法
    /// <summary>
    /// 打开或关闭斜线绘制 （默认开启）
    /// </summary>
    /// <param name="isOn">true开启 false关闭</param>
    public void ToggleObliqueDraw(bool isOn)
    {
        // Each setting handler broadcasts under its own event name, stores 1 or 0, and saves the
        // whole config immediately.
        EventDispatcher.Trigger<bool>("ObliqueDraw", isOn);
        DrawMode.drawSettingCfg.ObliqueDraw = isOn ? 1 : 0;
        DrawMode.drawSettingCfg.Save();
    }

    /// <summary>
    /// 打开或关闭指北针展示 （默认开启）
    /// </summary>
    /// <param name="isOn">true开启 false关闭</param>
    public void ToggleOrientation(bool isOn)
    {
        EventDispatcher.Trigger<bool>("Orientation", isOn);
        DrawMode.drawSettingCfg.Orientation = isOn ? 1 : 0;
        if (CompassMgr.Instance)
        {
            // The compass is updated only when a CompassMgr instance exists.
            CompassMgr.Instance.DisplayCompassbar(isOn);
        }
        DrawMode.drawSettingCfg.Save();
    }

    /// <summary>
    /// 打开或关闭吸附网格 （默认开启）
    /// </summary>
    /// <param name="isOn">true开启 false关闭</param>
    public void ToggleGrid(bool isOn)
    {
        EventDispatcher.Trigger<bool>("Grid", isOn);
        DrawMode.drawSettingCfg.Grid = isOn ? 1 : 0;
        DrawMode.drawSettingCfg.Save();
    }

    /// <summary>
    /// 打开或关闭尺寸标注展示 （默认开启）
    /// </summary>
    /// <param name="isOn">true开启 false关闭</param>
    public void ToggleSize(bool isOn)
    {
        EventDispatcher.Trigger<bool>("Size", isOn);
        DrawMode.drawSettingCfg.Size = isOn ? 1 : 0;
        // The size-label flag is applied directly to DrawModeSize, which is then redrawn.
        Singleton<DrawModeSize>.Instance.isShow = isOn; Singleton<DrawModeSize>.Instance.Refresh();
        DrawMode.drawSettingCfg.Save();
    }

    /// <summary>
    /// 打开或关闭拖动绘制点进行编辑 （默认开启）
    /// </summary>
    /// <param name="isOn">true开启 false关闭</param>
    public void ToggleDragEndToEdit(bool isOn)
    {
        EventDispatcher.Trigger<bool>("DragEndToEdit", isOn);
        DrawMode.drawSettingCfg.DragEndToEdit = isOn ? 1 : 0;
        DrawMode.drawSettingCfg.Save();
    }

    /// <summary>
    /// 打开或关闭地板与墙体检查 （默认关闭）
    /// </summary>
    /// <param name="isOn">true开启 false关闭</param>
    public void ToggleAutoCheck(bool isOn)
    {
        EventDispatcher.Trigger<bool>("AutoCheck", isOn);
        // Follows the same broadcast, store and save steps as the other settings.
        DrawMode.drawSettingCfg.AutoCheck = isOn ? 1 : 0;
        DrawMode.drawSettingCfg.Save();
    }

    /// <summary>
    /// 打开或关闭圆弧绘制 （默认关闭）
    /// </summary>
    /// <param name="isOn">true开启 false关闭</param>
    public void ToggleRound(bool isOn)
    {
        EventDispatcher.Trigger<bool>("Round", isOn);
        DrawMode.drawSettingCfg.Round = isOn ? 1 : 0;
        DrawMode.drawSettingCfg.Save();
        // Size labels are redrawn after the round setting has been saved.
        Singleton<DrawModeSize>.Instance.Refresh();
    }
    #endregion


}
