/// <summary>Frees what the scene no longer uses.</summary>
public class ResourceManager : TSRootBehaviour<ResourceManager>
{
	public void FreeUnusedResources()
	{
		System.GC.Collect();
	}
}
