/*
 * Defines one LoginSDKInfo subclass per account source. Each sets the platforms it runs on, a type
 * tag (PTYPE), a display name and whether login data must be verified. Types that wait on an
 * external SDK keep the callback passed to Login in a field, and a private result handler later
 * completes it and caches the user id and token. GetToken serializes those cached values to a JSON
 * object, most often with "id" and "token" keys, so it only carries real values after a successful
 * result has been recorded.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using Newtonsoft.Json;
using DG.Tweening;

namespace PELTARO
{
	/// <summary>
	/// Account type tagged "anonymous" that reports the provider "FAKE" and rejects all login data
	/// even though ForceVerify is set; its Init, Login and Bind never invoke the callback they
	/// receive.
	/// </summary>
	public class DummyLoginSDKInfo : LoginSDKInfo
	{
		public DummyLoginSDKInfo() : base(LoginSDKEnum.DummyLoginSDKInfo)
		{
			// The flags combine with bitwise OR, so this type is offered on both iOS and Android.
			AvailablePlatform = PTools.Platform.iOS|PTools.Platform.Android;
			AvailableType = PayCore.RuntimeAreaType.CUSTOMIZED;
		}

		public override string PTYPE { get { return "anonymous"; } }
		public override bool ForceVerify { get { return true; } }

		/// <summary>
		/// JsonIgnore keeps the display name out of the JSON when this object is serialized with
		/// Newtonsoft.
		/// </summary>
		[JsonIgnore]
		public override string PNAME { get { return "测试账号"; } }

		// 获取账号provider
		public override string GetProvider(Hashtable data = null)
		{
			return "FAKE";
		}

		internal override void Init(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
		{			
		}
		public override void Login(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
		{
		}

		// 绑定 
		public override void Bind(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
		{
		}

		// 重置 重登陆
		public override void ClearSession()
		{
		}

		public override bool VerifyLoginData(LoginData data, Hashtable token = null)
		{
			return false;
		}
	}

	/// <summary>
	/// Logs in with the device identifier alone: Init and Login report Ok synchronously, before
	/// they return, and VerifyLoginData accepts any data.
	/// </summary>
	public class DeviceLoginSDKInfo : LoginSDKInfo
	{
		public DeviceLoginSDKInfo() : base(LoginSDKEnum.DeviceLoginSDKInfo)
		{
			AvailablePlatform = PTools.Platform.iOS|PTools.Platform.Android;
			AvailableType = PayCore.RuntimeAreaType.CUSTOMIZED;
		}

		public override string PTYPE{ get{return "device";}}
		public override bool ForceVerify { get {return false;}}

		[JsonIgnore]
		public override string PNAME { get { return "设备账号"; } }		

		internal override void Init(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
		{
			cb(this, ResultEnum.Ok, null);
		}

		public override void Login(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
		{
			cb(this, ResultEnum.Ok, null);
		}

		public override string GetToken(Hashtable data = null)
		{
			// The result is a JSON object whose "id" is LoginManager's DeviceID and whose "token"
			// is the fixed text below, the same for every device.
			var safe = new Hashtable();
			safe.Add("id", LoginManager.instance.DeviceID);
			safe.Add("token", "test");
			return JsonConvert.SerializeObject(safe);
		}

		public override bool VerifyLoginData(LoginData data, Hashtable token = null)
		{
			return true;
		}
	}

	/// <summary>
	/// Account type tagged "facebook"; ApplicationId is the public setting, while the user id and
	/// token are runtime values marked to stay out of JSON.
	/// </summary>
	public class FacebookLoginSDKInfo : LoginSDKInfo
	{
		public string ApplicationId;

		private Action<LoginSDKInfo, ResultEnum, Hashtable> m_loginCallback;

		[JsonIgnore]
		private string m_token;
		[JsonIgnore]
		private string m_userid;

		public FacebookLoginSDKInfo() : base(LoginSDKEnum.FacebookLoginSDKInfo)
		{
			AvailablePlatform = PTools.Platform.iOS|PTools.Platform.Android;
			AvailableType = PayCore.RuntimeAreaType.CUSTOMIZED;
		}
		public override string PTYPE{ get {return "facebook";}}
		public override string PNAME{ get {return "Facebook Account"; }}
		public override bool ForceVerify {get {return false;}}
		public override bool AlterSave {get{return false;}}

		internal override void Init(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
		{
		}

		public override void Login(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
		{
		}

		public override void LoginVerifyFinish(bool succeed)
		{
			// A failed verification drops the cached user id and token; a successful one leaves
			// them unchanged.
			if(!succeed)
			{
				this.m_userid = null;
				this.m_token = null;
				return;
			}
		}

		public override string GetToken(Hashtable data = null)
		{
			// Returns null rather than a JSON object, so callers of this type get no token string.
			return null;
		}
	}


	/// <summary>
	/// Android-only login through YSDKSDKMgr for qq, wechat or guest accounts; the manager answers
	/// through onLoginCallback, whose arguments are cached here and read back by GetToken.
	/// </summary>
	[Serializable]
	public class YsdkLoginSDKInfo : LoginSDKInfo
	{
		// 参与字段 			
		public string QQAPPID;		
		public string WXAPPID;		
		public string OFFERID;

		public bool IsOnLine = true;

		private Action<LoginSDKInfo, ResultEnum, Hashtable> m_loginCallback;
		private string 														m_token;
		private string 														m_openId;
		private string 														m_platform;

		


		public YsdkLoginSDKInfo() : base(LoginSDKEnum.YsdkLoginSDKInfo)
		{
			AvailablePlatform = PTools.Platform.Android;
			AvailableType = PayCore.RuntimeAreaType.CUSTOMIZED;
		}
		public override string PTYPE{ get { return "ysdk";}}
		public override string PNAME { get {return "应用宝";}}
		public override bool ForceVerify { get {return true;}}
		public override bool AlterSave { get{return false;} }

		// 初始化 （仅SDK初始化)
		internal override void Init(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
		{

			// Reports success right after starting the SDK, without waiting for any answer from
			// it.
			YSDKSDKMgr.instance.InitSDK();
            cb(this, ResultEnum.Ok, null);
			// 初始化即可.
		}

		// 获取数据
		public override string GetToken(Hashtable data = null)
		{
			// Builds {"id": openId, "token": token, "provider": platform} from the values saved by
			// Instance_onLoginCallback; before any successful login all three are null.
			var retToken = new Hashtable();
			retToken.Add("id", m_openId);
			retToken.Add("token", m_token);
			retToken.Add("provider", m_platform);

			return JsonConvert.SerializeObject(retToken);
		}

		public override void Login(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
		{
            // Removing before adding keeps a single subscription when Login is called repeatedly;
            // otherwise the handler would run once per earlier call.
            YSDKSDKMgr.instance.onLoginCallback -= Instance_onLoginCallback;
            YSDKSDKMgr.instance.onLoginCallback += Instance_onLoginCallback;

            // data must not be null; a table without the ysdk_platform key fails at once through
            // cb.
            if (!data.ContainsKey("ysdk_platform"))
            {
                cb(this, ResultEnum.Failed, null);
                return;
            }
            var plat = data["ysdk_platform"].ToString();
            // Only these three names start the SDK login; any other value, such as "weibo", fails
            // immediately without reaching the SDK.
            if(plat == "qq" || plat == "wechat" || plat == "guest")
            {
                // Stored before StartLogin so the handler already has a target if the SDK answers
                // during that call.
                m_loginCallback = cb;
                Debug.Log("123123123123");
                YSDKSDKMgr.instance.StartLogin(plat);
            }
            else
            {
                cb(this, ResultEnum.Failed, null);
            }
		}

        private void Instance_onLoginCallback(bool success, string userid, string token, string platformString)
		{
            // The handler unsubscribes itself, so each subscription delivers at most one result.
            YSDKSDKMgr.instance.onLoginCallback -= Instance_onLoginCallback;
			if(success)
			{
				this.m_token = token;
				this.m_openId = userid;
				this.m_platform = platformString;
				m_loginCallback(this, ResultEnum.Ok, null);
			}
			else
			{
				m_loginCallback(this, ResultEnum.Failed, null);
			}
		}

		public override void Logout()
		{
            YSDKSDKMgr.instance.LogOut();
		}

		public override bool VerifyLoginData(LoginData data, Hashtable token = null)
		{
			return false;
		}
	}
	/// <summary>
	/// Android account type for the Oppo SDK; the attribute carries a Java class name, and
	/// AppSecret is marked as data for that SDK. Login only records the callback that
	/// Instance_OnLoginCallback completes later.
	/// </summary>
	[Serializable, PELTAROAndroidSDK("com.peltaro.oppool.OppoOLApplication")]
	public class OppoOLLoginSDKInfo : LoginSDKInfo
	{
		public string AppID;
		public string AppKey;
		[PELTAROAndroidSDKData]
		public string AppSecret;
		public bool DebugMode;

		private Action<LoginSDKInfo, ResultEnum, Hashtable> m_loginCallback;
		private Action<LoginAgeBlockResult> m_ageblockCallback;

		private string m_ssoid;
		private string m_token;
		
		private bool m_inited;

		public OppoOLLoginSDKInfo() : base(LoginSDKEnum.OppoOLLoginSDKInfo)
		{
			AvailablePlatform = PTools.Platform.Android;
			AvailableType = PayCore.RuntimeAreaType.CUSTOMIZED;
		}
		public override string PTYPE { get { return "oppo"; } }
		public override string PNAME { get { return "Oppo Account"; } }
		public override bool ForceVerify{ get {return true;} }
		public override bool AlterSave { get{ return false;}}

		internal override void Init(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
		{
		}

		/// <summary>
		/// Delivers the age check once: the stored callback is cleared after use, so later reports
		/// are ignored until CheckAgeBlock stores a new one. The int is cast directly, so its
		/// values must match LoginAgeBlockResult.
		/// </summary>
		private void OnAgeBlockCallback(int obj)
		{
			if (null != this.m_ageblockCallback)
			{
				this.m_ageblockCallback((LoginAgeBlockResult)obj);
				this.m_ageblockCallback = null;
			}
		}

		private void Instance_OnLoginCallback(bool success, string ssoid, string token)
		{
			// Success needs the flag plus a non-empty ssoid and token; for example, success with
			// an empty token still reports Failed and keeps the old values.
			if(success && !string.IsNullOrEmpty(ssoid) && !string.IsNullOrEmpty(token))
			{
				m_ssoid = ssoid;
				m_token = token;
                m_loginCallback(this, ResultEnum.Ok, null);
			}
			else
			{
                m_loginCallback(this, ResultEnum.Failed, null);
			}
		}

		public override void Login(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
		{
            m_loginCallback = cb;
		}

		public override string GetToken(Hashtable data = null)
		{
			var safe = new Hashtable();
			safe.Add("id", this.m_ssoid);
			safe.Add("token", this.m_token);

			return JsonConvert.SerializeObject(safe);
		}

		public override void ClearSession()
		{
			base.ClearSession();
		}

		public override void Logout()
		{
			base.Logout();
		}

		public override bool VerifyLoginData(LoginData data, Hashtable token = null)
		{
			return false;
		}

		public override void ReportUserInfo(Hashtable data)
		{

		}

		/// <summary>
		/// Only stores the callback; OnAgeBlockCallback invokes and clears it when a result
		/// arrives.
		/// </summary>
		public override void CheckAgeBlock(Action<LoginAgeBlockResult> callback)
		{
			m_ageblockCallback = callback;
		}
	}

	/// <summary>
	/// Android account type for the XiaoMi SDK that also keeps the authenticated account id in
	/// LoginManager's string store, under its PTYPE key "xiaomi".
	/// </summary>
	[Serializable, PELTAROAndroidSDK("com.peltaro.xiaomi.XiaoMiApplication")]
	public class XiaoMiLoginSDKInfo : LoginSDKInfo
	{
		[PELTAROAndroidSDKData]
		public string APP_ID;
		[PELTAROAndroidSDKData]
		public string APP_KEY;

		private Action<LoginSDKInfo, ResultEnum, Hashtable> m_loginCallback;

		private string m_uid;
		private string m_session;
		public XiaoMiLoginSDKInfo() : base(LoginSDKEnum.XiaoMiLoginSDKInfo)
		{
			AvailablePlatform = PTools.Platform.Android;
			AvailableType = PayCore.RuntimeAreaType.CUSTOMIZED;
		}
		public override string PTYPE { get { return "xiaomi"; } }
		public override string PNAME { get { return "XiaoMi Account"; } }
		public override bool ForceVerify{ get {return true;} }
		public override bool AlterSave { get{ return false;}}
		internal override void Init(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
		{
		}

		public override void Login(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
		{
			m_loginCallback = cb;
		}

		public override string GetToken(Hashtable data = null)
		{
			var safe = new Hashtable();
			safe.Add("id", this.m_uid);
			safe.Add("token", this.m_session);

			return JsonConvert.SerializeObject(safe);
		}

		public override void ClearSession()
		{
			// Clearing writes an empty string under the "xiaomi" key and leaves the cached uid and
			// session untouched.
			LoginManager.SetDataString(PTYPE, string.Empty);
		}

		internal override void SyncLoginAuthData(AuthData auth)
		{
			// auth.id is saved under the same key that ClearSession empties, before the base class
			// handles the rest of the sync.
			LoginManager.SetDataString(PTYPE, auth.id);
			base.SyncLoginAuthData(auth);
		}

		public override void Logout()
		{
		}

		private void OnLoginCallback(bool success, string uid, string session, Hashtable data)
		{
			// A result that arrives with no pending Login is dropped.
			if(null == this.m_loginCallback)
			{
				return;
			}

			// The success flag is not consulted; an empty uid or session alone decides failure.
			if(string.IsNullOrEmpty(uid) || string.IsNullOrEmpty(session))
			{
				m_loginCallback(this, ResultEnum.Failed, null);
			}
			else
			{
				m_uid = uid;
				m_session = session;
				m_loginCallback(this, ResultEnum.Ok, null);
			}
			// Clearing after either outcome makes each stored Login callback fire at most once.
			m_loginCallback = null;
		}

		public override bool VerifyLoginData(LoginData data, Hashtable token = null)
		{
			return false;
		}
	}

	/// <summary>
	/// Account type tagged "uc" whose token carries only the stored signature.
	/// </summary>
	[Serializable]
	public class UCOLLoginSDKInfo : LoginSDKInfo
	{
		public string APP_ID;

		private string 												m_sig;
		private Action<LoginSDKInfo, ResultEnum, Hashtable> m_logincallback;

		public UCOLLoginSDKInfo() : base(LoginSDKEnum.UCOLLoginSDKInfo)
		{
			AvailablePlatform = PTools.Platform.Android;
			AvailableType = PayCore.RuntimeAreaType.CUSTOMIZED;
		}
		public override string PTYPE{ get {return "uc";}}
		public override string PNAME{ get {return "Account"; } }
		public override bool ForceVerify {get {return true;}}

		internal override void Init (Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
		{
		}

		internal override void SyncLoginAuthData(AuthData auth)
		{
		}

		public override void Login (Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
		{
		}

        public override void Logout()
        {
        }

		public override void ClearSession ()
		{
		}

		// 获取数据
		public override string GetToken(Hashtable data = null)
		{
			// With m_sig unset this yields {"token":null}; there is no "id" key, unlike most types
			// here.
			var retToken = new Hashtable();
			retToken.Add("token", m_sig);

			return JsonConvert.SerializeObject(retToken);
		}

        private void Instance_OnLoginResult(bool success, string sig)
        {
        }

		public override bool VerifyLoginData(LoginData data, Hashtable token = null)
		{
			return false;
		}

		public override void ReportUserInfo(Hashtable data)
		{

		}
	}

	/// <summary>
	/// Android account type tagged "bili"; the public fields hold its settings, and GetToken
	/// serializes the cached ssoid and token as id and token.
	/// </summary>
	[Serializable, PELTAROAndroidSDK("com.peltaro.bilibili.BilibiliMainActivity")]
	public class BilibiliLoginSDKInfo : LoginSDKInfo
	{
		public string APP_ID;

		public string SERVER_ID;
		public string APP_KEY;
		public string MERCHANT_ID;

		public string SERVER_NAME;

		private Action<LoginSDKInfo, ResultEnum, Hashtable> m_loginCallback;
		private Action<LoginAgeBlockResult> m_ageblockCallback;

		private string m_ssoid;
		private string m_token;

		private bool m_inited;

		public bool bilibiliInited;

		public BilibiliLoginSDKInfo() : base(LoginSDKEnum.BilibiliLoginSDKInfo)
		{
			AvailablePlatform = PTools.Platform.Android;
			AvailableType = PayCore.RuntimeAreaType.CUSTOMIZED;
		}
		public override string PTYPE { get { return "bili"; } }
		public override string PNAME { get { return "bili Account"; } }
		public override bool ForceVerify{ get {return true;} }
		public override bool AlterSave { get{ return false;}}
		internal override void Init(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
		{
		}

		private void BilibiliLogin()
		{
		}

		private void Instance_OnLoginCallback(bool success, string ssoid, string token)
		{
		}

		public override void Login(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
		{
			// Only records the callback for a later login result.
			m_loginCallback = cb;
		}

		public override string GetToken(Hashtable data = null)
		{
			var safe = new Hashtable();
			safe.Add("id", this.m_ssoid);
			safe.Add("token", this.m_token);

			return JsonConvert.SerializeObject(safe);
		}

		public override void ClearSession()
		{
			base.ClearSession();
		}

		public override void Logout()
		{
			base.Logout();
		}

		public override bool VerifyLoginData(LoginData data, Hashtable tokens = null)
		{
            return false;
		}

		public override void ReportUserInfo(Hashtable data)
		{

		}
	}
}
