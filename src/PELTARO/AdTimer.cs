namespace PELTARO
{
	/// <summary>
	/// A timer of a provider: its interval in seconds and whether it repeats.
	/// </summary>
	public class AdTimer
	{
		private float mInterval;

		private bool mRepeat;

		public AdTimer(float interval, bool repeat)
		{
			mInterval = interval;
			mRepeat = repeat;
		}
	}
}
