using System.Collections.Generic;

namespace PELTARO
{
	/// <summary>
	/// One tier of the mediation order: the weight of each provider of each ad kind.
	/// </summary>
	public class M_MediationProfile
	{
		public Dictionary<M_VideoProvider, int> VideoProviders = new Dictionary<M_VideoProvider, int>();

		public Dictionary<M_InterstitialProvider, int> InterstitialProviders = new Dictionary<M_InterstitialProvider, int>();

		public Dictionary<M_WallProvider, int> WallProviders = new Dictionary<M_WallProvider, int>();
	}
}
