/*
 * Serializable record of three string settings, all tagged PELTAROAndroidSDKData, limited by its
 * constructor to Android and native type.
 */
namespace PELTARO
{
    [System.Serializable]
    [PELTAROAndroidSDK("com.peltaro.dangle.DangLeApplication", false)]
    public class DangLeIAPSDKInfo : IAPSDKInfo
    {
        [PELTAROAndroidSDKData]
        public string APP_KEY;
        [PELTAROAndroidSDKData]
        public string APP_ID;
        [PELTAROAndroidSDKData]
        public string MERCHAT_ID;

        /// <summary>
        /// The base constructor receives this record's own enum value and false.
        /// </summary>
        public DangLeIAPSDKInfo() : base(IAPSDKEnum.DangLeIAPSDKInfo, false)
        {
            AvailablePlatform = (int)PlatformEnum.Android;
            AvailableType = (int)IAPSDKTypeEnum.Native;
        }
    }
}
