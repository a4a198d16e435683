using System;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace PELTARO
{
	/// <summary>
	/// Who the PELTARO services serve: the user and the app's API id and signature
	/// (read from Resources/PELTARO/ServiceHelper until Init gives others).
	/// </summary>
	public static class ServiceHelper
	{
		public class HeaderInfo
		{
			public string apiid;
			public string apisig;
		}

		private static HeaderInfo mHeader;

		public static string UserID { get; private set; }

		/// <summary>
		/// Sets the user the services act for; a null or empty API id or signature keeps the one
		/// set before. The callback gets the user, session, API id and channel now in use.
		/// </summary>
		public static void Init(string userid, string session, string apiid, string apisig, string channel = null, Action<JObject> callback = null)
		{
			UserID = userid;
			HeaderInfo header = GetHeaderInfo();
			if (!string.IsNullOrEmpty(apiid))
			{
				header.apiid = apiid;
			}
			if (!string.IsNullOrEmpty(apisig))
			{
				header.apisig = apisig;
			}
			if (callback != null)
			{
				callback(new JObject { { "userid", userid }, { "session", session }, { "apiid", header.apiid }, { "channel", channel } });
			}
		}

		public static HeaderInfo GetHeaderInfo()
		{
			if (mHeader == null)
			{
				TextAsset settings = Resources.Load<TextAsset>("PELTARO/ServiceHelper");
				mHeader = settings == null ? new HeaderInfo() : JObject.Parse(settings.text).ToObject<HeaderInfo>();
			}
			return mHeader;
		}
	}
}
