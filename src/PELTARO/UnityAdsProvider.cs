/*
 * Video provider reached through the lazily created singleton Inst; Init is empty, IsVideoReady
 * always returns false and ShowVideo only returns this provider's SDK enum value.
 */
using PELTARO;
using UnityEngine;

namespace PELTARO
{
	public class UnityAdsProvider : AdProvider, IAdProviderVideo
	{
		private static UnityAdsProvider mInst;

		private bool mInited;

		private bool m_isReady;

		public override string ProviderName
		{
			get
			{
				return "UnityAds";
			}
		}

		public static UnityAdsProvider Inst
		{
			get
			{
				if (mInst == null)
				{
					mInst = new UnityAdsProvider();
				}
				return mInst;
			}
		}

		public override string SDKInfoName
		{
			get
			{
				return "UnityAdsAdSDKInfo";
			}
		}

		public override void Init()
		{
		}

		public bool IsVideoReady(string placement)
		{
			return false;
		}

		public AdSDKEnum ShowVideo(string placement)
		{
			return AdSDKEnum.UnityAdsAdSDKInfo;
		}
	}
}
