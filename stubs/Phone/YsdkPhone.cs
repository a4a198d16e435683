// Stand-in for the phone's store SDK side (YSDK's Android activity and its backend): answers the
// calls of YSDKSDKMgr (StartLogin, GetLoginRecord, LogOut, callBuyGoodsWithClient) and calls back into
// C# by SendMessage to the "YSDKSDKMgr" object, as UnitySendMessage does. Its backend tells the account
// server stand-in whether a ysdk token is one it gave out. Billing answers unpaid: the player closes
// the pay screen (or the purchase fails with no one logged in) unless a test marked the item paid.
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Services;
using UnityEngine;

namespace Phone
{
    public static class YsdkPhone
    {
        public const string Activity = "com.peltaro.ysdk.MainActivity";
        const string Receiver = "YSDKSDKMgr";

        // The backend: each open_id's platform and latest access token.
        static readonly Dictionary<string, (int platform, string token)> issued = new Dictionary<string, (int, string)>();
        static readonly HashSet<string> paid = new HashSet<string>();
        const string RecordKey = "YSDK-phone-login-record";

        // The phone's login record, kept on the phone (here with the player's preferences) across starts.
        static Dictionary<string, object> record
        {
            get { string json = PlayerPrefs.GetString(RecordKey, ""); return json == "" ? null : JsonConvert.DeserializeObject<Dictionary<string, object>>(json); }
            set { PlayerPrefs.SetString(RecordKey, value == null ? "" : JsonConvert.SerializeObject(value)); }
        }

        /// <summary>The player cancels the next login.</summary>
        public static bool CancelNextLogin;

        /// <summary>The arguments of the last callBuyGoodsWithClient.</summary>
        public static object[] LastPurchase;

        /// <summary>Registers the phone's answers (after each Host.Reset).</summary>
        public static void Install()
        {
            CancelNextLogin = false;
            AccountServer.Verifiers["ysdk"] = Verify;
            Host.OnPhone("com.unity3d.player.UnityPlayer.currentActivity", a => new AndroidJavaObject(Activity));
            Host.OnPhone(Activity + ".StartLogin", a => { StartLogin((string)a[0]); return null; });
            Host.OnPhone(Activity + ".GetLoginRecord", a => JsonConvert.SerializeObject(record ?? new Dictionary<string, object> { { "ret", 1 } }));
            Host.OnPhone(Activity + ".LogOut", a => { record = null; return null; });
            Host.OnPhone(Activity + ".callBuyGoodsWithClient", a => { Buy(a); return null; });
        }

        /// <summary>For tests only: the store is paid for the next purchase of this item.</summary>
        internal static void MarkPaid(string itemId) { paid.Add(itemId); }

        static void StartLogin(string platform)
        {
            int code = platform == "qq" ? 1 : platform == "wechat" ? 2 : 7;
            if (CancelNextLogin)
            {
                CancelNextLogin = false;
                Send("onLoginRet", new JObject { { "flag", 1002 }, { "platform", code } });
                return;
            }
            string key = "YSDK-phone-openid-" + platform;
            string openId = PlayerPrefs.GetString(key, "");
            if (openId == "")
            {
                openId = System.Guid.NewGuid().ToString("N").ToUpperInvariant();
                PlayerPrefs.SetString(key, openId);
            }
            string token = code == 7 ? "" : System.Guid.NewGuid().ToString("N");
            issued[openId] = (code, token);
            Dictionary<string, object> login = new Dictionary<string, object> { { "ret", 0 }, { "open_id", openId }, { "platform", code } };
            if (code == 1) login["token_qq_access"] = token;
            if (code == 2) login["token_wx_access"] = token;
            record = login;
            Send("onLoginRet", new JObject { { "flag", 0 }, { "platform", code }, { "open_id", openId } });
        }

        /// <summary>A guest needs only its open_id; QQ and WeChat need the open key given at their last login.</summary>
        static bool Verify(string openId, string token, string provider)
        {
            if (!issued.TryGetValue(openId, out var login)) return false;
            if (login.platform == 7) return provider == "guest";
            try
            {
                JObject t = JObject.Parse(token);
                return (string)t["openid"] == openId && (string)t["openkey"] == login.token;
            }
            catch (JsonException) { return false; }
        }

        static void Buy(object[] args)
        {
            LastPurchase = args;
            string itemId = (string)args[1];
            Send(paid.Remove(itemId) ? "BuyItemSuccess" : record == null ? "BuyItemFailed" : "BuyItemCancel", null);
        }

        static void Send(string method, JObject json)
        {
            Host.Post(() =>
            {
                GameObject receiver = GameObject.Find(Receiver);
                if (receiver == null) Debug.Log("[phone] no " + Receiver + " for " + method);
                else if (json == null) receiver.SendMessage(method);
                else receiver.SendMessage(method, json.ToString(Formatting.None));
            });
        }
    }
}
