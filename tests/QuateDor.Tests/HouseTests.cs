/*
 * Checks the house list screen, which merges houses from the test server with rows of the phone's
 * local houselistData database. Start signs up a new phone number through AccountTests, saves one
 * house on the server through the app's own HttpManager, then replaces every local row with one
 * house, so each test begins with one house of each kind. OpenList opens the list from the main
 * scene and waits until it shows the expected number of rows. Rows reads the names back in display
 * order, each a community and floor joined by a space.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using QuateDor.ZHouse.Unity.Http;
using QuateDor.ZHouse.Unity.Managers;
using UnityEngine;
using Xunit;

public class HouseTests
{
    static string[] Rows()
    {
        Transform content = Program.Resolve("HouseList/MeuUIPos/Scroll View/Viewport/Content").transform;
        return Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i).GetComponent<UIMultiScrollIndex>().houseName.text).ToArray();
    }

    /// <summary>Signs up, saves "Server Court 3" on the server through the app's client, and leaves only this house in the local database.</summary>
    static void Start(string phone, houselistData local)
    {
        AccountTests.SignUp(phone);
        bool saved = false;
        // The post completes through a callback, so saved is set there and polled with
        // AccountTests.Until before the database is touched.
        HttpManager.RequestPost(RequestType.HOUSE_SYNC, "[{\"id\":\"\",\"community\":\"Server Court\",\"floor\":\"3\",\"createDate\":\"2024-01-02 10:00:00\"}]", r => saved = r.Code == HttpRequestStates.Success);
        AccountTests.Until(() => saved);
        DataService ds = new DataService("houselistData.db");
        // The condition 1=1 holds for every row, so the table is emptied before the one local
        // house goes in.
        ds.DelObject<houselistData>("1=1");
        ds.InserNewObject(local);
        // Closed before the list opens, so the app reads the database on its own.
        ds.CloseDB();
    }

    static void OpenList(int rows)
    {
        App.Run("click MainScene/BgGroup/MyHouseBtn");
        // Waits for both the page and the row count, since rows may arrive after the page shows.
        AccountTests.Until(() => App.Shown("HouseList") && Rows().Length == rows);
    }

    [Fact]
    public void HouseListShowsAServerHouseAndALocalOne()
    {
        Start("13800000021", new houselistData { id = "", community = "Local Court", floor = "1", createDate = "2024-01-01 09:00:00" });
        OpenList(2);
        Assert.Equal(new[] { "Server Court 3", "Local Court 1" }, Rows());
    }

    [Fact]
    public void ADeletedHouseLeavesTheListAndTheServer()
    {
        Start("13800000025", new houselistData { id = "", community = "Local Court", floor = "1", createDate = "2024-01-01 09:00:00" });
        OpenList(2);
        // Row 00 is the first row, here the server house; deleting it needs the message box's Ok.
        App.Run("click HouseList/MeuUIPos/Scroll View/Viewport/Content/00/BtnDelete", "click HouseList/MessageBox/Background/Ok");
        AccountTests.Until(() => Rows().Length == 1);
        Assert.Equal(new[] { "Local Court 1" }, Rows());
        string user = ZHousePlayfabsDataClass.userInfoReturn().id;
        // The server keeps the user's house and marks it with isDel true.
        Assert.True((bool)AccountTests.Server("houses").Select(h => h.Value).Single(h => (string)h["userId"] == user)["isDel"]);
    }

    [Fact]
    public void ARefusedTokenShowsTheLocalHousesAndIsRenewed()
    {
        Start("13800000024", new houselistData { id = "", community = "Local Court", floor = "1", createDate = "2024-01-01 09:00:00" });
        PlayerPrefs.SetString("Token", "{\"access_token\":\"expired\"}");
        // With the token refused, only the local house is listed.
        OpenList(1);
        Assert.Equal(new[] { "Local Court 1" }, Rows());
        App.Run("click HouseList/BackBtn");
        // Listed again, both houses show, so the token was renewed in between.
        OpenList(2);
    }

    [Fact]
    public void AnOpenedHouseKeepsSunshineAnalysisLocked()
    {
        Start("13800000023", new houselistData { id = "", community = "Sun Court", floor = "5", createDate = "2024-01-04 09:00:00" });
        OpenList(2);
        App.Run("click HouseList/MeuUIPos/Scroll View/Viewport/Content/00");
        App.Run("click MyHouse/ScrollView/Viewport/Content/Scrollcontent/Content/btn4");
        // The house info joins community and floor with no space.
        Assert.Equal("Sun Court5", Program.Resolve("MyHouse/ScrollView/Viewport/Content/houseBarBg/HouseLocalInfo").GetComponent<UnityEngine.UI.Text>().text);
        Assert.True(App.Shown("SunTip"));
        Assert.False(App.Shown("Draw3D"));
        Assert.True(Program.Resolve("MyHouse/ScrollView/Viewport/Content/Scrollcontent/Content/btn4/cannot").activeSelf);
    }

    [Fact]
    public void UpdataSendsALocalHouseWithItsFilesToTheServerAndTheSyncedRowIsDeleted()
    {
        string png = Application.persistentDataPath + "/t.png", json = Application.persistentDataPath + "/t.json";
        // The thumbnail and data paths are stored before the files exist; the files are written
        // next, before the upload.
        Start("13800000022", new houselistData { id = "", community = "Upload Court", floor = "2", createDate = "2024-01-03 09:00:00", localthumbnailPath = png, threeDDataPath = json });
        File.WriteAllBytes(png, new Texture2D(4, 4).EncodeToPNG());
        File.WriteAllText(json, "{\"Levels\":[]}");
        OpenList(2);
        App.Run("click HouseList/topBar/updata");
        AccountTests.Toast("保存成功");
        JsonNode house = AccountTests.Server("houses").Select(h => h.Value).Single(h => (string)h["community"] == "Upload Court");
        // The server's stored files, fetched by their paths, hold exactly the bytes written.
        Assert.Equal(File.ReadAllBytes(png), new WWW((string)house["thumbnailPath"]).bytes);
        Assert.Equal(File.ReadAllBytes(json), new WWW((string)house["threeDDataPath"]).bytes);
        DataService ds = new DataService("houselistData.db");
        houselistData row = ds.TableList<houselistData>(SortEnum.desc).Single(h => h.community == "Upload Court");
        ds.CloseDB();
        Assert.True(row.sync);
        // The local row is marked synced and carries the server id, trimmed before the compare.
        Assert.Equal((string)house["id"], row.id.Trim());
        // Listed again from the phone's database, the synced house is deleted.
        App.Run("click HouseList/BackBtn");
        OpenList(2);
        int at = System.Array.IndexOf(Rows(), "Upload Court 2");
        // Row names are 0 followed by the index, so the synced house is deleted wherever it lands
        // in the list.
        App.Run($"click HouseList/MeuUIPos/Scroll View/Viewport/Content/0{at}/BtnDelete", "click HouseList/MessageBox/Background/Ok");
        AccountTests.Until(() => Rows().Length == 1);
        Assert.Equal(new[] { "Server Court 3" }, Rows());
        // The server marks the uploaded house deleted by its id, and its local row is gone too.
        Assert.True((bool)AccountTests.Server("houses")[(string)house["id"]]["isDel"]);
        ds = new DataService("houselistData.db");
        Assert.DoesNotContain(ds.TableList<houselistData>(SortEnum.desc), h => h.community == "Upload Court");
        ds.CloseDB();
    }
}
