using System;
using UnityEngine;

namespace PELTARO
{
	/// <summary>
	/// This device's id: made once and kept in the player's preferences.
	/// </summary>
	public static class DeviceID
	{
		private const string KEY_DEVICEID = "PELTARO-DEVICEID";

		public static string GetDeviceID()
		{
			string id = PlayerPrefs.GetString(KEY_DEVICEID, string.Empty);
			if (string.IsNullOrEmpty(id))
			{
				id = Guid.NewGuid().ToString("N");
				PlayerPrefs.SetString(KEY_DEVICEID, id);
			}
			return id;
		}
	}
}
