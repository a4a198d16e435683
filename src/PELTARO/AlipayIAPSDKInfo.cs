/*
 * Serializable record with no fields of its own; its constructor marks it available on Android
 * only, of native type.
 */
namespace PELTARO
{
    // 支付宝
    [System.Serializable]
    [PELTAROAndroidSDK("com.peltaro.alipay.MainActivity", false)]
    public class AlipayIAPSDKInfo : IAPSDKInfo
    {
        public AlipayIAPSDKInfo() : base(IAPSDKEnum.AlipayIAPSDKInfo, false)
        {
            AvailablePlatform = (int)PlatformEnum.Android;
            AvailableType = (int)IAPSDKTypeEnum.Native;
        }
    }
}
