/*
 * Serializable record of four string settings, of which only MIDAS_APPKEY carries
 * PELTAROAndroidSDKData; its constructor limits it to Android and native type.
 */
namespace PELTARO
{
    // Ysdk支付
    [System.Serializable]
    [PELTAROAndroidSDK("com.peltaro.ysdk.MainActivity", false)]
    public class YSDKIAPSDKInfo : IAPSDKInfo
    {
        [PELTAROAndroidSDKData]
        public string MIDAS_APPKEY;
        public string QQAPPID;
        public string WXAPPID;
        public string OFFERID;
        

        /// <summary>
        /// The base constructor gets this record's own enum value.
        /// </summary>
        public YSDKIAPSDKInfo() : base(IAPSDKEnum.YSDKIAPSDKInfo, false)
        {
            AvailablePlatform = (int)PlatformEnum.Android;
            AvailableType = (int)IAPSDKTypeEnum.Native;

        }
    }
}
