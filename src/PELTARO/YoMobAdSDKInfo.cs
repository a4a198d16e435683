using System;

namespace PELTARO
{
	/// <summary>
	/// YoMob's default ad scene ids, from the AdManager settings file.
	/// </summary>
	[Serializable]
	public class YoMobAdSDKInfo : AdSDKInfo
	{
		public string defaultAdSceneIdVideo_android;

		public string defaultAdSceneIdInterstitial_android;

		public YoMobAdSDKInfo() : base(AdSDKEnum.YoMobAdSDKInfo)
		{
			AvailablePlatform = PTools.Platform.iOS | PTools.Platform.Android;
		}
	}
}
