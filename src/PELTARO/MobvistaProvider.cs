/*
 * Video provider reached through the lazily created singleton Inst; Init does nothing and
 * IsVideoReady always reports false.
 */
using PELTARO;
using UnityEngine;

namespace PELTARO
{
	public class MobvistaProvider : AdProvider, IAdProviderVideo
	{
		private static MobvistaProvider mInst;

		private AdTimer m_loadTimer = new AdTimer(5f, true);

		private bool m_inited;

		private string[] rewardVideoUnits;

		private string m_videoUnit;

		private bool m_rewardVideoReady;

		public override string ProviderName
		{
			get
			{
				return "Mobvista";
			}
		}

		public static MobvistaProvider Inst
		{
			get
			{
				if (mInst == null)
				{
					mInst = new MobvistaProvider();
				}
				return mInst;
			}
		}

		public override string SDKInfoName
		{
			get
			{
				return "MobvistaAdSDKInfo";
			}
		}

		public override void Init()
		{
		}

		public bool IsVideoReady(string placement)
		{
			return false;
		}

		/// <summary>
		/// Returns this provider's SDK enum value; nothing is shown.
		/// </summary>
		public AdSDKEnum ShowVideo(string placement)
		{
			return AdSDKEnum.MobvistaAdSDKInfo;
		}
	}
}
