/*
 * Field-less serializable record tagged with its own Android component name; its constructor
 * limits it to Android and native type.
 */
namespace PELTARO
{
    // 小米支付
    [System.Serializable]
    [PELTAROAndroidSDK("com.peltaro.xiaomi.XiaoMiMainActivity", false)]
    public class XiaoMiIAPSDKInfo : IAPSDKInfo
    {
        public XiaoMiIAPSDKInfo() : base(IAPSDKEnum.XiaoMiIAPSDKInfo, false)
        {
            AvailablePlatform = (int)PlatformEnum.Android;
            AvailableType = (int)IAPSDKTypeEnum.Native;
        }
    }
}
