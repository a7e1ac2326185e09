/*
 * End-to-end tests of the signed-in standalone app. Each test drives the app with App.Run commands
 * (click, type, frames, key) and waits with AccountTests.Until. It then compares what the screens
 * show with the in-process server's tables and the local houselistData.db store. Each test signs
 * up its own phone number, so its server records can be picked out by value. OpenCustomerInfo and
 * Pick are shared navigation steps, and List reads a server table when the test must change it in
 * place. The version test puts its server entry back in a finally block, so the versions table is
 * restored even when an assertion fails.
 */
using System.Linq;
using System.Text.Json.Nodes;
using QuateDor.ZHouse.Unity.Http;
using QuateDor.ZHouse.Unity.Managers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The pages a signed-in user opens in the standalone app.</summary>
public class PageTests
{
    /// <summary>
    /// Path prefix of the customer info page's scrolled content. Button and field paths are
    /// appended to it, so it must keep its trailing slash.
    /// </summary>
    const string Info = "CustomerInfo/ScrollView/Viewport/Content/";

    /// <summary>
    /// Reads the server program's non-public static db field by reflection, takes the named table
    /// and returns it as a JsonArray. The JsonObject indexer returns the stored node itself, so
    /// clearing or adding items changes what the server serves. A missing table gives null, and
    /// AsArray on null throws.
    /// </summary>
    static JsonArray List(string table) => ((JsonObject)typeof(ZHouseServer.Program).GetField("db", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null))[table].AsArray();

    /// <summary>
    /// Returns the text currently in the InputField of the object that Program.Resolve finds for
    /// the hierarchy path.
    /// </summary>
    static string Input(string path) => Program.Resolve(path).GetComponent<InputField>().text;

    /// <summary>
    /// Goes from the home screen through the house list and the house page to the customer info
    /// page. The caller must leave exactly one house on the server and none in the local store.
    /// </summary>
    static void OpenCustomerInfo()
    {
        App.Run("click MainScene/BgGroup/MyHouseBtn");
        // Waits until the list has built exactly one row before clicking the row named 00. An
        // earlier click could find no row.
        AccountTests.Until(() => App.Shown("HouseList") && Program.Resolve("HouseList/MeuUIPos/Scroll View/Viewport/Content").transform.childCount == 1);
        App.Run("click HouseList/MeuUIPos/Scroll View/Viewport/Content/00");
        // The twenty frames give the page time to open before it is checked.
        App.Run("click MyHouse/ScrollView/Viewport/Content/Scrollcontent/Content/btn5", "frames 20");
        Assert.True(App.Shown("CustomerInfo"));
    }

    /// <summary>Opens a sub-page from its button, scrolls its list to the given row and confirms.</summary>
    static void Pick(string button, string page, string scroll, int row)
    {
        // Opens the picker sub-page from its button on the customer info page.
        App.Run("click " + Info + button);
        // Sets the list content's position instead of dragging it. The offset is 350 plus 70 per
        // row, so row 0 is at 350, row 1 at 420 and row 2 at 490.
        Program.Resolve(page + "/Bg/" + scroll + "/Content").transform.localPosition = new Vector3(0, 350 + 70 * row, 0);
        App.Run("click " + page + "/Bg/SureBtn");
        // The sub-page must close once SureBtn is clicked.
        Assert.False(App.Shown(page));
    }

    [Fact]
    public void CustomerInfoSavedFromItsPageIsOnTheServerAndLocalAndReadsBack()
    {
        AccountTests.SignUp("13800000031");
        bool saved = false;
        // Puts a house on the server through the app's own sync request, with an empty id and a
        // fixed createDate. It then waits until the response code is Success.
        HttpManager.RequestPost(RequestType.HOUSE_SYNC, "[{\"id\":\"\",\"community\":\"Info Court\",\"floor\":\"7\",\"createDate\":\"2024-02-01 10:00:00\"}]", r => saved = r.Code == HttpRequestStates.Success);
        AccountTests.Until(() => saved);
        DataService ds = new DataService("houselistData.db");
        // The where clause 1=1 matches every row, so both local tables are emptied. The house list
        // then has only the server's house, and the page has no local customer row. The database
        // is closed before the UI opens it.
        ds.DelObject<houselistData>("1=1");
        ds.DelObject<customerInfoData>("1=1");
        ds.CloseDB();
        OpenCustomerInfo();
        // The building name field is filled from the house's community.
        Assert.Equal("Info Court", Input(Info + "BaseInfo/InputFieldBuildName"));
        App.Run("type " + Info + "BaseInfo/InputFieldName Li Wei");
        // Each Pick sets one option by row index. The same indexes are mapped to text again below
        // with ReturnBenRoom.
        Pick("BaseInfo/RenovationTypeBtn", "RenovationType", "BedScroll", 1);
        Pick("SubInfo/DecorationClass", "DecorationClass", "DecorationScroll", 1);
        Pick("SubInfo/OwerOccupationBtn", "OwerOccupation", "OccupationScroll", 0);
        Pick("SubInfo/familyMemberBtn", "familyMember", "familyMemberScroll", 2);
        Assert.Equal("Li Wei", Input(Info + "BaseInfo/InputFieldName"));
        App.Run("click CustomerInfo/BackBtn");
        AccountTests.Until(() => App.Shown("MyHouse") && !App.Shown("CustomerInfo"));

        // Single also checks that leaving the page created exactly one customer for that
        // community.
        JsonNode customer = AccountTests.Server("customers").Select(c => c.Value).Single(c => (string)c["community"] == "Info Court");
        Assert.Equal("Li Wei", (string)customer["name"]);
        CustomerSubClass options = new CustomerSubClass();
        // ReturnBenRoom turns a row index and option kind into the text the server should hold.
        Assert.Equal(options.ReturnBenRoom(1, CustomerReturnType.Decoration), (string)customer["decorationType"]);
        Assert.Equal(options.ReturnBenRoom(0, CustomerReturnType.OwerOccupation), (string)customer["occupation"]);
        Assert.Equal(options.ReturnBenRoom(2, CustomerReturnType.familyMember), (string)customer["peopleNumber"]);
        // For the room type only the start must match, so houseType may carry more text after it.
        Assert.StartsWith(options.ReturnBenRoom(1, CustomerReturnType.BedRoom), (string)customer["houseType"]);
        // The house links to its customer through customerInfoId, which must equal the customer's
        // server id.
        Assert.Equal((string)customer["id"], (string)AccountTests.Server("houses").Single(h => (string)h.Value["community"] == "Info Court").Value["customerInfoId"]);
        ds = new DataService("houselistData.db");
        // The local customer row is found by the createDate the house was synced with.
        customerInfoData row = ds.GetTableElementList<customerInfoData>("houseCreateDate = '2024-02-01 10:00:00'").Single();
        Assert.Equal(("Li Wei", (string)customer["id"], (string)customer["peopleNumber"]), (row.name, row.id, row.peopleNumber));
        // Without the local row the page reads the info back from the server.
        ds.DelObject<customerInfoData>("1=1");
        ds.CloseDB();
        // MyHouse is still shown after BackBtn, so its btn5 reopens the customer page.
        App.Run("click MyHouse/ScrollView/Viewport/Content/Scrollcontent/Content/btn5", "frames 20");
        // Waits for the name, since the server read is asynchronous.
        AccountTests.Until(() => Input(Info + "BaseInfo/InputFieldName") == "Li Wei");
        Assert.Equal((string)customer["occupation"], Program.Resolve(Info + "SubInfo/OwerOccupationBtn").GetComponent<Text>().text);
    }

    [Fact]
    public void LogoutReturnsToHomePageAndEndsTheServersToken()
    {
        AccountTests.SignUp("13800000032");
        // Takes the token the app now holds; it must be present in the server's tokens table
        // before logout.
        string token = ZHousePlayfabsDataClass.TokenReturn().access_token;
        Assert.NotNull(AccountTests.Server("tokens")[token]);
        // Personal center, quit, then confirm in the Quit dialog.
        App.Run("click MainScene/Personal/Bg/buttonGroup/PersonalCenter", "click PersonalCenter/QuitBtn", "click Quit/Bg/SureBtn");
        AccountTests.Until(() => App.Shown("HomePage"));
        Assert.False(App.Shown("MainScene") || App.Shown("PersonalCenter"));
        // After logout the token is gone from the server and the app's stored user info is null.
        Assert.Null(AccountTests.Server("tokens")[token]);
        Assert.Null(ZHousePlayfabsDataClass.userInfoReturn());
    }

    [Fact]
    public void ANewNicknameIsSavedOnTheServerAndShownOnPersonalCenter()
    {
        AccountTests.SignUp("13800000036");
        // A round trip through CustomCAD first checks that its back button returns to
        // PersonalCenter.
        App.Run("click MainScene/Personal/Bg/buttonGroup/PersonalCenter", "click PersonalCenter/CustomCADBtn", "click CustomCAD/topBar/back/BackBtn");
        Assert.True(App.Shown("PersonalCenter"));
        App.Run("click PersonalCenter/ReviseNickNameBtn", "type ReviseNickName/InputFieldNickName Xiao Li", "click ReviseNickName/SureBtn");
        AccountTests.Until(() => App.Shown("PersonalCenter"));
        Assert.Equal("Xiao Li", Program.Resolve("PersonalCenter/ReviseNickNameBtn/userName").GetComponent<Text>().text);
        // The server's users table is keyed by user id.
        Assert.Equal("Xiao Li", (string)AccountTests.Server("users")[ZHousePlayfabsDataClass.userInfoReturn().id]["nickname"]);
        Assert.Equal("Xiao Li", ZHousePlayfabsDataClass.userInfoReturn().nickname);
    }

    [Fact]
    public void FeedbackReachesTheServer()
    {
        AccountTests.SignUp("13800000033");
        App.Run("click MainScene/Personal/Bg/buttonGroup/PersonalCenter", "click PersonalCenter/FeedBackBtn", "type FeedBack/Bg/InputField walls snap well", "click FeedBack/Bg/SureBtn");
        // Waits for the success toast. The newest feedback is then taken as the last entry of the
        // server's feedbacks table.
        AccountTests.Toast("提交成功！");
        JsonNode feedback = List("feedbacks").Last();
        Assert.Equal("walls snap well", (string)feedback["content"]);
        // The feedback carries the signed-in user's id.
        Assert.Equal(ZHousePlayfabsDataClass.userInfoReturn().id, (string)feedback["userId"]);
    }

    [Fact]
    public void TheCadTitleBlockIsSavedOnTheServerAndReadBack()
    {
        AccountTests.SignUp("13800000034");
        const string Settings = "CustomCAD/ScrollView/Viewport/Content/Page1/Page2/Settings/";
        App.Run("click MainScene/CAD&PersonalGroup/CADButton", "type " + Settings + "Title/Input Sun Court", "type " + Settings + "Company/Input Acme Design",
            "click CustomCAD/ScrollView/Viewport/Content/Page1/Page2/Save");
        AccountTests.Toast("保存成功");
        // The server's cads table is keyed by user id and holds Title and Company fields.
        JsonNode cad = AccountTests.Server("cads")[ZHousePlayfabsDataClass.userInfoReturn().id];
        Assert.Equal(("Sun Court", "Acme Design"), ((string)cad["Title"], (string)cad["Company"]));
        // Restarts without a fresh state. The title must be filled in again when the CAD page is
        // reopened.
        App.Start(false);
        App.Run("click MainScene/CAD&PersonalGroup/CADButton");
        AccountTests.Until(() => Input(Settings + "Title/Input") == "Sun Court");
        // The designer phone field holds the account's phone number, which was never typed into
        // it.
        Assert.Equal("13800000034", Input(Settings + "DesignerPhone/Input"));
    }

    [Fact]
    public void TheTutorialListsTheServersGuidesInOrder()
    {
        AccountTests.SignUp("13800000035");
        JsonArray guides = List("guides");
        // Replaces the live guides table with two guides given out of order, g2 first. The list
        // must therefore order them by displayOrder.
        guides.Clear();
        guides.Add(new JsonObject { ["id"] = "g2", ["name"] = "Rooms", ["path"] = "http://127.0.0.1/2.mp4", ["fileSize"] = "2M", ["displayOrder"] = 2 });
        guides.Add(new JsonObject { ["id"] = "g1", ["name"] = "Walls", ["path"] = "http://127.0.0.1/1.mp4", ["fileSize"] = "1M", ["displayOrder"] = 1 });
        App.Run("click MainScene/BgGroup/TutorialBtn");
        Transform content = Program.Resolve("NoviceTutorial/MeuUIPos/Scroll View/Viewport/Content").transform;
        // Three children are the two guide rows and one other child at index 0. That is why the
        // names are read from indexes 1 and 2.
        AccountTests.Until(() => content.childCount == 3);
        Assert.Equal(new[] { "Walls", "Rooms" }, Enumerable.Range(1, 2).Select(i => content.GetChild(i).Find("Name").GetComponent<Text>().text));
        // The row object is named by the guide's id, and clicking it opens the guide's path.
        App.Run("click NoviceTutorial/MeuUIPos/Scroll View/Viewport/Content/g1");
        Assert.Equal("http://127.0.0.1/1.mp4", Application.OpenedUrls.Last());
        App.Run("click NoviceTutorial/BackBtn");
        Assert.True(App.Shown("MainScene"));
    }

    [Fact]
    public void ANewerVersionOnTheServerIsOfferedAndTheAppsOwnIsNotAndAMandatoryOneStaysOnTheBackKey()
    {
        App.Start();
        // Sets the server's android version to the app's own number without its leading v, so
        // signing up must not offer an upgrade. The description holds a backslash followed by n,
        // which the dialog must show as a line break.
        AccountTests.Server("versions")["android"] = new JsonObject { ["versionNumber"] = HouseDrawingModel.VersionNumber.TrimStart('v'), ["versionDescription"] = "Faster walls\\nNew rooms", ["downloadUrl"] = "http://127.0.0.1/zhouse.apk", ["isMandatoryUpgrade"] = "0" };
        try
        {
            AccountTests.SignUp("13800000037");
            App.Run("frames 30");
            Assert.False(App.Shown("AppVerison"));
            // With 2.1.4 on the server, a restart without a fresh state must show the upgrade
            // dialog.
            AccountTests.Server("versions")["android"]["versionNumber"] = "2.1.4";
            App.Start(fresh: false);
            AccountTests.Until(() => App.Shown("AppVerison"));
            Assert.Equal("Faster walls\nNew rooms", Program.Resolve("AppVerison/Bg/Scroll View/Viewport/Content/Text").GetComponent<Text>().text);
            // The Type0 layout has a SureBtn that opens the download URL and an OffBtn that closes
            // the dialog back to MainScene.
            App.Run("click AppVerison/Bg/Type0/SureBtn");
            Assert.Equal("http://127.0.0.1/zhouse.apk", Application.OpenedUrls.Last());
            App.Run("click AppVerison/Bg/Type0/OffBtn");
            Assert.False(App.Shown("AppVerison"));
            Assert.True(App.Shown("MainScene"));
            // With isMandatoryUpgrade set to 1, the dialog must stay shown after the Escape key.
            AccountTests.Server("versions")["android"]["isMandatoryUpgrade"] = "1";
            App.Start(fresh: false);
            AccountTests.Until(() => App.Shown("AppVerison"));
            App.Run("key Escape");
            Assert.True(App.Shown("AppVerison"));
        }
        finally
        {
            AccountTests.Server("versions").Remove("android");
        }
    }

    [Fact]
    public void HouseInfoSavesADrawnHouseOnTheServer()
    {
        AccountTests.SignUp("13800000038");
        // Starts a new house in the normal drawing mode and gives the editor 30 frames to open.
        App.Run("click MainScene/BgGroup/CreatHouseBtn", "click SelectDrawMode/ButBg/NormalModeBut", "frames 30");
        Assert.True(App.Shown("Draw3D"));
        DrawTests.DrawRoom();
        // Leaving the editor opens the HouseInfo form, where the community and floor are typed
        // before the house is saved.
        App.Run("click Draw3D/Title/BackBtn", "type HouseInfo/Bg/houseLcalName Draw Court", "type HouseInfo/Bg/houseLcaNum 9", "click HouseInfo/Bg/sure");
        // Waits until both the form and the Loading screen are gone, so the upload has finished.
        AccountTests.Until(() => !App.Shown("HouseInfo") && !App.Shown("Loading"));
        JsonNode house = AccountTests.Server("houses").Select(h => h.Value).Single(h => (string)h["community"] == "Draw Court");
        Assert.Equal("9", (string)house["floor"]);
        Assert.Contains("\"Walls\"", (string)house["threeDData"]);
        DataService ds = new DataService("houselistData.db");
        houselistData row = ds.TableList<houselistData>(SortEnum.desc).Single(h => h.community == "Draw Court");
        ds.CloseDB();
        // The local id is trimmed before it is compared with the server id. The createDate must
        // match exactly.
        Assert.Equal(((string)house["id"], (string)house["createDate"]), (row.id.Trim(), row.createDate));
    }

    [Fact]
    public void ClearCacheEmptiesTheCacheFolderAndAboutMeDialsTheHotline()
    {
        AccountTests.SignUp("13800000039");
        // A file in nested folders under FileCache.CacheRoot must be gone after the cache is
        // cleared.
        string cached = FileCache.CacheRoot + "/u/photo/1.jpg";
        System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(cached));
        System.IO.File.WriteAllText(cached, "x");
        App.Run("click MainScene/Personal/Bg/buttonGroup/PersonalCenter", "click PersonalCenter/ClearCache", "click ClearCache/Bg/SureBtn");
        AccountTests.Toast("缓存已清除");
        Assert.False(System.IO.File.Exists(cached));
        // AboutMe's phone icon must open a tel: URL.
        App.Run("click ClearCache/Bg/OffBtn", "click PersonalCenter/topBar/BackBtn", "click MainScene/Personal/Bg/buttonGroup/AboutMe", "click AboutMe/Bottom/PhoneIco");
        Assert.StartsWith("tel:", Application.OpenedUrls.Last());
        App.Run("click AboutMe/topBar/BackBtn");
        Assert.True(App.Shown("MainScene"));
    }
}
