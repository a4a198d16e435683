/// <summary>The UI shown in the world (the labels over the stars).</summary>
public class WorldUIRootController : TSBehaviour
{
	public bool isShow = true;

	public void ShowOffAll()
	{
		isShow = false;
	}
}
