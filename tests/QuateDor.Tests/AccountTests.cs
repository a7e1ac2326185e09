using System;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AccountTests
{
    internal static void Until(Func<bool> done) => Assert.True(PlayerLoop.RunUntil(done, 300));

    /// <summary>A table of the server stand-in's data.</summary>
    internal static JsonObject Server(string table) => ((JsonObject)typeof(ZHouseServer.Program).GetField("db", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))[table].AsObject();

    internal static void Toast(string text) => Until(() => App.Shown("DebugShow") && Program.Resolve("DebugShow/Text").GetComponent<Text>().text == text);

    /// <summary>Registers on the Register page with the code the server texted (or the given one); ends at MainScene.</summary>
    internal static void SignUp(string phone, string code = null)
    {
        App.Start();
        App.Run("click HomePage/RegiterButton", "type Register/InputFieldphone " + phone);
        Until(() => Program.Resolve("Register/CreatVerifyNo/getVerNumber").GetComponent<Text>().color != Color.white);
        App.Run("click Register/CreatVerifyNo/getVerNumber");
        Until(() => Server("codes")[phone] != null);
        App.Run("type Register/InputFieldVerificationCode " + (code ?? (string)Server("codes")[phone]), "type Register/InputFieldPassword secret1", "click Register/RegisterButton");
        if (code == null) Until(() => App.Shown("MainScene"));
    }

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

        LogIn("13800000011", "secret2");
        Toast(DebugMsg.ReturnDebugMsg(DebugType.NoUser));
        Assert.True(App.Shown("Login"));
        Assert.False(App.Shown("MainScene"));
    }

    [Fact]
    public void AWrongVerificationCodeMakesNoAccount()
    {
        SignUp("13800000015", "1");
        Toast(DebugMsg.ReturnDebugMsg(DebugType.VerifNoError));
        Assert.True(App.Shown("Register"));
        Assert.DoesNotContain(Server("users"), u => (string)u.Value["phone"] == "13800000015");
    }

    [Fact]
    public void AfterAnotherUserRequestsCarryTheNewUsersToken()
    {
        SignUp("13800000013");
        LogIn("13800000013", "secret1");
        Until(() => App.Shown("MainScene"));
        SignUp("13800000014");
        Until(() => ZHousePlayfabsDataClass.TokenReturn()?.access_token != null);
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
        Assert.True(string.IsNullOrEmpty(ZHousePlayfabsDataClass.userInfoReturn().label));
    }
}
