/*
 * Writes ad-manager log messages, only while M_Settings enables logs: the first overload appends
 * to an optional on-screen Text and prints with the [AdMgr] prefix, and the second prefixes the
 * provider instead.
 */
using UnityEngine;
using UnityEngine.UI;

[MacroDependency("LOG_CISAD")]
public static class M_Logger
{
	public static void Log(string msg)
	{
		if (!M_Settings.Instance.IsLogsEnabled)
		{
			return;
		}
		if (M_Logger.UsingLog != null)
		{
			M_Logger.UsingLog.text += "\n";
			M_Logger.UsingLog.text += msg;
		}
		Debug.Log(LOG_PREFIX + msg);
	}

	public static void Log(string msg, PELTARO.M_VideoProvider provider)
	{
		if (!M_Settings.Instance.IsLogsEnabled)
		{
			return;
		}
		Debug.Log(provider + ":" + msg);
	}

	private const string LOG_PREFIX = "[AdMgr]";

	private const string LOG_FORMAT = "<color=brown>{0}</color>";

	public static Text UsingLog;
}
