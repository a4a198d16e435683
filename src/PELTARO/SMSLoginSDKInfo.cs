/*
 * Account type tagged "sms" and tied to the HAYWIRE_HOSPITAL macro through MacroDependency. It
 * reads the provider from the caller's data table. Its Login always fails at once, VerifyLoginData
 * accepts any data, and its token is empty.
 */
using System;
using System.Collections;

using UnityEngine;
using Newtonsoft.Json;

namespace PELTARO
{
	[Serializable, MacroDependency("HAYWIRE_HOSPITAL")]
	public class SMSLoginSDKInfo : LoginSDKInfo
	{
		public string SMS_AppName;
		public string SMS_Template;

		public SMSLoginSDKInfo() : base(LoginSDKEnum.SMSLoginSDKInfo)
		{
			AvailablePlatform = PTools.Platform.iOS | PTools.Platform.Android;
			AvailableType = PayCore.RuntimeAreaType.CUSTOMIZED;
		}
		public override string PTYPE{ get{return "sms";}}

		[JsonIgnore]
		public override string PNAME { get { return "手机账号"; } }

		// 获取登录渠道
		public override string GetPTYPE(Hashtable data = null)
		{
			return PTYPE;
		}

		// 获取账号provider
		public override string GetProvider(Hashtable data = null)
		{
			// For example, a table with provider "x" yields "x"; a null table or one without the
			// key yields null.
			if(null != data && data.ContainsKey("provider"))
			{
				return data["provider"].ToString();
			}
			return null;
		}
		public override bool ForceVerify { get {return false;}}
		// 重置 重登陆
		public override void ClearSession()
		{
		}
		private void SaveSession()
		{
		}
		// 获取数据
		public override string GetToken(Hashtable data = null)
		{
			return string.Empty;
		}
		// 初始化 （仅SDK初始化)
		internal override void Init(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
		{
		}
		// 登录
		public override void Login(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
		{
			// Fails synchronously, so the caller's callback runs before Login returns.
			cb(this, ResultEnum.Failed, null);
		}
		// 绑定 
		public override void Bind(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
		{
		}
		public override bool VerifyLoginData(LoginData data, Hashtable token = null)
		{
			return true;
		}

		// 设置基本数据
		public override void SetOption(Hashtable data)
		{
		}
	}
}
