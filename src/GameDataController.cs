/// <summary>The game's tuning values.</summary>
public class GameDataController : TSRootBehaviour<GameDataController>
{
	/// <summary>Seconds a star must stay locked before it can be scanned.</summary>
	public float lockTime = 1f;
}
