/*
 * Video provider with a lazily created singleton Inst; Init and the playable-event handler are
 * empty, IsVideoReady always returns false, and ShowVideo only returns this provider's SDK enum
 * value.
 */
using PELTARO;

namespace PELTARO
{
	public class VungleAdProvider : AdProvider, IAdProviderVideo
	{
		private static VungleAdProvider mInst;

		private static string m_placementId;

		public override string ProviderName
		{
			get
			{
				return "Vungle";
			}
		}

		public static VungleAdProvider Inst
		{
			get
			{
				if (mInst == null)
				{
					mInst = new VungleAdProvider();
				}
				return mInst;
			}
		}

		public override string SDKInfoName
		{
			get
			{
				return "VungleAdSDKInfo";
			}
		}

		public override void Init()
		{
		}

		private void Vungle_adPlayableEvent(string placement, bool obj)
		{
		}

		public bool IsVideoReady(string placement)
		{
			return false;
		}

		public AdSDKEnum ShowVideo(string placement)
		{
			return AdSDKEnum.VungleAdSDKInfo;
		}
	}
}
