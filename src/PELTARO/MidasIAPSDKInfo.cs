/*
 * Serializable record of three plain string settings, none tagged PELTAROAndroidSDKData,
 * restricted by its constructor to Android and native type.
 */
namespace PELTARO
{
    // Midas支付
    [System.Serializable]
    [PELTAROAndroidSDK("com.tencent.tmgp.hh.MsdkGameActivity", false)]
    public class MidasIAPSDKInfo : IAPSDKInfo
    {
        public string APP_KEY;//生产环境
 
        public string APP_KEY_SANDBOX;//沙盒环境

        /// <summary>
        /// Starts as null in a newly constructed instance.
        /// </summary>
        public string ANDROID_OFFER_ID;

        public MidasIAPSDKInfo() : base(IAPSDKEnum.MidasIAPSDKInfo, false)
        {
            AvailablePlatform = (int)PlatformEnum.Android;
            AvailableType = (int)IAPSDKTypeEnum.Native;
        }
    }
}
