/*
 * Switches the editor's view modes on a drawn room and checks what each mode shows or sends.
 * SwitchTo opens the mode panel with MoreMode, clicks the named mode and waits 60 frames. The
 * constants hold the click prefixes of the mode panel, the compass, the suspended-ceiling panel
 * and the walk controls. Calls to the Android host are read from AndroidHost.Calls after skipping
 * those counted before the step, so only the step's own calls are checked.
 */
using System.IO;
using System.Linq;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;
using UnityEngine;
using Xunit;

/// <summary>The editor's view modes as its mode panel switches them, on a room drawn as DrawTests draws it.</summary>
public class ModeTests
{
    const string Panel = "click 3DUI(Clone)/ScreenUIRoot/Menu/ModePanelUI/";
    const string Compass = "click 3DUI(Clone)/ScreenUIRoot/Menu/CompassParent(Clone)/Compass/";
    const string Ceiling = "click 3DUI(Clone)/ScreenUIRoot/Menu/SuspendedCeilingUI/";
    const string Walk = "click PlayerControlUIRoot/PlayerControlUI/";

    static void SwitchTo(string mode) => App.Run(Panel + "MoreMode", Panel + "ModePanel/Group/" + mode, "frames 60");

    [Fact]
    public void TheVerticalViewOfAWallPieceShowsTheWholeWallWithItsDoor()
    {
        DrawTests.OpenNewHouse();
        DrawTests.DrawRoom();
        DrawTests.Place(ComponentEnum.DoorBase, 1, -3.5f);
        DrawTests.Tap(DrawTests.OnScreen(1, 2));
        var door = HouseHelper.House.FindCurrentLevel().HouseComponents.OfType<BoundComponent>().Single();
        SwitchTo("Vertical");
        Assert.Equal(ViewMode.Vertical, Global3D.mode);
        // A tap near the bottom wall's right end, on the piece right of the door, opens the
        // vertical view.
        DrawTests.Tap(DrawTests.OnScreen(1.8f, -3.4f));
        VerticalUI ui = UIManager.Instance.VertiaclUI;
        Assert.True(ui.gameObject.activeSelf);
        Vector2 wall = ui.rects[0].sizeDelta, shown = ui.rects.Last().sizeDelta;
        Assert.Equal(2, ui.rects.Count);
        // The first rect has the 1.7 : 2.8 ratio of the wall's length to its height, and the last
        // takes the door's share of each side. So the view spans the whole wall, not just the
        // tapped piece.
        Assert.Equal(1.7f / 2.8f, wall.x / wall.y, 3);
        Assert.Equal(door.Size.x / 1.7f, shown.x / wall.x, 3);
        Assert.Equal(door.Size.y / 2.8f, shown.y / wall.y, 3);
    }

    [Fact]
    public void TheVerticalViewTilesTheWallTextureOverTheWallSize()
    {
        DrawTests.OpenNewHouse();
        DrawTests.DrawRoom();
        SwitchTo("Vertical");
        DrawTests.Tap(DrawTests.OnScreen(1.8f, -3.4f));
        VerticalUI ui = UIManager.Instance.VertiaclUI;
        Vector2 wall = ui.rects[0].sizeDelta;
        Vector2 tiles = ui.transform.Find("ComParent/Wall").GetComponent<UnityEngine.UI.Image>().material.GetTextureScale("_MainTex");
        // The texture repeats once per 128 units of rect size, so a rect 384 wide tiles 3 times.
        Assert.Equal(wall.x / 128, tiles.x, 3);
        Assert.Equal(wall.y / 128, tiles.y, 3);
    }

    [Fact]
    public void SunshineAnalysisOpensOnlyForAUserWhoPaidForIt()
    {
        DrawTests.OpenNewHouse();
        DrawTests.DrawRoom();
        int calls = AndroidHost.Calls.Count;
        // Without the paid operation neither mode opens, and each sends its own event to the host.
        SwitchTo("SunshineAnalysis");
        SwitchTo("Handpainted");
        SwitchTo("PlanLayout"); // locked: the tap passes through, the panel stays open
        App.Run(Panel + "MoreMode");
        Assert.Equal(ViewMode.Draw, Global3D.mode);
        string[] sent = AndroidHost.Calls.Skip(calls).Select(c => c.Method + " " + string.Join(",", c.Args)).ToArray();
        Assert.Contains("umEvent um_unlockRizhao_unity", sent);
        Assert.Contains("umEvent um_unlockShouhui_unity", sent);
        Assert.Equal("0002", MsgManager.instant.ExitMsg.JumpViewId);

        // The same user again, now with the operation whose url lets sunshine analysis open.
        App.Run("send MsgManager getUserInfo {\"id\":\"u1\",\"phone\":\"13800000000\",\"operationDTOList\":[{\"url\":\"/zhouse/solar\"}]}");
        SwitchTo("SunshineAnalysis");
        // The mode waits for the compass; only Done switches it.
        Assert.Equal(ViewMode.Draw, Global3D.mode);
        App.Run(Compass + "Done", "frames 60");
        Assert.Equal(ViewMode.SunshineAnalysis, Global3D.mode);
        // Sunshine mode turns the directional light, and switching to Draw sets it back to
        // identity.
        Assert.NotEqual(Quaternion.identity, Global3D.DirectionLight.rotation);
        SwitchTo("Draw");
        Assert.Equal(Quaternion.identity, Global3D.DirectionLight.rotation);
    }

    [Fact]
    public void TheHeadingTheCompassIsTurnedToGoesToTheHostOnBack()
    {
        DrawTests.OpenNewHouse();
        DrawTests.DrawRoom();
        App.Run("click Draw3D/Title/BackBtn", "send MsgManager SaveHouseData");
        // The saved message is reopened with its type changed to 10004.
        DrawTests.Open(File.ReadAllText(Path.Combine(Application.persistentDataPath, "msg.txt")).Replace("\"type\":\"10002\"", "\"type\":\"10004\""));
        int calls = AndroidHost.Calls.Count;
        // The compass is set to 90 before Done, and Back sends the heading to the host.
        App.Run("compass 90", "frames 60", Compass + "Done", "click Draw3D/Title/BackBtn");
        AndroidCall save = AndroidHost.Calls.Skip(calls).Single(c => c.Method == "saveOrientation");
        // saveOrientation's first argument is JSON whose orientation field must read 90 to within
        // 1.
        Assert.Equal(90, float.Parse(JsonUtility.FromJson<OrientationClass>((string)save.Args[0]).orientation), 1);
    }

    [Fact]
    public void ACeilingDraggedFromTheCatalogueIntoARoomIsAddedUndoneRedoneAndItsDeleteUndone()
    {
        DrawTests.OpenNewHouse();
        DrawTests.Draw(0, -0.5f, 2.5f, -0.5f, 2.5f, -3.5f, 0, -3.5f); // wider than the 2 m ceiling
        SwitchTo("SuspendedCeiling");
        Vector3 p = DrawTests.OnScreen(1.2f, -2) - Global3D.AlignOffset;
        // The catalogue item is pressed at fixed pixels (180, 516), moved a little, then dragged
        // into the room at (1.2, -2).
        App.Run(Ceiling + "Components", "frames 30", "touch down 180 516", "touch move 200 540", $"touch move {p.x} {p.y}", $"touch up {p.x} {p.y}", "frames 30");
        BoundComponent Added() => DrawTests.Level.HouseComponents.OfType<BoundComponent>().SingleOrDefault(c => c.Type == ComponentEnum.FURNITURE_SUSPENDED_CEILING);
        Assert.Equal(1.2f, Added().Center.x, 3);
        Assert.Equal(-2f, Added().Center.z, 3);
        DrawTests.Tap(DrawTests.OnScreen(0.6f, -2.6f)); // the dropped ceiling is selected: a tap on it opens its keypad at the first margin
        string key = "click 3DUI(Clone)/ScreenUIRoot/Menu/Numkey/Number/";
        App.Run(key + "Key/3", key + "Key/0", key + "Key/0", key + "OK", "frames 30"); // 300 mm
        // 300 on the keypad sets the first margin, ChildSizeUP, to 0.3 m.
        Assert.Equal(0.3f, ((Furniture)Added()).ChildSizeUP, 3);
        DrawTests.Tap(DrawTests.OnScreen(1.2f, 0.5f)); // a tap off the house closes the keypad
        App.Run(Ceiling + "Undo");
        Assert.Null(Added());
        App.Run(Ceiling + "Redo");
        Assert.NotNull(Added());
        Assert.Equal(0.3f, ((Furniture)Added()).ChildSizeUP, 3); // the redone ceiling keeps its keypad margin
        DrawTests.Tap(DrawTests.OnScreen(1.2f, -2));
        // The ceiling, selected by a tap at its centre, is removed through the delete button and
        // the message box.
        App.Run("click 3DUI(Clone)/ScreenUIRoot/Menu/ComponentDelete", "click 3DUI(Clone)/ScreenUIRoot/Menu/MessageBox/Background/Ok", "frames 30");
        Assert.Null(Added());
        // The delete is undone, and the house is saved and reopened so the ceiling is looked for
        // in the saved house.
        App.Run(Ceiling + "Undo", "click Draw3D/Title/BackBtn", "send MsgManager SaveHouseData");
        DrawTests.Open(File.ReadAllText(Path.Combine(Application.persistentDataPath, "msg.txt")));
        Assert.NotNull(Added());
    }

    static void WalkInARoom()
    {
        DrawTests.OpenNewHouse();
        DrawTests.DrawRoom();
        // Wander mode drives the player camera; 120 frames let the switch finish.
        App.Run("click 3DUI(Clone)/ScreenUIRoot/Menu/ViewModeUI/ViewModeTitle/ToggleGroup/Wander", "frames 120");
    }

    [Fact]
    public void TheJoystickWalksTheCameraADragTurnsItAndTheBigMapOpensAndCloses()
    {
        WalkInARoom();
        Transform eye = DrawTests.Driver.CMgr.CameraPlayer.transform;
        Vector3 at = eye.position;
        // The stick, pushed 100 pixels up, moves the camera more than 1 unit along +z with no
        // change in x.
        App.Run("touch down 200 200", "touch move 200 260", "touch move 200 300", "frames 30", "touch up 200 300"); // the stick pushed up
        Assert.True(eye.position.z - at.z > 1);
        Assert.Equal(at.x, eye.position.x, 3);
        // A 200-pixel drag to the left turns the camera to a yaw between 1 and 90 degrees.
        App.Run("touch down 800 1200", "touch move 700 1200", "touch move 600 1200", "touch up 600 1200", "frames 60");
        Assert.InRange(eye.eulerAngles.y, 1, 90);
        Canvas map = GameObject.Find("PlayerControlUIRoot/PlayerControlUI/LittleMap/AllRoomCanvas").GetComponent<Canvas>();
        // ShowMap enables the big map's canvas, and its close button disables it again.
        App.Run(Walk + "LittleMap/ShowMap");
        Assert.True(map.enabled);
        App.Run(Walk + "LittleMap/AllRoomCanvas/SelectPoint/LittleMapAllRoom/CloseButton");
        Assert.False(map.enabled);
    }

    [Fact]
    public void TheGyroscopeLookSendsAnUnpaidUserToThePurchasePage()
    {
        WalkInARoom();
        int calls = AndroidHost.Calls.Count;
        // For an unpaid user the gyroscope button sends an event to the host and sets the exit
        // jump id. Gyroscope control stays off.
        App.Run(Walk + "LightControl");
        Assert.Equal("0001", MsgManager.instant.ExitMsg.JumpViewId);
        Assert.Contains(AndroidHost.Calls.Skip(calls), c => c.Method == "umEvent" && (string)c.Args[0] == "um_unlockTuoluoyi_unity");
        Assert.False(Singleton<GyroscopeControl>.Instance.GyroscopeControlSwitch);
    }
}
