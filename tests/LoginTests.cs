// Sign-in (scene "login"): LoginSampleV2's buttons through LoginManager to the account server and
// phone stand-ins; the screen's jobs first, then the error branches.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using Example;
using Newtonsoft.Json;
using PELTARO;
using Phone;
using Services;
using UnityEngine;
using Xunit;

public class LoginTests
{
    static LoginManager Manager { get { return LoginManager.instance; } }

    /// <summary>
    /// Looked up anew on each access, so it follows the screen after Program.Start loads the scene
    /// again.
    /// </summary>
    static LoginSampleV2 Screen { get { return UnityEngine.Object.FindObjectOfType<LoginSampleV2>(); } }

    /// <summary>
    /// Presses the drawn button with this label (occurrence counts from 1, the second "退出" needs
    /// 2), then settles; fails naming the label if none is drawn.
    /// </summary>
    static void Press(string label, int occurrence = 1)
    {
        Assert.True(Host.PressGui(label, occurrence), "no button " + label);
        Host.Settle();
    }

    /// <summary>
    /// Steps a frame before reading GUI.Drawn, then returns the text after prefix in the first
    /// drawn string with that prefix; First throws if there is none.
    /// </summary>
    static string Shown(string prefix)
    {
        Host.Step();
        return GUI.Drawn.First(s => s.StartsWith(prefix)).Substring(prefix.Length);
    }

    static bool Logged(string start) { return Host.Log.Any(l => l.StartsWith(start)); }

    static void ChooseSdk(string name)
    {
        // Presses the shown "[SDK:...]" button, brackets trimmed, until name is shown, at most
        // three times; the three SDKs cycle, so three presses reach any of them.
        for (int i = 0; i < 3 && !GUI.Drawn.Contains("[SDK:" + name + "]"); i++) Press(GUI.Drawn.First(s => s.StartsWith("[SDK:")).Trim('[', ']'));
        Assert.Contains("[SDK:" + name + "]", GUI.Drawn);
    }

    static string SignInDevice()
    {
        Press("Device登录");
        Assert.True(Manager.IsLogined());
        return Manager.AccountID;
    }

    static void YsdkLogin(string platform = "QQ")
    {
        ChooseSdk("YsdkLoginSDKInfo");
        // With the default platform the label pressed is "拉起第三方登录 YSDK QQYsdkLoginSDKInfo".
        Press("拉起第三方登录 YSDK " + platform + "YsdkLoginSDKInfo");
    }

    [Fact]
    public void ScreenStartsWithSettingsDeviceIdAndCyclesSdks()
    {
        Program.Start("login");
        // The manager's device id is the phone's id prefixed with "android-".
        Assert.Equal("android-" + DeviceID.GetDeviceID(), Manager.DeviceID);
        Assert.Contains("AvailSDK:3", Host.Log);
        Assert.Contains("[SDK:DeviceLoginSDKInfo]", GUI.Drawn);
        // Each press moves to the next SDK: Device, SMS, Ysdk, then back to Device.
        Press("SDK:DeviceLoginSDKInfo");
        Assert.Contains("[SDK:SMSLoginSDKInfo]", GUI.Drawn);
        Press("SDK:SMSLoginSDKInfo");
        Assert.Contains("[SDK:YsdkLoginSDKInfo]", GUI.Drawn);
        Press("SDK:YsdkLoginSDKInfo");
        Assert.Contains("[SDK:DeviceLoginSDKInfo]", GUI.Drawn);
        // A game that starts sign-in itself hears each SDK's init result.
        Program.Start("cutscene");
        string inits = "";
        // Appends "Name:result " once per SDK that reports its init, so the string can hold
        // several entries.
        LoginManager.instance.InitWithSDK((info, result, data) => inits += info.Name + ":" + result + " ");
        Host.Settle();
        Assert.Contains("DeviceLoginSDKInfo:Ok", inits);
    }

    [Fact]
    public void DeviceSignInShowsAndSavesTheAccount()
    {
        Program.Start("login");
        Assert.False(Manager.GetLoginData().IsSDKauthed(LoginSDKEnum.DeviceLoginSDKInfo));
        string id = SignInDevice();
        Assert.True(Manager.GetLoginData().IsSDKauthed(LoginSDKEnum.DeviceLoginSDKInfo));
        Assert.Equal(id, Shown("UserId:"));
        Assert.Equal(ClientAPI.SESSION, Shown("Session:"));
        // The session is saved in PlayerPrefs under its own key, and the saved login data holds
        // the account id.
        Assert.Equal(ClientAPI.SESSION, PlayerPrefs.GetString("PELTARO-LOGIN-DATAPREFIX-X-API-SESSION"));
        Assert.Contains(id, PlayerPrefs.GetString("PELTARO-LOGIN-DATAPREFIX-KEY_LOGINDATA"));
        Assert.Contains(Manager.GetLoginData().auths, a => a.type == "device" && a.id == Manager.DeviceID);
        Manager.Logout();
        Host.Settle();
        // Signing in by device again after logout yields the same account id.
        Assert.Equal(id, SignInDevice());
    }

    [Fact]
    public void YsdkQqLoginThenSignInWithItsTokens()
    {
        Program.Start("login");
        YsdkLogin();
        // tokens["token"] is a JSON string holding provider, id and token; that inner token is
        // JSON again and holds openkey, so it is parsed twice.
        Hashtable token = JsonConvert.DeserializeObject<Hashtable>((string)Screen.tokens["token"]);
        Assert.Equal("qq", token["provider"]);
        Press("使用第三方登录YsdkLoginSDKInfo");
        Assert.True(Manager.IsLogined());
        Assert.Contains(Manager.GetLoginData().auths, a => a.type == "ysdk" && a.id == (string)token["id"]);
        // Only the sample screen's own report prints the tokens; the sign-in request keeps them out of the log.
        string openkey = (string)JsonConvert.DeserializeObject<Hashtable>((string)token["token"])["openkey"];
        // Only lines starting with "[Login]" may carry the openkey.
        Assert.DoesNotContain(Host.Log, l => l.Contains(openkey) && !l.StartsWith("[Login]"));
    }

    [Theory]
    [InlineData("wechat")]
    [InlineData("guest")]
    public void YsdkWechatAndGuestSignIn(string platform)
    {
        Program.Start("login");
        int code = -1;
        Hashtable tokens = null;
        // OnLogin hands over the tokens that SignIn then uses; OnSignin reports code 0 on success.
        Manager.OnLogin += (c, info, data) => tokens = data;
        Manager.OnSignin += (c, info, data) => code = c;
        Manager.Login(LoginSDKEnum.YsdkLoginSDKInfo, new Hashtable { { "ysdk_platform", platform } });
        Host.Settle();
        Manager.SignIn(LoginSDKEnum.YsdkLoginSDKInfo, tokens);
        Host.Settle();
        Assert.Equal(0, code);
        Assert.Contains(Manager.GetLoginData().auths, a => a.type == "ysdk");
    }

    [Fact]
    public void LinkCodeGivesATransferTokenToSignInWith()
    {
        Program.Start("login");
        string id = SignInDevice();
        string session = ClientAPI.SESSION;
        Press("生成关联码");
        Assert.False(string.IsNullOrEmpty(Screen.LinkCode));
        Press("使用关联码");
        Assert.False(string.IsNullOrEmpty(Screen.Transtoken));
        Press("使用Transtoken直接登录");
        Assert.Equal(id, Manager.AccountID);
        Assert.NotEqual(session, ClientAPI.SESSION);
        // The transfer sign-in logs its code, two spaces, a dash and the account JSON.
        Assert.Contains("0  - {\"userid\":\"" + id + "\"}", Host.Log);
    }

    [Fact]
    public void SessionCheckedOnDemandPeriodicallyAndOnResume()
    {
        Program.Start("login");
        string id = SignInDevice();
        Press("验证当前Session");
        Assert.Contains("[Session Status]  info:0  session:" + id, Host.Log);
        // A pause and resume while the session is valid logs no automatic check.
        Host.Pause(true);
        Host.Pause(false);
        Host.Settle();
        Assert.False(Logged("[Auto SessionStatus]"));
        AccountServer.Shared.ExpireSessions();
        // Once sessions expire, waiting 61 seconds makes the periodic check log 1002, and a resume
        // afterwards logs it too.
        Host.Wait(61f);
        Host.Settle();
        Assert.True(Logged("[Auto SessionStatus]1002"));
        Host.Log.Clear();
        Host.Pause(true);
        Host.Pause(false);
        Host.Settle();
        Assert.True(Logged("[Auto SessionStatus]1002"));
        Press("验证当前Session");
        Assert.Contains("[Session Status]  info:1002  session:" + id, Host.Log);
        LoginManager.LoginSDKDel handler = (c, info, data) => { };
        Manager.OnSessionInvalid += handler;
        // After a handler has been added to and removed from OnSessionInvalid, a resume logs "on
        // session invalid:1002".
        Manager.OnSessionInvalid -= handler;
        Host.Log.Clear();
        Host.Pause(true);
        Host.Pause(false);
        Host.Settle();
        Assert.True(Logged("on session invalid:1002"));
    }

    [Fact]
    public void SwitchBindUnbindTransferLogout()
    {
        Program.Start("login");
        string deviceAccount = SignInDevice();
        // SendMessage calls Bind on the manager's GameObject; its log line carries a transtoken.
        Manager.gameObject.SendMessage("Bind");
        Host.Settle();
        Assert.True(Logged("0  - {\"transtoken\":\""));
        Press("生成关联码");
        Press("使用关联码");
        YsdkLogin();
        // Switching to YSDK while signed in by device gives a different account id.
        Press("切换 YsdkLoginSDKInfo -在已经登录的情况下登录");
        string ysdkAccount = Manager.AccountID;
        Assert.NotEqual(deviceAccount, ysdkAccount);
        Press("绑定手机号");
        Assert.Contains(Manager.GetLoginData().auths, a => a.type == "sms");
        ChooseSdk("SMSLoginSDKInfo");
        Press("【仅限开发阶段】解绑");
        Assert.Contains("[Unbind]0  ", Host.Log);
        Press("绑定手机号");
        // Unbinding locally with migration logs "0 迁移成功 - null"; GetAccount then shows the sms
        // auth gone from this account.
        Press("解绑本地同时迁移");
        Assert.Contains("0 迁移成功 - null", Host.Log);
        Manager.GetAccount();
        Host.Settle();
        Assert.DoesNotContain(Manager.GetLoginData().auths, a => a.type == "sms");
        Press("退出");
        Assert.False(Manager.IsLogined());
        Assert.Equal("", Shown("UserId:"));
        Press("Device登录");
        // After logout and device sign-in, the sms auth is listed on the device account.
        Assert.Contains(Manager.GetLoginData().auths, a => a.type == "sms");
    }

    [Fact]
    public void GetAccountAnswersTheSignedInAccount()
    {
        Program.Start("login");
        string id = SignInDevice();
        Hashtable account = null;
        Manager.GetAccount(null, (code, data) => account = data);
        Host.Settle();
        Assert.Equal(id, account[LoginManager.KEY_USER_ID]);
    }

    [Fact]
    public void SavedLoginRestoredOnRestartElseSdksLoggedOut()
    {
        // GetTempFileName creates the file, so it is deleted to start with no saved prefs; finally
        // removes whatever the runs wrote.
        string prefs = Path.GetTempFileName();
        File.Delete(prefs);
        try
        {
            Program.Start("login", prefs);
            string id = SignInDevice();
            // Restarting on the same prefs file restores the account and its session.
            Program.Start("login", prefs);
            Assert.Equal(id, Manager.AccountID);
            Assert.Equal(id, Shown("UserId:"));
            Press("验证当前Session");
            Assert.Contains("[Session Status]  info:0  session:" + id, Host.Log);
            Press("退出");
            YsdkLogin();
            // The YSDK login record reads ret 0 while signed in and ret 1 after a restart with no
            // saved login, so the restart logged YSDK out.
            Assert.Contains("\"ret\":0", new AndroidJavaObject(YsdkPhone.Activity).Call<string>("GetLoginRecord"));
            Program.Start("login", prefs);
            Assert.False(Manager.IsLogined());
            Assert.Contains("\"ret\":1", new AndroidJavaObject(YsdkPhone.Activity).Call<string>("GetLoginRecord"));
        }
        finally { File.Delete(prefs); }
    }

    [Fact]
    public void YsdkBuyItemIsNormalisedAndUnpaidCancels()
    {
        Program.Start("login");
        YsdkLogin();
        string paid = "", cancelled = "";
        // The events are static, so the handlers are removed in finally to keep them out of other
        // tests.
        Action onPaid = () => paid += "paid", onCancel = () => cancelled += "cancel";
        YSDKSDKMgr.validateCurrTransactionEvent += onPaid;
        YSDKSDKMgr.cancelCurrTransactionEvent += onCancel;
        try
        {
            // Name and description are trimmed and normalised: " 药水（小） " becomes "药水(小)" and "150
            // 瓶 药水" becomes "150瓶药水", and the price 600 reaches the phone as "600".
            YSDKSDKMgr.instance.BuyItem("potion", 600, " 药水（小） ", "150 瓶 药水", "1", "", "");
            Host.Settle();
            Assert.Equal(new object[] { "1", "potion", "药水(小)", "150瓶药水", "600", "1", "", "" }, YsdkPhone.LastPurchase);
            Assert.Equal("cancel", cancelled);
            Assert.Contains("YSDK Pay CANCELED", Host.Log);
            YsdkPhone.MarkPaid("potion");
            YSDKSDKMgr.instance.BuyItem("potion", 600, "药水", "", "1", "", "");
            Host.Settle();
            Assert.Equal("paid", paid);
            YSDKSDKMgr.instance.LogOut();
            YSDKSDKMgr.instance.BuyItem("potion", 600, "药水", "", "1", "", "");
            Host.Settle();
            // After LogOut the purchase fails and fires the cancel event a second time.
            Assert.Equal("cancelcancel", cancelled);
            Assert.Contains("YSDK Pay FAILED", Host.Log);
        }
        finally
        {
            YSDKSDKMgr.validateCurrTransactionEvent -= onPaid;
            YSDKSDKMgr.cancelCurrTransactionEvent -= onCancel;
        }
    }

    [Fact]
    public void ServerErrorsParseToTheirCodes()
    {
        Hashtable data;
        // ParseRequest takes the code from an error body even on 200 or 400. Without one, 200
        // gives 0 and fills data, a non-JSON 502 gives 8003 and an empty-JSON 500 gives 8005.
        Assert.Equal(0, ClientAPI.ParseRequest(200, "{\"sessionKey\":\"s\"}", out data));
        Assert.Equal("s", data["sessionKey"]);
        Assert.Equal(1003, ClientAPI.ParseRequest(400, "{\"error\":{\"code\":1003,\"message\":\"auth not valid\"}}", out data));
        Assert.Equal(1002, ClientAPI.ParseRequest(200, "{\"error\":{\"code\":1002}}", out data));
        Assert.Equal(8003, ClientAPI.ParseRequest(502, "<html>", out data));
        Assert.Equal(8005, ClientAPI.ParseRequest(500, "{}", out data));
        ClientAPIError error = ClientAPIError.parse("{\"error\":{\"code\":1004,\"message\":\"link code not valid\"}}");
        Assert.Equal(1004, error.code);
        Assert.Equal("link code not valid", error.message);
        // parse gives -1 for text that is not JSON and 8002 for JSON with no error.
        Assert.Equal(-1, ClientAPIError.parse("<html>").code);
        Assert.Equal(8002, ClientAPIError.parse("{}").code);
        RetErr transfer = new RetErr(8800, 1005);
        Assert.Equal(8800, transfer.Code);
        // RetErr keeps the outer code and puts the inner code and its message in parentheses.
        Assert.Equal("transfer failed (1005: transfer token not valid)", transfer.Msg);
        // GetParsed maps an unlisted code such as 4242 to 8000 and keeps a listed one such as
        // 8101.
        Assert.Equal(8000, RetCodeMap.GetParsed(4242));
        Assert.Equal(8101, RetCodeMap.GetParsed(8101));
    }

    [Fact]
    public void ButtonsLoadTheIapSceneAndQuit()
    {
        Program.Start("login");
        // The label's leading and trailing spaces are part of it.
        Press(" 加载IAP测试场景 ");
        Assert.Equal("Unified IAP", Host.ActiveScene);
        Program.Start("login");
        Press("并发测试");
        Assert.Equal("login", Host.ActiveScene);
        // The concurrency scene is not in the build, so the screen stays on login and the load
        // error is logged.
        Assert.Contains("Error: Scene 'LoginSampleConcurrent' couldn't be loaded because it has not been added to the build settings", Host.Log);
        Assert.False(Host.QuitRequested);
        // The second "退出" button asks the host to quit.
        Press("退出", 2);
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void SignInErrorPathsReportTheirCodes()
    {
        Program.Start("login");
        Press("拉起Facebook");
        // Facebook and anonymous sign-in answer 8001 (SDK not active), and SMS login answers 8401.
        Assert.Contains("[Login]8001 SDK not active - null", Host.Log);
        Press("匿名登录");
        Assert.Contains("8001 SDK not active - null", Host.Log);
        Press("拉起短信");
        Assert.Contains("[Login]8401 SDK login failed - null", Host.Log);
        YsdkPhone.CancelNextLogin = true;
        Host.Log.Clear();
        YsdkLogin();
        Assert.Contains("[Login]8401 SDK login failed - null", Host.Log);
        Press("使用第三方登录YsdkLoginSDKInfo");
        // Signing in with no tokens gives 8100; a token that is not JSON gives 8101.
        Assert.Contains("8100 no tokens - null", Host.Log);
        Screen.tokens = new Hashtable { { "token", "not json" } };
        Press("使用第三方登录YsdkLoginSDKInfo");
        Assert.Contains("8101 bad token - null", Host.Log);
        Assert.False(Manager.IsLogined());
        // The messaging app's auth code is refused at presign: the login is answered, the code not logged.
        WeChatLoginSDKInfo wechat = new WeChatLoginSDKInfo();
        ResultEnum? result = null;
        wechat.Login(null, (info, r, data) => result = r);
        // Calls the private auth callback by reflection with success and a code; the login still
        // answers Failed and the code never reaches the log.
        typeof(WeChatLoginSDKInfo).GetMethod("onWeChatAuthResp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(wechat, new object[] { true, "wxcode42" });
        Host.Settle();
        Assert.Equal(ResultEnum.Failed, result);
        Assert.DoesNotContain(Host.Log, l => l.Contains("wxcode42"));
    }

    [Fact]
    public void ApplyingAnEmptyLinkCodeIs8100()
    {
        Program.Start("login");
        SignInDevice();
        Screen.LinkCode = "";
        Press("使用关联码");
        // An empty link code is refused with 8100 before any request.
        Assert.Contains("8100 参数错误 - null", Host.Log);
    }

    [Fact]
    public void ActionsThatNeedAnAccountAnswer8403WhenSignedOut()
    {
        Program.Start("login");
        Press("生成关联码");
        // Link code, session check, migration and account switch each answer 8403 while nobody is
        // signed in.
        Assert.Contains("8403 not signed in - null", Host.Log);
        Press("验证当前Session");
        Assert.Contains("[Session Status]  info:8403  session:", Host.Log);
        Host.Log.Clear();
        Screen.Transtoken = "t";
        Press("解绑本地同时迁移");
        Assert.Contains("8403 not signed in - null", Host.Log);
        Screen.tokens = new Hashtable { { "token", "{\"id\":\"x\",\"token\":\"y\"}" } };
        Press("切换 短信 -在已经登录的情况下登录");
        Assert.Contains("8403 需要登录才能切换账号 - null", Host.Log);
    }

    [Fact]
    public void BindingTwiceOrToAnotherAccountIsRefused()
    {
        Program.Start("login");
        YsdkLogin();
        Hashtable tokens = Screen.tokens;
        SignInDevice();
        Press("绑定手机号");
        Press("绑定手机号");
        // A second bind to the same account gives 8700 with the server's 1012 inside.
        Assert.Contains("8700 already bound to this account (1012: bound to this account) - null", Host.Log);
        Press("退出");
        Press("使用第三方登录YsdkLoginSDKInfo");
        Press("绑定手机号");
        // Binding the phone number while signed in by YSDK gives 1011.
        Assert.Contains("1011 bound to another account - null", Host.Log);
        ChooseSdk("DeviceLoginSDKInfo");
        Press("【仅限开发阶段】解绑");
        // Unbinding the device SDK answers 8100 with no tokens.
        Assert.Contains("[Unbind]8100 no tokens ", Host.Log);
    }

    [Fact]
    public void NoAnswerFromTheServerIs8003()
    {
        Program.Start("login");
        // Nothing answers on port 1 of the loopback address, so device sign-in ends in 8003 and no
        // account is signed in.
        ClientAPI.SetAPIconfig("", "", "http://127.0.0.1:1/api/");
        Press("Device登录");
        Assert.Contains("8003 no answer from the server - null", Host.Log);
        Assert.False(Manager.IsLogined());
    }
}
