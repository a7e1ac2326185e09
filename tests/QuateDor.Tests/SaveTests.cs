using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse.UI;
using Xunit;

/// <summary>The editor's local saving: the autosave into the backup list and a restore from it.</summary>
public class SaveTests
{
    [Fact]
    public void AnAutosavedHouseIsInTheBackupListAndRestoresItsWalls()
    {
        DrawTests.OpenNewHouse();
        DrawTests.DrawRoom();
        string[] walls = DrawTests.Level.Walls.Select(w => w.V1.P + " " + w.V2.P).ToArray();
        App.Run("frames 1900");
        var backup = Assert.Single(Singleton<CreateLocalDataFile>.Instance.LocalHouseDataForUIs());
        Assert.Equal("自动", backup.Createtype.ToString());
        UIManager.Instance.DrawUI.Undo();
        Assert.Equal(3, DrawTests.Level.Walls.Count);
        SettingsPanelUI.Instance.transform.Find("Toggle/BackupListToggle").GetComponent<Toggle>().isOn = true;
        App.Run("frames 2");
        BackupItem item = Assert.Single(SettingsPanelUI.Instance.GetComponentsInChildren<BackupItem>());
        item.transform.Find("RecoveryBtn").GetComponent<Button>().onClick.Invoke();
        UIEvent.Get<Click>(MessageBoxUI.Instance.transform.Find("Background/Ok").gameObject).action(null);
        App.Run("frames 30");
        Assert.Equal(walls, DrawTests.Level.Walls.Select(w => w.V1.P + " " + w.V2.P));
    }
}
