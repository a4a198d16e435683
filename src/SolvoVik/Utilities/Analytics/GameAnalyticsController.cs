/*
 * Singleton holding a public analytics flag, true by default, that EnableGameAnalytics sets.
 */
using UnityEngine;


namespace SolvoVik.Utilities.Analytics
{
    public class GameAnalyticsController : Singleton<GameAnalyticsController>
    {
        public bool enable = true;

        void Awake()
        {
        }

        public void EnableGameAnalytics(bool isEnable)
        {
            enable = isEnable;
        }
    }
}
