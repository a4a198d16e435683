namespace PELTARO
{
    /// <summary>
    /// Android-only native record. All three fields carry PELTAROAndroidSDKData, unlike the
    /// untagged fields in other records.
    /// </summary>
    [System.Serializable]
    [PELTAROAndroidSDK("com.unity3d.player.MZGameApplication", false)]
    public class MeiZuIAPSDKInfo : IAPSDKInfo
    {
        [PELTAROAndroidSDKData]
        public string APP_ID;
        [PELTAROAndroidSDKData]
        public string APP_KEY;
        [PELTAROAndroidSDKData]
        public string APP_SECRET;

        public MeiZuIAPSDKInfo() : base(IAPSDKEnum.MeiZuIAPSDKInfo, false)
        {
            AvailablePlatform = (int)PlatformEnum.Android;
            AvailableType = (int)IAPSDKTypeEnum.Native;
        }
    }
}
