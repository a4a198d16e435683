using UnityEngine;

namespace SolvoVik.Utilities.MultiPlatform
{
	public enum EnumPlatform { MOBILE, PC }

	public enum EnumPlatformControl { TOUCH, JOYSTICK }

	/// <summary>The platform the game runs on, from the player's platform.</summary>
	public static class PlatformManager
	{
		public static EnumPlatform nowPlatform
		{
			get
			{
				return Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer
					|| Application.platform == RuntimePlatform.LinuxPlayer ? EnumPlatform.PC : EnumPlatform.MOBILE;
			}
		}
	}

	/// <summary>
	/// The way the player controls the game now: the last input used, keys (JOYSTICK) or touch.
	/// </summary>
	public class PlatformControllerManager : TSRootBehaviour<PlatformControllerManager>
	{
		public EnumPlatformControl nowControl = EnumPlatformControl.TOUCH;
		public bool IsJoyStickMouseLocked { get; set; }
		public Vector3 cursorPosition;

		void Update()
		{
			if (Input.touchCount > 0)
				nowControl = EnumPlatformControl.TOUCH;
			else if (Input.anyKey)
				nowControl = EnumPlatformControl.JOYSTICK;
		}

		public void ResetCursorPosition()
		{
			cursorPosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
		}
	}
}
