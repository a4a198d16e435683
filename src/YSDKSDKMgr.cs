/*
 * Unity-side bridge to an Android payment and login SDK, built on YSDKBaseSDKMgr with itself as
 * the type argument. BuyItem normalizes the item name and description, then starts a purchase on
 * the current activity's UI thread. The BuyItem result methods raise static events. For login,
 * StartLogin calls into Java and the result arrives as JSON in onLoginRet. That handler may fetch
 * the login record before raising onLoginCallback with success, open id, a JSON key payload and a
 * platform string.
 */
using UnityEngine;
using System;
using System.Collections;

public class YSDKSDKMgr : YSDKBaseSDKMgr<YSDKSDKMgr> {
	/// <summary>
	/// Starts with an empty handler, so it can be raised with no listeners and without a null
	/// check. Its arguments are success, open id, key JSON and platform string.
	/// </summary>
	public event Action<bool, string, string, string> onLoginCallback = (a, b, c, e) => { };//别人监听它所用的变量

	public YSDKSDKMgr () {
	}
    //调用本地方法启动微信渠道支付
    public void BuyItem(string id, int _unitPrice, string _name, string _desc,string num,string midasExt,string ysdkExt) {
       
        Debug.Log("Start Buy Item:" + id +", price: "+_unitPrice.ToString()+", name: "+ _name + ", _desc: "+_desc);
        // Full-width parentheses become ASCII ones before trimming, so a name such as
        // "Potion（Large） " becomes "Potion(Large)".
        _name = _name.Replace('（', '(');
        _name = _name.Replace('）', ')');
        _name = _name.Trim();


        _desc = _desc.Replace(" ", string.Empty);
        _desc = _desc.Replace(" ", string.Empty);
        _desc = _desc.Replace("-", "-");
        _desc = _desc.Trim();

        // Android池塘接入SDK，使用的是大区（类测试数据）
        string zoneId = "1";
        string price = _unitPrice.ToString(); //填写的是半角数字，单位为分
        Debug.Log("init javaclass");
		
		// The static native method runs from a runnable posted to runOnUiThread, so it executes on
		// the Android UI thread. Arguments go in the order zone, id, name, description, price,
		// count, then the two extension strings.
		mCurrentActivity.Call("runOnUiThread", new AndroidJavaRunnable(() => mCurrentActivity.CallStatic("callBuyGoodsWithClient", zoneId, id,_name,_desc ,price ,num, midasExt, ysdkExt)));
	}

    #region Callback
    public static event Action validateCurrTransactionEvent;
	
	public static event Action cancelCurrTransactionEvent;

    public void BuyItemSuccess() {
		// Both events are static, so one subscription covers every manager instance. Failure and
		// cancel raise the same cancel event and differ only in the log line.
		if( validateCurrTransactionEvent != null )
			validateCurrTransactionEvent();
		Debug.Log("YSDK Pay SUCCESS");
	}
    public void BuyItemFailed() {
		if( cancelCurrTransactionEvent != null )
		cancelCurrTransactionEvent();
		Debug.Log("YSDK Pay FAILED");
	}
    public void BuyItemCancel() {
		if( cancelCurrTransactionEvent != null )
		cancelCurrTransactionEvent();
		Debug.Log("YSDK Pay CANCELED");
	}
	#endregion // Callback

	public void InitSDK() {
        InitJava();
	}
	#region LoginUnity及其Callback
	[PELTARO.PELTARONativeCallback]
	public void onLoginRet(string json) {
		Debug.Log("YSDK Login Ret:" + json);

		Hashtable hashTable = Newtonsoft.Json.JsonConvert.DeserializeObject<Hashtable>(json);

		// Only flag "0" counts as success; any other flag reports failure with empty strings. A
		// JSON payload lacking "flag", or lacking "platform" on success, makes ToString throw on
		// the null lookup.
		string Flag = hashTable["flag"].ToString();
		switch (Flag) {
		case "0":
			// Platform "7" skips the record lookup and succeeds at once with an empty key payload
			// and the platform string "guest".
			if (hashTable ["platform"].ToString().Equals("7")) {
				onLoginCallback(true, hashTable["open_id"].ToString(), string.Empty,"guest");
			} else {
				// The record Hashtable is round-tripped through JSON so that it maps onto
				// YSDKLoginRecord fields.
				GetLoginRecord((ret) => {
					string jsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(ret);
					YSDKLoginRecord data = Newtonsoft.Json.JsonConvert.DeserializeObject<YSDKLoginRecord>(jsonStr);
					if( data.ret != 0) {
						onLoginCallback(false, data.open_id, string.Empty, data.GetPlatformString());
					} else {
						// The record is kept only on success. The key payload holds openid, plus
						// openkey from token_qq_access for platform 1 or from token_wx_access for
						// platform 2; any other platform gets no openkey.
						m_loginRecord = data;

						Hashtable rethash = new Hashtable();
						rethash.Add("openid",data.open_id);
						if(data.platform == 1) {
							// QQ Login Open Key
							rethash.Add("openkey",data.token_qq_access);
						} else if(data.platform == 2) {
							// WeChat Login Open Key
							rethash.Add("openkey",data.token_wx_access);
						}

						string rethashstr = Newtonsoft.Json.JsonConvert.SerializeObject(rethash);
						onLoginCallback(true, data.open_id, rethashstr, data.GetPlatformString());
					}
				});
			}
			break;
		default:
			onLoginCallback(false, string.Empty, string.Empty, string.Empty);
			break;
		}
	}
	#endregion // LoginUnity

	[PELTARO.PELTARONativeCallback]
	public void onAwakeRet(string json) {
		Debug.Log("YSDK Awake Ret:" + json);

		// The parsed table is not used further; the raw JSON is only logged.
		Hashtable hashTable = Newtonsoft.Json.JsonConvert.DeserializeObject<Hashtable>(json);
	}

	#region LoginFunction for Unity
	public void StartLogin(string platform = "guest") {
		JavaCall(delegate {
			mCurrentActivity.Call("StartLogin", platform);
		});
	}

	public void GetLoginRecord (Action<Hashtable> callback) {
		JavaCall(delegate {
			// The Java side returns the record as a JSON string, which is parsed and handed to
			// callback inside the same JavaCall delegate.
			string jsonStr = mCurrentActivity.Call<string>("GetLoginRecord");
			Hashtable ret = Newtonsoft.Json.JsonConvert.DeserializeObject<Hashtable>(jsonStr);
			callback(ret);
		});
	}

	public void LogOut() {
		JavaCall(delegate {
			mCurrentActivity.Call("LogOut");
		});
	}
	#endregion // LoginFunction for Unity
}
