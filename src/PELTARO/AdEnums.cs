namespace PELTARO
{
	/// <summary>
	/// The ad SDKs; each member is the name of its SDK info class.
	/// </summary>
	public enum AdSDKEnum
	{
		MobvistaAdSDKInfo,
		TapjoyAdSDKInfo,
		UnityAdsAdSDKInfo,
		VungleAdSDKInfo,
		WZAdSDKInfo,
		YoMobAdSDKInfo,
	}

	/// <summary>
	/// Video networks, named as the mediation order names them.
	/// </summary>
	public enum M_VideoProvider
	{
		YoMob,
		UnityAds,
		Vungle,
		Mobvista,
	}

	public enum M_InterstitialProvider
	{
		WZAd,
	}

	public enum M_WallProvider
	{
		Tapjoy,
	}

	public enum M_AdLoadState
	{
		Undefined,
		InProgress,
		Loaded,
		Failed,
	}
}
