namespace PELTARO
{
    /// <summary>
    /// This is the only record here whose PELTAROAndroidSDK attribute passes true as its second
    /// argument.
    /// </summary>
    [System.Serializable]
    [PELTAROAndroidSDK("com.peltaro.supplementary.TaptapAntiCrackSDK", true)]
    public class TaptapDLCIAPSDKInfo : IAPSDKInfo
    {

        public TaptapDLCIAPSDKInfo() : base(IAPSDKEnum.TaptapDLCIAPSDKInfo, false)
        {
            AvailablePlatform = (int)PlatformEnum.Android;
            AvailableType = (int)IAPSDKTypeEnum.Native;
        }
    }
}
