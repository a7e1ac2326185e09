/*
 * Opens a new house and draws the 2 m × 3 m room with DrawTests' helpers, brought in by the using
 * static line. It then changes the house as a user does: a double tap opens a selection's panel,
 * numbers go in through the on-screen keypad, and a held touch followed by the message box's Ok
 * deletes. Each test reads the model back after the UI steps, and several save and reopen, or undo
 * and redo, to show the edit lasts. Level is written as DrawTests.Level because the bare name
 * would also reach the Level type of the models namespace.
 */
using System.IO;
using System.Linq;
using QuateDor.ZHouse.Models;
using UnityEngine;
using Xunit;
using static DrawTests;

/// <summary>Edits of a drawn house through the editor's own panels, touches and keypad.</summary>
public class EditTests
{
    const string Menu = "3DUI(Clone)/ScreenUIRoot/Menu/";

    /// <summary>Taps twice: the first selects, the second opens the selection's edit panel.</summary>
    static void Edit(Vector3 p)
    {
        Tap(p);
        Tap(p);
    }

    static void Keypad(string digits)
    {
        // Each character clicks the key of the same name. OK then commits the number to whichever
        // field the open keypad edits, and 30 frames let the model update.
        foreach (char c in digits) App.Run("click " + Menu + "Numkey/Number/Key/" + c);
        App.Run("click " + Menu + "Numkey/Number/OK", "frames 30");
    }

    [Fact]
    public void AWallLengthTypedOnTheKeypadMovesTheWallAndItsNeighboursFollow()
    {
        OpenNewHouse();
        DrawRoom();
        // The top wall is the only one with both ends above z = -1.
        WallBase top = DrawTests.Level.Walls.Single(w => w.V1.P.z > -1 && w.V2.P.z > -1);
        Vector3 from = top.V1.P, to = top.V2.P;
        // A double tap at its middle selects the wall and opens its keypad, which edits the length
        // first.
        Edit(OnScreen((from.x + to.x) / 2, from.z));
        Assert.Same(top, ((WallBaseController)SelectHelper.currentEdit).Wall);
        Assert.Equal(1700, top.GetInWallLength());
        Keypad("2000");
        Assert.Equal(2000, top.GetInWallLength());
        // Typing 2000 moves the wall's right end to x = 2.2 while the room keeps four walls. The
        // right wall follows to x = 2.2, and the bottom wall stretches to 2.2 m.
        Assert.Equal(2.2f, Mathf.Max(top.V1.P.x, top.V2.P.x), 3);
        Assert.Equal(4, DrawTests.Level.Walls.Count);
        Assert.Contains(DrawTests.Level.Walls, w => Mathf.Abs(w.V1.P.x - 2.2f) < 0.001f && Mathf.Abs(w.V2.P.x - 2.2f) < 0.001f);
        Assert.Equal(2.2f, DrawTests.Level.Walls.Single(w => w.V1.P.z < -3 && w.V2.P.z < -3).GetLength(), 3);
        // After OK the keypad edits thickness. 300 makes only this wall 0.3 m thick; the other
        // walls keep 0.2 m.
        Keypad("300");
        Assert.Equal(0.3f, top.Tickness, 3);
        Assert.All(DrawTests.Level.Walls.Where(w => w != top), w => Assert.Equal(0.2f, w.Tickness, 3));
    }

    [Fact]
    public void RoomNamesChosenOnThePanelAreKeptInTheSavedHouse()
    {
        OpenNewHouse();
        DrawRoom();
        var room = (RoomController)Driver.RMgr.Controllers.Values.Single();
        // A point near the middle of the room, where its name label is tapped.
        Vector3 label = OnScreen(0.95f, -2);
        Edit(label);
        App.Run("click " + Menu + "RoomEditUI/RoomNameTabUI/CommonRoomNames/主卧");
        Assert.Equal("主卧", room.Room.Name);
        Edit(label);
        // The other-names tab, its custom entry, a typed name and OK set a name of the user's own.
        App.Run("click " + Menu + "RoomEditUI/RoomNameTabUI/Tap/otherRoomName", "click " + Menu + "RoomEditUI/RoomNameTabUI/OtherRoomNames/+自定义",
            "type " + Menu + "RoomEditUI/CustomRoomNameUI/Bg/InputFieldNickName 琴房", "click " + Menu + "RoomEditUI/CustomRoomNameUI/Bg/OKBtn");
        Assert.Equal("琴房", room.Room.Name);
        // Saved and reopened, the single room keeps the custom name.
        App.Run("click Draw3D/Title/BackBtn", "send MsgManager SaveHouseData");
        string saved = File.ReadAllText(Path.Combine(Application.persistentDataPath, "msg.txt"));
        Open(saved);
        Assert.Equal("琴房", Assert.Single(DrawTests.Level.Rooms).Name);
    }

    [Fact]
    public void ALongPressedPillarIsDeletedOnConfirm()
    {
        OpenNewHouse();
        DrawRoom();
        Place(ComponentEnum.PillarBase, 1, -2);
        Tap(OnScreen(1, 2));
        Vector3 p = Driver.CMgr.Camera2D.WorldToScreenPoint(DrawTests.Level.HouseComponents.OfType<PillarBase>().Single().Center);
        // A touch held for 90 frames is a long press. It only asks, so the pillar stays until Ok
        // is clicked.
        App.Run($"touch down {p.x} {p.y}", "frames 90", $"touch up {p.x} {p.y}", "frames 30");
        Assert.Single(DrawTests.Level.HouseComponents.OfType<PillarBase>());
        App.Run("click " + Menu + "MessageBox/Background/Ok", "frames 30");
        Assert.Empty(DrawTests.Level.HouseComponents.OfType<PillarBase>());
        // Deleting the pillar leaves the four walls as they were.
        Assert.Equal(4, DrawTests.Level.Walls.Count);
    }

    /// <summary>A room long-pressed and deleted on confirm takes only its own walls' parts: a curve wall on the next room's wall stays.</summary>
    [Fact]
    public void ADeletedRoomLeavesTheCurveWallOnTheNextRoomsWall()
    {
        OpenNewHouse();
        DrawRoom();
        // As in DrawTests' second-room test, a second room is built to the left, sharing the wall
        // at x = 0.
        Drag(Driver.CMgr.Camera2D.WorldToScreenPoint(StaticPointUI.Instance.transform.position), OnScreen(0, -2) - Global3D.AlignOffset);
        Draw(-1.5f, -2, -1.5f, -3.5f, 0, -3.5f);
        Place(ComponentEnum.CurveWall, -1.5f, -2.75f); // on the second room's outer wall
        Tap(OnScreen(1, 2));
        var curve = Assert.Single(DrawTests.Level.HouseComponents.OfType<CurveWall>());
        Vector3 p = OnScreen(1, -1.5f); // inside the first room
        // A long press inside the first room, then Ok, deletes that room.
        App.Run($"touch down {p.x} {p.y}", "frames 90", $"touch up {p.x} {p.y}", "frames 30", "click " + Menu + "MessageBox/Background/Ok", "frames 30");
        // The one room left holds (-0.75, -2.75), the middle of the second room.
        Assert.True(((RoomController)Assert.Single(Driver.RMgr.Controllers.Values)).PointInInRoom(new Vector3(-0.75f, 0, -2.75f), true));
        Assert.Contains(curve, DrawTests.Level.HouseComponents);
    }

    /// <summary>A beam's floor distance typed on the keypad stays when a later step is undone and redone.</summary>
    [Fact]
    public void ABeamsFloorDistanceFromTheKeypadStaysThroughUndoAndRedo()
    {
        OpenNewHouse();
        DrawRoom();
        Place(ComponentEnum.BeamBase, 1, -3.4f);
        Tap(OnScreen(1, 2));
        var beam = DrawTests.Level.HouseComponents.OfType<BeamBase>().Single();
        Edit(OnScreen(beam.Center.x, beam.Center.z));
        // Tab 5 of the keypad's scroll list picks the field the next entry goes to. 2000 mm there
        // sets the floor distance to 2 m.
        App.Run("click " + Menu + "Numkey/Tap/ScrollView/Viewport/Content/5");
        Keypad("2000");
        Assert.Equal(2f, beam.Distance2Floor, 3);
        Tap(OnScreen(1, 2));
        Place(ComponentEnum.PillarBase, 0.5f, -3f);
        Tap(OnScreen(1, 2));
        Assert.Single(DrawTests.Level.HouseComponents.OfType<PillarBase>());
        // The undo and redo act on the pillar, the last step, and the beam's value must come
        // through both.
        App.Run("click " + Menu + "DrawUI/Undo", "click " + Menu + "DrawUI/Redo");
        Assert.Single(DrawTests.Level.HouseComponents.OfType<PillarBase>());
        Assert.Equal(2f, DrawTests.Level.HouseComponents.OfType<BeamBase>().Single().Distance2Floor, 3);
    }

    [Fact]
    public void AFurnitureFromTheCatalogueStandsInTheRoomWhereItIsDropped()
    {
        OpenNewHouse();
        DrawRoom();
        Place(ComponentEnum.PlatformBed, 1, -2);
        Tap(OnScreen(1, 2));
        var bed = Assert.Single(DrawTests.Level.HouseComponents.OfType<FurnitureStyle>());
        Assert.Equal(ComponentEnum.PlatformBed, bed.Type);
        // The bed's centre is inside the room, and the controller found by its model holds that
        // same model.
        Assert.True(((RoomController)Driver.RMgr.Controllers.Values.Single()).PointInInRoom(bed.Center, true));
        Assert.Same(bed, Driver.HMgr.ComponentControllers[bed].Model);
    }

    [Fact]
    public void The3DViewOrbitsTheHouseUnderAFingerAndSwitchesBack()
    {
        OpenNewHouse();
        DrawRoom();
        const string Modes = Menu + "ViewModeUI/ViewModeTitle/ToggleGroup/";
        // 120 frames give the switch to 3D time to finish its camera move.
        App.Run("click " + Modes + "3D", "frames 120");
        Assert.Equal(ViewMode.View3D, Global3D.mode);
        Camera camera = Driver.CMgr.Camera3D;
        Assert.True(camera.enabled);
        Vector3 target = Global3D.Camera3DTarget.position, before = camera.transform.position;
        Assert.True(Vector3.Distance(QuateDor.ZHouse.Helper.HouseHelper.CalculateHouseCenter(), target) < 0.01f); // from the first switch
        Vector3 a = new Vector3(Screen.width * 0.2f, Screen.height * 0.3f), b = a + Vector3.right * 100;
        // A 100-pixel horizontal drag in the lower left of the screen, with a step at 50 pixels.
        App.Run($"touch down {a.x} {a.y}", $"touch move {a.x + 50} {a.y}", $"touch move {b.x} {b.y}", $"touch up {b.x} {b.y}", "frames 30");
        Assert.True(Vector3.Distance(before, camera.transform.position) > 1);
        // The camera moves more than 1 unit but keeps its distance to the target to two decimals,
        // so it orbits rather than pans or zooms.
        Assert.Equal(Vector3.Distance(before, target), Vector3.Distance(camera.transform.position, target), 2);
        App.Run("click " + Modes + "2D", "frames 120");
        Assert.Equal(ViewMode.Draw, Global3D.mode);
        Assert.Equal(4, DrawTests.Level.Walls.Count);
    }

    [Fact]
    public void ADoorTappedTakesItsWidthFromTheKeypadAndALongPressDeletesItLeavingTheWallWhole()
    {
        OpenNewHouse();
        DrawRoom();
        // The bottom wall's length before the door cuts it.
        float length = DrawTests.Level.Walls.Single(w => w.V1.P.z < -3 && w.V2.P.z < -3).GetLength();
        Place(ComponentEnum.DoorBase, 1, -3.5f);
        Tap(OnScreen(1, 2));
        var door = (BoundComponent)DrawTests.Level.HouseComponents.Single(c => c.Type == ComponentEnum.DoorBase);
        Assert.Equal(5, DrawTests.Level.Walls.Count);
        Vector3 p = OnScreen(door.Center.x, door.Center.z);
        Edit(p);
        // A double tap on the door opens its keypad at the width; 1200 mm makes it 1.2 m wide.
        Keypad("1200");
        Assert.Equal(1.2f, door.Size.x, 3);
        Tap(OnScreen(1, 2));
        // After a tap off the house clears the selection, a long press on the door and Ok delete
        // it.
        App.Run($"touch down {p.x} {p.y}", "frames 90", $"touch up {p.x} {p.y}", "frames 30", "click " + Menu + "MessageBox/Background/Ok", "frames 30");
        Assert.DoesNotContain(door, DrawTests.Level.HouseComponents);
        Assert.Equal(4, DrawTests.Level.Walls.Count);
        // The wall rejoins: four walls again, and the bottom one is as long as before.
        Assert.Equal(length, DrawTests.Level.Walls.Single(w => w.V1.P.z < -3 && w.V2.P.z < -3).GetLength(), 3);
    }
}
