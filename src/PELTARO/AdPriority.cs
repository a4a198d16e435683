/*
 * Chooses which ad provider to use for video, interstitial and wall ads from tiered weights. Each
 * category holds an ordered list of tiers, each mapping a provider enum to an integer weight. A
 * mediation profile gives one tier, while ResetOrder can load many from a dictionary or JSON. The
 * GetPrime methods search tiers in order, pick by weight inside the first tier with an available
 * provider, and fall back to a uniform random pick. The Active lists record which providers appear
 * in the current order, for PrintInfo and callers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PELTARO
{
	public class AdPriority
	{
		private List<Dictionary<M_VideoProvider, int>> mVideoPriorityList;

		private List<Dictionary<M_InterstitialProvider, int>> mInterstitialPriorityList;

		private List<Dictionary<M_WallProvider, int>> mWallPriorityList;

		public List<M_VideoProvider> ActiveVideoProvider { get; private set; }

		public List<M_InterstitialProvider> ActiveInsterstitialProvider { get; private set; }

		public List<M_WallProvider> ActiveWallProvider { get; private set; }

		/// <summary>
		/// The profile's own dictionaries become the single tier, so later changes to them show up
		/// here; zero-weight keys are removed only from the Active lists.
		/// </summary>
		public AdPriority(M_MediationProfile profile)
		{
			this.mVideoPriorityList = new List<Dictionary<M_VideoProvider, int>>();
			this.mInterstitialPriorityList = new List<Dictionary<M_InterstitialProvider, int>>();
			this.mWallPriorityList = new List<Dictionary<M_WallProvider, int>>();
			this.mVideoPriorityList.Add(profile.VideoProviders);
			this.mInterstitialPriorityList.Add(profile.InterstitialProviders);
			this.mWallPriorityList.Add(profile.WallProviders);
			this.ActiveVideoProvider = new List<M_VideoProvider>(profile.VideoProviders.Keys);
			this.ActiveInsterstitialProvider = new List<M_InterstitialProvider>(profile.InterstitialProviders.Keys);
			this.ActiveWallProvider = new List<M_WallProvider>(profile.WallProviders.Keys);
			foreach (KeyValuePair<M_VideoProvider, int> providerWeight in profile.VideoProviders)
			{
				if (providerWeight.Value == 0)
				{
					this.ActiveVideoProvider.Remove(providerWeight.Key);
				}
			}
			foreach (KeyValuePair<M_InterstitialProvider, int> providerWeight in profile.InterstitialProviders)
			{
				if (providerWeight.Value == 0)
				{
					this.ActiveInsterstitialProvider.Remove(providerWeight.Key);
				}
			}
			foreach (KeyValuePair<M_WallProvider, int> providerWeight in profile.WallProviders)
			{
				if (providerWeight.Value == 0)
				{
					this.ActiveWallProvider.Remove(providerWeight.Key);
				}
			}
		}

		/// <summary>
		/// Rebuilds the same state as the constructor from a new profile; returns false and keeps
		/// the old order when profile is null.
		/// </summary>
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
			foreach (KeyValuePair<M_VideoProvider, int> providerWeight in profile.VideoProviders)
			{
				if (providerWeight.Value == 0)
				{
					this.ActiveVideoProvider.Remove(providerWeight.Key);
				}
			}
			foreach (KeyValuePair<M_InterstitialProvider, int> providerWeight in profile.InterstitialProviders)
			{
				if (providerWeight.Value == 0)
				{
					this.ActiveInsterstitialProvider.Remove(providerWeight.Key);
				}
			}
			foreach (KeyValuePair<M_WallProvider, int> providerWeight in profile.WallProviders)
			{
				if (providerWeight.Value == 0)
				{
					this.ActiveWallProvider.Remove(providerWeight.Key);
				}
			}
			return true;
		}

		/// <summary>
		/// Expects keys Interstitial, Video and Wall, each a list of tiers in order of preference
		/// whose entries map a provider name to a weight. A missing key leaves that category with
		/// no tiers and an empty Active list. Returns false only for a null dictionary.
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
			// All three orders are cleared before parsing, so the new order fully replaces the old
			// one.
			this.mInterstitialPriorityList.Clear();
			this.mVideoPriorityList.Clear();
			this.mWallPriorityList.Clear();
			List<Dictionary<string, int>> interstitialTiers;
			orderdic.TryGetValue("Interstitial", out interstitialTiers);
			List<Dictionary<string, int>> videoTiers;
			orderdic.TryGetValue("Video", out videoTiers);
			List<Dictionary<string, int>> wallTiers;
			orderdic.TryGetValue("Wall", out wallTiers);
			this.ActiveInsterstitialProvider = new List<M_InterstitialProvider>();
			this.ActiveVideoProvider = new List<M_VideoProvider>();
			this.ActiveWallProvider = new List<M_WallProvider>();
			if (interstitialTiers != null)
			{
				foreach (Dictionary<string, int> namedTier in interstitialTiers)
				{
					Dictionary<M_InterstitialProvider, int> tier = new Dictionary<M_InterstitialProvider, int>();
					foreach (KeyValuePair<string, int> entry in namedTier)
					{
						// Enum.IsDefined matches names case-sensitively, so a name with other
						// casing is skipped even though Parse ignores case; unknown names are
						// skipped too.
						if (Enum.IsDefined(typeof(M_InterstitialProvider), entry.Key))
						{
							M_InterstitialProvider provider = (M_InterstitialProvider)Enum.Parse(typeof(M_InterstitialProvider), entry.Key, true);
							// Only interstitial tiers drop zero weights here; video and wall tiers
							// keep them, though the selection methods skip zero entries.
							if (entry.Value != 0)
							{
								tier.Add(provider, entry.Value);
								if (!this.ActiveInsterstitialProvider.Contains(provider))
								{
									this.ActiveInsterstitialProvider.Add(provider);
								}
							}
						}
					}
					// A tier stays in the list even when all its entries were skipped; selection
					// just passes over it.
					this.mInterstitialPriorityList.Add(tier);
				}
			}
			if (videoTiers != null)
			{
				foreach (Dictionary<string, int> namedTier in videoTiers)
				{
					Dictionary<M_VideoProvider, int> tier = new Dictionary<M_VideoProvider, int>();
					foreach (KeyValuePair<string, int> entry in namedTier)
					{
						if (Enum.IsDefined(typeof(M_VideoProvider), entry.Key))
						{
							M_VideoProvider provider = (M_VideoProvider)Enum.Parse(typeof(M_VideoProvider), entry.Key, true);
							tier.Add(provider, entry.Value);
							if (!this.ActiveVideoProvider.Contains(provider))
							{
								this.ActiveVideoProvider.Add(provider);
							}
						}
					}
					this.mVideoPriorityList.Add(tier);
				}
			}
			if (wallTiers != null)
			{
				foreach (Dictionary<string, int> namedTier in wallTiers)
				{
					Dictionary<M_WallProvider, int> tier = new Dictionary<M_WallProvider, int>();
					foreach (KeyValuePair<string, int> entry in namedTier)
					{
						if (Enum.IsDefined(typeof(M_WallProvider), entry.Key))
						{
							M_WallProvider provider = (M_WallProvider)Enum.Parse(typeof(M_WallProvider), entry.Key, true);
							tier.Add(provider, entry.Value);
							if (!this.ActiveWallProvider.Contains(provider))
							{
								this.ActiveWallProvider.Add(provider);
							}
						}
					}
					this.mWallPriorityList.Add(tier);
				}
			}
			return true;
		}

		public bool ResetOrder(string jsonStr)
		{
			// Parses JSON of the shape Dictionary<string, List<Dictionary<string, int>>> with
			// Newtonsoft.Json; a JSON null literal gives a null dictionary and so false.
			return this.ResetOrder(Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, List<Dictionary<string, int>>>>(jsonStr));
		}

		/// <summary>
		/// Returns a provider from the first tier that has at least one entry present in
		/// availableProvider with nonzero weight, chosen by weight within that tier. Example: tiers
		/// [{A:0},{B:2,C:1}] with A, B and C available skip A for its zero weight and pick B two
		/// times in three.
		/// </summary>
		public AdProviderVideo GetPrimeAvaiableVideoProvider(Dictionary<M_VideoProvider, AdProviderVideo> availableProvider)
		{
			Dictionary<AdProviderBase, int> weighted = new Dictionary<AdProviderBase, int>();
			foreach (Dictionary<M_VideoProvider, int> tier in this.mVideoPriorityList)
			{
				// The buffer is cleared per tier, so only one tier's candidates are ever weighed
				// together.
				weighted.Clear();
				foreach (KeyValuePair<M_VideoProvider, int> entry in tier)
				{
					if (availableProvider.ContainsKey(entry.Key) && entry.Value != 0)
					{
						weighted.Add(availableProvider[entry.Key], entry.Value);
					}
				}
				if (weighted.Count != 0)
				{
					return (AdProviderVideo)this.GetAdProvider(weighted);
				}
			}
			// When no tier yields a candidate, for example after ResetOrder left no tiers, any
			// available provider is taken with equal chance; an empty set gives null.
			if (availableProvider != null && availableProvider.Count > 0)
			{
				List<AdProviderVideo> list = new List<AdProviderVideo>(availableProvider.Values);
				Debug.Log(list);
				return list[UnityEngine.Random.Range(0, list.Count)];
			}
			return null;
		}

		/// <summary>
		/// Same tier walk and fallback as the video version, for interstitial providers.
		/// </summary>
		public AdProviderInterstitial GetPrimeAvailableInterstitialProvider(Dictionary<M_InterstitialProvider, AdProviderInterstitial> availableProvider)
		{
			Dictionary<AdProviderBase, int> weighted = new Dictionary<AdProviderBase, int>();
			foreach (Dictionary<M_InterstitialProvider, int> tier in this.mInterstitialPriorityList)
			{
				weighted.Clear();
				foreach (KeyValuePair<M_InterstitialProvider, int> entry in tier)
				{
					if (availableProvider.ContainsKey(entry.Key) && entry.Value != 0)
					{
						weighted.Add(availableProvider[entry.Key], entry.Value);
					}
				}
				if (weighted.Count != 0)
				{
					return (AdProviderInterstitial)this.GetAdProvider(weighted);
				}
			}
			if (availableProvider != null && availableProvider.Count > 0)
			{
				List<AdProviderInterstitial> list = new List<AdProviderInterstitial>(availableProvider.Values);
				return list[UnityEngine.Random.Range(0, list.Count)];
			}
			return null;
		}

		/// <summary>
		/// Same tier walk and fallback as the video version, for wall providers.
		/// </summary>
		public AdProviderWall GetPrimeAvailableWallProvider(Dictionary<M_WallProvider, AdProviderWall> availableProvider)
		{
			Dictionary<AdProviderBase, int> weighted = new Dictionary<AdProviderBase, int>();
			foreach (Dictionary<M_WallProvider, int> tier in this.mWallPriorityList)
			{
				weighted.Clear();
				foreach (KeyValuePair<M_WallProvider, int> entry in tier)
				{
					if (availableProvider.ContainsKey(entry.Key) && entry.Value != 0)
					{
						weighted.Add(availableProvider[entry.Key], entry.Value);
					}
				}
				if (weighted.Count != 0)
				{
					return (AdProviderWall)this.GetAdProvider(weighted);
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
		/// Weighted draw over cumulative totals. With weights A=3 and B=1 the running totals are
		/// [3, 4]; a draw of 1 to 3 returns A and 4 returns B, so A wins three times in four.
		/// Returns null when every weight is zero.
		/// </summary>
		private AdProviderBase GetAdProvider(Dictionary<AdProviderBase, int> prioritySet)
		{
			int total = 0;
			List<int> runningTotals = new List<int>();
			List<AdProviderBase> providers = new List<AdProviderBase>();
			foreach (AdProviderBase adProviderBase in prioritySet.Keys)
			{
				if (prioritySet[adProviderBase] != 0)
				{
					total += prioritySet[adProviderBase];
					runningTotals.Add(total);
					providers.Add(adProviderBase);
				}
			}
			if (total == 0)
			{
				return null;
			}
			// Reseeds Unity's shared random state from the clock on each call, which also changes
			// later Random draws elsewhere in the game.
			UnityEngine.Random.InitState((int)DateTime.UtcNow.Ticks);
			// The integer upper bound is exclusive, so the draw runs from 1 to total.
			int draw = UnityEngine.Random.Range(1, total + 1);
			for (int i = 0; i < runningTotals.Count; i++)
			{
				if (draw <= runningTotals[i])
				{
					return providers[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Logs one line per category listing the active providers, each followed by " | ".
		/// </summary>
		public void PrintInfo()
		{
			string text = string.Empty;
			foreach (M_VideoProvider provider in this.ActiveVideoProvider)
			{
				text += provider.ToString();
				text += " | ";
			}
			Debug.Log(text);
			text = string.Empty;
			foreach (M_InterstitialProvider provider in this.ActiveInsterstitialProvider)
			{
				text += provider.ToString();
				text += " | ";
			}
			Debug.Log(text);
			text = string.Empty;
			foreach (M_WallProvider provider in this.ActiveWallProvider)
			{
				text += provider.ToString();
				text += " | ";
			}
			Debug.Log(text);
		}
	}
}
