// Stand-in for the purchase-record server, on 127.0.0.1 only: keeps each user's deals in memory
// (transaction id, sku, kind, purchase and expiry times, processed flag), records the deals a client
// sends (a transaction already recorded is kept as it is), lists them as unprocessed/processed, marks
// them processed, lists the subscriptions, writes the details as text and moves a user's deals to a
// new client id. Every request is a POST of JSON with "userid"; every answer carries "result", "OK"
// on success.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Services
{
    public class PurchaseServer : LocalServer
    {
        class Deal
        {
            public string TransactionID, PayItem, type;
            public long purchaseTime, expirationTime;
            public bool processed;
        }

        readonly Dictionary<string, List<Deal>> users = new Dictionary<string, List<Deal>>();

        /// <summary>The address to point the settings at.</summary>
        public readonly string Url;

        /// <summary>Listens on this port of 127.0.0.1 (0: any free one).</summary>
        public PurchaseServer()
        {
            Url = Root;
        }

        protected override string Answer(HttpListenerRequest request, string body, out int status)
        {
            status = 200;
            try
            {
                lock (users) return Answer(request.Url.AbsolutePath.Trim('/'), JObject.Parse(body)).ToString(Formatting.None);
            }
            catch (Exception e) { return new JObject { { "result", "bad request: " + e.Message } }.ToString(Formatting.None); }
        }

        List<Deal> Deals(string user)
        {
            if (!users.TryGetValue(user, out List<Deal> deals)) users[user] = deals = new List<Deal>();
            return deals;
        }

        JObject Answer(string action, JObject request)
        {
            string user = (string)request["userid"];
            if (string.IsNullOrEmpty(user)) return new JObject { { "result", "no userid" } };
            List<Deal> deals = Deals(user);
            JObject answer = new JObject { { "result", "OK" } };
            switch (action)
            {
                case "record":
                    foreach (Deal deal in request["deals"].ToObject<List<Deal>>())
                        if (!users.Values.Any(list => list.Any(d => d.TransactionID == deal.TransactionID))) deals.Add(deal);
                    break;
                case "list":
                    answer["unprocessed"] = Pairs(deals.Where(d => !d.processed));
                    answer["processed"] = Pairs(deals.Where(d => d.processed));
                    break;
                case "processed":
                    List<string> ids = request["transactions"].ToObject<List<string>>();
                    string unknown = ids.FirstOrDefault(id => !deals.Any(d => d.TransactionID == id));
                    if (unknown != null) return new JObject { { "result", "unknown transaction: " + unknown } };
                    foreach (Deal deal in deals.Where(d => ids.Contains(d.TransactionID))) deal.processed = true;
                    break;
                case "subscriptions":
                    answer["subscriptions"] = new JArray(deals.Where(d => d.type == "Subscription").Select(d => new JObject {
                        { "PayItem", d.PayItem }, { "TransactionID", d.TransactionID }, { "processed", d.processed },
                        { "subOriginalPurchaseDate", deals.Where(o => o.PayItem == d.PayItem).Min(o => o.purchaseTime) },
                        { "subPurchaseDate", d.purchaseTime }, { "subExpirationDate", d.expirationTime } }));
                    break;
                case "details":
                    answer["details"] = string.Join("\n", deals.Select(d => string.Format("{0} {1} {2} {3:u} {4}", d.TransactionID, d.PayItem, d.type,
                        DateTimeOffset.FromUnixTimeMilliseconds(d.purchaseTime), d.processed ? "processed" : "unprocessed")));
                    break;
                case "clientid":
                    string to = (string)request["clientid"];
                    if (string.IsNullOrEmpty(to)) return new JObject { { "result", "no clientid" } };
                    users.Remove(user);
                    Deals(to).AddRange(deals);
                    answer["moved"] = deals.Count;
                    break;
                default:
                    return new JObject { { "result", "unknown request: " + action } };
            }
            return answer;
        }

        static JArray Pairs(IEnumerable<Deal> deals)
        {
            return new JArray(deals.Select(d => new JObject { { "TransactionID", d.TransactionID }, { "PayItem", d.PayItem } }));
        }
    }
}
