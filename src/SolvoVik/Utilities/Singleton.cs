using UnityEngine;

namespace SolvoVik.Utilities
{
    /// <summary>
    /// One T for the game, reached through Instance: the same one-per-game object as
    /// PELTARO.SingletonMonoBehaviourClass.
    /// </summary>
    public class Singleton<T> : PELTARO.SingletonMonoBehaviourClass<T> where T : MonoBehaviour
    {
        public static T Instance
        {
            get { return instance; }
        }
    }
}
