/*
 * Base class for login SDK descriptors keyed by LoginSDKEnum. Every virtual member has a neutral
 * default: flags are false, names and tokens are null, and GetPTYPE returns PTYPE. Logout
 * delegates to ClearSession, and VerifyLoginData accepts everything. Init, Login and Bind report
 * Failed with no data, and CheckAgeBlock reports NotImpl. Session state lives in m_logined and
 * AccountOnSDK, both marked JsonIgnore so they stay out of the serialized descriptor.
 */
using System;
using Beebyte.Obfuscator;
using Newtonsoft.Json;
using System.Collections;

namespace PELTARO {

	[Skip]
	[Serializable]
	public class LoginSDKInfo : BaseSDKInfo<LoginSDKEnum> {

		/// <summary>
		/// 当前设备是否已经登录过。
		/// 对应 ForceVerify 字段，如果变变量为 true 则表示，不管用户是否退出都不能作为本地账号信息。
		/// </summary>
		[JsonIgnore]
		protected bool m_logined = false;
		/// <summary>
		/// Provider-side account id; subclasses such as HuaWeiLoginSDKInfo read it when building
		/// tokens and null it in ClearSession.
		/// </summary>
		[JsonIgnore]
		protected string AccountOnSDK = null;

		/// <summary>
		/// active is passed straight to BaseSDKInfo and defaults to false.
		/// </summary>
		public LoginSDKInfo(LoginSDKEnum sdkenum,bool active = false):base(sdkenum,active) {
		}

		/// <summary>
		/// 当前设备是否已经登录过。
		/// 对应 ForceVerify 字段，如果变变量为 true 则表示，不管用户是否退出都不能作为本地账号信息。
		/// </summary>
		[JsonIgnore]
		public virtual bool Logined {
			get {
				return m_logined;
			}
		}

		[JsonIgnore]
		public virtual bool ForceVerify {
			get {
				return false;
			}
		}

		[JsonIgnore]
		public virtual string PTYPE {
			get {
				return null;
			}
		}

		[JsonIgnore]
		public virtual string PNAME {
			get {
				return null;
			}
		}

		[JsonIgnore]
		public virtual bool AlterSave {
			get {
				return false;
			}
		}

		public virtual string GetToken(Hashtable data = null)
		{
			return null;
		}

		public virtual string GetPTYPE(Hashtable data = null)
		{
			return PTYPE;
		}

		public virtual string GetProvider(Hashtable data = null)
		{
			return null;
		}

		public virtual void ClearSession()
		{
		}

		/// <summary>
		/// Logout has no behavior of its own, so overriding ClearSession is enough to change what
		/// logging out resets.
		/// </summary>
		public virtual void Logout()
		{
			this.ClearSession();
		}

		/// <summary>
		/// The default accepts any data, with tokens given or null; HuaWeiLoginSDKInfo overrides it
		/// to reject everything.
		/// </summary>
		public virtual bool VerifyLoginData(LoginData data,Hashtable tokens = null) {
			return true;
		}

		internal virtual void Init(Hashtable data,Action<LoginSDKInfo,ResultEnum,Hashtable> cb)
		{
			// The callback is invoked directly with no null check, so callers must supply one;
			// Login and Bind follow the same rule.
			cb (this, ResultEnum.Failed, null);
		}

		public virtual void Login(Hashtable data,Action<LoginSDKInfo,ResultEnum,Hashtable> cb)
		{
			cb (this, ResultEnum.Failed, null);
		}

		public virtual void Bind(Hashtable data,Action<LoginSDKInfo,ResultEnum,Hashtable> cb)
		{
			cb (this, ResultEnum.Failed, null);
		}

		public virtual void SetOption(Hashtable data) {
			
		}

		public virtual Hashtable GetExtraData()
		{
			return new Hashtable();
		}

		/// <summary>
		/// 登陆时后回调，通知登陆是否成功
		/// </summary>
		public virtual void LoginVerifyFinish(bool succeed)
		{
		}

		public virtual void ReportUserInfo(Hashtable data)
		{
		}

		/// <summary>
		/// 设置当前登陆信息
		/// </summary>
		/// <param name="auth">Auth.</param>
		internal virtual void SyncLoginAuthData(AuthData auth)
		{
		}

		/// <summary>
		/// Checks the age block.
		/// </summary>
		public virtual void CheckAgeBlock(Action<LoginAgeBlockResult> callback) {
			// Unlike Init, Login and Bind, this tolerates a null callback and then does nothing.
			if (callback != null)
				callback (LoginAgeBlockResult.NotImpl);
		}
	}
}
