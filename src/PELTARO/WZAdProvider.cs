/*
 * Interstitial provider as a MonoBehaviour listed for Android only, whose Init, load and show are
 * empty and which never reports itself ready. Its private callbacks turn string messages into
 * events: ready and failed raise OnInterstitialLoadComplete with true or false, and close raises
 * OnInterstitialFinished.
 */
using PELTARO;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PELTARO
{
	public class WZAdProvider : MonoBehaviour, AdProviderInterstitial, AdProviderBase
	{
		private bool _IsInitialized;

		private List<RuntimePlatform> _AvaliablePlatfroms = new List<RuntimePlatform>
		{
			RuntimePlatform.Android
		};

		public AdSDKEnum SDKenum
		{
			get
			{
				return AdSDKEnum.WZAdSDKInfo;
			}
		}

		public event Action<bool, M_InterstitialProvider, string> OnInterstitialFinished = delegate
		{
		};

		public event Action<bool, M_InterstitialProvider, string> OnInterstitialLoadComplete = delegate
		{
		};

		/// <summary>
		/// Each callback ignores its message and tags the event with WZAd.
		/// </summary>
		private void onInterstitialAdReady(string message)
		{
			this.OnInterstitialLoadComplete(true, M_InterstitialProvider.WZAd, null);
		}

		private void onInterstitialAdShow(string message)
		{
		}

		private void onInterstitialAdFailed(string message)
		{
			this.OnInterstitialLoadComplete(false, M_InterstitialProvider.WZAd, null);
		}

		/// <summary>
		/// Closing always counts as a finished success; the message text is not inspected.
		/// </summary>
		private void onInterstitialAdClose(string message)
		{
			this.OnInterstitialFinished(true, M_InterstitialProvider.WZAd, null);
		}

		public void Init()
		{
		}

		public void LoadInterstitial(string placement = null)
		{
		}

		public void ShowInterstitial(string placement = null)
		{
		}

		public bool IsInterstitialReady
		{
			get
			{
				return false;
			}
		}

		public M_InterstitialProvider InterstitialProvider
		{
			get
			{
				return M_InterstitialProvider.WZAd;
			}
		}

		public List<RuntimePlatform> AvaliablePlatfroms
		{
			get
			{
				return this._AvaliablePlatfroms;
			}
		}
	}
}
