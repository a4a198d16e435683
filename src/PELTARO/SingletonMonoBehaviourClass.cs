using UnityEngine;

namespace PELTARO
{
	/// <summary>
	/// One T for the whole game: the one a scene holds, or else one made on first use on its own
	/// GameObject that is kept across scene loads.
	/// </summary>
	public class SingletonMonoBehaviourClass<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T mInstance;

		public static T instance
		{
			get
			{
				if (mInstance == null)
				{
					mInstance = FindObjectOfType<T>();
				}
				if (mInstance == null)
				{
					GameObject obj = new GameObject(typeof(T).Name);
					DontDestroyOnLoad(obj);
					mInstance = obj.AddComponent<T>();
				}
				return mInstance;
			}
		}

		protected virtual void Awake()
		{
		}
	}
}
