namespace PELTARO
{
    /// <summary>
    /// Same entry component as WDJIAPSDKInfo.
    /// </summary>
    [System.Serializable]
    [PELTAROAndroidSDK("com.ucweb.h5runtime.UnityDemoApplication", false)]
    public class UCIAPSDKInfo : IAPSDKInfo
    {
        /// <summary>
        /// These fields carry no PELTAROAndroidSDKData tag, unlike the MeiZu record.
        /// </summary>
        public string APP_ID;
        public string APP_KEY;

        public UCIAPSDKInfo() : base(IAPSDKEnum.UCIAPSDKInfo, false)
        {
            AvailablePlatform = (int)PlatformEnum.Android;
            AvailableType = (int)IAPSDKTypeEnum.Native;

        }
    }
}
