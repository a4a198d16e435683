/*
 * Login SDK descriptor for Android in the Special category. The fields APP_ID, CP_ID and
 * BUOY_SECRET are marked as Android SDK data. The JsonIgnore fields hold per-session state that is
 * kept out of serialization. GetToken packs the stored payload and the account id into JSON, and
 * ClearSession resets that state. SyncLoginAuthData stores the auth id in LoginManager under the
 * PTYPE key.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using System.Collections;

namespace PELTARO {
    [PELTAROAndroidSDK("com.peltaro.huawei.HuaWeiApplication", false)]
    [Serializable]
    public class HuaWeiLoginSDKInfo : LoginSDKInfo {
        [PELTAROAndroidSDKData]
        public string APP_ID; //HUAWEI分配的APP_ID
        [PELTAROAndroidSDKData]
        public string CP_ID; //HUAWEI分配的CPID
        [PELTAROAndroidSDKData]
        public string BUOY_SECRET;
        [JsonIgnore]
        string m_payload;

        [JsonIgnore]
        Action<LoginSDKInfo,ResultEnum,Hashtable> m_initCallback;

        [JsonIgnore]
        private Action<LoginSDKInfo,ResultEnum,Hashtable> m_loginCallback;

        public HuaWeiLoginSDKInfo() : base(LoginSDKEnum.HuaWeiLoginSDKInfo) {
			AvailablePlatform = (int)PELTAROPlatformEnum.Android;
			AvailableType = (int)CISSDKType.Special;
		}

        public override string PTYPE {
            get {
                return "huawei";
            }
        }

		public override string PNAME {
			get {
				return "Huawei Account";
			}
		}

        public override bool ForceVerify {
            get {
                return true;
            }
        }
        public override bool AlterSave {
            get {
                return true;
            }
        }

		internal override void Init(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb)
		{
		}

		/// <summary>
		/// The result is a JSON object with keys "token" and "id"; before any payload or account is
		/// stored, both values serialize as null.
		/// </summary>
		public override string GetToken(Hashtable data = null) {
            var obj = new Hashtable();
            obj.Add("token", m_payload);
            obj.Add("id", AccountOnSDK);
            return JsonConvert.SerializeObject(obj);
        }

		public override void Login(Hashtable data, Action<LoginSDKInfo, ResultEnum, Hashtable> cb) {
		}

		public override void ClearSession()
		{
			// Resets the base-class session fields too, so Logined reports false afterwards.
			AccountOnSDK = null;
			m_logined = false;
			m_payload = null;
		}

		internal override void SyncLoginAuthData(AuthData auth)
		{
			LoginManager.SetDataString(this.PTYPE, auth.id);
		}

		/// <summary>
		/// Returns false for any data and tokens, so login-data checks for this descriptor never
		/// pass.
		/// </summary>
		public override bool VerifyLoginData(LoginData data, Hashtable token =null) {
			return false;
		}
    }
}
