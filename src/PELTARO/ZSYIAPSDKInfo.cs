/*
 * Serializable record with no fields and no Android component attribute.
 */
namespace PELTARO
{
    [System.Serializable]
    public class ZSYIAPSDKInfo : IAPSDKInfo
    {
        public ZSYIAPSDKInfo() : base(IAPSDKEnum.ZSYIAPSDKInfo, false)
        {
            // Bitwise OR stores both platform values in one int.
            AvailablePlatform = (int)PlatformEnum.Android | (int)PlatformEnum.iOS;
            AvailableType = (int)IAPSDKTypeEnum.Native;
        }
    }
}
