namespace PELTARO
{
	/// <summary>
	/// Result of an SDK call; Ok and Success are the same result.
	/// </summary>
	public enum ResultEnum
	{
		Ok = 0,
		Success = 0,
		Failed = 1,
	}

	/// <summary>
	/// One member per LoginSDKInfo class, named as the class.
	/// </summary>
	public enum LoginSDKEnum
	{
		DeviceLoginSDKInfo,
		DummyLoginSDKInfo,
		SMSLoginSDKInfo,
		FacebookLoginSDKInfo,
		YsdkLoginSDKInfo,
		OppoOLLoginSDKInfo,
		XiaoMiLoginSDKInfo,
		UCOLLoginSDKInfo,
		BilibiliLoginSDKInfo,
		MsdkLoginSDKInfo,
		DouYuLoginSDKInfo,
		WeChatLoginSDKInfo,
		HuaWeiLoginSDKInfo,
		YiJieLoginSDKInfo,
	}

	public enum LoginAgeBlockResult
	{
		NotImpl,
	}

	/// <summary>
	/// Platform flags of BaseSDKInfo.AvailablePlatform.
	/// </summary>
	public enum PlatformEnum
	{
		iOS = 1,
		Android = 2,
	}

	public enum PELTAROPlatformEnum
	{
		iOS = 1,
		Android = 2,
	}

	public enum CISSDKType
	{
		Special = 2,
	}

	public static class PTools
	{
		public static class Platform
		{
			public const int iOS = (int)PlatformEnum.iOS;
			public const int Android = (int)PlatformEnum.Android;
		}
	}

	public static class PayCore
	{
		public static class RuntimeAreaType
		{
			public const int CUSTOMIZED = 1;
		}
	}
}
