// Stand-in for the store's billing behind the phone: answers the store SDK's calls on its Android entry
// class (init, purchase, restore, uninit) and sends its answers back as UnitySendMessage does, at the
// next frame. A purchase answers "unpaid" unless a test's own call set it paid (MarkPaid, which only
// the tests can reach); a paid purchase gets a new transaction id and is kept for restore.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Phone
{
    public static class StoreBilling
    {
        static readonly HashSet<string> toPay = new HashSet<string>();
        static readonly JArray paid = new JArray();
        static string receiver;

        /// <summary>Answers the calls to this entry class, with nothing paid yet.</summary>
        public static void Install(string entryClass)
        {
            toPay.Clear();
            paid.Clear();
            Host.OnPhone(entryClass + ".init", args => { receiver = (string)args[0]; Answer("OnIAPInit", new JObject { { "result", 0 } }); return null; });
            Host.OnPhone(entryClass + ".purchase", args => { Answer("OnIAPPurchase", Purchase(JObject.Parse((string)args[0]))); return null; });
            Host.OnPhone(entryClass + ".restore", args => paid.ToString(Formatting.None));
            Host.OnPhone(entryClass + ".uninit", args => { receiver = null; return null; });
        }

        /// <summary>The next purchase of this sku is paid (tests only).</summary>
        internal static void MarkPaid(string sku) { toPay.Add(sku); }

        static JObject Purchase(JObject product)
        {
            string sku = (string)product["sku"];
            if (!toPay.Remove(sku)) return new JObject { { "result", 1 }, { "message", "unpaid" }, { "PayItem", sku } };
            long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            JObject deal = new JObject { { "TransactionID", Guid.NewGuid().ToString("N") }, { "PayItem", sku }, { "type", product["type"] }, { "purchaseTime", now } };
            if ((string)product["type"] == "Subscription") deal["expirationTime"] = now + (long)TimeSpan.FromDays(30).TotalMilliseconds;
            paid.Add(deal);
            JObject answer = (JObject)deal.DeepClone();
            answer["result"] = 0;
            return answer;
        }

        static void Answer(string method, JObject json)
        {
            Host.UnitySendMessage(receiver, method, json.ToString(Formatting.None));
        }
    }
}
