/*
 * Drives the app through App.Start and scripted input, then checks which screen is shown: a fresh
 * start lands on HomePage, a stored user with a non-fresh start lands on MainScene, and the login
 * button opens Login while Escape goes back.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstStartShowsHomePageAndAStoredUserStartsAtMainScene()
    {
        App.Start();
        Assert.True(App.Shown("HomePage"));
        Assert.False(App.Shown("MainScene"));

        // The non-fresh start below is expected to find this saved user.
        ZHousePlayfabsDataClass.userInfoSave(new userInfoClass { id = "u1", phone = "13800000000" });
        App.Start(fresh: false);
        Assert.True(App.Shown("MainScene"));
        Assert.False(App.Shown("HomePage"));
    }

    [Fact]
    public void LoginHidesHomePageAndBackReturns()
    {
        App.Start();
        App.Run("click HomePage/LoginButton");
        Assert.True(App.Shown("Login"));
        Assert.False(App.Shown("HomePage"));
        App.Run("key Escape");
        Assert.True(App.Shown("HomePage"));
        Assert.False(App.Shown("Login"));
    }
}
