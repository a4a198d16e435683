/*
 * Serializable record holding two string settings, with an Android component name in its class
 * attribute; its constructor limits it to Android and native type.
 */
namespace PELTARO
{
    /// <summary>
    /// Both fields are tagged PELTAROAndroidSDKData.
    /// </summary>
    [System.Serializable]
    [PELTAROAndroidSDK("com.peltaro.m4399.M4399MainActivity", false)]
    public class M4399IAPSDKInfo : IAPSDKInfo
    {
        [PELTAROAndroidSDKData]
        public string APP_KEY;
        [PELTAROAndroidSDKData]
        public string APP_NAME;

        /// <summary>
        /// The base constructor gets this record's own enum value.
        /// </summary>
        public M4399IAPSDKInfo() : base(IAPSDKEnum.M4399IAPSDKInfo, false)
        {
            AvailablePlatform = (int)PlatformEnum.Android;
            AvailableType = (int)IAPSDKTypeEnum.Native;
        }
    }
}
