/*
 * Drives the editor end to end through App. Each test opens a new house as the host would, then
 * feeds touches, clicks and host messages through App.Run and checks the house model the editor
 * builds. The helpers here are also used by EditTests and ModeTests. Screen points come from the
 * 2D camera's WorldToScreenPoint, so positions are given in metres on the x, z ground plane, and
 * rooms run downward to lower z. Driver and Level are read afresh on every use, so after App.Start
 * they reach the newly built driver and house rather than the last test's.
 */
using System.IO;
using System.Linq;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;
using UnityEngine;
using Xunit;

/// <summary>The editor as the Android host opens it, driven by touches and the calls its buttons make.</summary>
public class DrawTests
{
    /// <summary>
    /// Path prefix of the editor's menu objects as click commands name them; tests append a panel
    /// and button path.
    /// </summary>
    internal const string Menu = "3DUI(Clone)/ScreenUIRoot/Menu/";

    /// <summary>
    /// Read on each use and never cached, because App.Start rebuilds the scene and with it the
    /// driver between tests.
    /// </summary>
    internal static HouseDriver Driver => Singleton<HouseDriver>.Instance;

    /// <summary>
    /// The level the house currently shows; walls, vertices, rooms and components are all checked
    /// on it.
    /// </summary>
    internal static Level Level => HouseHelper.House.FindCurrentLevel();

    /// <summary>The host opens the editor on a new house (type 10000) for a user past the guide.</summary>
    internal static void OpenNewHouse()
    {
        // Preferences are cleared by the default fresh start, and embedded: true is passed on to
        // the scene load.
        App.Start(embedded: true);
        // The host's user message comes before the open, so a user is set when the house opens.
        App.Run("send MsgManager getUserInfo {\"id\":\"u1\",\"phone\":\"13800000000\"}");
        // Set before Open so the guide status is in place when the editor opens; the guide test
        // shows a new user without it getting the guide.
        ZHousePlayfabsDataClass.SetUserGuidStaus(0);
        Open("{\"type\":\"10000\",\"data\":\"\"}");
    }

    internal static void Open(string message)
    {
        // The message goes through a file in the app's data folder and OpenUnity is sent its path;
        // 30 frames then let the editor build the house before the caller asserts.
        string file = Path.Combine(Application.persistentDataPath, "open.json");
        File.WriteAllText(file, message);
        App.Run("send MsgManager OpenUnity " + file, "frames 30");
    }

    /// <summary>
    /// Maps a ground point at height 0 to screen pixels through the 2D plan camera. OnScreen(1, 2)
    /// lies off every room drawn here, and the tests tap it to end placing or editing.
    /// </summary>
    internal static Vector3 OnScreen(float x, float z) => Driver.CMgr.Camera2D.WorldToScreenPoint(new Vector3(x, 0, z));

    /// <summary>A finger drag from a to b, then the view's animations end.</summary>
    internal static void Drag(Vector3 a, Vector3 b)
    {
        // c is 12 pixels from a toward b, so the finger moves a little before the midpoint and the
        // end. For a = (0, 0) and b = (100, 0), the moves go to (12, 0), (50, 0) and (100, 0).
        Vector3 c = a + (b - a).normalized * 12, m = (a + b) / 2;
        App.Run($"touch down {a.x} {a.y}", $"touch move {c.x} {c.y}", $"touch move {m.x} {m.y}", $"touch move {b.x} {b.y}", $"touch up {b.x} {b.y}", "frames 60");
    }

    /// <summary>
    /// A press and lift on one point with no move between, then 60 frames for the result to settle.
    /// </summary>
    internal static void Tap(Vector3 p) => App.Run($"touch down {p.x} {p.y}", $"touch up {p.x} {p.y}", "frames 60");

    /// <summary>Draws walls from the draw point through the corners (x, z pairs, metres).</summary>
    internal static void Draw(params float[] xz)
    {
        // Each pair is one drag from the current draw point, which moves to the end of each wall
        // drawn, so the pairs chain into connected walls.
        for (int i = 0; i < xz.Length; i += 2)
            Drag(Driver.CMgr.Camera2D.WorldToScreenPoint(Driver.HMgr.GetDrawPointController().DrawPoint.Center), OnScreen(xz[i], xz[i + 1]));
    }

    /// <summary>A 2 m x 3 m room drawn from the draw point at (0, -3.5).</summary>
    internal static void DrawRoom() => Draw(0, -0.5f, 2, -0.5f, 2, -3.5f, 0, -3.5f);

    /// <summary>
    /// Opens the catalogue with DrawUI's Components button, picks the item's page and drags the item (named by its
    /// ComponentEnum, or by its Component_ID for the template table's) to x, z.
    /// </summary>
    internal static void Place(ComponentEnum type, float x, float z)
    {
        const string Catalogue = "3DUI(Clone)/ScreenUIRoot/Menu/DrawUI/NewComponents/";
        // Values above 99 are looked up by their number and the rest by the enum name. A member
        // whose value is 1200 would be found as the button "1200".
        string name = (int)type > 99 ? ((int)type).ToString() : type.ToString();
        App.Run("click 3DUI(Clone)/ScreenUIRoot/Menu/DrawUI/Components", "frames 30");
        // Inactive buttons are searched too, since the item may sit on a page not yet shown. The
        // item's parent names the page whose tab is clicked next.
        Transform item = GameObject.Find(Catalogue + "ClassificationView/Content").GetComponentsInChildren<UnityEngine.UI.Button>(true).First(b => b.name == name).transform;
        App.Run("click " + Catalogue + "ClassificationPanel/content/" + item.parent.name, "frames 30");
        // The drag starts at the item's place under the UI camera and ends at the target less
        // Global3D.AlignOffset, the same correction used when the hint is dragged onto a wall.
        Drag(UIManager.Instance.UICamera.WorldToScreenPoint(item.position), OnScreen(x, z) - Global3D.AlignOffset);
    }

    [Fact]
    public void HostCreateHouseOpensTheEditorOnAnEmptyHouse()
    {
        OpenNewHouse();
        Assert.True(App.Shown("Draw3D"));
        Assert.Equal(ViewMode.Draw, Global3D.mode);
        // The native parameters still read as a create. The draw point is still at the model's
        // initial point because nothing has been drawn.
        Assert.True(MessageUtility.NativeParam.IsCreate());
        Assert.Empty(Level.Walls);
        Assert.Equal(HouseDrawingModel.InitDrawPoint, Driver.HMgr.GetDrawPointController().DrawPoint.Center);
    }

    [Fact]
    public void ControllerFactoryMakesEachModelsControllerByClassName()
    {
        OpenNewHouse();
        var wall = ControllerFactory.Create(new WallBase(Vector3.zero, Vector3.right));
        var door = ControllerFactory.Create(HouseComponentFactory.Create(ComponentEnum.DoubleOpenDoor));
        var bed = ControllerFactory.Create(HouseComponentFactory.Create(ComponentEnum.PlatformBed));
        // A wall model gets WallBaseController and the DoubleOpenDoor model gets its own
        // controller. The bed, whose model is a FurnitureStyle, gets FurnitureController.
        Assert.IsType<WallBaseController>(wall);
        Assert.IsType<DoubleOpenDoorController>(door);
        Assert.IsType<DoubleOpenDoor>(door.Model);
        Assert.IsType<FurnitureController>(bed);
        Assert.IsType<FurnitureStyle>(bed.Model);
        // Create also registers the controller in HMgr.ComponentControllers under its model, so
        // the same instance is found there.
        Assert.Same(door, Driver.HMgr.ComponentControllers[door.Model]);
    }

    [Fact]
    public void DrawnWallsCloseIntoAnLShapedRoom()
    {
        OpenNewHouse();
        // Six corners in an L. The top part is 2 m wide down to z = -2, the leg 1 m wide down to z
        // = -3.5, and the last wall closes back at the draw point.
        Draw(0, -0.5f, 2, -0.5f, 2, -2, 1, -2, 1, -3.5f, 0, -3.5f);
        Assert.Equal(6, Level.Walls.Count);
        var room = (RoomController)Assert.Single(Driver.RMgr.Controllers.Values);
        // The inner area is two rectangles, 1.7 × 1.1 plus 0.7 × 1.5, which is 2.92 m².
        Assert.Equal(1.7f * 1.1f + 0.7f * 1.5f, room.CalculateArea(), 3);
        // A point at x = 0.1 counts as inside and one at x = 0.09 does not, so the room's edge
        // there lies between them. (1.5, -3) lies in the notch cut out of the L.
        Assert.True(room.PointInInRoom(new Vector3(0.1f, 0, -2), true));
        Assert.False(room.PointInInRoom(new Vector3(0.09f, 0, -2), true));
        Assert.False(room.PointInInRoom(new Vector3(1.5f, 0, -3), true));
    }

    [Fact]
    public void ASecondRoomStartsFromTheHintDroppedOnTheFirstRoomsWall()
    {
        OpenNewHouse();
        DrawRoom();
        // The hint StaticPointUI shows is dragged onto the first room's left wall at z = -2, and
        // it becomes the new draw point.
        Drag(Driver.CMgr.Camera2D.WorldToScreenPoint(StaticPointUI.Instance.transform.position), OnScreen(0, -2) - Global3D.AlignOffset);
        Assert.Equal(new Vector3(0, 0, -2), Driver.HMgr.GetDrawPointController().DrawPoint.Center);
        // Three walls go from (0, -2) out to x = -1.5, down, and back to the first room's corner
        // at (0, -3.5), closing a second room that shares the wall.
        Draw(-1.5f, -2, -1.5f, -3.5f, 0, -3.5f);
        Assert.Equal(2, Driver.RMgr.Controllers.Count);
    }

    [Fact]
    public void AVertexIsFoundWithinOneMillimetreOnly()
    {
        OpenNewHouse();
        DrawRoom();
        Vertex v = Level.Vertices.First();
        // The offset is 0.9 mm on both x and z, about 1.27 mm in all, and the vertex is still
        // found. 1.1 mm on x alone misses, so the 1 mm bound holds per coordinate, not on the
        // distance.
        Assert.Same(v, Level.GetVertex(v.P + new Vector3(0.0009f, 0, -0.0009f)));
        Assert.Null(Level.GetVertex(v.P + new Vector3(0.0011f, 0, 0)));
    }

    [Fact]
    public void ADoorPlacedOnAWallSplitsItAroundTheDoor()
    {
        OpenNewHouse();
        DrawRoom();
        // The bottom wall is the only one with both ends below z = -3. Its length is kept to check
        // the pieces against.
        float length = Level.Walls.Single(w => w.V1.P.z < -3 && w.V2.P.z < -3).GetLength();
        Place(ComponentEnum.DoorBase, 1, -3.5f);
        Assert.Equal(ViewMode.Edit, Global3D.mode);
        Tap(OnScreen(1, 2));
        var door = (BoundComponent)Level.HouseComponents.Single(c => c.Type == ComponentEnum.DoorBase);
        // Four walls become five: the bottom one is cut into two pieces, one on each side of the
        // door.
        Assert.Equal(5, Level.Walls.Count);
        var pieces = Level.Walls.Where(w => w.V1.P.z < -3 && w.V2.P.z < -3).ToList();
        Assert.Equal(2, pieces.Count);
        float half = door.Size.x / 2, gapFrom = door.Center.x - half, gapTo = door.Center.x + half;
        // Each piece must end at or before the door's left edge or begin at or after its right
        // edge, with 1 mm of slack, so no piece runs through the opening.
        Assert.All(pieces, w => Assert.True(Mathf.Max(w.V1.P.x, w.V2.P.x) <= gapFrom + 0.001f || Mathf.Min(w.V1.P.x, w.V2.P.x) >= gapTo - 0.001f));
        Assert.Equal(length - door.Size.x, pieces.Sum(w => w.GetLength()), 3);
    }

    [Fact]
    public void AMovedPillarGoesBackOnUndo()
    {
        OpenNewHouse();
        DrawRoom();
        Place(ComponentEnum.PillarBase, 1, -2);
        Tap(OnScreen(1, 2));
        var pillar = Level.HouseComponents.OfType<PillarBase>().Single();
        Vector3 at = pillar.Center, screen = Driver.CMgr.Camera2D.WorldToScreenPoint(at);
        // The first tap selects the pillar; only then does a drag from the same point move it.
        Tap(screen);
        // The move is (0.4, -0.5), about 0.64 m, so the check for more than 0.3 m shows the move
        // took.
        Drag(screen, OnScreen(at.x + 0.4f, at.z - 0.5f));
        Assert.True(Vector3.Distance(at, Level.HouseComponents.OfType<PillarBase>().Single().Center) > 0.3f);
        App.Run("click " + Menu + "DrawUI/Undo");
        Assert.Equal(at, Level.HouseComponents.OfType<PillarBase>().Single().Center);
    }

    [Fact]
    public void AnUndoneWallComesBackOnRedo()
    {
        OpenNewHouse();
        Draw(0, -0.5f, 2, -0.5f);
        // Each wall is kept as the text of its two end points, in list order, to compare after the
        // redo.
        string[] walls = Level.Walls.Select(w => w.V1.P + " " + w.V2.P).ToArray();
        App.Run("click " + Menu + "DrawUI/Undo");
        Assert.Single(Level.Walls);
        App.Run("click " + Menu + "DrawUI/Redo");
        Assert.Equal(walls, Level.Walls.Select(w => w.V1.P + " " + w.V2.P));
        // Drawing resumes from the restored end at (2, -0.5), which gives a third wall.
        Draw(2, -2);
        Assert.Equal(3, Level.Walls.Count);
    }

    [Fact]
    public void WallsDrawnAfterChoosingTheThickness120CloseARoomThatThick()
    {
        OpenNewHouse();
        App.Run("click " + Menu + "WallTicknessSettingUI/ToggleGroupPanel/120");
        DrawRoom();
        Assert.Equal(4, Level.Walls.Count);
        // Every wall takes the chosen 0.12 m, and the walls still close into a single room.
        Assert.All(Level.Walls, w => Assert.Equal(0.12f, w.Tickness, 3));
        Assert.Single(Driver.RMgr.Controllers);
    }

    /// <summary>The laser meter's length moves the draw point to the wall's new end, where the next wall starts.</summary>
    [Fact]
    public void AWallGivenItsLengthByTheLaserMeterIsDrawnOnFromItsNewEnd()
    {
        OpenNewHouse();
        Draw(0, -0.5f);
        // The meter's reading arrives as a host message in metres; 2.45 becomes an in-wall length
        // of 2450 mm.
        App.Run("send Init/BlueCall BlueToothDistance 2.45", "frames 30");
        Assert.Equal(2450, Level.Walls.Single().GetInWallLength());
        // The drag starts at z = -1.05, which is -3.5 + 2.45. Both walls' upper ends must then lie
        // between -1.15 and -1.05, so the first wall's end moved down from -0.5.
        Drag(OnScreen(0, -1.05f), OnScreen(2, -1.05f));
        Assert.Equal(2, Level.Walls.Count);
        Assert.All(Level.Walls, w => Assert.InRange(Mathf.Max(w.V1.P.z, w.V2.P.z), -1.15f, -1.05f));
    }

    /// <summary>The meter sends metres with a point whatever the phone's language, so a German phone reads 2.45 as 2450 mm too.</summary>
    [Fact]
    public void TheLaserMetersLengthIsReadAlikeOnAPhoneInGerman()
    {
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        // In de-DE the comma is the decimal mark and the point groups digits, so a parse bound to
        // the current culture would not read 2.45.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try
        {
            OpenNewHouse();
            Draw(0, -0.5f);
            App.Run("send Init/BlueCall BlueToothDistance 2.45", "frames 30");
            Assert.Equal(2450, Level.Walls.Single().GetInWallLength());
        }
        finally
        {
            // Restored in finally so a failed assert does not leave German as the culture for the
            // tests that run after this one.
            System.Globalization.CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void TheGuideGoesOnToItsEndAndAgainOrIsSkippedAndANewUserCanDeclineIt()
    {
        const string Guide = Menu + "UserGuid/";
        // OpenNewHouse is not used here: the guide status is left unset so the guide runs.
        App.Start(embedded: true);
        App.Run("send MsgManager getUserInfo {\"id\":\"u1\",\"phone\":\"13800000000\"}");
        Open("{\"type\":\"10001\",\"data\":\"\"}");
        // Clicks the go-on button of steps 0 to 19 in turn; after that the guide must be closed.
        for (int i = 0; i < 20; i++) App.Run("click " + Guide + "Bg/" + i + "/GoonBut");
        Assert.False(UserGuide.Instance.IsActive());
        Open("{\"type\":\"10001\",\"data\":\"\"}"); // a second time it goes on past step 0 too
        App.Run("click " + Guide + "Bg/0/GoonBut");
        Assert.True(UserGuide.Instance.BgObj.Find("1").gameObject.activeSelf);
        // Skipping on step 1 closes the guide but does not mark it over.
        App.Run("click " + Guide + "Bg/1/SkipBut");
        Assert.False(UserGuide.Instance.IsActive());
        Assert.False(ZHousePlayfabsDataClass.GetUserGuidOver());
        // A fresh start clears preferences, so the next user starts with no guide status.
        App.Start(embedded: true);
        App.Run("send MsgManager getUserInfo {\"id\":\"u2\",\"phone\":\"13800000002\"}");
        Open("{\"type\":\"10000\",\"data\":\"\"}");
        Assert.True(UserGuide.Instance.IsActive());
        // Choosing not to show it on the first step and confirming closes the guide and marks it
        // over.
        App.Run("click " + Guide + "Bg/0/NoShowFirst", "click " + Guide + "FirstStepPage/PageBg/OK");
        Assert.False(UserGuide.Instance.IsActive());
        Assert.True(ZHousePlayfabsDataClass.GetUserGuidOver());
    }

    [Fact]
    public void ASavedHouseOpensAgainAndExportsItsWallsToDxf()
    {
        OpenNewHouse();
        DrawRoom();
        string[] walls = Level.Walls.Select(w => w.V1.P + " " + w.V2.P).ToArray();
        // Back, then the host's save request: the editor empties the level and writes the house
        // message to msg.txt in the data folder.
        App.Run("click Draw3D/Title/BackBtn", "send MsgManager SaveHouseData");
        Assert.Empty(Level.Walls);
        string saved = File.ReadAllText(Path.Combine(Application.persistentDataPath, "msg.txt"));
        Assert.Contains("\"type\":\"10002\"", saved); // the host gets no create type back
        // The saved message, fed back as an open, must give the same walls in the same order and
        // one room again.
        Open(saved);
        Assert.Equal(walls, Level.Walls.Select(w => w.V1.P + " " + w.V2.P));
        Assert.Single(Driver.RMgr.Controllers);
        string dxf = HouseHelper.ToDXF("design", "community");
        // In DXF a 0 code starts an entity and an 8 code gives its layer, so this counts POLYLINE
        // entities on layer WALL, one per wall.
        Assert.Equal(4, dxf.Split("0\nPOLYLINE\n8\nWALL\n").Length - 1);
        // Group codes 10 and 20 are a vertex's X and Y. X 1900 and Y -500 show the export is in
        // millimetres, with the plan's z as Y.
        Assert.Contains("10\n1900\n20\n-500\n", dxf);
    }
}
