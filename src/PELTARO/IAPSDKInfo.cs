using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PELTARO
{
	/// <summary>
	/// One store SDK IAPManager can buy through; the settings file Resources/PELTARO/IAPManager makes
	/// one of them active on a platform.
	/// </summary>
	[System.Serializable]
	public class IAPSDKInfo : BaseSDKInfo<IAPSDKEnum>
	{
		public IAPSDKInfo(IAPSDKEnum sdkenum, bool active) : base(sdkenum, active)
		{
		}
	}

	/// <summary>
	/// One member per IAPSDKInfo class, named as the class.
	/// </summary>
	public enum IAPSDKEnum
	{
		AlipayIAPSDKInfo,
		BilibiliIAPSDKInfo,
		DangLeIAPSDKInfo,
		M4399IAPSDKInfo,
		MeiZuIAPSDKInfo,
		MidasIAPSDKInfo,
		OppoOLIAPSDKInfo,
		TaptapDLCIAPSDKInfo,
		UCIAPSDKInfo,
		UCOLIAPSDKInfo,
		WDJIAPSDKInfo,
		XiaoMiIAPSDKInfo,
		YSDKIAPSDKInfo,
		ZSYIAPSDKInfo,
	}

	/// <summary>
	/// How an IAP SDK is reached (IAPSDKInfo.AvailableType): Native is its SDK on the phone.
	/// </summary>
	public enum IAPSDKTypeEnum
	{
		Native = 1,
	}

	/// <summary>
	/// Kind of a product; sent to the store and the purchase server by name.
	/// </summary>
	[JsonConverter(typeof(StringEnumConverter))]
	public enum IAPProductType
	{
		NonConsumable,
		Consumable,
		Subscription,
	}
}
