/*
 * Drives a test screen for the login manager singleton. Start initializes the manager, attaches
 * result handlers and builds the list of active login SDKs, and OnGUI draws one button per
 * operation. Each button calls the manager directly, and results come back through the handlers,
 * which mostly just log. Buttons share state through fields: a Login result saved in tokens is
 * passed back by later SignIn, Bind and Switch calls, and the link-code flow fills LinkCode and
 * then Transtoken for the token sign-in and transfer buttons. sdkIndex picks the SDK used by the
 * generic buttons.
 */
using PELTARO;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoginSampleV2 : MonoBehaviour
{
	/// <summary>
	/// Filled by the link-code apply callback and read by token sign-in and by the transfer button,
	/// which only logs while it is empty.
	/// </summary>
	public string Transtoken;
	/// <summary>
	/// Phone number that the SMS custom UI passes when it requests a code; nothing in this class
	/// assigns it.
	/// </summary>
	public string PhoneId;
	/// <summary>
	/// Set in Awake to the most recently awakened instance; the SMS custom UI reads PhoneId and
	/// SMSCode through it.
	/// </summary>
	public static LoginSampleV2 Instance;

    /// <summary>
    /// Stored by the create-link-code callback and sent by the apply button, so creation has to
    /// finish before apply can use it.
    /// </summary>
    public string LinkCode;
    /// <summary>
    /// Verification code that the SMS custom UI hands to Verify in the same Open call that requests
    /// the code.
    /// </summary>
    public string SMSCode;

    /// <summary>
    /// Kept between OnGUI calls because BeginScrollView returns the updated offset each pass.
    /// </summary>
    public Vector2 scrollPosition;

    /// <summary>
    /// Shown on the install-check button label; it stays false until that button is pressed.
    /// </summary>
    bool m_wechatinstalled = false;

    /// <summary>
    /// Index into m_availSDKEnum for the generic buttons; the SDK button advances it modulo the
    /// list length.
    /// </summary>
    public int sdkIndex = 0;

    /// <summary>
    /// Falls back to device login whenever the index is past the end, e.g. with three SDKs and
    /// sdkIndex 5 it returns DeviceLoginSDKInfo.
    /// </summary>
    public LoginSDKEnum m_sdkenum
    {
        get
        {
            if (sdkIndex >= m_availSDKEnum.Count)
			{
                return LoginSDKEnum.DeviceLoginSDKInfo;
            }

            return m_availSDKEnum[sdkIndex];
        }
    }

    /// <summary>
    /// Data from the last successful Login result, passed back to SignIn, Bind and Switch; null
    /// until a Login succeeds.
    /// </summary>
    public System.Collections.Hashtable tokens = null;
    /// <summary>
    /// JSON form of tokens, only used for the on-screen label.
    /// </summary>
    public string tokenStr = null;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Built in Start from the active SDK infos, with device login appended if absent, so the list
    /// is never empty after Start.
    /// </summary>
    List<LoginSDKEnum> m_availSDKEnum = new List<LoginSDKEnum>();

    // Use this for initialization
    void Start()
    {
        SingletonMonoBehaviourClass<LoginManager>.instance.InitWithSDK();
        SingletonMonoBehaviourClass<LoginManager>.instance.SetDeviceID(DeviceID.GetDeviceID());

        // Removing each handler before adding it keeps these handlers from being attached twice to
        // the singleton manager if they are already registered.
        SingletonMonoBehaviourClass<LoginManager>.instance.OnSignin -= Instance_OnSignin;
        SingletonMonoBehaviourClass<LoginManager>.instance.OnBind -= Instance_OnBind;
        SingletonMonoBehaviourClass<LoginManager>.instance.OnTransfer -= Instance_OnTransfer;
        SingletonMonoBehaviourClass<LoginManager>.instance.OnSwitch -= Instance_OnSwitch;
        SingletonMonoBehaviourClass<LoginManager>.instance.OnUnBind -= Instance_OnUnBind;
        SingletonMonoBehaviourClass<LoginManager>.instance.OnSessionInvalid -= Instance_OnSessionInvalid;
        
        SingletonMonoBehaviourClass<LoginManager>.instance.OnSignin += Instance_OnSignin;
        SingletonMonoBehaviourClass<LoginManager>.instance.OnBind += Instance_OnBind;
        SingletonMonoBehaviourClass<LoginManager>.instance.OnTransfer += Instance_OnTransfer;
        SingletonMonoBehaviourClass<LoginManager>.instance.OnSwitch += Instance_OnSwitch;
        SingletonMonoBehaviourClass<LoginManager>.instance.OnUnBind += Instance_OnUnBind;
        SingletonMonoBehaviourClass<LoginManager>.instance.OnSessionInvalid += Instance_OnSessionInvalid;

        var all = SingletonMonoBehaviourClass<LoginManager>.instance.AllSDKEnum;

        foreach (var one in all)
        {
            // Only SDKs whose info exists and reports IsActive are offered; a null info is
            // skipped.
            var i = SingletonMonoBehaviourClass<LoginManager>.instance.GetSDKInfo(one);
            if (i != null)
            {
                if (i.IsActive)
                {
                    m_availSDKEnum.Add(one);
                }
            }
        }



        // Device login is the fallback of m_sdkenum, so it is always kept, placed at the end when
        // the manager did not report it active.
        if (!m_availSDKEnum.Contains(LoginSDKEnum.DeviceLoginSDKInfo))
        {
            m_availSDKEnum.Add(LoginSDKEnum.DeviceLoginSDKInfo);
        }


        Debug.Log("AvailSDK:" + m_availSDKEnum.Count);
    }
    private void Instance_OnUnBind(int code, string info, System.Collections.Hashtable data = null)
    {
        Debug.Log("[Unbind]" + code + " " + info + " " + data);
    }
    private void Instance_OnSessionInvalid(int code, string info, System.Collections.Hashtable data = null)
    {
        Debug.Log("[Auto SessionStatus]" + code + " " + info + " " + data);
    }
    /// <summary>
    /// Attached by each launch button right before calling Login and removed again here when a
    /// result arrives; on code 0 the returned data is kept as tokens and its JSON shown on screen.
    /// </summary>
    private void Instance_OnLogin(int code, string info, System.Collections.Hashtable data = null)
    {
        SingletonMonoBehaviourClass<LoginManager>.instance.OnLogin -= Instance_OnLogin;
        Debug.LogFormat("[Login]{0} {1} - {2}", code, info, JsonConvert.SerializeObject(data));

        if (code == 0)
        {
            tokens = data;
            tokenStr = JsonConvert.SerializeObject(tokens);
        }
    }
    /// <summary>
    /// A successful sign-in (code 0) initializes ServiceHelper with the manager's account ID and
    /// the current session, leaving the other arguments empty or null.
    /// </summary>
    private void Instance_OnSignin(int code, string info, System.Collections.Hashtable data = null)
    {
        Debug.LogFormat("{0} {1} - {2}", code, info, JsonConvert.SerializeObject(data));

        if(code == 0)
        {
            ServiceHelper.Init(SingletonMonoBehaviourClass<LoginManager>.instance.AccountID, ClientAPI.SESSION, null, null, string.Empty, null);
        }
    }
    private void Instance_OnBind(int code, string info, System.Collections.Hashtable data = null)
    {
        Debug.LogFormat("{0} {1} - {2}", code, info, JsonConvert.SerializeObject(data));
    }
    private void Instance_OnTransfer(int code, string info, System.Collections.Hashtable data = null)
    {
        Debug.LogFormat("{0} {1} - {2}", code, info, JsonConvert.SerializeObject(data));
    }
    private void Instance_OnSwitch(int code, string info, System.Collections.Hashtable data = null)
    {
        Debug.LogFormat("{0} {1} - {2}", code, info, JsonConvert.SerializeObject(data));
    }


    private void Update()
    {
    }

    void OnGUI()
    {
        DrawButton("并发测试", delegate ()
        {
            SceneManager.LoadScene("LoginSampleConcurrent");
        });

        GUILayout.Label("UserId:" + SingletonMonoBehaviourClass<LoginManager>.instance.AccountID);
        GUILayout.Label("Session:" + ClientAPI.SESSION);
        GUILayout.Label("Token:" + tokenStr);


        // Cycles the SDK used by the generic buttons, e.g. with three entries the index goes 0, 1,
        // 2, 0.
        DrawButton("SDK:" + m_sdkenum.ToString(), delegate ()
        {
            sdkIndex++;
            sdkIndex = sdkIndex % m_availSDKEnum.Count;
        });
        // The scroll area takes 80% of the screen width and always shows both scrollbars.
        scrollPosition = GUILayout.BeginScrollView(scrollPosition, true, true, GUILayout.Width((int)(Screen.width * 0.8f)), GUILayout.Height((int)(Screen.height * 0.9230769f)));
        GUILayout.BeginVertical();

        // Launch buttons attach Instance_OnLogin and call Login; the matching sign-in buttons then
        // pass the saved tokens to SignIn, so a launch has to succeed first or tokens stays null
        // or holds an earlier result.
        DrawButton("拉起匿名", delegate ()
        {
            SingletonMonoBehaviourClass<LoginManager>.instance.OnLogin += Instance_OnLogin;
            SingletonMonoBehaviourClass<LoginManager>.instance.Login(LoginSDKEnum.DummyLoginSDKInfo);
        });

        DrawButton("匿名登录", delegate ()
        {
            SingletonMonoBehaviourClass<LoginManager>.instance.SignIn(LoginSDKEnum.DummyLoginSDKInfo, tokens);
        });


        // Passes no tokens; the device ID was given to the manager in Start.
        DrawButton("Device登录", delegate ()
        {
            SingletonMonoBehaviourClass<LoginManager>.instance.SignIn(LoginSDKEnum.DeviceLoginSDKInfo);
        });


        // Before launching SMS login, a new custom UI object is handed to that SDK under the
        // CUSTOM_UI option; its Open requests and verifies the code using PhoneId and SMSCode from
        // this instance.
        DrawButton("拉起短信", delegate ()
        {
            SMScustomUI smsui = new SMScustomUI();
            System.Collections.Hashtable hs = new System.Collections.Hashtable();
            hs.Add("CUSTOM_UI", smsui);
            SingletonMonoBehaviourClass<LoginManager>.instance.SDKsetOption(LoginSDKEnum.SMSLoginSDKInfo, hs);
            SingletonMonoBehaviourClass<LoginManager>.instance.OnLogin += Instance_OnLogin;
            SingletonMonoBehaviourClass<LoginManager>.instance.Login(LoginSDKEnum.SMSLoginSDKInfo);
        });

        DrawButton("短信登录", delegate ()
        {
            SingletonMonoBehaviourClass<LoginManager>.instance.SignIn(LoginSDKEnum.SMSLoginSDKInfo, tokens);
        });

        DrawButton("拉起Facebook", delegate ()
        {
            SingletonMonoBehaviourClass<LoginManager>.instance.OnLogin += Instance_OnLogin;
            SingletonMonoBehaviourClass<LoginManager>.instance.Login(LoginSDKEnum.FacebookLoginSDKInfo);
        });

        DrawButton("Facebook账号登录", delegate ()
        {
            SingletonMonoBehaviourClass<LoginManager>.instance.SignIn(LoginSDKEnum.FacebookLoginSDKInfo, tokens);
        });
        DrawButton("Facebook账号绑定", delegate ()
        {
            Debug.Log("facebook bind:" + tokens);
            SingletonMonoBehaviourClass<LoginManager>.instance.Bind(LoginSDKEnum.FacebookLoginSDKInfo, tokens);
        });


        // Link-code flow: create stores the returned code in LinkCode, and apply exchanges
        // LinkCode for a token kept in Transtoken, which token sign-in and the transfer button
        // use.
        DrawButton("生成关联码", delegate ()
        {
			SingletonMonoBehaviourClass<LoginManager>.instance.LinkCreate((code, info, data) =>
			{
				Debug.LogFormat("{0} {1} - {2}", code, info, JsonConvert.SerializeObject(data));

				LinkCode = data;
			});
        });

        DrawButton("使用关联码", delegate ()
        {
			SingletonMonoBehaviourClass<LoginManager>.instance.LinkApply(LinkCode, (code, info, data) =>
			{
				Debug.LogFormat("{0} {1} - {2}", code, info, JsonConvert.SerializeObject(data));
				Debug.Log("获得transtoken:" + data);
				Transtoken = data;
			});
        });

        DrawButton("使用Transtoken直接登录", delegate ()
        {
            SingletonMonoBehaviourClass<LoginManager>.instance.SignIn(Transtoken);
        });

        DrawButton("验证当前Session", delegate ()
        {
            SingletonMonoBehaviourClass<LoginManager>.instance.CheckSession((info, session) =>
            {
				Debug.Log("[Session Status]  info:" + info + "  session:" + session);
			});
        });


        DrawButton("微信是否安装 " + m_wechatinstalled, delegate ()
        {
            m_wechatinstalled = WeChatLoginSDKInfo.IsWeChatInstalled();
        });


        DrawButton("拉起第三方登录 " + m_sdkenum.ToString(), delegate ()
        {
            SingletonMonoBehaviourClass<LoginManager>.instance.OnLogin += Instance_OnLogin;
            SingletonMonoBehaviourClass<LoginManager>.instance.Login(m_sdkenum);
        });

        // These four buttons differ only in the key and value put in the args table sent with the
        // selected SDK.
        DrawButton("拉起第三方登录 MSDK QQ" + m_sdkenum.ToString(), delegate()
        {
            SingletonMonoBehaviourClass<LoginManager>.instance.OnLogin += Instance_OnLogin;
            System.Collections.Hashtable args = new System.Collections.Hashtable();
            args.Add("msdk_platform", "qq");
            SingletonMonoBehaviourClass<LoginManager>.instance.Login(m_sdkenum, args);
        });

        DrawButton("拉起第三方登录 MSDK WECHAT" + m_sdkenum.ToString(), delegate () {
            SingletonMonoBehaviourClass<LoginManager>.instance.OnLogin += Instance_OnLogin;
            System.Collections.Hashtable args = new System.Collections.Hashtable();
            args.Add("msdk_platform", "wechat");
            SingletonMonoBehaviourClass<LoginManager>.instance.Login(m_sdkenum, args);
        });

        DrawButton("拉起第三方登录 YSDK QQ" + m_sdkenum.ToString(), delegate()
        {
            SingletonMonoBehaviourClass<LoginManager>.instance.OnLogin += Instance_OnLogin;
            System.Collections.Hashtable args = new System.Collections.Hashtable();
            args.Add("ysdk_platform", "qq");
            SingletonMonoBehaviourClass<LoginManager>.instance.Login(m_sdkenum, args);
        });

        DrawButton("拉起第三方登录 YSDK WECHAT" + m_sdkenum.ToString(), delegate () {
            SingletonMonoBehaviourClass<LoginManager>.instance.OnLogin += Instance_OnLogin;
            System.Collections.Hashtable args = new System.Collections.Hashtable();
            args.Add("ysdk_platform", "wechat");
            SingletonMonoBehaviourClass<LoginManager>.instance.Login(m_sdkenum, args);
        });

        DrawButton("使用第三方登录" + m_sdkenum.ToString(), delegate ()
        {
            SingletonMonoBehaviourClass<LoginManager>.instance.SignIn(m_sdkenum, tokens);
        });

        DrawButton("绑定手机号", delegate ()
        {
			SingletonMonoBehaviourClass<LoginManager>.instance.Bind(PELTARO.LoginSDKEnum.SMSLoginSDKInfo, tokens);
        });

        // Transfer needs a Transtoken from the link-code flow; with none yet it only logs.
        DrawButton("解绑本地同时迁移", delegate ()
        {
			if (string.IsNullOrEmpty(Instance.Transtoken))
			{
				Debug.Log("Token is null");
			}
			else
			{
				PELTARO.SingletonMonoBehaviourClass<PELTARO.LoginManager>.instance.Transfer(PELTARO.LoginSDKEnum.SMSLoginSDKInfo, Instance.Transtoken);
			}
        });

        DrawButton("退出", delegate ()
        {
            SingletonMonoBehaviourClass<LoginManager>.instance.Logout();
        });

        // Switch buttons reuse tokens from the last successful Login to sign in with another
        // account while already signed in.
        DrawButton("切换 短信 -在已经登录的情况下登录", delegate ()
        {
            SingletonMonoBehaviourClass<LoginManager>.instance.Switch(LoginSDKEnum.SMSLoginSDKInfo, tokens);
        });

        DrawButton("切换 " + m_sdkenum.ToString() + " -在已经登录的情况下登录", delegate ()
        {
            SingletonMonoBehaviourClass<LoginManager>.instance.Switch(m_sdkenum, tokens);
        });

        DrawButton("上传角色信息UCOL", delegate ()
        {
            // Creation time is whole seconds since the Unix epoch; the long cast drops the
            // fraction of TotalSeconds, e.g. 12.9 becomes 12.
            System.TimeSpan ts = System.DateTime.UtcNow - new System.DateTime(1970, 1, 1);
            System.Collections.Hashtable args = new System.Collections.Hashtable();
            args.Add("USER_LONG_ROLE_CTIME", (long)ts.TotalSeconds);
            args.Add("USER_STR_ROLE_ID", "PELTARO_TEST_ID_001");
            args.Add("USER_STR_ROLE_NAME", "PELTAROTestUser");
            args.Add("USER_LONG_ROLE_LEVEL", 11);
            args.Add("USER_STR_ZONE_ID", "PELTAROTest");
            args.Add("USER_STR_ZONE_NAME", "PELTAROTese server");
            SingletonMonoBehaviourClass<LoginManager>.instance.ReportUserInfo(LoginSDKEnum.UCOLLoginSDKInfo, args);
        });

        // Same role data as above, reported to the selected SDK instead of the fixed one.
        DrawButton("上传角色信息(通用)", delegate ()
        {
            System.TimeSpan ts = System.DateTime.UtcNow - new System.DateTime(1970, 1, 1);
            System.Collections.Hashtable args = new System.Collections.Hashtable();
            args.Add("USER_LONG_ROLE_CTIME", (long)ts.TotalSeconds);
            args.Add("USER_STR_ROLE_ID", "PELTARO_TEST_ID_001");
            args.Add("USER_STR_ROLE_NAME", "PELTAROTestUser");
            args.Add("USER_LONG_ROLE_LEVEL", 11);
            args.Add("USER_STR_ZONE_ID", "PELTAROTest");
            args.Add("USER_STR_ZONE_NAME", "PELTAROTese server");
            SingletonMonoBehaviourClass<LoginManager>.instance.ReportUserInfo(m_sdkenum, args);
        });


        // Queries the selected SDK's age-restriction status and only logs the result.
        DrawButton("获取用户防沉迷状态", delegate ()
        {
            SingletonMonoBehaviourClass<LoginManager>.instance.checkAgeBlockInfo(m_sdkenum, (result) =>
            {
                Debug.Log("用户防沉迷状态" + m_sdkenum + " " + result.ToString());
            });
        });

        DrawButton("【仅限开发阶段】解绑", delegate ()
        {
            SingletonMonoBehaviourClass<LoginManager>.instance.UnBind(m_sdkenum);
        });

        DrawButton(" 加载IAP测试场景 ", delegate ()
        {
            SceneManager.LoadScene("Unified IAP");
        });

        DrawButton("加载微信领奖场景", delegate ()
        {
            SceneManager.LoadScene("WeChatRedeem");
        });

        // Unlike the logout button above, this one quits through the QuitingGame singleton.
        DrawButton("退出", delegate ()
        {
            SingletonMonoBehaviourClass<QuitingGame>.instance.Quit();
        });

        GUILayout.EndVertical();
        GUILayout.EndScrollView();
    }

    /// <summary>
    /// Every button is a fixed 450 by 100 layout button; GUILayout.Button returns true only in the
    /// pass that handles a click, so func runs once per click and never during layout passes.
    /// </summary>
    void DrawButton(string tag, System.Action func)
    {
        if (GUILayout.Button(tag, GUILayout.Width(450), GUILayout.Height(100)))
        {
            func();
        }
    }
}
