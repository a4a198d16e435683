using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The ad framework's settings, read once from Resources/M_Settings.
/// </summary>
public class M_Settings
{
	private static M_Settings mInstance;

	public bool IsLogsEnabled;

	public static M_Settings Instance
	{
		get
		{
			if (mInstance == null)
			{
				TextAsset asset = Resources.Load<TextAsset>("M_Settings");
				mInstance = (asset == null) ? new M_Settings() : JsonConvert.DeserializeObject<M_Settings>(asset.text);
			}
			return mInstance;
		}
	}
}
