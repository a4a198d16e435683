/*
 * Drives an in-app purchase test scene. On Start it labels two buttons from a fixed product list,
 * then initializes the service helper with a fresh GUID user id. Only when that init calls back
 * does it initialize IAPManager with the same list. When IAPManager reports Success, InitCallback
 * collects unprocessed purchases and marks them processed. Public methods, wired to UI buttons,
 * buy the first or second product, run the purchase queries, restore purchases, switch the client
 * id or shut the manager down, logging each result.
 */
#define DEF_DISABLE_DEBUGLOG

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Beebyte.Obfuscator;
using PELTARO;

public class IAPTest : MonoBehaviour {

	public Button buybutton1;
	public Button buybutton2;

	private static IAPTest _instance = null;
	public static IAPTest Instance {
		get {
			return _instance;
		}
	}

	/// <summary>
	/// Catalogue handed to IAPManager.Init. Start and the two buy handlers read entries 0 and 1 by
	/// index, so reordering changes which sku each button shows and buys. Passing null as the last
	/// argument leaves each product's moreinfos null.
	/// </summary>
	static List<IAPProductInfo> _testProductList = new List<IAPProductInfo> {
		new IAPProductInfo("com.cig.hb.dlc","无尽模式","解锁独立于剧情的无尽模式",12.00d, "CNY",IAPProductType.NonConsumable, null),
		new IAPProductInfo("20","TapTapDLC 测试商品", "TapTapDLC 测试商品",0.01d, "CNY", IAPProductType.NonConsumable, null), //注意：tap 的测试环境需要使用朋友的真实 AppID 进行测试，价格为 0.01 元；
		new IAPProductInfo("com.cig.hb.testitem","测试物品","测试物品",12.00d, "CNY",IAPProductType.Consumable, null),
		new IAPProductInfo("com.themonsterchef.potion_1", "小份魔法药水", "小份魔法药水", 6.00d, "CNY", IAPProductType.Consumable, null),
		new IAPProductInfo("com.lanvevan.mlbt.test.","测试商品", "测试商品", 0.01d, "CNY", IAPProductType.Consumable, null), //华为测试支付商品
		new IAPProductInfo("monthcard.monster.dorvonix", "单月卡", "单月卡", 1.00d, "CNY", IAPProductType.Subscription, null), // 注意：oppo 测试支付商品每次支付需要 1 元
		new IAPProductInfo("2monthcard.monster.dorvonix","小份魔法药水 ","购买150瓶魔法药水，用于游戏中使用。", 0.01d,"CNY",IAPProductType.Consumable, null),
	};

	// Use this for initialization
	void Start () {

		// Each label is set only when the list has that entry and the button is wired. For
		// example, entry 0 yields its name, then its price, where 12.00 prints as "12", then
		// "CNY".
		if (_testProductList.Count > 0 && this.buybutton1 != null) {
			this.buybutton1.GetComponentInChildren<Text> ().text = string.Format ("{0} {1} {2}", _testProductList [0].name, _testProductList [0].price.ToString (), _testProductList [0].currencyCode);
		}
		if (_testProductList.Count > 1 && this.buybutton2 != null) {
			this.buybutton2.GetComponentInChildren<Text> ().text = string.Format ("{0} {1} {2}", _testProductList [1].name, _testProductList [1].price.ToString (), _testProductList [1].currencyCode);
		}

		// Instance refers to whichever IAPTest ran Start last; nothing here clears it.
		_instance = this;
		string deviceid = PELTARO.DeviceID.GetDeviceID ();
		Debug.Log ("DeviceID:" + deviceid);
		string newuserid = System.Guid.NewGuid ().ToString ();
		Debug.Log ("Auto Gen New UserID:" + newuserid);
		// IAPManager.Init runs inside the completion callback, so the purchase manager starts only
		// after the service helper has answered; the JObject it passes is ignored.
		PELTARO.ServiceHelper.Init (newuserid, string.Empty, string.Empty, string.Empty,string.Empty,(JObject jobj) => {
			IAPManager.instance.Init(_testProductList,InitCallback);
		});
	}

	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Only a Success result triggers cleanup. Every unprocessed transaction id is gathered and
	/// passed in one MakePurchaseProcessed call with an empty completion handler, even when the
	/// list is empty.
	/// </summary>
	void InitCallback(PELTARO.IAPSDKInfo info, PELTARO.ResultEnum initresult, Hashtable table) {
		Debug.Log (string.Format("SDK:{0} init is {1}",info.Name,initresult.ToString()));
		Debug.Log ("DeviceID:" + DeviceID.GetDeviceID ());
		if (initresult == ResultEnum.Success) {
			List<string> trans = new List<string> ();
			IAPManager.instance.QueryUnprocessedPurchase ((result, userid, list) => {
				// Results are compared with the literal string "OK"; any other value is logged as
				// a failure.
				if(result == "OK"){
						
					foreach(var en in list){
						Debug.Log(string.Format("IAP TransactionID:{0},PayItem:{1}",en.TransactionID,en.PayItem));
						trans.Add (en.TransactionID);
					}
					IAPManager.instance.MakePurchaseProcessed(trans,(a,b) => {

					});

				}else{
					Debug.Log("IAP test failed:" + result);
				}
			});
		
		}
	}

	/// <summary>
	/// Re-initializes the service helper with a new GUID and no callback, so IAPManager is not
	/// re-initialized here.
	/// </summary>
	public void InitTestUser(){
		string newuserid = System.Guid.NewGuid ().ToString ();
		Debug.Log ("Init New user id:" + newuserid);
		PELTARO.ServiceHelper.Init (newuserid, string.Empty, string.Empty, string.Empty,string.Empty,null);
	}
	/// <summary>
	/// Buys product 0 with an empty extra string. Ids from the unprocessed list are marked
	/// processed, while the processed list is only logged. MakePurchaseProcessed is skipped when
	/// nothing is unprocessed.
	/// </summary>
	public void BuyButtonClicked(){
		IAPManager.instance.PurchaseItem (_testProductList [0].sku, string.Empty, (result, userid, unprocessedlist, processedlist) => {
			if(result == "OK"){
				List<string> trans = new List<string>();
				foreach(var en in unprocessedlist){
					Debug.Log(string.Format("Unprocessed IAP TransactionID:{0},PayItem:{1}",en.TransactionID,en.PayItem));
					trans.Add (en.TransactionID);
				}
				foreach(var en in processedlist){
					Debug.Log(string.Format("Processed IAP TransactionID:{0},PayItem:{1}",en.TransactionID,en.PayItem));
				}
				if(trans.Count > 0){
					IAPManager.instance.MakePurchaseProcessed(trans,null);
				}

			}else{
				Debug.Log("IAP test failed:" + result);
			}
		}, null);
	}

	/// <summary>
	/// Same flow for product 1, except that only the first list is read; the processed list passed
	/// to the callback is ignored.
	/// </summary>
	public void BuyAnotherButtonClicked(){
		IAPManager.instance.PurchaseItem(_testProductList[1].sku,string.Empty,(result, userid, list,processedlist) => {
			if(result == "OK"){
				List<string> trans = new List<string>();
				foreach(var tra in list){
					Debug.Log(string.Format("IAP TransactionID:{0},PayItem:{1}",tra.TransactionID,tra.PayItem));
					trans.Add (tra.TransactionID);
				}
				if(trans.Count > 0){
					IAPManager.instance.MakePurchaseProcessed(trans,null);
				}

			}else{
				Debug.Log("IAP test failed:" + result);
			}
		}, null);
	}

	/// <summary>
	/// Logs both lists as JSON on "OK". Here and in the three query methods below, a non-OK result
	/// is dropped without logging.
	/// </summary>
	public void GetAllPurchase(){
		IAPManager.instance.QueryAllPurchase ((result, userid, unprocessed, processed) => {
			if(result == "OK"){
				Debug.Log(JsonConvert.SerializeObject(unprocessed));
				Debug.Log(JsonConvert.SerializeObject(processed));
			}
		});
	}

	public void GetUnProcessed(){
		IAPManager.instance.QueryUnprocessedPurchase ((result, userid, unprocessed) => {
			if(result == "OK"){
				Debug.Log(JsonConvert.SerializeObject(unprocessed));
			}
		});
	}

	public void GetAllDetails(){
		IAPManager.instance.QueryAllDetails((result, userid, returnedtext) => {
			if(result == "OK"){
				Debug.Log("GetAllDetails:" + returnedtext);
			}
		});
	}

	public void GetSubscription(){
		IAPManager.instance.QueryAllSubscriptions((resuslt, userid, list) => {
			if(resuslt == "OK"){
				Debug.Log(JsonConvert.SerializeObject(list));
			}
		});
	}


	/// <summary>
	/// Logs the result and both lists whatever the result is; an empty string is passed as the
	/// trailing argument.
	/// </summary>
	public void RestorePurchase(){
		IAPManager.instance.RestorePurchase ((result, userid, unprocessedlist, processedlist) => {
			Debug.Log("RestorePurchase result:" + result);
			Debug.Log("unprocessedlist:" + JsonConvert.SerializeObject(unprocessedlist));
			Debug.Log("processedlist:" + JsonConvert.SerializeObject(processedlist));

		},string.Empty);
	}

	/// <summary>
	/// Re-inits the service helper with a fixed test id, then asks IAPManager to switch to a
	/// different fixed client id and logs the outcome.
	/// </summary>
	public void UpdateClientID(){

		PELTARO.ServiceHelper.Init("PELTARO-TEST-USER-ID-1", "asdlkfasdlfk", null, null, string.Empty, null);
		IAPManager.instance.UpdateClientID ("PELTARO-TEST-USER-ID", (result) => {
			Debug.Log("UpdateClientID result:" + result);
		});
	}


	/// <summary>
	/// Only UnInit is called; the static Instance still points at this component afterwards.
	/// </summary>
	public void ExitSDK() {
		IAPManager.instance.UnInit();
	}
}
