using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class TSUtil
{
	/// <summary>A copy of the prefab.</summary>
	public static GameObject Instantiate(GameObject prefab)
	{
		return UnityEngine.Object.Instantiate(prefab);
	}

	/// <summary>A coroutine that calls back after the given seconds of game time.</summary>
	public static IEnumerator WaitForSeconds(float seconds, Action callback)
	{
		yield return new WaitForSeconds(seconds);
		if (callback != null)
			callback();
	}
}

/// <summary>
/// The text table (Resources/GameData/Texts): one "key TAB text" a line. A key the table lacks is
/// shown as it is.
/// </summary>
public static class LocalTextExtensions
{
	private static Dictionary<string, string> texts;

	public static string ToLocalText(this string key)
	{
		if (texts == null)
		{
			texts = new Dictionary<string, string>();
			foreach (string[] row in GoogleDataLinker.ReadRows("Texts"))
				texts[row[0]] = row.Length > 1 ? row[1] : string.Empty;
		}
		string text;
		return key != null && texts.TryGetValue(key, out text) ? text : key;
	}
}
