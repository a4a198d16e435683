namespace PELTARO
{
    /// <summary>
    /// This record has no PELTAROAndroidSDK attribute, so it names no Android entry component.
    /// </summary>
    [System.Serializable]
    public class UCOLIAPSDKInfo : IAPSDKInfo
    {
        public string API_KEY;
        public string callbackURL;

        public UCOLIAPSDKInfo() : base(IAPSDKEnum.UCOLIAPSDKInfo, false)
        {
            AvailablePlatform = (int)PlatformEnum.Android;
            AvailableType = (int)IAPSDKTypeEnum.Native;
        }
    }
}
