using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace PELTARO
{
	/// <summary>
	/// Base of the PELTARO managers (login, purchases, notifications, ads). Each manager reads its
	/// settings file Resources/PELTARO/&lt;manager class name&gt;: a "config" object of global settings
	/// and, per platform, the list of its SDK infos with their fields ("SDKs": {"Android": [...]}).
	/// </summary>
	public class BaseManager<TManager, TInfo, TEnum> : SingletonMonoBehaviourClass<TManager>
		where TManager : BaseManager<TManager, TInfo, TEnum>
		where TInfo : BaseSDKInfo<TEnum>
		where TEnum : struct
	{
		private Dictionary<PlatformEnum, List<TInfo>> mSDKs;
		private BaseManagerConfig mConfig;

		/// <summary>
		/// The SDK infos of each platform, as the settings file lists them.
		/// </summary>
		protected Dictionary<PlatformEnum, List<TInfo>> SDKs
		{
			get
			{
				if (mSDKs == null)
				{
					mSDKs = new Dictionary<PlatformEnum, List<TInfo>>();
					foreach (PlatformEnum platform in Enum.GetValues(typeof(PlatformEnum)))
					{
						mSDKs[platform] = new List<TInfo>(PreFetchSDKInfos(platform));
					}
				}
				return mSDKs;
			}
		}

		/// <summary>
		/// The platform the game runs on.
		/// </summary>
		protected PlatformEnum Platform
		{
			get { return Application.platform == RuntimePlatform.IPhonePlayer ? PlatformEnum.iOS : PlatformEnum.Android; }
		}

		/// <summary>
		/// Global settings of the manager, read and written by its [BaseManagerGlobalConfig]
		/// properties; a key not set reads as null.
		/// </summary>
		public BaseManagerConfig config
		{
			get
			{
				if (mConfig == null)
				{
					JToken values = LoadSettings()["config"];
					mConfig = new BaseManagerConfig(values == null ? null : values.ToObject<Dictionary<string, string>>());
				}
				return mConfig;
			}
		}

		private static JObject LoadSettings()
		{
			TextAsset asset = Resources.Load<TextAsset>("PELTARO/" + typeof(TManager).Name);
			return asset == null ? new JObject() : JObject.Parse(asset.text);
		}

		/// <summary>
		/// New SDK infos of a platform, made from the settings file without the manager.
		/// </summary>
		public static IEnumerable<TInfo> PreFetchSDKInfos(PlatformEnum platform)
		{
			List<TInfo> infos = new List<TInfo>();
			JToken sdks = LoadSettings()["SDKs"];
			JArray list = sdks == null ? null : sdks[platform.ToString()] as JArray;
			if (list == null)
			{
				return infos;
			}
			foreach (JObject item in list)
			{
				Type type = typeof(TInfo).Assembly.GetType(typeof(TInfo).Namespace + "." + (string)item["Name"]);
				TInfo info = (TInfo)Activator.CreateInstance(type);
				JsonConvert.PopulateObject(item.ToString(), info);
				infos.Add(info);
			}
			return infos;
		}

		/// <summary>
		/// The info of an SDK on the current platform; null when the settings file has none.
		/// </summary>
		public TInfo GetSDKInfo(TEnum sdk)
		{
			return GetCurrentSDKInfos().Find(info => info.Name == sdk.ToString());
		}

		public List<TInfo> GetCurrentSDKInfos()
		{
			return SDKs[Platform];
		}

		/// <summary>
		/// Active in the settings and available on the current platform.
		/// </summary>
		protected bool CheckSDKInfoShouldActive(TInfo info)
		{
			return info != null && info.IsActive && (info.AvailablePlatform & (int)Platform) != 0;
		}

		/// <summary>
		/// Inits each SDK that should be active (only those in sdks when given) through the
		/// manager's own hook Init_&lt;SDK name&gt;(Hashtable args, callback) if it has one, then the
		/// manager itself.
		/// </summary>
		protected void Init(Hashtable arg = null, HashSet<TEnum> sdks = null)
		{
			foreach (TInfo info in GetCurrentSDKInfos())
			{
				if ((sdks != null && !sdks.Contains(info.SDKEnum)) || !CheckSDKInfoShouldActive(info))
				{
					continue;
				}
				MethodInfo hook = GetType().GetMethod("Init_" + info.Name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
				if (hook != null)
				{
					string name = info.Name;
					Action<TInfo, ResultEnum, Hashtable> callback = (sdkinfo, result, data) => Debug.Log(typeof(TManager).Name + ": " + name + " init " + result);
					hook.Invoke(this, new object[] { arg, callback });
				}
			}
			InitManager();
		}

		protected virtual void InitManager()
		{
		}
	}

	/// <summary>
	/// String settings of a manager.
	/// </summary>
	public class BaseManagerConfig
	{
		private readonly Dictionary<string, string> mValues;

		public BaseManagerConfig(Dictionary<string, string> values)
		{
			mValues = values ?? new Dictionary<string, string>();
		}

		public string this[string key]
		{
			get
			{
				string value;
				return mValues.TryGetValue(key, out value) ? value : null;
			}
			set { mValues[key] = value; }
		}
	}
}
