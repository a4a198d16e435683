/*
 * Carries out the login manager's requests. Most coroutines first check that the SDK is registered
 * and active and, where needed, that an account is logged in, then call the ClientProtocol server
 * API and report through the matching private handler. The sign-in paths share one pattern: put
 * the new session key into ClientAPI, fetch the account, then store and save the LoginData, so the
 * in-memory and saved record change only after the server returns the account. Failures are mapped
 * to client codes through RetErr or RetCodeMap before being reported. _Init, run last by
 * InitWithSDK, loads the saved account, and the remaining methods relay calls between SDKs and the
 * game.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using PELTARO;
using Newtonsoft.Json;
using Debug = UnityEngine.Debug;
using UnityEngine;

namespace PELTARO {
	public partial class LoginManager{

		#region sdk local impl

		private void _Init ()
		{
			// Replaces the in-memory record with the saved one; when it is not valid, every SDK
			// registered for the current platform is logged out.
			mLoginData = LoginData.LoadAccountData();
			if (!this.IsLogined())
			{
				foreach (var item in SDKs[Platform])
				{
					item.Logout();
				}
			}
		}

		/// <summary>
		/// Switches account without calling the SDK login; the tokens table must hold a JSON string
		/// under KEY_TOKEN with an "id" field.
		/// </summary>
		private IEnumerator _Switch(LoginSDKInfo sdkinfo, Hashtable tokens)
		{
			// Checks run in order: an unknown or inactive SDK gives 8001, then no current account
			// gives 8403.
			if (sdkinfo == null || !sdkinfo.IsActive)
			{
				m_onswitch(8001, RetCodeMap.Parse(8001), null);
				yield break;
			}
			//切换账号必须已经登录过一次了
			if (!IsLogined())
			{
				m_onswitch(8403, "需要登录才能切换账号", null);
				yield break;
			}
			
			//这里跳过了SDK的调用

			
			string key, secret, payload;
			try
			{
				// Expects tokens["token"] to be a JSON object string such as
				// {"id":"u1","token":"s","provider":"p"}; id is read directly and is null when
				// absent, while token and provider default to empty.
				var token = tokens [KEY_TOKEN] as string;
				var data = JsonConvert.DeserializeObject<Hashtable>(token);
				key = data [KEY_ID] as string;
				secret = data.ContainsKey (KEY_TOKEN) ?  data [KEY_TOKEN] as string : String.Empty;
				payload = data.ContainsKey (KEY_PROVIDER) ? data [KEY_PROVIDER] as string : String.Empty;
			}
			catch (Exception)
			{
				// As in _SignIn, malformed JSON or a missing token answers 8101.
				RetErr e = new RetErr(8101);
				m_onswitch(e.Code, e.Msg, null);
				yield break;
			}

			
			// The SDK is not asked to log in again here; only the server sign-in runs, with the
			// type from GetPTYPE(null) and this device.
			ClientProtocol.Instance.API_Signin(sdkinfo.GetPTYPE(null), 
			                                   this.DeviceID, key, secret,
				(code,data) => {
					if (code == 0)
					{
						var s = data["sessionKey"];
						// SetSession returns the previous session, which is kept so that a failed
						// account fetch can put it back and leave the old account signed in.
						var last_session = ClientAPI.SetSession(s);
						ClientProtocol.Instance.API_GetAccounts(delegate(int getAccountCode, string getAccountErrInfo, LoginData getAccountInfo)
						                                        {
																	if (getAccountCode == 0)
																	{
																		mLoginData = getAccountInfo;
						                                               	mLoginData.SaveAccount();
						                                               	Debug.Log("切换账号成功");
						                                               	m_onswitch(0, null, new Hashtable(){ {KEY_USER_ID, mLoginData.userId} });
						                                               }
						                                               else
						                                               {
						                                           		Debug.Log ("恢复session");
						                                           		ClientAPI.SetSession (last_session);
						                                           		var ret = new RetErr (getAccountCode);
						                                           		m_onswitch (ret.Code, ret.Msg, null);
						                                           }
						}, s,"switch");
					}
					else
					{
						//切换账号时失败，这里把请求错误映射为客户端错误返回界面
						var ret = new RetErr(code);
						m_onswitch(ret.Code, ret.Msg, null);
					}
				}, null, payload);
			yield break;
		}

		private IEnumerator _Login (LoginSDKInfo sdkinfo, Hashtable extra = null) {

			if (sdkinfo == null || !sdkinfo.IsActive)
			{
				var ret = new RetErr(8001);
				m_onlogin(ret.Code, ret.Msg, null);
				yield break;
			}

			// SDK login only: no server request is made here, and OnLogin receives a token table
			// in the shape SignIn reads.
			sdkinfo.Login(extra, (LoginSDKInfo info, ResultEnum re, Hashtable data) =>
			{
				if (re == ResultEnum.Failed)
				{
					// Any Failed result from the SDK is reported as 8401, whatever the SDK's own
					// reason.
					var ret = new RetErr(8401);
					m_onlogin(ret.Code,ret.Msg,null);
				}
				else
				{
					//成功情况下把登录需要的结果发送给后端，用以登录验证
					var returnData = new Hashtable
					{
						{KEY_TOKEN, sdkinfo.GetToken(extra)}
					};
					Debug.Log("Login get token: "+ Newtonsoft.Json.JsonConvert.SerializeObject(returnData.Keys));

					//登录接口返回的 hashtable 中，把extra的所有字段传回第三方
					if (extra != null)
					{
						// Extra keys are copied only when absent, so the SDK token always wins:
						// extra {token:"x", lang:"en"} yields the SDK token plus lang.
						foreach (var key in extra.Keys)
						{
							if (!returnData.ContainsKey(key))
							{
								returnData.Add(key, extra[key]);
							}
						}
					}

					m_onlogin(0, null, returnData);
				}
			});
			yield break;
		}
		
		private IEnumerator _SignIn(LoginSDKInfo sdkinfo, Hashtable tokens)
		{
			if (sdkinfo == null || !sdkinfo.IsActive)
			{
				m_onsignin(RetCodeMap.GetParsed(8001), RetCodeMap.Parse(8001), null);
				yield break;
			}

			//假设account已经登录，进一步判断是验证登录信息
			if (SingletonMonoBehaviourClass<LoginManager>.instance.IsLogined())
			{
				// With an account already present, tokens that fail verification cause a Logout
				// and then fall through to a full sign-in below. Tokens that pass only refresh the
				// account from the server and stop here.
				if (!sdkinfo.VerifyLoginData(SingletonMonoBehaviourClass<LoginManager>.instance.GetLoginData(),tokens))
				{
					SingletonMonoBehaviourClass<LoginManager>.instance.Logout();
				}
				else
				{
					ClientProtocol.Instance.API_GetAccounts(delegate(int getAccountCode, string getAccountErrInfo, LoginData getAccountInfo) {
						
						if (getAccountCode == 0)
						{
							mLoginData = getAccountInfo;
							mLoginData.SaveAccount();
							m_onsignin(getAccountCode, null, new Hashtable(){{KEY_USER_ID, mLoginData.userId}});
						}
						else
						{
							// A failed refresh logs the account out before reporting.
							SingletonMonoBehaviourClass<LoginManager>.instance.Logout();
							var ret = new RetErr(getAccountCode);
							m_onsignin(ret.Code, ret.Msg,null);
						}
						
						
					}, null, "signin_verify");
					yield break;
				}
			}

			//设备ID登录需要的token数据格式是平台提供，这里用loginmanager提供一份，实际数据还是走sdkinfo获取

			if (sdkinfo is DeviceLoginSDKInfo)
			{
				// Device login ignores the caller's tokens and builds its own from the SDK, so a
				// null tokens argument never reaches the 8100 check for it.
				tokens = new Hashtable() { { KEY_TOKEN, sdkinfo.GetToken(null) } };
			}

			if (tokens == null)
			{
				m_onsignin(RetCodeMap.GetParsed(8100), RetCodeMap.Parse(8100), null);
				yield break;
			}
			

			string key = string.Empty;
			string secret = string.Empty;
			string payload = null;
			try
			{
				var token = tokens[KEY_TOKEN] as string;
				var data = JsonConvert.DeserializeObject<Hashtable>(token);
				// Unlike _Switch and _Bind, every field here falls back to an empty string when
				// absent, so only a missing token string or bad JSON lands in the catch.
				key = data.ContainsKey (KEY_ID) ? data [KEY_ID] as string : string.Empty;
				secret = data.ContainsKey (KEY_TOKEN) ?  data [KEY_TOKEN] as string : string.Empty;
				payload = data.ContainsKey (KEY_PROVIDER) ? data [KEY_PROVIDER] as string : string.Empty;
				Debug.Log("signdata: "+data);
				Debug.Log("provider: "+payload);
			}
			catch (Exception ex)
			{
				RetErr e = new RetErr(8101);
				m_onsignin(e.Code, e.Msg,null);
				Debug.Log(ex.Message + " " +ex.StackTrace);
				yield break;
			}

			// Passes the caller's tokens to GetPTYPE, while the other paths pass null.
			ClientProtocol.Instance.API_Signin(
				sdkinfo.GetPTYPE(tokens), this.DeviceID, key, secret,
			delegate(int code, Dictionary<string, string> data)
			{
				if (code == 0)
				{
					//此时的签名被不是在请求signin成功时被设置的，比如绑定接口也会带自己请求的返回的session，必须放在最前面
					//这样上层在上报游戏角色时，将调用绑定接口后的session来上报
					var s = data["sessionKey"];
					ClientAPI.SetSession(s);
					ClientProtocol.Instance.API_GetAccounts(delegate(int getAccountCode, string getAccountErrInfo, LoginData getAccountInfo)
					{
						if (getAccountCode == 0)
						{
							mLoginData = getAccountInfo;
							mLoginData.SaveAccount();
							m_onsignin(0, null, new Hashtable(){{KEY_USER_ID, mLoginData.userId}});
						}
						else
						{
							var ret = new RetErr(getAccountCode);
							m_onsignin(ret.Code, ret.Msg,null);
						}
						
					}, null, "signin");
				}
				else
				{
					// Server errors on this path are mapped through RetCodeMap rather than RetErr.
					m_onsignin(RetCodeMap.GetParsed(code), RetCodeMap.Parse(code), null);
				}
			}, null, payload);
			yield break;
		}

		private IEnumerator _Signin(string transtoken, Hashtable extra = null)
		{
			//假设account已经登录，先登出.
			if (SingletonMonoBehaviourClass<LoginManager>.instance.IsLogined())
			{
				// Any current account is logged out before the transtoken sign-in, so a failed
				// request leaves no account signed in.
				SingletonMonoBehaviourClass<LoginManager>.instance.Logout();
			}
			
			ClientProtocol.Instance.API_SigninTranscode(this.DeviceID, transtoken, 
				(code, data) => {
					if (code == 0)
					{
						Debug.Log("data "+JsonConvert.SerializeObject(data.Keys));
						var s = data["sessionKey"];
						var last_session = ClientAPI.SetSession(s);
						
						ClientProtocol.Instance.API_GetAccounts(delegate(int getAccountCode, string getAccountErrInfo, LoginData getAccountInfo){
							if (getAccountCode == 0)
							{
								mLoginData = getAccountInfo;
								mLoginData.SaveAccount();
								m_onsignin(0, null, new Hashtable(){{KEY_USER_ID, mLoginData.userId}});
							}
							else
							{
								// An account fetch failure also logs out, dropping the session
								// just set.
								SingletonMonoBehaviourClass<LoginManager>.instance.Logout();
								var ret = new RetErr(getAccountCode);
								m_onsignin(ret.Code, ret.Msg, null);
							}
						}, null,"signin_trans");
					}
					else
					{
						m_onsignin(RetCodeMap.GetParsed(code), RetCodeMap.Parse(code), null);
					}
				});
			yield break;
		}

        /// <summary>
        /// 绑定
        /// </summary>
        /// <returns>The bind.</returns>
		private IEnumerator _Bind()
		{
			// Needs a logged-in account (8410 otherwise). On success a transtoken comes back under
			// KEY_TRANSTOKEN; failures are wrapped as RetErr(8600, code).
			if (!SingletonMonoBehaviourClass<LoginManager>.instance.IsLogined())
			{
				RetErr e = new RetErr(8410);
				m_onbind(e.Code, e.Msg, null);
				yield break;
			}
			
			ClientProtocol.Instance.API_BindingsTranstoken((code, info, ret) => {
				if (code == 0)
				{
					m_onbind(0, null, new Hashtable{{KEY_TRANSTOKEN, ret}});
				}
				else
				{
					RetErr e = new RetErr(8600, code);
					m_onbind(e.Code, e.Msg,null);
				}
			});
			yield break;
		}
		/// <summary>
		///  获取账户信息
		/// </summary>
		/// <param name="callback"></param>
		/// <param name="usage"></param>
		private void _GetAccount(Action<int,String> callback,String usage = null)
		{

			// The callback is invoked without a null check, so callers must pass one; on success
			// it gets (0, null) after the record is replaced and saved.
			ClientProtocol.Instance. API_GetAccounts ((getAccountCode,getAccountErrInfo,getAccountInfo) => {
				if (getAccountCode==0)
				{
					mLoginData = getAccountInfo;
					mLoginData.SaveAccount();
					callback(0,null);
				}
				else
				{
					var ret = new RetErr(getAccountCode);
					callback(ret.Code, ret.Msg);
				}
			},null,usage);
		} 




		/// <summary>
		/// 解绑接口
		/// </summary>
		/// <param name="sdkinfo"></param>
		/// <returns></returns>
		private IEnumerator _UnBind(LoginSDKInfo sdkinfo)
		{
			if (sdkinfo == null || !sdkinfo.IsActive)
			{
				RetErr e = new RetErr(8001);
				m_onunbind(e.Code, e.Msg, null);
				yield break;
			}

			string ptype = null;
			string pid = null;
			// Scans every binding of the current account for the SDK's type; when several match,
			// the last one wins. No match gives 8100 without a server call.
			foreach (var auth in GetLoginData().auths)
			{
				if (auth.type == sdkinfo.GetPTYPE(null))
				{
					ptype = auth.type;
					pid = auth.id;
				}
			}
			if (string.IsNullOrEmpty(ptype) || string.IsNullOrEmpty(pid))
			{
				RetErr e = new RetErr(8100);
				m_onunbind(e.Code, e.Msg, null);
				yield break;
			}
			ClientProtocol.Instance.API_Unbind(ptype,pid,
			delegate(int code, Dictionary<string, string> data, string info) {
				if (code == 0)
				{
					m_onunbind(code, null, null);
				}
				else
				{
					var ret = new RetErr(code);
					m_onunbind(ret.Code, ret.Msg, null);
				}
			});
			yield break;
		}


		/// <summary>
		/// 第三方账户绑定CIS账户
		/// 
		/// </summary>
		/// <param name="sdkinfo"></param>
		/// <param name="tokens">这个参数应该只带有auth信息的认证</param>
		/// <returns></returns>
		private IEnumerator _Bind(LoginSDKInfo sdkinfo, Hashtable tokens)
		{
			if (sdkinfo == null || !sdkinfo.IsActive)
			{
				RetErr e = new RetErr(8001);
				m_onbind(e.Code, e.Msg, null);
				yield break;
			}

			if (tokens == null)
			{
				RetErr e = new RetErr(8100);
				m_onbind(e.Code, e.Msg, null);
				yield break;
			}
			
			// Keys are read without ContainsKey checks, so a token without "id" or "token" passes
			// null to the server call; malformed JSON or a missing token answers 8101.
			string key, secret;
			string payload = null;
			try
			{
				var token = tokens[KEY_TOKEN] as string;
				var data = JsonConvert.DeserializeObject<Hashtable>(token);
				key = data[KEY_ID] as string;
				secret = data[KEY_TOKEN] as string;
				if (data.ContainsKey(KEY_PROVIDER))
				{
					payload = (string)data[KEY_PROVIDER];
				}
			}
			catch (Exception)
			{
				RetErr e = new RetErr(8101);
				m_onbind(e.Code, e.Msg, null);
				yield break;
			}

			ClientProtocol.Instance.API_Bindings(
				sdkinfo.GetPTYPE(null), key, secret,
				false,
			delegate(int code, Dictionary<string, string> info)
			{
				if (code == 0)
				{
					// A success without an "auth" entry is reported as 8411. With it, the account
					// is fetched again so the new binding is in mLoginData before OnBind fires
					// with the fetch result.
					if (info.ContainsKey("auth"))
					{
						_GetAccount((retcode,retinfo) => {
							if (retcode == 0)
							{
								m_onbind(retcode,retinfo,null);
							}
							else
							{
								m_onbind(retcode, retinfo,null);
							}							
						},"bind");
					}
					else
					{
						//这样的情况是服务器上错误的record,正常情况不会发生
						RetErr e = new RetErr(8411);
						m_onbind(e.Code, e.Msg,null);
					}
				}
				else
				{
					var ret = new RetErr(code);
					switch(code){
					// Server code 1012 is reported as RetErr(8700, 1012); every other code maps
					// through RetErr(code).
					case 1012: //目标绑定到相同账户
						ret = new RetErr(8700,code);
						break;
					default:
						break;					
					}
					m_onbind(ret.Code, ret.Msg, null);
				}
			},payload);
			yield break;
		}

		private IEnumerator _Transfer(LoginSDKInfo sdkinfo, string transtoken, Hashtable extra = null)
		{
			if (sdkinfo == null || !sdkinfo.IsActive)
			{
				RetErr e = new RetErr(8001);
				m_ontransfer(e.Code, e.Msg, null);
				yield break;
			}
			if (!SingletonMonoBehaviourClass<LoginManager>.instance.IsLogined())
			{
				RetErr e = new RetErr(8403);
				m_ontransfer(e.Code, e.Msg, null);
				yield break;
			}
			
			// The transfer is sent as an unbind of this SDK type for the current user id, carrying
			// the transtoken; failures are wrapped as RetErr(8800, code).
			ClientProtocol.Instance.API_Unbind(sdkinfo.GetPTYPE(null), mLoginData.userId, 
			delegate(int code, Dictionary<string, string> data, string info) {
				if (code == 0)
				{
					m_ontransfer(0, "迁移成功", null);
				}
				else
				{
					var ret = new RetErr(8800, code);
					m_ontransfer(ret.Code, ret.Msg,null);
				}
			}, transtoken);
			yield break;
		}



		/// <summary>
		/// 创建关联码
		/// </summary>
		/// <param name="callback">Callback.</param>
		private IEnumerator _LinkCreate(Action<int,string,string> callback)
		{
			if (!SingletonMonoBehaviourClass<LoginManager>.instance.IsLogined())
			{
				RetErr e = new RetErr(8403);
				callback(e.Code, e.Msg,null);
				yield break;
			}

			ClientProtocol.Instance.API_Link(
				delegate(int code, string info, string data) {
					if (code == 0)
					{
						callback(code,null,data);
					}
					else
					{
						// Link creation failures are wrapped as RetErr(8900, code), while
						// LinkApply maps the server code directly.
						var ret = new RetErr(8900, code);
						callback(ret.Code, ret.Msg,null);
					}
				});
			yield break;
		}
		
		/// <summary>
		/// 申请关联码
		/// </summary>
		/// <param name="linkcode">Linkcode.</param>
		/// <param name="callback">Callback.</param>
		private IEnumerator _LinkApply (string linkcode, Action<int,string, string>callback)
		{
			if (!SingletonMonoBehaviourClass<LoginManager>.instance.IsLogined())
			{
				RetErr e = new RetErr(8403);
				callback(e.Code, e.Msg,null);
				yield break;
			}

			if (string.IsNullOrEmpty(linkcode))
			{
				// Checked after the login check, so an empty code with no account answers 8403,
				// not 8100.
				callback(8100, "参数错误",null);
				yield break;
			}
			
			ClientProtocol.Instance.API_LinkApply(linkcode,
				delegate(int code, string info, string data) {
					if (code == 0)
					{
						callback(code,null,data);
					}
					else
					{
						var ret = new RetErr(code);
						callback(ret.Code, ret.Msg,null);
					}
				});
			yield break;
		}

		private void _CheckSession (Action<int,string>callback)
		{
			// With no account: 8403 with null info and no server call. Otherwise both outcomes
			// pass the account id, and failures also fire the session-invalid handler.
			if (!SingletonMonoBehaviourClass<LoginManager>.instance.IsLogined())
			{
				callback(8403,null);
				return;
			}

			_GetAccount( (code,info) => {
				if (code == 0){
					callback(code, SingletonMonoBehaviourClass<LoginManager>.instance.AccountID);
				}else{
					callback(code, SingletonMonoBehaviourClass<LoginManager>.instance.AccountID);
					Debug.Log("on session invalid:"+code+" "+info);
					m_onsessioninvalid(code, info, null);
				}
			},"checksession");
		}

		private void _Logout(bool clearSDKsession)
		{
			ClientProtocol.Instance.API_Logout ();
		}
		

		void InitSDKs(HashSet<LoginSDKEnum> sdks,Action<LoginSDKInfo, ResultEnum, Hashtable> cb,Dictionary<LoginSDKEnum, Hashtable> option = null)
		{
			foreach (LoginSDKEnum sdkinfoenum in sdks)
			{
				LoginSDKInfo sdkinfo = GetSDKInfo(sdkinfoenum);
				// Inactive SDKs are skipped without calling cb; an option entry is passed only
				// when it is present and non-null.
				if (sdkinfo.IsActive)
				{
					if (option != null && option.ContainsKey(sdkinfoenum) && option[sdkinfoenum] != null)
					{
						sdkinfo.Init(option[sdkinfoenum], cb);
					}
					else
					{
						sdkinfo.Init(null, cb);
					}
				}
			}
		}

		/// <summary>
		/// True only when the SDK is registered and CheckSDKInfoShouldActive accepts it.
		/// </summary>
		private bool verifySDKinfoActive(LoginSDKEnum sdk)
		{
			//在info注册列表中先有LoginSDKInfo
			LoginSDKInfo sdkinfo = GetSDKInfo(sdk);
			if (sdkinfo == null)
			{
				return false;
			}
			if (!CheckSDKInfoShouldActive(sdkinfo))
			{
				return false;
			}
			return true;
		}


		#endregion


		
		/// <summary>
		/// 为SDK服务的函数
		/// 促使第三方SDK登录SDK回去取得相关用户信息，以便LoginManager即时刷新玩家状态信息
		/// </summary>
		/// <returns>The SDK refresh user info.</returns>
		/// <param name="sdkinfo">Sdkinfo.</param>
		private IEnumerator SDKrefreshUserInfo (LoginSDKInfo sdkinfo, Action<bool, Hashtable> callback, Hashtable extra = null) {
			if (sdkinfo == null)
			{
				callback(false, null);
				yield break;
			}
			 
			// Starts as Failed and only the SDK callback changes it, so success needs a non-Failed
			// report before IsDone ends the wait.
			ResultEnum result = ResultEnum.Failed;
			Hashtable returnData = null;		
			var call = new CommonSDKcall(sdkinfo.Login,extra,(LoginSDKInfo info, ResultEnum re, Hashtable data) => {
				result = re; returnData=data;
			});
			while (!call.IsDone)
			{
				// Polls once per frame end until the wrapped call reports done.
				yield return new WaitForEndOfFrame();
			}
			if (result == ResultEnum.Failed)
			{
				callback(false, returnData);
			}
			else
			{
				callback(true, returnData);
			}
			yield return null;
		}
		#region C <=> SDK相关接口，用于和具体SDK交互数据
		internal void SDKDisplayToast (string info)
		{
		}
		
		internal void SDKReloadGame ()
		{
			OnSDKReloadGame();
		}
		internal bool SDKCheckInGame ()
		{
			return OnSDKCheckInGame();
		}

		/// <summary>
		/// 把消息事件通知给外部业务层
		/// </summary>
		/// <param name="sdkinfo"></param>
		/// <param name="data"></param>
		internal void EmmitSDKmessage (LoginSDKInfo sdkinfo, Hashtable data,Action<Hashtable>callback)
		{
		}
		
		#endregion
	}
}
