using System.Linq;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;
using UnityEngine;
using Xunit;

/// <summary>The editor's view modes as its mode panel switches them, on a room drawn as DrawTests draws it.</summary>
public class ModeTests
{
    const string Panel = "click 3DUI(Clone)/ScreenUIRoot/Menu/ModePanelUI/";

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
        DrawTests.Tap(DrawTests.OnScreen(1.8f, -3.4f));
        VerticalUI ui = UIManager.Instance.VertiaclUI;
        Assert.True(ui.gameObject.activeSelf);
        Vector2 wall = ui.rects[0].sizeDelta, shown = ui.rects.Last().sizeDelta;
        Assert.Equal(2, ui.rects.Count);
        Assert.Equal(1.7f / 2.8f, wall.x / wall.y, 3);
        Assert.Equal(door.Size.x / 1.7f, shown.x / wall.x, 3);
        Assert.Equal(door.Size.y / 2.8f, shown.y / wall.y, 3);
    }

    [Fact]
    public void SunshineAnalysisOpensOnlyForAUserWhoPaidForIt()
    {
        DrawTests.OpenNewHouse();
        DrawTests.DrawRoom();
        int calls = AndroidHost.Calls.Count;
        SwitchTo("SunshineAnalysis");
        SwitchTo("Handpainted");
        SwitchTo("PlanLayout"); // locked: the tap passes through, the panel stays open
        App.Run(Panel + "MoreMode");
        Assert.Equal(ViewMode.Draw, Global3D.mode);
        string[] sent = AndroidHost.Calls.Skip(calls).Select(c => c.Method + " " + string.Join(",", c.Args)).ToArray();
        Assert.Contains("umEvent um_unlockRizhao_unity", sent);
        Assert.Contains("umEvent um_unlockShouhui_unity", sent);
        Assert.Equal("0002", MsgManager.instant.ExitMsg.JumpViewId);

        App.Run("send MsgManager getUserInfo {\"id\":\"u1\",\"phone\":\"13800000000\",\"operationDTOList\":[{\"url\":\"/zhouse/solar\"}]}");
        SwitchTo("SunshineAnalysis");
        Assert.Equal(ViewMode.Draw, Global3D.mode);
        CompassMgr.Instance.GetComponentInChildren<MyCompass>().downHandle();
        App.Run("frames 60");
        Assert.Equal(ViewMode.SunshineAnalysis, Global3D.mode);
        Assert.NotEqual(Quaternion.identity, Global3D.DirectionLight.rotation);
        SwitchTo("Draw");
        Assert.Equal(Quaternion.identity, Global3D.DirectionLight.rotation);
    }
}
