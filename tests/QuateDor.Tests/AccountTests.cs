using System;
using System.IO;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AccountTests
{
    /// <summary>
    /// The limit of 300 goes to PlayerLoop.RunUntil, and a false result fails the test, so a screen
    /// or reply that never arrives ends in a failure rather than an endless wait.
    /// </summary>
    internal static void Until(Func<bool> done) => Assert.True(PlayerLoop.RunUntil(done, 300));

    /// <summary>A table of the server stand-in's data.</summary>
    internal static JsonObject Server(string table) => ((JsonObject)typeof(ZHouseServer.Program).GetField("db", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))[table].AsObject();

    /// <summary>
    /// Passes only when DebugShow is shown with exactly this text, so a toast carrying any other
    /// message keeps it waiting until the limit.
    /// </summary>
    internal static void Toast(string text) => Until(() => App.Shown("DebugShow") && Program.Resolve("DebugShow/Text").GetComponent<Text>().text == text);

    /// <summary>Registers on the Register page with the code the server texted (or the given one); ends at MainScene.</summary>
    internal static void SignUp(string phone, string code = null)
    {
        App.Start();
        App.Run("click HomePage/RegiterButton", "type Register/InputFieldphone " + phone);
        // The code button is pressed only after its label stops being white; the reset page and
        // the code tests wait for the same colour change before they ask for a code.
        Until(() => Program.Resolve("Register/CreatVerifyNo/getVerNumber").GetComponent<Text>().color != Color.white);
        App.Run("click Register/CreatVerifyNo/getVerNumber");
        // The codes table is keyed by phone number, so the test reads the code the server issued
        // instead of waiting for a text message.
        Until(() => Server("codes")[phone] != null);
        App.Run("type Register/InputFieldVerificationCode " + (code ?? (string)Server("codes")[phone]), "type Register/InputFieldPassword secret1", "click Register/RegisterButton");
        // With a code given, the caller checks the result itself, because a wrong code keeps the
        // Register page open and MainScene never appears.
        if (code == null) Until(() => App.Shown("MainScene"));
    }

    /// <summary>
    /// Sends the form and returns; each caller then waits for either MainScene or a toast.
    /// </summary>
    static void LogIn(string phone, string password)
    {
        App.Start();
        App.Run("click HomePage/LoginButton", "type Login/InputFieldNumber " + phone, "type Login/InputFieldPassword " + password, "click Login/LoginButton");
    }

    [Fact]
    public void RegisterThenLogInAndAWrongPasswordIsRefused()
    {
        SignUp("13800000011");
        LogIn("13800000011", "secret1");
        Until(() => App.Shown("MainScene"));
        Assert.Equal("13800000011", ZHousePlayfabsDataClass.userInfoReturn().phone);

        // A wrong password for an existing phone brings the same NoUser message as an unknown
        // user, and the Login page stays open.
        LogIn("13800000011", "secret2");
        Toast(DebugMsg.ReturnDebugMsg(DebugType.NoUser));
        Assert.True(App.Shown("Login"));
        Assert.False(App.Shown("MainScene"));
    }

    [Fact]
    public void AResetPasswordLogsInWhereTheOldOneAndAWrongCodeAreRefused()
    {
        SignUp("13800000017");
        App.Start();
        App.Run("click HomePage/LoginButton", "click Login/ResetPassWord", "type ResetPassWord/InputFieldphone 13800000017");
        Until(() => Program.Resolve("ResetPassWord/CreatVerifyNo/getVerNumber").GetComponent<Text>().color != Color.white);
        App.Run("click ResetPassWord/CreatVerifyNo/getVerNumber");
        Until(() => Server("codes")["13800000017"] != null);
        // The first attempt uses code 1 and is expected to be refused as a wrong verification
        // code.
        App.Run("type ResetPassWord/InputFieldVerificationCode 1", "type ResetPassWord/InputFieldPassword secret2", "click ResetPassWord/ResetButton");
        Toast(DebugMsg.ReturnDebugMsg(DebugType.VerifNoError));
        // Only the code is typed again; the password field still holds secret2 from the refused
        // attempt.
        App.Run("type ResetPassWord/InputFieldVerificationCode " + Server("codes")["13800000017"], "click ResetPassWord/ResetButton");
        Toast("密码修改成功");
        Assert.True(App.Shown("Login"));

        // After the reset, the old password gets the NoUser message and only the new one reaches
        // MainScene.
        LogIn("13800000017", "secret1");
        Toast(DebugMsg.ReturnDebugMsg(DebugType.NoUser));
        LogIn("13800000017", "secret2");
        Until(() => App.Shown("MainScene"));
    }

    [Fact]
    public void AHeadPhotoOutlivesANicknameChangeAndShowsOnASecondPhone()
    {
        SignUp("13800000018");
        var picture = new Texture2D(64, 48);
        string path = Path.Combine(Application.persistentDataPath, "face.png");
        File.WriteAllBytes(path, picture.EncodeToPNG());
        const string Panel = "EditHeadportraitPhoto_Panel";
        // The two send commands deliver the permission answer Y and the path of the PNG just
        // written to the cloned panel object, which then shows its Select and Cancel buttons.
        App.Run("click MainScene/Personal/Bg/buttonGroup/PersonalCenter", "click PersonalCenter/GetPhotoTypeBtn", "click " + Panel + "/LoadDevicePhoto_Panel/OpenDeviceFile_Panel/OpenAlbum_Button",
            "send " + Panel + "(Clone) MerryPermissionCallBack Y", "send " + Panel + "(Clone) GetImagePath " + path);
        Until(() => Program.Resolve(Panel + "/Select&Cancel_Panel").activeSelf);
        App.Run("click " + Panel + "/Select&Cancel_Panel/Select_Button");
        Until(() => !App.Shown(Panel));
        App.Run("click PersonalCenter/ReviseNickNameBtn", "type ReviseNickName/InputFieldNickName Wei", "click ReviseNickName/SureBtn");
        JsonObject user = Server("users")[ZHousePlayfabsDataClass.userInfoReturn().id].AsObject();
        Until(() => (string)user["nickname"] == "Wei");
        var uploaded = new Texture2D(2, 2);
        // The URL stored as headPortrait is downloaded through WWW, whose bytes wait for the
        // request, and it must decode as an image.
        Assert.True(uploaded.LoadImage(new WWW((string)user["headPortrait"]).bytes));

        // The second phone has the account but not the photo.
        Directory.Delete(Path.Combine(Application.persistentDataPath, "ZhouseData", (string)user["id"]), true);
        // With the local ZhouseData folder for this user removed, the photo shown after this login
        // can only come from the server.
        LogIn("13800000018", "secret1");
        Until(() => App.Shown("MainScene"));
        Texture2D shown = Program.Resolve("MainScene/Personal/Bg/photoBg/HeadPortrait").GetComponent<Image>().sprite.texture;
        // The shown sprite must match the uploaded image in width, height and the pixel at (1, 1).
        Assert.Equal((uploaded.width, uploaded.height, uploaded.GetPixel(1, 1)), (shown.width, shown.height, shown.GetPixel(1, 1)));
    }

    [Fact]
    public void AHeadPhotoGoneFromStorageStillLetsTheUserLogIn()
    {
        SignUp("13800000019");
        // The stored photo URL now points at a path on the server that was never uploaded, and
        // login must still reach MainScene with the default text.
        Server("users")[ZHousePlayfabsDataClass.userInfoReturn().id]["headPortrait"] = Environment.GetEnvironmentVariable("ZHOUSE_SERVER") + "/photo/gone.png";
        LogIn("13800000019", "secret1");
        Until(() => App.Shown("MainScene"));
        Assert.Equal("我不相信手掌的纹路，但我相信手指的力量", Program.Resolve("MainScene/BgGroup/ZhouseText").GetComponent<Text>().text);
    }

    [Fact]
    public void AWrongVerificationCodeMakesNoAccount()
    {
        SignUp("13800000015", "1");
        Toast(DebugMsg.ReturnDebugMsg(DebugType.VerifNoError));
        Assert.True(App.Shown("Register"));
        // A refused code creates no user record for the phone.
        Assert.DoesNotContain(Server("users"), u => (string)u.Value["phone"] == "13800000015");
        // No code asked for: a typed 0 is wrong too.
        App.Start();
        App.Run("click HomePage/RegiterButton", "type Register/InputFieldphone 13800000051");
        Until(() => Program.Resolve("Register/CreatVerifyNo/getVerNumber").GetComponent<Text>().color != Color.white);
        // No code was requested for this phone, so even 0 counts as wrong.
        App.Run("type Register/InputFieldVerificationCode 0", "type Register/InputFieldPassword secret1", "click Register/RegisterButton");
        Toast(DebugMsg.ReturnDebugMsg(DebugType.VerifNoError));
        // A right code is dropped with its phone; a phone typed wrong, then right again, takes a code.
        App.Run("click Register/CreatVerifyNo/getVerNumber");
        Until(() => Server("codes")["13800000051"] != null);
        App.Run("type Register/InputFieldVerificationCode " + Server("codes")["13800000051"], "type Register/InputFieldphone 13800000052");
        // The earlier toast has to disappear first; otherwise the next Toast check could pass on
        // the old message still on screen.
        Until(() => !App.Shown("DebugShow"));
        App.Run("click Register/RegisterButton");
        Toast(DebugMsg.ReturnDebugMsg(DebugType.VerifNoError));
        // Typing 123 and then the right phone again clears the old state, and a fresh code request
        // for 13800000052 reaches the server.
        App.Run("type Register/InputFieldphone 123", "type Register/InputFieldphone 13800000052", "click Register/CreatVerifyNo/getVerNumber");
        Until(() => Server("codes")["13800000052"] != null);
        // The prefix 1380000005 covers both 13800000051 and 13800000052, so neither phone may have
        // produced an account.
        Assert.DoesNotContain(Server("users"), u => ((string)u.Value["phone"]).StartsWith("1380000005"));
    }

    [Fact]
    public void AfterAnotherUserRequestsCarryTheNewUsersToken()
    {
        SignUp("13800000013");
        LogIn("13800000013", "secret1");
        Until(() => App.Shown("MainScene"));
        SignUp("13800000014");
        Until(() => ZHousePlayfabsDataClass.TokenReturn()?.access_token != null);
        // The server's tokens table maps an access token to a user id, so the app's current token
        // must belong to the second account, not the one that logged in first.
        Assert.Equal(ZHousePlayfabsDataClass.userInfoReturn().id, (string)Server("tokens")[ZHousePlayfabsDataClass.TokenReturn().access_token]);
    }

    [Fact]
    public void WithoutTheServerLoginSaysSo()
    {
        App.Start();
        string server = Environment.GetEnvironmentVariable("ZHOUSE_SERVER");
        Environment.SetEnvironmentVariable("ZHOUSE_SERVER", "http://127.0.0.1:9");
        try
        {
            LogIn("13800000016", "secret1");
            Toast("无法连接到网络!");
            Assert.True(App.Shown("Login"));
        }
        finally
        {
            // The variable belongs to the whole process, so it is put back even if an assertion
            // fails, and later tests keep the real server.
            Environment.SetEnvironmentVariable("ZHOUSE_SERVER", server);
        }
    }

    [Fact]
    public void ARedeemCodeIsRefused()
    {
        SignUp("13800000012");
        App.Run("click MainScene/Personal/Bg/buttonGroup/RedeemCode", "type RedeemCode/ScrollView/Viewport/Content/Bg/Code/CodeInputField ABCD1234",
            "click RedeemCode/ScrollView/Viewport/Content/Bg/Code/UpCodeBtn");
        Toast("激活码无效");
        Assert.False(App.Shown("RedeemCodeSuccess"));
        // A refused code leaves the user's label empty.
        Assert.True(string.IsNullOrEmpty(ZHousePlayfabsDataClass.userInfoReturn().label));
    }
}
