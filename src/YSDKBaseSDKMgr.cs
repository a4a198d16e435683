using System;
using UnityEngine;

/// <summary>
/// Base of the store SDK bridges: one T on its own GameObject named as its class (the name the
/// native side sends its answers to), and the Android activity it calls.
/// </summary>
public class YSDKBaseSDKMgr<T> : PELTARO.SingletonMonoBehaviourClass<T> where T : YSDKBaseSDKMgr<T>
{
	protected AndroidJavaObject mCurrentActivity;

	protected YSDKLoginRecord m_loginRecord;

	public void InitJava()
	{
		using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			mCurrentActivity = player.GetStatic<AndroidJavaObject>("currentActivity");
		}
	}

	/// <summary>
	/// A call into Java; a Java error is logged, not thrown into the game.
	/// </summary>
	protected void JavaCall(Action call)
	{
		try
		{
			call();
		}
		catch (Exception e)
		{
			Debug.LogError("JavaCall: " + e.Message);
		}
	}
}
