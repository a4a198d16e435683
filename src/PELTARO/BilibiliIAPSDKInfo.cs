namespace PELTARO
{
    /// <summary>
    /// Has no PELTAROAndroidSDK attribute. It holds a callback address and a secret key.
    /// </summary>
    [System.Serializable]
    public class BilibiliIAPSDKInfo : IAPSDKInfo
    {
        public string callbackURL;
        public string SECRET_KEY;

        public BilibiliIAPSDKInfo() : base(IAPSDKEnum.BilibiliIAPSDKInfo, false)
        {
            AvailablePlatform = (int)PlatformEnum.Android;
            AvailableType = (int)IAPSDKTypeEnum.Native;
        }
    }
}
