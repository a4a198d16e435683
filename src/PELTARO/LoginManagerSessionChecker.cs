/*
 * Asks LoginManager from Update to check the session, with checks spaced at least 60 seconds
 * apart.
 */
using UnityEngine;

namespace PELTARO
{
	public class LoginManagerSessionChecker : SingletonMonoBehaviourClass<LoginManagerSessionChecker>
	{
		private static readonly float TimeIntervalMin = 60f;
		
		public float TimeInterval = LoginManagerSessionChecker.TimeIntervalMin;
		
		private float m_time;
		
        private static int m_instanceId = -1;
		
        public float t = 0.0f;

        public void Start()
        {
            if (TimeInterval < TimeIntervalMin)
            {
                TimeInterval = TimeIntervalMin;
            }
        }

        /// <summary>
        /// ステータスを問い合わせる時間間隔を設定する
        /// </summary>
        /// <param name="interval"></param>
        public void SetTimeInterval(float interval)
        {
            // Values below 60, including negative ones, are raised to 60.
            TimeInterval = interval < TimeIntervalMin ? TimeIntervalMin : interval;
        }
		
        public void Update() {
            t = Time.time - m_time;
            // m_time starts at 0 and Time.time counts from startup, so the first check comes once
            // Time.time passes the interval. For example, with an interval of 60 and the component
            // created at time 100, the check runs on the first Update and then again just over 60
            // seconds later.
            if (t > TimeInterval) {
                m_time = Time.time;
                // The empty callback ignores the result of the check.
                LoginManager.instance.CheckSession((int code, string info) => {
                });
            }
        }
	}
}
