/*
 * WeChat account type for iOS and Android. Login stores the callback; when onWeChatAuthResp
 * receives an authorization code, it sends the code to the server through API_Presignin and keeps
 * the returned userid and transtoken. It then completes the stored callback once and clears it.
 * GetToken sends the transtoken, and VerifyLoginData compares the cached server user id with the
 * current account.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using System.Collections;

namespace PELTARO
{
	[Serializable, PELTAROAndroidSDK("com.peltaro.wechat.PELTAROWechatSDK", true), CISiOSSDK("PELTAROWeChatAPIAppController")]
	public class WeChatLoginSDKInfo : LoginSDKInfo
	{
		[PELTAROAndroidSDKData, CISiOSSDKData]
		public string AppID;

		private Action<LoginSDKInfo, ResultEnum, Hashtable> m_logincallback;
		private string m_wechat_code;
		private string m_cisaccount;
		private string m_transtoken;
		private bool m_inited;

		public WeChatLoginSDKInfo()
			: base(LoginSDKEnum.WeChatLoginSDKInfo)
		{
			AvailablePlatform = PTools.Platform.iOS | PTools.Platform.Android;
			AvailableType = PayCore.RuntimeAreaType.CUSTOMIZED;
		}
		public override string PTYPE{ get { return "wechat"; }}
		public override bool ForceVerify{ get {return false;}}

		internal override void Init(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
		{
			cb(this, ResultEnum.Ok, null);
		}

		public override void Login(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
		{
			m_logincallback = cb;
		}

		public static bool IsWeChatInstalled()
		{
            return false;
		}

		private void onWeChatAuthResp(bool success, string msg)
		{
			if(success)
			{
				m_wechat_code = msg;

				// The code is sent as JSON {"code": ...} and the field is blanked right away, so
				// it is held only for this request.
				var table = new Hashtable();
				table.Add("code", m_wechat_code);
				m_wechat_code = string.Empty;
				var data = JsonConvert.SerializeObject(table);
				ClientProtocol.Instance.API_Presignin(this.PTYPE, LoginManager.instance.DeviceID, string.Empty, data, delegate(int retcode, System.Collections.Generic.Dictionary<String, String> dicdata) {
					// Retcode 0 with a transtoken means success, whether or not userid is present;
					// without a transtoken it fails.
					if (retcode == 0) {
						if (dicdata.ContainsKey("userid"))
						{
							m_cisaccount = dicdata["userid"];
							if(dicdata.ContainsKey("transtoken"))
							{
								m_transtoken = dicdata["transtoken"];
								if(null != m_logincallback )
								{
									m_logincallback(this, ResultEnum.Ok, null);
									m_logincallback = null;
								}
							}
							else
							{
								if(null != m_logincallback )
								{
									m_logincallback(this, ResultEnum.Failed, null);
									m_logincallback = null;
								}
							}
						}
						else
						{
							// With no userid the login can still succeed, but m_cisaccount is left
							// empty, which later makes token-based verification return false.
							if(dicdata.ContainsKey("transtoken"))
							{
								m_cisaccount = string.Empty;
								m_transtoken = dicdata["transtoken"];
								if(null != m_logincallback )
								{
									m_logincallback(this, ResultEnum.Ok, null);
									m_logincallback = null;
								}
							}
							else
							{
								if(null != m_logincallback )
								{
									m_logincallback(this, ResultEnum.Failed, null);
									m_logincallback = null;
								}
							}
						}
					}
					else if(null != m_logincallback )
					{
						m_logincallback(this, ResultEnum.Failed, null);
						m_logincallback = null;
					}
				}, null, null);
			}
			else
			{
				m_wechat_code = string.Empty;
				if(null != m_logincallback )
				{
					m_logincallback(this, ResultEnum.Failed, null);
					m_logincallback = null;
				}
			}
		}

		public override string GetToken(Hashtable data)
		{
			// Sends only the transtoken from the presign reply.
			var table = new Hashtable();
			table.Add ("token", m_transtoken);
			return JsonConvert.SerializeObject (table);
		}

		public override bool VerifyLoginData(LoginData data, Hashtable token = null)
		{
			// Null data, null auths or an empty auths list fail before either check runs.
			if (null == data || null == data.auths || data.auths.Count == 0)
			{
				return false;
			}

			// Without a token, any auth entry of type "wechat" is enough; for example, auths of
			// types device and wechat return true.
			if(null == token)
			{
				foreach(var it in data.auths)
				{
					if(it.type == PTYPE)
					{
						return true;
					}
				}
			}
			else
			{
				// With a token, the user id from the presign reply must equal LoginManager's
				// current AccountID.
				if(string.IsNullOrEmpty(m_cisaccount))
				{
					return false;
				}

				if(m_cisaccount == LoginManager.instance.AccountID)
				{
					return true;
				}

				return false;
			}

			return false;
		}
	}
}
