namespace PELTARO
{
	/// <summary>
	/// A plain-class ad network, known by its name and the name of its SDK info.
	/// </summary>
	public abstract class AdProvider
	{
		public abstract string ProviderName { get; }

		public abstract string SDKInfoName { get; }

		public abstract void Init();
	}

	public interface IAdProviderVideo
	{
	}

	/// <summary>
	/// A plain-class wall network: a wall provider the loaders and the mediation order work with.
	/// </summary>
	public interface IAdProviderWall : AdProviderWall
	{
	}
}
