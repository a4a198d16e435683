/*
 * Android account type tagged "onesdk" that receives its login results through onLoginCallback. A
 * result that arrives while no Login callback is pending is treated as an automatic login and
 * forwarded to LoginManager with the raw values. A result that arrives while a callback is pending
 * completes that callback instead. GetToken nests the channel values as a JSON string inside an
 * outer object, and Logined depends only on the cached userid.
 */
using System;
using System.Collections;

using UnityEngine;
using Newtonsoft.Json;

namespace PELTARO
{
	[Serializable]
	public class YiJieLoginSDKInfo : LoginSDKInfo
	{
		[JsonIgnore]
		private bool mInit = false;
		[JsonIgnore]
		private Action<LoginSDKInfo, ResultEnum, Hashtable> mLoginCallback = null;

		[JsonIgnore]
		private string channelId;
		[JsonIgnore]
		private string token;
		[JsonIgnore]
		private string channelName;

		[JsonIgnore]
		bool mIsAutologin;
		[JsonIgnore]
		bool mAutoLoginSuccess;

		public YiJieLoginSDKInfo() : base(LoginSDKEnum.YiJieLoginSDKInfo)
		{
			AvailablePlatform = PTools.Platform.Android;
			AvailableType = PayCore.RuntimeAreaType.CUSTOMIZED;
		}
		public override string PTYPE{ get{return "onesdk";}}
		public override string PNAME { get{return getDisplayName();}}
		public override bool ForceVerify { get {return true;}}
		#region PTYPE
		[JsonIgnore]
		public string GetChannelPTYPE { get {return PTYPE + "," + channelId;} }
		#endregion
		// 初始化 （仅SDK初始化)
		internal override void Init(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
		{
		}

		// 登录
		public override void Login(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
		{
		}

		private void onLoginCallback(bool succeed, string cid, string cuserid, string tk)
		{
			// With no pending callback, the values are cached even when succeed is false, and
			// LoginManager gets them in a table together with code 0.
			if(mLoginCallback == null)
			{
				Hashtable ht = new Hashtable();
				ht.Add("success", succeed);
				ht.Add("cid", cid);
				ht.Add("cuserid", cuserid);
				ht.Add("tk", tk);

				this.channelId = cid;
				this.userid = cuserid;
				this.token = tk;

				mAutoLoginSuccess = succeed;
				mIsAutologin = true;
				LoginManager.instance.OnSDKAutoLogin(this, 0, ht);
			}
			else
			{
				// On failure the cached channel id, user id and token keep their earlier values.
				if (succeed)
				{
					this.channelId = cid;
					this.userid = cuserid;
					this.token = tk;
					mLoginCallback(this, ResultEnum.Ok, null);
				}
				else
				{
					mLoginCallback(this, ResultEnum.Failed, null);
				}
			}
		}

		private string getDisplayName()
		{
			return "账号";
		}

		// 获取数据
		public override string GetToken(Hashtable data = null)
		{
			// The inner object is serialized first and stored as a string, so the outer JSON is
			// {"token": "<escaped inner JSON>", "id": userid}, and the token field must be parsed
			// a second time.
			var inlyToken = new Hashtable();
			inlyToken.Add("channelid", this.channelId);
			inlyToken.Add("channeluserid", this.userid);
			inlyToken.Add("token", this.token);

			var retToken = new Hashtable();
			retToken.Add("token", JsonConvert.SerializeObject(inlyToken));
			retToken.Add("id", this.userid);
			return JsonConvert.SerializeObject(retToken);
		}
		// 重置 重登陆
		public override void ClearSession()
		{
		}

		public string GetChannelName()
		{
			return string.Empty;
		}

		private string FixedYiJieChannelId(string channelId)
		{
			channelId = channelId.ToUpper();
			channelId = channelId.Replace("{", string.Empty);
			channelId = channelId.Replace("}", string.Empty);
			channelId = channelId.Replace("-", string.Empty);
			return channelId;
		}
		public override bool Logined
		{
			get
			{
				// Only a non-empty userid counts; onLoginCallback sets it, and on the
				// automatic-login path it does so even after a failure.
				return !string.IsNullOrEmpty(userid);
			}
		}

		public override bool VerifyLoginData(LoginData data, Hashtable token = null)
		{
			return false;
		}

		/// <summary>
		/// Account switches and logouts from the SDK reach LoginManager with code -100 and no data.
		/// </summary>
		private void onAccountSwitch()
		{
			LoginManager.instance.OnSDKAccountChange(this, -100, null);
		}

		private void onAccountLogout()
		{
			LoginManager.instance.OnSDKLogout(this, -100, null);
		}
	}
}
