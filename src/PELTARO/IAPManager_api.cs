using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace PELTARO
{
	/// <summary>
	/// Purchases for the user ServiceHelper holds: paid at the store through the active IAP SDK (its
	/// Android entry class, answering back through UnitySendMessage), and kept as deals at the
	/// purchase-record server (iapurl). Every result is a string, "OK" on success.
	/// </summary>
	public class IAPManager : BaseManager<IAPManager, IAPSDKInfo, IAPSDKEnum>
	{
		[BaseManagerGlobalConfig]
		public string iapurl
		{
			get { return config["iapurl"]; }
			set { config["iapurl"] = value; }
		}

		private List<IAPProductInfo> mProducts;
		private IAPSDKInfo mSDK;
		private bool mInited;
		private Action<IAPSDKInfo, ResultEnum, Hashtable> mInitCallback;
		private Action<string, string, List<IAPDeal>, List<IAPDeal>> mPurchaseCallback;

		/// <summary>
		/// Inits the active store SDK with the products on sale; the callback gets its result.
		/// </summary>
		public void Init(List<IAPProductInfo> products, Action<IAPSDKInfo, ResultEnum, Hashtable> callback)
		{
			mProducts = products;
			mInitCallback = callback;
			base.Init(null, null);
		}

		protected override void InitManager()
		{
			mSDK = GetCurrentSDKInfos().Find(CheckSDKInfoShouldActive);
			if (mSDK == null)
			{
				Debug.LogError("IAPManager: no IAP SDK active");
				mInitCallback(null, ResultEnum.Failed, null);
				return;
			}
			SDKCall("init", gameObject.name, JsonConvert.SerializeObject(mProducts));
		}

		[PELTARONativeCallback]
		void OnIAPInit(string json)
		{
			Hashtable ret = JsonConvert.DeserializeObject<Hashtable>(json);
			mInited = Convert.ToInt32(ret["result"]) == 0;
			mInitCallback(mSDK, mInited ? ResultEnum.Success : ResultEnum.Failed, ret);
		}

		/// <summary>
		/// Buys one product of the list given to Init. When the store reports it paid, the deal is
		/// recorded at the server and the callback gets the user's unprocessed and processed deals.
		/// </summary>
		public void PurchaseItem(string sku, string extra, Action<string, string, List<IAPDeal>, List<IAPDeal>> callback, Dictionary<string, object> moreinfo)
		{
			IAPProductInfo product = mInited ? mProducts.Find(p => p.sku == sku) : null;
			if (product == null)
			{
				callback(mInited ? "unknown sku: " + sku : "IAP not inited", ServiceHelper.UserID, new List<IAPDeal>(), new List<IAPDeal>());
				return;
			}
			mPurchaseCallback = callback;
			SDKCall("purchase", JsonConvert.SerializeObject(product), extra, JsonConvert.SerializeObject(moreinfo));
		}

		[PELTARONativeCallback]
		void OnIAPPurchase(string json)
		{
			JObject ret = JObject.Parse(json);
			Action<string, string, List<IAPDeal>, List<IAPDeal>> callback = mPurchaseCallback;
			if ((int)ret["result"] != 0)
			{
				callback("purchase failed: " + ret["message"], ServiceHelper.UserID, new List<IAPDeal>(), new List<IAPDeal>());
				return;
			}
			ret.Remove("result");
			RecordDeals(new JArray(ret), callback);
		}

		/// <summary>
		/// Records the store's deals for the user (a deal already recorded is kept as it is), then
		/// lists the user's deals.
		/// </summary>
		private void RecordDeals(JArray deals, Action<string, string, List<IAPDeal>, List<IAPDeal>> callback)
		{
			ServerCall("record", new JObject { { "deals", deals } }, (result, ret) =>
			{
				if (result == "OK")
				{
					QueryAllPurchase(callback);
				}
				else
				{
					callback(result, ServiceHelper.UserID, new List<IAPDeal>(), new List<IAPDeal>());
				}
			});
		}

		public void QueryAllPurchase(Action<string, string, List<IAPDeal>, List<IAPDeal>> callback)
		{
			ServerCall("list", new JObject(), (result, ret) =>
			{
				callback(result, ServiceHelper.UserID, Deals(ret, "unprocessed"), Deals(ret, "processed"));
			});
		}

		public void QueryUnprocessedPurchase(Action<string, string, List<IAPDeal>> callback)
		{
			QueryAllPurchase((result, userId, unprocessed, processed) => callback(result, userId, unprocessed));
		}

		/// <summary>
		/// Marks the user's deals of these transactions processed (the goods were given).
		/// </summary>
		public void MakePurchaseProcessed(List<string> transactionIds, Action<string, string> callback)
		{
			ServerCall("processed", new JObject { { "transactions", new JArray(transactionIds.ToArray()) } }, (result, ret) =>
			{
				Debug.Log("IAPManager: MakePurchaseProcessed " + transactionIds.Count + " " + result);
				if (callback != null)
				{
					callback(result, ServiceHelper.UserID);
				}
			});
		}

		/// <summary>
		/// The user's deals as the server writes them out, as text.
		/// </summary>
		public void QueryAllDetails(Action<string, string, string> callback)
		{
			ServerCall("details", new JObject(), (result, ret) =>
			{
				callback(result, ServiceHelper.UserID, ret == null ? null : (string)ret["details"]);
			});
		}

		public void QueryAllSubscriptions(Action<string, string, List<IAPSubscriptionInfo>> callback)
		{
			ServerCall("subscriptions", new JObject(), (result, ret) =>
			{
				callback(result, ServiceHelper.UserID, ret == null ? new List<IAPSubscriptionInfo>() : ret["subscriptions"].ToObject<List<IAPSubscriptionInfo>>());
			});
		}

		/// <summary>
		/// Records for the user what the store holds as paid, then lists the user's deals.
		/// </summary>
		public void RestorePurchase(Action<string, string, List<IAPDeal>, List<IAPDeal>> callback, string extra)
		{
			if (!mInited)
			{
				callback("IAP not inited", ServiceHelper.UserID, new List<IAPDeal>(), new List<IAPDeal>());
				return;
			}
			RecordDeals(JArray.Parse(SDKCall("restore", extra)), callback);
		}

		/// <summary>
		/// Moves the user's deals to a new client id.
		/// </summary>
		public void UpdateClientID(string clientId, Action<string> callback)
		{
			ServerCall("clientid", new JObject { { "clientid", clientId } }, (result, ret) => callback(result));
		}

		public void UnInit()
		{
			if (mInited)
			{
				SDKCall("uninit");
			}
			mInited = false;
			Debug.Log("IAPManager: uninit");
		}

		private string SDKCall(string method, params object[] args)
		{
			using (AndroidJavaClass sdk = new AndroidJavaClass(mSDK.GetType().GetCustomAttribute<PELTAROAndroidSDKAttribute>().EntryClass))
			{
				return sdk.CallStatic<string>(method, args);
			}
		}

		/// <summary>
		/// Posts the request for the user to the purchase server; the callback gets its result and
		/// answer (null when there is none).
		/// </summary>
		private void ServerCall(string action, JObject body, Action<string, JObject> callback)
		{
			if (!mInited)
			{
				callback("IAP not inited", null);
				return;
			}
			body["userid"] = ServiceHelper.UserID;
			PELTAROHttpRequest.MakePELTARORequest("IAP " + action, "POST", iapurl + "/" + action, body.ToString(Formatting.None), null, 30, (result, response) =>
			{
				if (response == null || response.status != 200)
				{
					callback(response == null ? result : result + " failed: HTTP " + response.status, null);
					return;
				}
				JObject ret = JObject.Parse(response.Text);
				callback((string)ret["result"], ret);
			});
		}

		private static List<IAPDeal> Deals(JObject ret, string key)
		{
			return ret == null ? new List<IAPDeal>() : ret[key].ToObject<List<IAPDeal>>();
		}
	}
}
