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

    /// <summary>The local database holds only these houses.</summary>
    static void Local(houselistData house)
    {
        DataService ds = new DataService("houselistData.db");
        ds.DelObject<houselistData>("1=1");
        ds.InserNewObject(house);
        ds.CloseDB();
    }

    static JsonNode ServerHouse(string community) => AccountTests.Server("houses").Select(h => h.Value).Single(h => (string)h["community"] == community);

    [Fact]
    public void HouseListShowsAServerHouseAndALocalOne()
    {
        AccountTests.SignUp("13800000021");
        bool saved = false;
        HttpManager.RequestPost(RequestType.HOUSE_SYNC, "[{\"id\":\"\",\"community\":\"Server Court\",\"floor\":\"3\",\"createDate\":\"2024-01-02 10:00:00\"}]", r => saved = r.Code == HttpRequestStates.Success);
        AccountTests.Until(() => saved);
        Local(new houselistData { id = "", community = "Local Court", floor = "1", createDate = "2024-01-01 09:00:00" });
        App.Run("click MainScene/BgGroup/MyHouseBtn");
        AccountTests.Until(() => App.Shown("HouseList") && Rows().Length == 2);
        Assert.Equal(new[] { "Server Court 3", "Local Court 1" }, Rows());
    }

    [Fact]
    public void AnOpenedHouseKeepsSunshineAnalysisLocked()
    {
        AccountTests.SignUp("13800000023");
        Local(new houselistData { id = "", community = "Sun Court", floor = "5", createDate = "2024-01-04 09:00:00", threeDData = "{}" });
        App.Run("click MainScene/BgGroup/MyHouseBtn");
        AccountTests.Until(() => Rows().Length == 1);
        Program.Resolve("HouseList/MeuUIPos/Scroll View/Viewport/Content/00").GetComponent<UIMultiScrollIndex>().click_onclick();
        App.Run("click MyHouse/ScrollView/Viewport/Content/Scrollcontent/Content/btn4");
        Assert.Equal("Sun Court5", Program.Resolve("MyHouse/ScrollView/Viewport/Content/houseBarBg/HouseLocalInfo").GetComponent<UnityEngine.UI.Text>().text);
        Assert.True(App.Shown("SunTip"));
        Assert.False(App.Shown("Draw3D"));
        Assert.True(Program.Resolve("MyHouse/ScrollView/Viewport/Content/Scrollcontent/Content/btn4/cannot").activeSelf);
    }

    [Fact]
    public void UpdataSendsALocalHouseWithItsFilesToTheServer()
    {
        AccountTests.SignUp("13800000022");
        string png = Application.persistentDataPath + "/t.png", json = Application.persistentDataPath + "/t.json";
        File.WriteAllBytes(png, new Texture2D(4, 4).EncodeToPNG());
        File.WriteAllText(json, "{\"Levels\":[]}");
        Local(new houselistData { id = "", community = "Upload Court", floor = "2", createDate = "2024-01-03 09:00:00", localthumbnailPath = png, threeDDataPath = json });
        App.Run("click MainScene/BgGroup/MyHouseBtn", "click HouseList/topBar/updata");
        AccountTests.Toast("保存成功");
        JsonNode house = ServerHouse("Upload Court");
        Assert.Equal(File.ReadAllBytes(png), new WWW((string)house["thumbnailPath"]).bytes);
        Assert.Equal(File.ReadAllBytes(json), new WWW((string)house["threeDDataPath"]).bytes);
        DataService ds = new DataService("houselistData.db");
        houselistData row = ds.TableList<houselistData>(SortEnum.desc).Single();
        ds.CloseDB();
        Assert.True(row.sync);
        Assert.Equal((string)house["id"], row.id.Trim());
    }
}
