using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using System;

namespace PELTARO
{
	public class AuthData
	{
		public string type;
		
		public string id;
	}
	
	[Serializable]
	/// <summary>
	/// ログインデータ
	/// </summary>
	public class LoginData
	{
		[JsonIgnore]
		private static readonly string KEY_LOGINDATA = "KEY_LOGINDATA";
        
        private const string DATA_KEY = "_CISLOGINACCOUNT";
		
		public List<AuthData> auths = new List<AuthData>();
		
		public string userId;
		
		private string passwrod;
		
		public string trackingId;
		
		/// <summary>
		/// 文字列化
		/// </summary>
		/// <returns>The string.</returns>
		public override string ToString()
		{
			return JsonConvert.SerializeObject (this);
		}

		/// <summary>
		/// アカウントを保存する
		/// </summary>
		public void SaveAccount()
		{
			// A tracking id from the server replaces the local one only when it is present and
			// different.
			if (!string.IsNullOrEmpty(trackingId) && trackingId != TrackingID.GetTrackingID())
			{
				TrackingID.SetTrackingID(trackingId);
			}
			string data = JsonConvert.SerializeObject(this);
			// The JSON is saved before the SDK sync below, so the account is stored even if a
			// later step throws.
			LoginManager.SetDataString(KEY_LOGINDATA, data);
			// jsonデータから それぞれのログインSDKに反映
			List<LoginSDKInfo> infos = PELTARO.LoginManager.instance.GetCurrentSDKInfos();
			if (infos != null)
			{
				List<LoginSDKInfo> actives = new List<LoginSDKInfo>();
				// 認証済みのだけを同期
				foreach(LoginSDKInfo info in infos)
				{
					if (info.IsActive)
					{
						actives.Add(info);
					}
				}
				// 同期を行う
				if (auths != null)
				{
					foreach(AuthData ad in auths)
					{
						foreach(LoginSDKInfo info in actives)
						{
							// Only the first active SDK with a matching lower-case type is synced
							// for each auth entry; entries with an empty id are skipped.
							if (info.PTYPE.ToLower() == ad.type &&
							   !string.IsNullOrEmpty(ad.id))
							{
								// 同名のSDKが見つかった -> 認証状態にする
								info.SyncLoginAuthData(ad);
								break;
							}
						}
					}
				}
			}
		}
		
		public bool IsValid()
		{
			return !string.IsNullOrEmpty(userId);
		}
		
		public static void ClearAccountData()
		{
		}

		/// <summary>
		/// アカウントを読込んで返す
		/// </summary>
		/// <returns>The account data.</returns>
		public static LoginData LoadAccountData()
		{
			string datastring = LoginManager.GetDataString(KEY_LOGINDATA, string.Empty);
			if (string.IsNullOrEmpty(datastring))
			{
				// With nothing stored, an empty LoginData is returned, with no auths.
				return new LoginData();
			}
			return JsonConvert.DeserializeObject<LoginData>(datastring);
		}
		
		/// <summary>
		/// SDKが認証済みかどうか
		/// </summary>
		/// <returns><c>true</c>, if sdkauthed was ised, <c>false</c> otherwise.</returns>
		/// <param name="sdkenum">Sdkenum.</param>
		public bool IsSDKauthed(LoginSDKEnum sdkenum)
		{
			LoginSDKInfo info = LoginManager.instance.GetSDKInfo(sdkenum);
			if (info == null)
			{
				return false;
			}
			string name = info.PTYPE.ToLower();
			if (info is YiJieLoginSDKInfo)
			{
				// For this SDK the channel name is compared instead of PTYPE; the comparison is
				// case-insensitive on both sides.
				name = (info as YiJieLoginSDKInfo).GetChannelName();
			}
			foreach(AuthData ad in auths)
			{
				if (ad.type.ToLower() == name.ToLower())
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// SDKの認証済みIDを返す
		/// </summary>
		/// <returns>The sdkauth user identifier.</returns>
		/// <param name="sdkenum">Sdkenum.</param>
		public string GetSDKauthUserId(LoginSDKEnum sdkenum)
		{
			LoginSDKInfo info = LoginManager.instance.GetSDKInfo(sdkenum);
			if (info == null)
			{
				return string.Empty;
			}
			string name = info.PTYPE.ToLower();
			if (info is YiJieLoginSDKInfo)
			{
				name = (info as YiJieLoginSDKInfo).GetChannelName();
			}
			AuthData ad = auths.Find(x => x.type.ToLower() == name.ToLower());
			if (ad == null)
			{
				return string.Empty;
			}
			return ad.id;
		}
		
		/// <summary>
		/// 認証済みSDKのリストを返す
		/// </summary>
		/// <returns>The all authed sd.</returns>
		public List<string> GetAllAuthedSDKType()
		{
			List<string> ret = new List<string>();
			foreach(AuthData ad in auths)
			{
				ret.Add(ad.type);
			}
			return ret;
		}

		/// <summary>
		/// 認証済みのSDKが無ければtrueを返す
		/// </summary>
		/// <returns><c>true</c>, if no binding info was hased, <c>false</c> otherwise.</returns>
		public bool HasNoBindingInfo()
		{
			return auths.Count == 0;
		}
	}
}
