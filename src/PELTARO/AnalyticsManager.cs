using System.Collections.Generic;

namespace PELTARO
{
	/// <summary>The analytics service (a plain stand-in): records the events it is sent.</summary>
	public class AnalyticsManager : SingletonMonoBehaviourClass<AnalyticsManager>
	{
		public List<string> events = new List<string>();

		public void LogEventWithData(string category, string eventName, string data)
		{
			events.Add(category + "/" + eventName + ":" + data);
		}
	}
}
