/*
 * Shows one local backup entry and restores it on request. FillInfo stores the entry and shows its
 * time and type. The recovery button, wired in Start, asks for confirmation first. On confirm it
 * restarts the autosave timer, returns home while keeping undo/redo history, loads the stored
 * house JSON and id into draw mode, and hides the settings panel.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using QuateDor.ZHouse;
using QuateDor.ZHouse.Models;

public class BackupItem : MonoBehaviour
{

    Text TimeText;
    Text BackupTypeText;
    Button RecoveryBtn;
    LocalHouseDataForUI localHouseData;
    public LocalHouseDataForUI LocalHouseData
    {
        get
        {
            return localHouseData;
        }
    }
    void Awake()
    {
        TimeText = transform.Find("TimeText").GetComponent<Text>();
        BackupTypeText = transform.Find("BackupTypeText").GetComponent<Text>();
        RecoveryBtn = transform.Find("RecoveryBtn").GetComponent<Button>();
    }

    // Start is called before the first frame update
    void Start()
    {
        // LocalHouseData is read when the confirm callback runs, so the latest FillInfo call
        // decides which backup is restored.
        RecoveryBtn.onClick.AddListener(() =>
        {
            MessageBoxUI.Instance.Display(string.Empty, "恢复将覆盖当前数据，是否恢复？", () =>
            {
                EventDispatcher.Trigger(HouseEvents.ReStartAutoSaveTimer);
                Debug.Log("在这里写数据恢复+j记得补全ID");
                Control3D.BackHomeWithoutClearUndoRedo();
                Control3D.LoadLocalDataEnterDrawMode(LocalHouseData.HouseJson, LocalHouseData.HouseId);
                SettingsPanelUI.Instance.ShowUI(false);
            }, null, false, true, 0f, false);
        });
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Must run after Awake, because it writes to the Text fields that Awake looks up.
    /// </summary>
    public void FillInfo(LocalHouseDataForUI item)
    {
        localHouseData = item;
        TimeText.text = item.CreateTime;
        BackupTypeText.text = item.Createtype.ToString();
    }
}
