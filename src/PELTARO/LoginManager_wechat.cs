/*
 * Adds two private per-SDK hooks, for init and third-party login, to the login manager; both do
 * nothing when called.
 */
using System;
using System.Collections;
using PELTARO;

namespace PELTARO {
	public partial class LoginManager{
		

		private void Init_WeChatLoginSDKInfo (Hashtable args, Action<LoginSDKInfo, ResultEnum, Hashtable> callback)
		{
		}
		
		private void ThirdPartyLogin_WeChatLoginSDKInfo (Hashtable args,Action<LoginSDKInfo, ResultEnum, Hashtable> callback)
		{
		}

	}
}
