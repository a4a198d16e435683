namespace PELTARO
{
	/// <summary>
	/// An ad network that the loaders and the mediation order work with.
	/// </summary>
	public interface AdProviderBase
	{
		void Init();
	}

	public interface AdProviderVideo : AdProviderBase
	{
		void LoadVideo(string placement = null);
	}

	public interface AdProviderInterstitial : AdProviderBase
	{
		void LoadInterstitial(string placement = null);
	}

	public interface AdProviderWall : AdProviderBase
	{
		void LoadWall();
	}
}
