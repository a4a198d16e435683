/*
 * Holds the public face of a login manager that stays alive across scenes. It keeps the current
 * account record, the device ID and the server base URL. Public requests such as login, sign-in,
 * switch, bind, unbind, transfer, link codes, session check and logout are turned into coroutines
 * or calls in the other parts of this partial class. Their results come through the private
 * handler fields behind the public events, not as return values. InitWithSDK runs once (a second
 * call returns at once): it hooks the DNS results that pick the server, initialises the chosen
 * SDKs, then loads the saved account. Small values are kept in PlayerPrefs under one shared
 * prefix.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Debug = UnityEngine.Debug;


namespace PELTARO
{

	[MacroDependency("LOG_CISLOGIN")]
	[PELTAROFrameworkNativeConfigAndroid("com.peltaro.cisframework.PELTAROApplication","com.peltaro.ysdk.MainActivity","YSDK")]

	public partial class LoginManager : BaseManager<LoginManager,LoginSDKInfo,LoginSDKEnum>
	{
		/// <summary>
		/// Set at the end of either InitWithSDK overload; once true, both overloads return at once,
		/// so DNS hooks, SDK init and account loading happen a single time.
		/// </summary>
		private bool m_inited = false;
		/// <summary>
		/// Same symbol as the Conditional attribute on Log and the MacroDependency attribute on the
		/// class.
		/// </summary>
		private const string LOG_MACRO = "LOG_CISLOGIN";

		/// <summary>
		/// Field names read from the JSON string stored under KEY_TOKEN during sign-in, switch and
		/// bind: "id" becomes the server key, "token" the secret and "provider" the payload.
		/// KEY_TOKEN is also the key of that JSON string in the caller's table, and KEY_USER_ID
		/// names the account id in success results.
		/// </summary>
		public const string KEY_ID = "id";
		public const string KEY_USER_ID = "userid";
		public const string KEY_TOKEN = "token";
		public const string KEY_TRANSTOKEN = "transtoken";
		internal const string KEY_PROVIDER = "provider";
		internal const string KEY_PAYLOAD = "payload";

		
		/// 登陆状态数据在playerprefs 中的前缀
		internal static readonly string LOGIN_DATA_PREFIX = "PELTARO-LOGIN-DATAPREFIX-";
		
		/// 服务器返回的数据合集的key
		internal const string DATA_KEY = "_CISLOGINDATA";
		
		/// 官网
		private static readonly string URL_GLOBAL= "https://ac.login-global.example/api/";
		
		/// 国内
		private static readonly string URL_CHINA= "https://ac.login-cn.example:8443/api/";

		/// <summary>
		/// The account server address: the setting "accounturl", else the global server.
		/// </summary>
		[BaseManagerGlobalConfig]
		public string accounturl
		{
			get
			{
				// A null or empty setting falls back to the global server, so clearing the value
				// restores the default URL.
				string val = config["accounturl"];
				return string.IsNullOrEmpty(val) ? URL_GLOBAL : val;
			}
			set
			{
				// Only stored here; ClientAPI picks it up at the next InitManager or at the next
				// Global DNS result.
				config["accounturl"] = value;
			}
		}
		
		/// settings 中传入此值，表示不使用SDK自带的界面
		public const string CUSTOM_UI 	= "CUSTOM_UI";
		
		/// settings中传入此值，登陆时由外部传入上次登陆使用过的账号
		public const string PREV_ACCOUNT = "PREV_ACCOUNT";
		
		/// 信息选择按键选择的返回的选项的key
		public const string MSG_KEY_QUERY = "SELECT";
		
		/// 信息选择按键选择的返回的选项的值——确认
		public const string MSG_VAL_CONFIRM = "CONFIRM";
		
		/// 信息选择按键选择的返回的选项的值——取消
		public const string MSG_VAL_CANCEL = "CANCEL";
		
		/// 顶部提示文字的key
		public const string MSG_KEY_TIP_CONTENT = "MSGT_TOP_CONTENT";
		
		/// 类型——顶部提示
		public const string MSG_TYPE_TIP			= "MSG_TYPE_TIP";
		
		/// 类型——自动登陆（要求顶部浮动提示）
		public const string MSG_TYPE_AUTOLOGIN 		= "MSG_TYPE_AUTOLOGIN";
		
		/// 类型——自动登陆期间打开登陆框的体验优化行为
		public const string MSG_TYPE_AUTOLOGIN_AWAKE = "MSG_TYPE_AUTOLOGIN_AWAKE";
		
		/// 类型——询问提示
		public const string MSG_TYPE_QUERY			= "MSG_TYPE_QUERY";
		
		/// 类型——询问内容key
		public const string MSG_TYPE_QUERY_CONTENT	= "MSG_TYPE_QUERY_CONTENT";

		//MSDK 平台参数
		public const string KEY_MSDK_PLATFORM = "msdk_platform";
		//MSDK固定值
		public const string KEY_MSDK_QQ = "qq";
		public const string KEY_MSDK_WECHAT = "wechat";
		public const string KEY_MSDK_GUEST = "guest";//游客账号
		
		// YSDK平台参数
		public const string KEY_YSDK_PLATFORM = "ysdk_platform";
		// YSDK固定值
		public const string KEY_YSDK_QQ = "qq"; //QQ登录
		public const string KEY_YSDK_WECHAT = "wechat"; //微信登录
		public const string KEY_YSDK_GUEST = "guest"; //游客登录

		/// <summary>
		/// 上报角色命名
		/// </summary>
		public const string USER_STR_ROLE_ID = "USER_STR_ROLE_ID"; //(必要)角色ID
		public const string USER_STR_ROLE_NAME = "USER_STR_ROLE_NAME"; //(必要)角色名称
		public const string USER_LONG_ROLE_LEVEL = "USER_LONG_ROLE_LEVEL"; // ( 可选 ) 角色等级
		public const string USER_LONG_ROLE_CTIME = "USER_LONG_ROLE_CTIME"; // ( 可选 ) 角色创建时间。当前时间戳支持1531552841(秒级)

		/// 角色区服信息
		public const string USER_STR_ZONE_ID = "USER_STR_ZONE_ID"; //(可选)游戏区服ID
		public const string USER_STR_ZONE_NAME = "USER_STR_ZONE_NAME"; //(可选)游戏区服名称
		
		/// <summary>
		/// Called by SDKReloadGame and SDKCheckInGame; both start null, so the game has to assign
		/// them before an SDK uses those calls.
		/// </summary>
		public Action OnSDKReloadGame = null;
		public Func<bool> OnSDKCheckInGame = null;

		/// <summary>
		/// Current account record; replaced after every successful account fetch and by Logout, and
		/// read by IsLogined, AccountID and GetLoginData.
		/// </summary>
		private LoginData mLoginData = new LoginData();

		/// <summary>
		/// Set once in Awake with a platform prefix, and sent with SDK sign-in, transtoken sign-in
		/// and switch requests.
		/// </summary>
		public string DeviceID
		{
			get;
			private set;
		}
		
		public delegate void LoginCallback(LoginSDKInfo sdkinfo,int retcode,Hashtable data);
		public delegate void LoginSDKCallback(LoginSDKEnum sdk, string method, Hashtable data,System.Action<Hashtable> func);


		/// <summary>
		/// Private handlers behind the public events; each starts as a no-op so the coroutines can
		/// invoke them without null checks.
		/// </summary>
		private LoginSDKDel m_onlogin = (p0,p1,p2) => {};
		
		private LoginSDKDel m_onsignin = (p0,p1,p2) => {};

		private LoginSDKDel m_onbind = (p0,p1,p2) => {};

		private LoginSDKDel m_onunbind = (p0,p1,p2) => {};

		private LoginSDKDel m_onsessioninvalid = (p0,p1,p2) => {};

		private LoginSDKDel m_onbindortransfer = (p0,p1,p2) => {};

		private LoginSDKDel m_ontransfer = (p0,p1,p2) => {};

		private LoginSDKDel m_onswitch = (p0,p1,p2) => {};
		

		public LoginCallback OnSDKAutoLogin = (p0,p1,p2) => {};
		public LoginCallback OnSDKAccountChange = (p0,p1,p2) => {};
		public LoginCallback OnSDKLogout = (p0,p1,p2) => {};
		public delegate void LoginSDKDel(int code,string info, Hashtable data=null);
		/// <summary>
		/// Adding a handler replaces the stored one rather than combining, so only the latest
		/// subscriber is notified. Removing subtracts it and falls back to a no-op when nothing is
		/// left, which keeps the field non-null.
		/// </summary>
		public  event LoginSDKDel OnLogin {
			add { m_onlogin = value;}
			remove { m_onlogin = m_onlogin - value ?? ((p0,p1,p2) => {});}
		}
		public  event LoginSDKDel OnSignin {
			add { m_onsignin = value;}
			remove { m_onsignin = m_onsignin - value ?? ((p0,p1,p2) => {});}
		}
		public  event LoginSDKDel OnBind {
			add { m_onbind = value;}
			remove { m_onbind = m_onbind - value ?? ((p0,p1,p2) => {});}
		}
		public  event LoginSDKDel OnUnBind {
			add { m_onunbind = value;}
			remove { m_onunbind = m_onunbind - value ?? ((p0,p1,p2) => {});}
		}
		public  event LoginSDKDel OnSessionInvalid {
			add { m_onsessioninvalid = value;}
			remove { m_onsessioninvalid = m_onsessioninvalid - value ?? ((p0,p1,p2) => {});}
		}
		/// <summary>
		/// Marked as an error, so any code that subscribes to this event fails to compile.
		/// </summary>
		[Obsolete("Login API V1弃用接口", true)]
		public  event LoginSDKDel OnBindOrTransfer {
			add { m_onbindortransfer=value; }
			remove { m_onbindortransfer = m_onbindortransfer - value ?? ((p0,p1,p2) => {});}
		}
		public  event LoginSDKDel OnTransfer {
			add { m_ontransfer=value; }
			remove { m_ontransfer = m_ontransfer - value ?? ((p0,p1,p2) => {});}
		}
		public  event LoginSDKDel OnSwitch {
			add { m_onswitch = value;}
			remove { m_onswitch = m_onswitch - value ?? ((p0,p1,p2) => {});}
		}
		
		public LoginSDKCallback OnSDKmessage = (p0,p1,p2,p3) => {};
		#region API only
		/// <summary>
		/// Keeps the manager across scene loads and fixes DeviceID here, before any sign-in path
		/// can send it.
		/// </summary>
		protected override void Awake()
		{
			//general Awake
			DontDestroyOnLoad (gameObject);
			SetDeviceID(PELTARO.DeviceID.GetDeviceID());
		}

		/// <summary>
		/// Starts on the account server of the settings (accounturl); OnDNSStatusChanged may later
		/// switch the base URL to the China server.
		/// </summary>
		protected override void InitManager()
		{
			base.InitManager();
			var header = ServiceHelper.GetHeaderInfo();
			ClientAPI.SetAPIconfig(header.apiid, header.apisig, accounturl);
			// Runs after SetAPIconfig, so the API config is already in place when the session
			// checker starts.
			SingletonMonoBehaviourClass<LoginManagerSessionChecker>.instance.Start();
		}

		/// <summary>
		/// A China result switches the base URL to the China server and Global restores accounturl;
		/// any other result leaves the current URL. The API id and signature are reread each time.
		/// </summary>
		private void OnDNSStatusChanged(DnsLocationDetector.ResultEnum res)
		{
			var header = ServiceHelper.GetHeaderInfo();
			if (res == DnsLocationDetector.ResultEnum.China)
			{
				ClientAPI.SetAPIconfig(header.apiid, header.apisig, LoginManager.URL_CHINA);
			}
			else if (res == DnsLocationDetector.ResultEnum.Global)
			{
				ClientAPI.SetAPIconfig(header.apiid, header.apisig, accounturl);
			}
		}

		/// <summary>
		/// 登陆系统初始化，用以自动处理本地记录的账号信息
		/// settings扩展字段：
		/// 		[LoginManager.CUSTOM_UI] 不使用自带界面
		/// 		[LoginManager.PREV_ACCOUNT] 传入上次登陆账号，用以自动登陆
		/// </summary>
		/// <param name="arg"></param>
		/// <param name="sdks"></param>
		/// <param name="callback"></param>
		/// <param name="option"></param>
		public void InitWithSDK(Hashtable arg, HashSet<LoginSDKEnum> sdks,
			Action<LoginSDKInfo, ResultEnum, Hashtable> callback,Dictionary<LoginSDKEnum,Hashtable> option = null)
		{
			if (m_inited)
			{
				return;
			}
			SingletonMonoBehaviourClass<DnsChecker>.instance.Init ();
			// Removing before adding keeps a single subscription of OnDNSStatusChanged even if it
			// was attached earlier.
			SingletonMonoBehaviourClass<DnsChecker>.instance.DNSResultHandler -= OnDNSStatusChanged;
			SingletonMonoBehaviourClass<DnsChecker>.instance.DNSResultHandler += OnDNSStatusChanged;

			// Order matters: base setup first, then each requested SDK's Init, and last _Init,
			// which loads the saved account and logs the SDKs out when that account is not valid.
			Init(arg,sdks);
			InitSDKs(sdks,callback,option);
			_Init();
			m_inited = true;

		}
		
		/// <summary>
		/// Initialises only the prefetched active SDKs for Android; their init results go to the callback.
		/// </summary>
		public void InitWithSDK(Action<LoginSDKInfo, ResultEnum, Hashtable> callback = null)
		{
			if (m_inited)
			{
				return;
			}
			SingletonMonoBehaviourClass<DnsChecker>.instance.Init ();
			SingletonMonoBehaviourClass<DnsChecker>.instance.DNSResultHandler -= OnDNSStatusChanged;
			SingletonMonoBehaviourClass<DnsChecker>.instance.DNSResultHandler += OnDNSStatusChanged;

			// Uses the Android SDKs marked active in the prefetched info instead of a set from the
			// caller.
			var prefetch = new HashSet<LoginSDKEnum>( PreFetchSDKInfoEnum );
			Init(sdks:prefetch);
			// A null callback becomes a no-op, so the SDKs always get a callable delegate.
			InitSDKs (prefetch, callback ?? ((LoginSDKInfo info, ResultEnum ret, Hashtable data) => { }));
			_Init();
			m_inited = true;
		}

		/// <summary>
		/// 切到前台的时候自动获取session state
		/// </summary>
		/// <param name="pause"></param>
		void OnApplicationPause (bool pause)
		{
			// Only on resume (pause false) and with a valid account; a nonzero session-check code
			// goes to the session-invalid handler with the account id as info.
			if (!pause && SingletonMonoBehaviourClass<LoginManager>.instance.IsLogined())
			{
				CheckSession ((int code,string info) => {
					if (code != 0)
						m_onsessioninvalid(code ,SingletonMonoBehaviourClass<LoginManager>.instance.AccountID, null);
				});			
			}
		}
		#endregion



		/// <summary>
		/// 判断账号是否已经登录
		/// </summary>
		/// <returns><c>true</c>, if logined was ised, <c>false</c> otherwise.</returns>
		public bool IsLogined()
		{
			// True only when a record exists and LoginData.IsValid accepts it.
			return mLoginData != null && mLoginData.IsValid();
		}

		/// <summary>
		/// 获取用户账号信息id,不同的SDK id存在差异
		/// </summary>
		/// <value>The account I.</value>
		public string AccountID
		{
			get{
				return mLoginData.userId;
			}
		}

		/// <summary>
		/// 获取登录数据
		/// </summary>
		/// <returns>The login data.</returns>
		public LoginData GetLoginData() {
			return mLoginData;
		}


		#region Login APIv1
		/// <summary>
		/// 使用特定SDK发起登陆请求，登录成功时，返回第三方SDK数据
		/// </summary>
		public void Login(LoginSDKEnum sdk, Hashtable extra = null)
		{
			// Each APIv1 call starts a coroutine and returns at once; the outcome comes through
			// the matching event handler (OnLogin here), not a return value.
			StartCoroutine(_Login(GetSDKInfo(sdk), extra));
		}
		/// <summary>
		/// 在发生【账号变动】时，通过此接口向服务端请求状态同步（有可能需要先登陆SDK）
		/// </summary>
		/// <param name="sdk">Sdk.</param>
		/// <param name="tokens">Tokens.</param>
		public void SignIn(LoginSDKEnum sdk, Hashtable tokens = null)
		{			
			StartCoroutine(_SignIn(GetSDKInfo(sdk), tokens));
		}


		/// <summary>
		/// 通过jsbridge拿到transtoken 后使用这个方法signin
		/// </summary>
		/// <param name="transtoken">Transtoken.</param>
		public void SignIn(string transtoken, Hashtable extra = null)
		{
			// Reports through OnSignin like the SDK overload, and logs out any current account
			// first.
			StartCoroutine(_Signin(transtoken, extra));
		}

		/// <summary>
		/// 尝试切换账户，设备只能同时登录一个账户，登录账户切换后前一个账户session会失效
		/// </summary>
		/// <param name="sdk"></param>
		/// <param name="tokens"></param>
		public void Switch(LoginSDKEnum sdk, Hashtable tokens)
		{
			// Reports through OnSwitch.
			StartCoroutine(_Switch(GetSDKInfo(sdk), tokens));
		}
		
		/// <summary>
		/// 登录提醒处理，只开放给SDK内部使用
		/// </summary>
		/// <param name="sdk">Sdk.</param>
		/// <param name="record">Record.</param>
		public void AutoLogin(LoginSDKEnum sdk, Hashtable record)
		{
		}

		/// <summary>
		/// 多账号绑定，进入多账号绑定相关流程
		/// </summary>
		void Bind()
		{
			//使用当前账户做绑定
			StartCoroutine(_Bind());
		}
		/// <summary>
		/// 多账号绑定2，进入多账号绑定相关流程
		/// </summary>
		public void Bind(LoginSDKEnum sdk, Hashtable token)
		{
			StartCoroutine(_Bind(GetSDKInfo(sdk), token));
		}

		/// <summary>
		/// 解除绑定。
		/// </summary>
		/// <param name="extra">Extra.</param>
		public void UnBind(LoginSDKEnum sdk,Hashtable extra = null)
		{
			// Only the SDK is passed on; the binding to remove is looked up in the current login
			// data.
			StartCoroutine(_UnBind(GetSDKInfo(sdk)));
		}
		
		/// <summary>
		/// 创建关联码
		/// </summary>
		/// <param name="callback">Callback.</param>
		/// <param name="extra">Extra.</param>
		public void LinkCreate(System.Action<int,string,string> callback,Hashtable extra=null)
		{
			// Results go straight to the callback as code, message and link data.
			StartCoroutine(_LinkCreate(callback));
		}

		/// <summary>
		/// 申请关联码
		/// </summary>
		/// <param name="linkcode">Linkcode.</param>
		/// <param name="callback">Callback.</param>
		/// <param name="extra">Extra.</param>
		public void LinkApply(string linkcode,System.Action<int,string,string> callback,Hashtable extra=null)
		{
			StartCoroutine(_LinkApply(linkcode,callback));
		}

		/// <summary>
		/// 主动向服务器询问账户的session的状态合法性判定
		/// </summary>
		/// <param name="Callback">code为0,用data返回accountid,其余情况用info返回</param>
		public void CheckSession(Action<int ,string> callback)
		{
			// The callback gets 8403 at once when no account is logged in; otherwise it is
			// answered after the account fetch.
			_CheckSession (callback);
		}


		public void Transfer(LoginSDKEnum sdk, string transtoken, Hashtable extra = null)
		{
			// Reports through OnTransfer.
			StartCoroutine(_Transfer(GetSDKInfo(sdk), transtoken, null));
		}

		/// <summary>
		/// 请求登出，会全局登出整个登录系统，若只想让某个sdk登出，
		/// 有service中的sdk实例的ISDKLogin接口提供
		/// </summary>
		/// <param name="sdk">Sdk.</param>
		/// <param name="extra">Extra.</param>
		public void Logout(LoginSDKEnum? sdk=null,Hashtable extra=null)
		{
			// Order: tell the server first, then replace the record with an empty one and save it,
			// so the stored copy is cleared too, and last clear the client session.
			_Logout(true);
			mLoginData = new LoginData();
			mLoginData.SaveAccount();
			ClientAPI.SetSession(string.Empty);
		}
		#endregion
		
		#region API User Account
		/// <summary>
		/// 获取账户信息
		/// </summary>
		/// <param name="id">Identifier.</param>
		/// <param name="callback">Callback.</param>
		public void GetAccount(string id=null,Action<int,Hashtable> callback=null)
		{
			_GetAccount((code, info) => {
				if (callback != null)
				{
					// On success only the user id is returned, read from the record that
					// _GetAccount has just refreshed; failures give null data.
					callback(code, code == 0 ? new Hashtable(){{KEY_USER_ID, mLoginData.userId}} : null);
				}
			}, "getaccount");
		}
		private void GetAccount(string id)
		{
		}
		private void ClearSession()
		{
		}
		#endregion
		
		
		#region sdk login adapt interface
		/// <summary>
		/// All login values share one PlayerPrefs prefix, so "token" is stored as
		/// "PELTARO-LOGIN-DATAPREFIX-token".
		/// </summary>
		internal static void SetDataString(string key, string val)
		{
			PlayerPrefs.SetString(LOGIN_DATA_PREFIX + key, val);
		}
		
		internal static string GetDataString(string key, string def=null)
		{
			return PlayerPrefs.GetString(LOGIN_DATA_PREFIX + key, def);
		}
		
		internal static void SetDataInt(string key, int val)
		{
			PlayerPrefs.SetInt(LOGIN_DATA_PREFIX + key, val);
		}
		
		internal static int GetDataInt(string key, int def)
		{
			return PlayerPrefs.GetInt(LOGIN_DATA_PREFIX + key, def);
		}

		/// <summary>
		/// 上报用户角色信息
		/// </summary>
		/// <param name="sdk">Sdk.</param>
		public void ReportUserInfo(LoginSDKEnum sdk,Hashtable data){
			var sdkinfo = GetSDKInfo (sdk);
			// An SDK that is not registered is ignored, with no callback or error.
			if (sdkinfo != null) {
				sdkinfo.ReportUserInfo (data);
			}
		}
		#endregion

		/// <summary>
		/// Calls to Log are compiled out unless LOG_CISLOGIN is defined.
		/// </summary>
		[System.Diagnostics.Conditional("LOG_CISLOGIN")]
		public static void Log(object info)
		{
		}
	}

}
