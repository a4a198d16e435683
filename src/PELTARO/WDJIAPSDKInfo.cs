/*
 * Field-less serializable record naming the same Android component string as UCIAPSDKInfo; its
 * constructor sets Android-only, native availability.
 */
namespace PELTARO
{
    [System.Serializable]
    [PELTAROAndroidSDK("com.ucweb.h5runtime.UnityDemoApplication", false)]
    public class WDJIAPSDKInfo : IAPSDKInfo
    {
        public WDJIAPSDKInfo() : base(IAPSDKEnum.WDJIAPSDKInfo, false)
        {
            AvailablePlatform = (int)PlatformEnum.Android;
            AvailableType = (int)IAPSDKTypeEnum.Native;
        }

    }
}
