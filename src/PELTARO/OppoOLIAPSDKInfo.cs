namespace PELTARO
{
    /// <summary>
    /// Has no PELTAROAndroidSDK attribute and only a callback address.
    /// </summary>
    [System.Serializable]
    public class OppoOLIAPSDKInfo : IAPSDKInfo
    {
        public string callbackURL;
     
        public OppoOLIAPSDKInfo() : base(IAPSDKEnum.OppoOLIAPSDKInfo, false)
        {
            AvailablePlatform = (int)PlatformEnum.Android;
            AvailableType = (int)IAPSDKTypeEnum.Native;
        }
    }
}
