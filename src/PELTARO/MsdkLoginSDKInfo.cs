/*
 * Android account type tagged "msdk" whose public QQ, WeChat and MSDK key fields are its
 * serialized settings. It always reports itself as logged in, returns an empty token and an empty
 * extra-data table, and rejects every LoginData.
 */
using System;
using System.Collections;

using UnityEngine;
using Newtonsoft.Json;

namespace PELTARO
{
	[Serializable]
	public class MsdkLoginSDKInfo : LoginSDKInfo
	{
		// 参与字段
		public string QQAppId;
		public string QQAppKey;

		public string WXAppId;

		public string MsdkKey;

		/// <summary>
		/// Runtime-only state, marked so the JSON holds only the settings above.
		/// </summary>
		[JsonIgnore]
		private Action<LoginSDKInfo, ResultEnum, Hashtable> m_loginCallback;
		[JsonIgnore]
		private Action<Hashtable> m_reauthoirzeCallback;

		[JsonIgnore]
		private bool m_inlogin = false;
		[JsonIgnore]
		private bool m_inswitch = false;

		private static readonly string KEY_PLATFORM = "msdk_platform";

		public MsdkLoginSDKInfo() : base(LoginSDKEnum.MsdkLoginSDKInfo)
		{
			AvailablePlatform = PTools.Platform.Android;
			AvailableType = PayCore.RuntimeAreaType.CUSTOMIZED;
		}
		public override string PTYPE{ get{return "msdk";}}
		public override string PNAME { get { return "MSDK"; } }
		public override bool ForceVerify { get {return true;}}
		public override bool AlterSave { get{ return true;} }

		// 初始化 （仅SDK初始化)
		internal override void Init(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
		{
		}

		// 登录
		public override void Login(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
		{
		}

		// 绑定 
		public override void Bind(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
		{
			Debug.Log("Msdk bind");
		}

		/// <summary>
		/// Always true, so callers treat this type as logged in whatever the session state.
		/// </summary>
		public override bool Logined
		{
			get{
				return true;
			}
		}

		public override bool VerifyLoginData(LoginData data, Hashtable token = null)
		{
			return false;
		}

		public override Hashtable GetExtraData()
		{
			// A fresh empty table on every call, never null.
			return new Hashtable ();
		}

		// 获取数据
		public override string GetToken(Hashtable data)
		{
			// string.Empty rather than null or a JSON object, so a caller reading the token gets
			// no fields.
			return string.Empty;
		}

		public override string GetPTYPE(Hashtable data = null)
		{
			return PTYPE;
		}

		// 重置 重登陆
		public override void ClearSession()
		{
		}

		public override void Logout()
		{
		}

		public void ReloadAndAutologin()
		{
		}

		public void onSDKmessage(string message, Hashtable data, Action<Hashtable> callback)
		{
		}
	}
}
