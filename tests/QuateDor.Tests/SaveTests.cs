/*
 * Tests the editor's saving paths: autosave and hand backups that CreateLocalDataFile lists for
 * the settings panel, and a restore from that list. Further tests cover saving a drawn house to
 * the server and to local houselistData.db, the sync when a reopened house is left, and the offer
 * to reload the last drawing after a restart. Backups live under a per-user folder in the
 * persistent data path, so OpenNewHouse deletes the u1 folder first. Walls are compared as strings
 * of their two end points, taken before a change and checked after a restore.
 */
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse.UI;
using Xunit;

/// <summary>The editor's saving: the autosave into the backup list and a restore from it; the hand backup; the crash-recovery cache; the standalone save of a drawn house and the sync of one opened again.</summary>
public class SaveTests
{
    /// <summary>
    /// Path prefix of the settings panel's toggles and buttons inside the editor's screen UI.
    /// </summary>
    const string Settings = "3DUI(Clone)/ScreenUIRoot/Menu/ViewModeUI/SettingsPanel/Toggle/";

    /// <summary>MainScene's new house in the normal drawing mode, as a signed-in user starts one.</summary>
    static void NewStandaloneHouse() => App.Run("click MainScene/BgGroup/CreatHouseBtn", "click SelectDrawMode/ButBg/NormalModeBut", "frames 30");

    /// <summary>
    /// Builds a transform's hierarchy path, root first and joined with slashes, for click commands.
    /// For example, Item under Content under List gives List/Content/Item.
    /// </summary>
    static string PathOf(Transform t) => t.parent ? PathOf(t.parent) + "/" + t.name : t.name;

    /// <summary>A new house with no backups left by earlier tests of the same user.</summary>
    static void OpenNewHouse()
    {
        DrawTests.OpenNewHouse();
        string backups = System.IO.Path.Combine(Application.persistentDataPath, "u1");
        if (System.IO.Directory.Exists(backups)) System.IO.Directory.Delete(backups, true);
    }

    [Fact]
    public void AnAutosavedHouseIsInTheBackupListAndRestoresItsWalls()
    {
        OpenNewHouse();
        DrawTests.DrawRoom();
        string[] walls = DrawTests.Level.Walls.Select(w => w.V1.P + " " + w.V2.P).ToArray();
        // 1900 frames pass so the autosave falls due. The single backup must then carry the
        // autosave type text.
        App.Run("frames 1900");
        var backup = Assert.Single(Singleton<CreateLocalDataFile>.Instance.LocalHouseDataForUIs());
        Assert.Equal("自动", backup.Createtype.ToString());
        // Undo removes the last wall and leaves three, so the restore has something to bring back.
        App.Run("click " + DrawTests.Menu + "DrawUI/Undo");
        Assert.Equal(3, DrawTests.Level.Walls.Count);
        App.Run("click " + Settings + "BackupListToggle");
        Transform item = Assert.Single(SettingsPanelUI.Instance.GetComponentsInChildren<BackupItem>()).transform;
        // RecoveryBtn asks for confirmation in the message box. After Ok, 30 frames let the walls
        // be rebuilt.
        App.Run("click " + PathOf(item) + "/RecoveryBtn", "click " + PathOf(MessageBoxUI.Instance.transform) + "/Background/Ok", "frames 30");
        Assert.Equal(walls, DrawTests.Level.Walls.Select(w => w.V1.P + " " + w.V2.P));
    }

    [Fact]
    public void TheSettingsPanelsSaveButtonBacksTheHouseUpByHand()
    {
        OpenNewHouse();
        DrawTests.DrawRoom();
        App.Run("click " + Settings + "SaveHouse/saveBtn");
        AccountTests.Toast("已存档");
        Assert.Equal("手动", Assert.Single(Singleton<CreateLocalDataFile>.Instance.LocalHouseDataForUIs()).Createtype.ToString());
        // That backup made last New Year's Eve is older than the next one.
        string file = System.IO.Directory.GetFiles(System.IO.Path.Combine(Application.persistentDataPath, "u1"), "localdata.json", System.IO.SearchOption.AllDirectories).Single();
        // A createTime in yyyyMMddHHmmss digits: last year's year followed by 1231235959.
        string old = (System.DateTime.Now.Year - 1) + "1231235959";
        // Rewrites every createTime in the backup file to that older time.
        System.IO.File.WriteAllText(file, System.Text.RegularExpressions.Regex.Replace(System.IO.File.ReadAllText(file), "\"createTime\":\"\\d+\"", "\"createTime\":\"" + old + "\""));
        // Reopens the settings panel after 60 frames and saves by hand a second time.
        App.Run("frames 60", "click " + DrawTests.Menu + "ViewModeUI/ViewModeTitle/Settings", "frames 60", "click " + Settings + "SaveHouse/saveBtn");
        AccountTests.Until(() => Singleton<CreateLocalDataFile>.Instance.LocalHouseDataForUIs().Count == 2);
        // The older backup is listed second, with its time shown as MM-dd HH:mm.
        Assert.Equal("12-31 23:59", Singleton<CreateLocalDataFile>.Instance.LocalHouseDataForUIs()[1].CreateTime);
    }

    [Fact]
    public void AStandaloneNewDrawingsFirstHandBackupIsListedAfterARestart()
    {
        AccountTests.SignUp("13800000042");
        NewStandaloneHouse();
        DrawTests.DrawRoom();
        App.Run("click " + Settings + "SaveHouse/saveBtn");
        AccountTests.Toast("已存档");
        // Restarts without a fresh state. The new drawing's hand backup must still be listed in
        // the next new house.
        App.Start(fresh: false);
        NewStandaloneHouse();
        App.Run("click " + Settings + "BackupListToggle");
        Assert.Single(SettingsPanelUI.Instance.GetComponentsInChildren<BackupItem>());
        Assert.Equal("手动", Assert.Single(Singleton<CreateLocalDataFile>.Instance.LocalHouseDataForUIs()).Createtype.ToString());
    }

    [Fact]
    public void AHouseSavedInTheStandaloneEditorIsInTheLocalListAndOnTheServerWithItsDxf()
    {
        AccountTests.SignUp("13800000041");
        NewStandaloneHouse();
        DrawTests.DrawRoom();
        App.Run("click Draw3D/Title/BackBtn", "type HouseInfo/Bg/houseLcalName Save Court", "type HouseInfo/Bg/houseLcaNum 4", "click HouseInfo/Bg/sure");
        AccountTests.Until(() => App.Shown("HouseList"));
        JsonNode house = AccountTests.Server("houses").Select(h => h.Value).Single(h => (string)h["community"] == "Save Court");
        // Splitting the DXF text on the header of a polyline on layer WALL gives one piece more
        // than there are walls, so four walls give five pieces.
        Assert.Equal(4, ((string)house["cadData"]).Split("0\nPOLYLINE\n8\nWALL\n").Length - 1);
        // WWW fetches the uploaded thumbnail and 3D data from the server paths.
        Assert.NotEmpty(new WWW((string)house["thumbnailPath"]).bytes);
        Assert.Equal((string)house["threeDData"], new WWW((string)house["threeDDataPath"]).text);
        DataService ds = new DataService("houselistData.db");
        houselistData row = ds.TableList<houselistData>(SortEnum.desc).Single(h => h.community == "Save Court");
        ds.CloseDB();
        // The local row is marked as synced and carries the server's id and DXF.
        Assert.True(row.sync);
        Assert.Equal((string)house["id"], row.id);
        Assert.Equal((string)house["cadData"], row.cadData);
        Assert.True(System.IO.File.Exists(row.localthumbnailPath));
    }

    [Fact]
    public void LeavingAHouseOpenedFromMyHouseSyncsItsRenamedRoom()
    {
        AccountTests.SignUp("13800000043");
        NewStandaloneHouse();
        DrawTests.DrawRoom();
        App.Run("click Draw3D/Title/BackBtn", "type HouseInfo/Bg/houseLcalName Sync Court", "type HouseInfo/Bg/houseLcaNum 2", "click HouseInfo/Bg/sure");
        const string List = "HouseList/MeuUIPos/Scroll View/Viewport/Content";
        // A list row's name reads as the community, a space, then the floor.
        AccountTests.Until(() => App.Shown("HouseList") && Program.Resolve(List).GetComponentsInChildren<UIMultiScrollIndex>().Any(r => r.houseName.text == "Sync Court 2"));
        string row = Program.Resolve(List).GetComponentsInChildren<UIMultiScrollIndex>().Single(r => r.houseName.text == "Sync Court 2").name;
        // btn0 on MyHouse opens the house in the editor.
        App.Run("click " + List + "/" + row, "click MyHouse/ScrollView/Viewport/Content/Scrollcontent/Content/btn0", "frames 30");
        // A room is selected by a tap, its name panel opened by a second (off the screen's centre, where the placeholders lie).
        DrawTests.Tap(DrawTests.OnScreen(0.4f, -1));
        DrawTests.Tap(DrawTests.OnScreen(0.4f, -1));
        // Picks a common room name for the selected room, then leaves the editor, which syncs the
        // house.
        App.Run("click 3DUI(Clone)/ScreenUIRoot/Menu/RoomEditUI/RoomNameTabUI/CommonRoomNames/主卧", "click Draw3D/Title/BackBtn");
        AccountTests.Until(() => App.Shown("MyHouse") && !App.Shown("Draw3D"));
        JsonNode house = AccountTests.Server("houses").Select(h => h.Value).Single(h => (string)h["community"] == "Sync Court");
        Assert.Contains("主卧", (string)house["threeDData"]);
    }

    [Fact]
    public void AfterACrashTheHomeScreensCopyFigureOffersTheLastDrawnHouseBack()
    {
        AccountTests.SignUp("13800000044");
        NewStandaloneHouse();
        DrawTests.DrawRoom();
        string[] walls = DrawTests.Level.Walls.Select(w => w.V1.P + " " + w.V2.P).ToArray();
        // The restart without a fresh state stands in for the crash: the drawing was never saved.
        App.Start(fresh: false);
        // The host answers the object the app names in its call.
        string Asker(string method) => (string)AndroidHost.Calls.Last(c => c.Method == method).Args[0];
        App.Run("click MainScene/BgGroup/CreatHouseBtn", "click SelectDrawMode/ButBg/CopyModeBut");
        // Answers the permission check with Y, then the album pick with the picture's path. Each
        // answer is sent to the object named in the app's call.
        App.Run($"send {Asker("HasMerryPermission")} MerryPermissionCallBack Y");
        App.Run($"send {Asker("startPickFromAlbum")} PickImageCallBack_Path {PhotoTests.Picture()}");
        App.Run("click TextureEdite/InputPanleBg/InputPanle/SureBut");
        // No walls are loaded before the message box's question is answered.
        Assert.Empty(DrawTests.Level.Walls);
        Assert.Equal("是否载入上一次户型数据", MessageBoxUI.Instance.transform.Find("Background/Content").GetComponent<Text>().text);
        // Ok must restore the walls drawn before the restart.
        App.Run("click 3DUI(Clone)/ScreenUIRoot/Menu/MessageBox/Background/Ok", "frames 30");
        Assert.Equal(walls, DrawTests.Level.Walls.Select(w => w.V1.P + " " + w.V2.P));
    }
}
