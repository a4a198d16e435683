/*
 * Video provider as a MonoBehaviour that reads its default scene ids from the AdManager's YoMob
 * SDK info on first Init. LoadVideo raises OnVideoLoadComplete only when isVideoReady is true,
 * which here it never is. The reward callbacks raise OnVideoFinished with true or false.
 */
using PELTARO;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PELTARO
{
	public class YoMobProvider : MonoBehaviour, AdProviderVideo, AdProviderBase
	{
		private YoMobAdSDKInfo mSDKinfo;

		private bool mIsInited;

		private string defaultAdSceneIdVideo;

		private string defaultAdSceneIdInterstitial;

		/// <summary>
		/// A new list is built on every read, so changes to it are not kept.
		/// </summary>
		public List<RuntimePlatform> AvaliablePlatfroms
		{
			get
			{
				return new List<RuntimePlatform>
				{
					RuntimePlatform.Android,
					RuntimePlatform.IPhonePlayer
				};
			}
		}

		public bool IsVideoReady
		{
			get
			{
				return this.isVideoReady(this.defaultAdSceneIdVideo);
			}
		}

		public AdSDKEnum SDKenum
		{
			get
			{
				return AdSDKEnum.YoMobAdSDKInfo;
			}
		}

		public M_VideoProvider VideoProvider
		{
			get
			{
				return M_VideoProvider.YoMob;
			}
		}

		public event Action<bool, M_VideoProvider, string> OnVideoFinished = delegate
		{
		};

		public event Action<bool, M_VideoProvider, string> OnVideoLoadComplete = delegate
		{
		};

		public void Init()
		{
			if (this.mIsInited)
			{
				return;
			}
			Debug.Log("init yomob");
			// AdManager must already hold a YoMobAdSDKInfo; otherwise the cast gives null and the
			// next line throws. The Android ids are used on every platform.
			this.mSDKinfo = (SingletonMonoBehaviourClass<AdManager>.instance.GetSDKInfo(AdSDKEnum.YoMobAdSDKInfo) as YoMobAdSDKInfo);
			this.defaultAdSceneIdVideo = this.mSDKinfo.defaultAdSceneIdVideo_android;
			this.defaultAdSceneIdInterstitial = this.mSDKinfo.defaultAdSceneIdInterstitial_android;
			this.mIsInited = true;
		}

		public bool isVideoReady(string placement = null)
		{
			return false;
		}

		public void LoadVideo(string placement = null)
		{
			if (this.isVideoReady(placement))
			{
				this.onVideoAdLoadedCallback("[YoMob]eventfromload");
			}
		}

		public void ShowVideo(string placement = null)
		{
			string videoPlacement = this.getPlacement(placement, true);
		}

		private string getPlacement(string placement, bool isvideo)
		{
			// An explicit placement wins; null or empty falls back to the default video or
			// interstitial scene id.
			return (!string.IsNullOrEmpty(placement)) ? placement : ((!isvideo) ? this.defaultAdSceneIdInterstitial : this.defaultAdSceneIdVideo);
		}

		private void onCPAdLoadedCallback(string ret)
		{
		}

		private void onVideoAdLoadedCallback(string ret)
		{
			this.OnVideoLoadComplete(true, M_VideoProvider.YoMob, null);
		}

		private void onAdRewardSuccess(string ret)
		{
			this.OnVideoFinished(true, M_VideoProvider.YoMob, null);
		}

		private void onAdRewardFailed(string ret)
		{
			this.OnVideoFinished(false, M_VideoProvider.YoMob, null);
		}
	}
}
