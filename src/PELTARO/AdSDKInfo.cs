using System;
using System.Collections.Generic;

namespace PELTARO
{
	/// <summary>
	/// One ad SDK of the AdManager settings file.
	/// </summary>
	[Serializable]
	public class AdSDKInfo : BaseSDKInfo<AdSDKEnum>
	{
		/// <summary>
		/// Provider enum names whose provider class is not "&lt;name&gt;Provider".
		/// </summary>
		private static readonly Dictionary<string, string> ProviderClassNames = new Dictionary<string, string>
		{
			{ "Vungle", "VungleAd" }
		};

		public AdSDKInfo(AdSDKEnum sdkenum, bool active = false) : base(sdkenum, active)
		{
		}

		/// <summary>
		/// The name before "Provider" of the class of the provider with this enum name.
		/// </summary>
		public static string MapEnum(string providerName)
		{
			string className;
			return ProviderClassNames.TryGetValue(providerName, out className) ? className : providerName;
		}
	}
}
