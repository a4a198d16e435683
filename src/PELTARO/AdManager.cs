namespace PELTARO
{
	/// <summary>
	/// Holds the ad SDK infos of the settings file Resources/PELTARO/AdManager.
	/// </summary>
	public class AdManager : BaseManager<AdManager, AdSDKInfo, AdSDKEnum>
	{
	}
}
