using System;
using UnityEngine;

namespace PELTARO
{
	/// <summary>
	/// The id that tracks this install at the services, kept in the player's preferences.
	/// </summary>
	public static class TrackingID
	{
		private const string KEY_TRACKINGID = "PELTARO-TRACKINGID";

		public static string GetTrackingID()
		{
			return PlayerPrefs.GetString(KEY_TRACKINGID, string.Empty);
		}

		public static void SetTrackingID(string id)
		{
			PlayerPrefs.SetString(KEY_TRACKINGID, id);
		}

		public static string CreateNewTrackingID()
		{
			return Guid.NewGuid().ToString("N");
		}
	}
}
