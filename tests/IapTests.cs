/*
 * Drives the unified in-app purchase flow of the "Unified IAP" scene through IAPManager and the
 * IAPTest screen, with a purchase server and the StoreBilling store behind them. Each test begins
 * with Host.Reset or Program.Start, then presses buttons or calls IAPManager. It calls Host.Settle
 * so the answers arrive, then checks Host.Log lines and the purchase lists. All and Buy turn
 * IAPManager's callback calls into return values, and Lines filters the shared log by prefix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PELTARO;
using Phone;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class IapTests
{
    /// <summary>
    /// Exact log line a purchase attempt leaves when the store does not count the item as paid;
    /// tests compare whole lines against it.
    /// </summary>
    const string Unpaid = "IAP test failed:purchase failed: unpaid";

    /// <summary>
    /// Keeps only log lines that start with prefix, in log order, so a test can compare the ordered
    /// sequence of one kind of message.
    /// </summary>
    static List<string> Lines(string prefix) { return Host.Log.Where(l => l.StartsWith(prefix)).ToList(); }

    /// <summary>
    /// Returns the callback's result text and the unprocessed and processed lists; the callback's
    /// second argument is dropped. If the callback has not run by the time Settle returns, the
    /// tuple stays default, so both lists are null.
    /// </summary>
    static (string result, List<IAPDeal> unprocessed, List<IAPDeal> processed) All()
    {
        (string, List<IAPDeal>, List<IAPDeal>) got = default;
        IAPManager.instance.QueryAllPurchase((r, u, un, p) => got = (r, un, p));
        Host.Settle();
        return got;
    }

    /// <summary>
    /// Buys sku with an empty second argument and no last callback, returning only the result text,
    /// or null if the callback never ran.
    /// </summary>
    static string Buy(string sku)
    {
        string result = null;
        IAPManager.instance.PurchaseItem(sku, "", (r, u, un, p) => result = r, null);
        Host.Settle();
        return result;
    }

    [Fact]
    public void Start_LabelsInitAndUnprocessedListedThenProcessed()
    {
        Host.Reset();
        // The builder is registered under the same name LoadScene is given next.
        Host.RegisterScene("Unified IAP", new Example.IapScene().Build);
        Host.LoadScene("Unified IAP", false);
        Host.Step();
        // IAPTest.Start ran: a new user, the store's init answer due at the next frame. The purchase
        // server holds two deals of this user paid but not yet processed (the goods not given).
        JArray deals = new JArray(new JObject { { "TransactionID", "t-1" }, { "PayItem", "com.themonsterchef.potion_1" } },
            new JObject { { "TransactionID", "t-2" }, { "PayItem", "monthcard.monster.dorvonix" } });
        // Records the two deals directly at the server's /record endpoint for the current user id,
        // bypassing IAPManager; EnsureSuccessStatusCode throws on a refused post, failing the test
        // before any screen check.
        using (HttpClient http = new HttpClient())
            http.PostAsync(IAPManager.instance.iapurl + "/record", new StringContent(new JObject { { "userid", ServiceHelper.UserID }, { "deals", deals } }.ToString())).Result.EnsureSuccessStatusCode();
        Host.Settle();
        Assert.Equal("无尽模式 12 CNY", GameObject.Find("BuyButton1").GetComponentInChildren<Text>().text);
        Assert.Equal("TapTapDLC 测试商品 0.01 CNY", GameObject.Find("BuyButton2").GetComponentInChildren<Text>().text);
        Assert.Equal("Auto Gen New UserID:" + ServiceHelper.UserID, Lines("Auto Gen New UserID:").Single());
        Assert.Contains("SDK:TaptapDLCIAPSDKInfo init is Ok", Host.Log);
        // Both deals are logged in the order the server holds them, and All then lists none as
        // unprocessed: start-up has processed them.
        Assert.Equal(new[] { "IAP TransactionID:t-1,PayItem:com.themonsterchef.potion_1", "IAP TransactionID:t-2,PayItem:monthcard.monster.dorvonix" }, Lines("IAP TransactionID:"));
        var all = All();
        Assert.Empty(all.unprocessed);
        Assert.Equal(new[] { "t-1", "t-2" }, all.processed.Select(d => d.TransactionID));
    }

    [Fact]
    public void BuyButtons_UnpaidLogTheFailure()
    {
        Example.Program.Start("iap");
        Assert.True(Host.Click("BuyButton1"));
        Host.Settle();
        Assert.True(Host.Click("BuyButton2"));
        Host.Settle();
        // Two clicks leave two identical failure lines, and the server records no deal of either
        // kind.
        Assert.Equal(new[] { Unpaid, Unpaid }, Lines("IAP test failed:"));
        var all = All();
        Assert.Empty(all.unprocessed.Concat(all.processed));
    }

    [Fact]
    public void QueriesRestoreUpdateClientIdAndExit()
    {
        Example.Program.Start("iap");
        IAPTest test = IAPTest.Instance;
        ServiceHelper.Init("PELTARO-TEST-USER-ID-1", "session", null, null);
        // Paid at the store while the purchase server was out of reach: only restore records it.
        string url = IAPManager.instance.iapurl;
        // With iapurl pointing at a /down path, the purchase request fails although the store
        // counts the item paid. No deal exists until the URL is restored and RestorePurchase runs.
        IAPManager.instance.iapurl = url + "/down";
        StoreBilling.MarkPaid("monthcard.monster.dorvonix");
        Assert.NotEqual("OK", Buy("monthcard.monster.dorvonix"));
        IAPManager.instance.iapurl = url;
        Assert.Empty(All().unprocessed);
        test.RestorePurchase();
        Host.Settle();
        string id = All().unprocessed.Single().TransactionID;
        string deals = "[{\"TransactionID\":\"" + id + "\",\"PayItem\":\"monthcard.monster.dorvonix\"}]";
        // RestorePurchase ends with three log lines: its result, the unprocessed list as JSON and
        // an empty processed list.
        Assert.Equal(new[] { "RestorePurchase result:OK", "unprocessedlist:" + deals, "processedlist:[]" }, Host.Log.Skip(Host.Log.Count - 3));

        test.GetAllPurchase();
        Host.Settle();
        Assert.Equal(new[] { deals, "[]" }, Host.Log.Skip(Host.Log.Count - 2));
        test.GetUnProcessed();
        Host.Settle();
        Assert.Equal(deals, Host.Log.Last());
        test.GetAllDetails();
        Host.Settle();
        Assert.StartsWith("GetAllDetails:" + id + " monthcard.monster.dorvonix Subscription ", Host.Log.Last());
        Assert.EndsWith(" unprocessed", Host.Log.Last());
        test.GetSubscription();
        Host.Settle();
        IAPSubscriptionInfo sub = JsonConvert.DeserializeObject<List<IAPSubscriptionInfo>>(Host.Log.Last()).Single();
        // The restored subscription is unprocessed, and its original purchase date equals its
        // purchase date; expiry lies exactly 30 days after, 30 × 86,400,000 = 2,592,000,000 ms.
        Assert.Equal((id, false, sub.subPurchaseDate), (sub.TransactionID, sub.processed, sub.subOriginalPurchaseDate));
        Assert.Equal(TimeSpan.FromDays(30).TotalMilliseconds, sub.subExpirationDate - sub.subPurchaseDate);

        test.UpdateClientID();
        Host.Settle();
        Assert.Equal("UpdateClientID result:OK", Host.Log.Last());
        // After UpdateClientID the current user lists nothing unprocessed, yet initialising with
        // the other user id lists the same transaction.
        Assert.Empty(All().unprocessed);
        ServiceHelper.Init("PELTARO-TEST-USER-ID", "session", null, null);
        Assert.Equal(id, All().unprocessed.Single().TransactionID);

        test.ExitSDK();
        // After ExitSDK every query answers "IAP not inited".
        Assert.Equal("IAP not inited", All().result);
    }

    [Fact]
    public void PaidPurchase_ListedUnprocessedThenProcessed()
    {
        Example.Program.Start("iap");
        StoreBilling.MarkPaid("com.cig.hb.dlc");
        Assert.True(Host.Click("BuyButton1"));
        Host.Settle();
        var all = All();
        Assert.Empty(all.unprocessed);
        IAPDeal deal = all.processed.Single();
        Assert.Equal("com.cig.hb.dlc", deal.PayItem);
        // The paid purchase is logged once as unprocessed, then ends up processed.
        Assert.Equal(new[] { "Unprocessed IAP TransactionID:" + deal.TransactionID + ",PayItem:com.cig.hb.dlc" }, Lines("Unprocessed IAP"));
        // The mark pays one purchase only.
        Assert.True(Host.Click("BuyButton1"));
        Host.Settle();
        // Only the second click logs the unpaid failure, so the mark was used up by the first.
        Assert.Equal(new[] { Unpaid }, Lines("IAP test failed:"));
    }

    [Fact]
    public void UnknownSku_IsNotBought()
    {
        Example.Program.Start("iap");
        // Marking an unknown sku paid does not let it through: the result names the sku and
        // nothing is recorded.
        StoreBilling.MarkPaid("no.such.sku");
        Assert.Equal("unknown sku: no.such.sku", Buy("no.such.sku"));
        var all = All();
        Assert.Empty(all.unprocessed.Concat(all.processed));
    }

    [Fact]
    public void BeforeInit_QueriesPurchaseAndRestoreAnswerNotInited()
    {
        // No scene is loaded after the reset, so IAP is never initialised and each of the three
        // calls answers the same text.
        Host.Reset();
        ServiceHelper.Init("user-before-init", "session", null, null);
        List<string> results = new List<string>();
        IAPManager.instance.QueryUnprocessedPurchase((r, u, l) => results.Add(r));
        IAPManager.instance.PurchaseItem("com.cig.hb.dlc", "", (r, u, un, p) => results.Add(r), null);
        IAPManager.instance.RestorePurchase((r, u, un, p) => results.Add(r), "");
        Host.Settle();
        Assert.Equal(new[] { "IAP not inited", "IAP not inited", "IAP not inited" }, results);
    }
}
