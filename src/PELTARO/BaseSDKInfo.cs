using System;
using Newtonsoft.Json;

namespace PELTARO
{
	/// <summary>
	/// One SDK a manager uses; its fields are filled from the manager's settings file.
	/// </summary>
	[Serializable]
	public class BaseSDKInfo<TEnum> where TEnum : struct
	{
		[JsonIgnore]
		private readonly TEnum m_sdkenum;

		/// <summary>
		/// Platforms the SDK runs on (PlatformEnum flags).
		/// </summary>
		public int AvailablePlatform;

		public int AvailableType;

		/// <summary>
		/// The user id the SDK reports.
		/// </summary>
		[JsonIgnore]
		public string userid;

		[JsonProperty]
		public bool IsActive { get; private set; }

		/// <summary>
		/// The SDK's enum member name, which is also its info class name.
		/// </summary>
		[JsonIgnore]
		public string Name
		{
			get { return m_sdkenum.ToString(); }
		}

		[JsonIgnore]
		internal TEnum SDKEnum
		{
			get { return m_sdkenum; }
		}

		public BaseSDKInfo(TEnum sdkenum, bool active)
		{
			m_sdkenum = sdkenum;
			IsActive = active;
		}
	}
}
