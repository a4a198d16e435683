using System;
using System.Collections.Generic;
using UnityEngine;

namespace PELTARO
{
	/// <summary>
	/// Keeps providers in ordered tiers of weights. The first tier with an available provider of
	/// nonzero weight wins, and a weighted draw then picks inside that tier.
	/// </summary>
	public class AdPriority
	{
		private List<Dictionary<M_VideoProvider, int>> mVideoPriorityList;

		private List<Dictionary<M_InterstitialProvider, int>> mInterstitialPriorityList;

		private List<Dictionary<M_WallProvider, int>> mWallPriorityList;

		public List<M_VideoProvider> ActiveVideoProvider { get; private set; }

		public List<M_InterstitialProvider> ActiveInsterstitialProvider { get; private set; }

		public List<M_WallProvider> ActiveWallProvider { get; private set; }

		public AdPriority(M_MediationProfile profile)
		{
			this.mVideoPriorityList = new List<Dictionary<M_VideoProvider, int>>();
			this.mInterstitialPriorityList = new List<Dictionary<M_InterstitialProvider, int>>();
			this.mWallPriorityList = new List<Dictionary<M_WallProvider, int>>();
			// The profile overload builds one tier from the profile's own dictionaries by
			// reference, so later edits to those dictionaries show up here.
			this.mVideoPriorityList.Add(profile.VideoProviders);
			this.mInterstitialPriorityList.Add(profile.InterstitialProviders);
			this.mWallPriorityList.Add(profile.WallProviders);
			this.ActiveVideoProvider = new List<M_VideoProvider>(profile.VideoProviders.Keys);
			this.ActiveInsterstitialProvider = new List<M_InterstitialProvider>(profile.InterstitialProviders.Keys);
			this.ActiveWallProvider = new List<M_WallProvider>(profile.WallProviders.Keys);
			// A weight of 0 drops a provider from the active list but leaves it in the tier, where
			// the pickers skip it.
			foreach (KeyValuePair<M_VideoProvider, int> keyValuePair in profile.VideoProviders)
			{
				if (keyValuePair.Value == 0)
				{
					this.ActiveVideoProvider.Remove(keyValuePair.Key);
				}
			}
			foreach (KeyValuePair<M_InterstitialProvider, int> keyValuePair2 in profile.InterstitialProviders)
			{
				if (keyValuePair2.Value == 0)
				{
					this.ActiveInsterstitialProvider.Remove(keyValuePair2.Key);
				}
			}
			foreach (KeyValuePair<M_WallProvider, int> keyValuePair3 in profile.WallProviders)
			{
				if (keyValuePair3.Value == 0)
				{
					this.ActiveWallProvider.Remove(keyValuePair3.Key);
				}
			}
		}

		public bool ResetOrder(M_MediationProfile profile)
		{
			if (profile == null)
			{
				return false;
			}
			this.mVideoPriorityList.Clear();
			this.mInterstitialPriorityList.Clear();
			this.mWallPriorityList.Clear();
			this.mVideoPriorityList.Add(profile.VideoProviders);
			this.mInterstitialPriorityList.Add(profile.InterstitialProviders);
			this.mWallPriorityList.Add(profile.WallProviders);
			this.ActiveVideoProvider = new List<M_VideoProvider>(profile.VideoProviders.Keys);
			this.ActiveInsterstitialProvider = new List<M_InterstitialProvider>(profile.InterstitialProviders.Keys);
			this.ActiveWallProvider = new List<M_WallProvider>(profile.WallProviders.Keys);
			foreach (KeyValuePair<M_VideoProvider, int> keyValuePair in profile.VideoProviders)
			{
				if (keyValuePair.Value == 0)
				{
					this.ActiveVideoProvider.Remove(keyValuePair.Key);
				}
			}
			foreach (KeyValuePair<M_InterstitialProvider, int> keyValuePair2 in profile.InterstitialProviders)
			{
				if (keyValuePair2.Value == 0)
				{
					this.ActiveInsterstitialProvider.Remove(keyValuePair2.Key);
				}
			}
			foreach (KeyValuePair<M_WallProvider, int> keyValuePair3 in profile.WallProviders)
			{
				if (keyValuePair3.Value == 0)
				{
					this.ActiveWallProvider.Remove(keyValuePair3.Key);
				}
			}
			return true;
		}

		/// <summary>
		/// Reads the keys "Interstitial", "Video" and "Wall", each holding tiers in order. A
		/// missing key leaves that ad type with no tiers and an empty active list.
		/// </summary>
		public bool ResetOrder(Dictionary<string, List<Dictionary<string, int>>> orderdic)
		{
			if (orderdic == null)
			{
				return false;
			}
			if (this.mInterstitialPriorityList == null)
			{
				this.mInterstitialPriorityList = new List<Dictionary<M_InterstitialProvider, int>>();
			}
			if (this.mVideoPriorityList == null)
			{
				this.mVideoPriorityList = new List<Dictionary<M_VideoProvider, int>>();
			}
			if (this.mWallPriorityList == null)
			{
				this.mWallPriorityList = new List<Dictionary<M_WallProvider, int>>();
			}
			this.mInterstitialPriorityList.Clear();
			this.mVideoPriorityList.Clear();
			this.mWallPriorityList.Clear();
			List<Dictionary<string, int>> list;
			orderdic.TryGetValue("Interstitial", out list);
			List<Dictionary<string, int>> list2;
			orderdic.TryGetValue("Video", out list2);
			List<Dictionary<string, int>> list3;
			orderdic.TryGetValue("Wall", out list3);
			this.ActiveInsterstitialProvider = new List<M_InterstitialProvider>();
			this.ActiveVideoProvider = new List<M_VideoProvider>();
			this.ActiveWallProvider = new List<M_WallProvider>();
			if (list != null)
			{
				foreach (Dictionary<string, int> dictionary in list)
				{
					Dictionary<M_InterstitialProvider, int> dictionary2 = new Dictionary<M_InterstitialProvider, int>();
					foreach (KeyValuePair<string, int> keyValuePair in dictionary)
					{
						// Enum.IsDefined on a string is case-sensitive, so only exact enum names
						// pass even though Parse ignores case.
						if (Enum.IsDefined(typeof(M_InterstitialProvider), keyValuePair.Key))
						{
							object obj = Enum.Parse(typeof(M_InterstitialProvider), keyValuePair.Key, true);
							// Only interstitials drop zero weights here; video and wall keep them
							// in the tier and still list them as active.
							if (keyValuePair.Value != 0)
							{
								M_InterstitialProvider item = (M_InterstitialProvider)((int)obj);
								dictionary2.Add(item, keyValuePair.Value);
								if (!this.ActiveInsterstitialProvider.Contains(item))
								{
									this.ActiveInsterstitialProvider.Add(item);
								}
							}
						}
					}
					// A tier whose entries were all skipped is still added; the pickers pass over
					// empty tiers.
					this.mInterstitialPriorityList.Add(dictionary2);
				}
			}
			if (list2 != null)
			{
				foreach (Dictionary<string, int> dictionary3 in list2)
				{
					Dictionary<M_VideoProvider, int> dictionary4 = new Dictionary<M_VideoProvider, int>();
					foreach (KeyValuePair<string, int> keyValuePair2 in dictionary3)
					{
						if (Enum.IsDefined(typeof(M_VideoProvider), keyValuePair2.Key))
						{
							object obj2 = Enum.Parse(typeof(M_VideoProvider), keyValuePair2.Key, true);
							M_VideoProvider item2 = (M_VideoProvider)((int)obj2);
							dictionary4.Add(item2, keyValuePair2.Value);
							if (!this.ActiveVideoProvider.Contains(item2))
							{
								this.ActiveVideoProvider.Add(item2);
							}
						}
					}
					this.mVideoPriorityList.Add(dictionary4);
				}
			}
			if (list3 != null)
			{
				foreach (Dictionary<string, int> dictionary5 in list3)
				{
					Dictionary<M_WallProvider, int> dictionary6 = new Dictionary<M_WallProvider, int>();
					foreach (KeyValuePair<string, int> keyValuePair3 in dictionary5)
					{
						if (Enum.IsDefined(typeof(M_WallProvider), keyValuePair3.Key))
						{
							object obj3 = Enum.Parse(typeof(M_WallProvider), keyValuePair3.Key, true);
							M_WallProvider item3 = (M_WallProvider)((int)obj3);
							dictionary6.Add(item3, keyValuePair3.Value);
							if (!this.ActiveWallProvider.Contains(item3))
							{
								this.ActiveWallProvider.Add(item3);
							}
						}
					}
					this.mWallPriorityList.Add(dictionary6);
				}
			}
			return true;
		}

		public bool ResetOrder(string jsonStr)
		{
			return this.ResetOrder(Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, List<Dictionary<string, int>>>>(jsonStr));
		}

		/// <summary>
		/// availableProvider is read inside the tier loop, so it must not be null whenever any tier
		/// exists.
		/// </summary>
		public AdProviderVideo GetPrimeAvaiableVideoProvider(Dictionary<M_VideoProvider, AdProviderVideo> availableProvider)
		{
			Dictionary<AdProviderBase, int> dictionary = new Dictionary<AdProviderBase, int>();
			foreach (Dictionary<M_VideoProvider, int> dictionary2 in this.mVideoPriorityList)
			{
				dictionary.Clear();
				foreach (KeyValuePair<M_VideoProvider, int> keyValuePair in dictionary2)
				{
					if (availableProvider.ContainsKey(keyValuePair.Key) && keyValuePair.Value != 0)
					{
						dictionary.Add(availableProvider[keyValuePair.Key], keyValuePair.Value);
					}
				}
				if (dictionary.Count != 0)
				{
					return (AdProviderVideo)((object)this.GetAdProvider(dictionary));
				}
			}
			// If no tier has an available weighted provider, picks uniformly among all available
			// ones, ignoring weights, zero weights included.
			if (availableProvider != null && availableProvider.Count > 0)
			{
				List<AdProviderVideo> list = new List<AdProviderVideo>(availableProvider.Values);
				Debug.Log(list);
				return list[UnityEngine.Random.Range(0, list.Count)];
			}
			return null;
		}

		public AdProviderInterstitial GetPrimeAvailableInterstitialProvider(Dictionary<M_InterstitialProvider, AdProviderInterstitial> availableProvider)
		{
			Dictionary<AdProviderBase, int> dictionary = new Dictionary<AdProviderBase, int>();
			foreach (Dictionary<M_InterstitialProvider, int> dictionary2 in this.mInterstitialPriorityList)
			{
				dictionary.Clear();
				foreach (KeyValuePair<M_InterstitialProvider, int> keyValuePair in dictionary2)
				{
					if (availableProvider.ContainsKey(keyValuePair.Key) && keyValuePair.Value != 0)
					{
						dictionary.Add(availableProvider[keyValuePair.Key], keyValuePair.Value);
					}
				}
				if (dictionary.Count != 0)
				{
					return (AdProviderInterstitial)((object)this.GetAdProvider(dictionary));
				}
			}
			if (availableProvider != null && availableProvider.Count > 0)
			{
				List<AdProviderInterstitial> list = new List<AdProviderInterstitial>(availableProvider.Values);
				return list[UnityEngine.Random.Range(0, list.Count)];
			}
			return null;
		}

		public AdProviderWall GetPrimeAvailableWallProvider(Dictionary<M_WallProvider, AdProviderWall> availableProvider)
		{
			Dictionary<AdProviderBase, int> dictionary = new Dictionary<AdProviderBase, int>();
			foreach (Dictionary<M_WallProvider, int> dictionary2 in this.mWallPriorityList)
			{
				dictionary.Clear();
				foreach (KeyValuePair<M_WallProvider, int> keyValuePair in dictionary2)
				{
					if (availableProvider.ContainsKey(keyValuePair.Key) && keyValuePair.Value != 0)
					{
						dictionary.Add(availableProvider[keyValuePair.Key], keyValuePair.Value);
					}
				}
				if (dictionary.Count != 0)
				{
					return (AdProviderWall)((object)this.GetAdProvider(dictionary));
				}
			}
			if (availableProvider != null && availableProvider.Count > 0)
			{
				List<AdProviderWall> list = new List<AdProviderWall>(availableProvider.Values);
				return list[UnityEngine.Random.Range(0, list.Count)];
			}
			return null;
		}

		/// <summary>
		/// Weighted draw. Weights 3, 1 and 6 give running totals 3, 4 and 10; a draw of 1 to 3
		/// picks the first, 4 the second, and 5 to 10 the third. Order follows dictionary
		/// enumeration.
		/// </summary>
		private AdProviderBase GetAdProvider(Dictionary<AdProviderBase, int> prioritySet)
		{
			int num = 0;
			List<int> list = new List<int>();
			List<AdProviderBase> list2 = new List<AdProviderBase>();
			foreach (AdProviderBase adProviderBase in prioritySet.Keys)
			{
				if (prioritySet[adProviderBase] != 0)
				{
					num += prioritySet[adProviderBase];
					list.Add(num);
					list2.Add(adProviderBase);
				}
			}
			if (num == 0)
			{
				return null;
			}
			// Reseeds Unity's shared generator from the low 32 bits of the tick count, which also
			// changes the sequence every other UnityEngine.Random caller sees.
			UnityEngine.Random.InitState((int)DateTime.UtcNow.Ticks);
			// The integer upper bound is exclusive, so the draw runs from 1 to num.
			int num2 = UnityEngine.Random.Range(1, num + 1);
			for (int i = 0; i < list.Count; i++)
			{
				if (num2 <= list[i])
				{
					return list2[i];
				}
			}
			return null;
		}

		public void PrintInfo()
		{
			string text = string.Empty;
			foreach (M_VideoProvider m_VideoProvider in this.ActiveVideoProvider)
			{
				text += m_VideoProvider.ToString();
				text += " | ";
			}
			Debug.Log(text);
			text = string.Empty;
			foreach (M_InterstitialProvider m_InterstitialProvider in this.ActiveInsterstitialProvider)
			{
				text += m_InterstitialProvider.ToString();
				text += " | ";
			}
			Debug.Log(text);
			text = string.Empty;
			foreach (M_WallProvider m_WallProvider in this.ActiveWallProvider)
			{
				text += m_WallProvider.ToString();
				text += " | ";
			}
			Debug.Log(text);
		}
	}
}
