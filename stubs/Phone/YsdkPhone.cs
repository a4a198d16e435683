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

        // The phone's login record as JSON ("" when none), kept on the phone (here with the player's preferences) across starts.
        static string record
        {
            get { return PlayerPrefs.GetString(RecordKey, ""); }
            set { PlayerPrefs.SetString(RecordKey, value); }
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
            Host.OnPhone(Activity + ".GetLoginRecord", a => record == "" ? "{\"ret\":1}" : record);
            Host.OnPhone(Activity + ".LogOut", a => { record = ""; return null; });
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
            record = JsonConvert.SerializeObject(login);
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
            Send(paid.Remove(itemId) ? "BuyItemSuccess" : record == "" ? "BuyItemFailed" : "BuyItemCancel", null);
        }

        static void Send(string method, JObject json)
        {
            Host.UnitySendMessage(Receiver, method, json == null ? "" : json.ToString(Formatting.None));
        }
    }
}
