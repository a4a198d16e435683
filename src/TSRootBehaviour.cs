using UnityEngine;

/// <summary>
/// Base of the game's behaviours: the component's GameObject and Transform, cached.
/// </summary>
public class TSBehaviour : MonoBehaviour
{
	private GameObject _cacheGameObj;
	private Transform _cacheTrans;

	public GameObject cacheGameObj { get { if (_cacheGameObj == null) _cacheGameObj = gameObject; return _cacheGameObj; } }
	public Transform cacheTrans { get { if (_cacheTrans == null) _cacheTrans = transform; return _cacheTrans; } }
}

/// <summary>
/// Base of the game's controllers: one T at a time, reached as T.Instance. The one that woke last
/// is the instance; before any has woken, the one in the scene is found.
/// </summary>
public class TSRootBehaviour<T> : TSBehaviour where T : TSRootBehaviour<T>
{
	private static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType<T>();
			return _instance;
		}
	}

	protected virtual void Awake()
	{
		_instance = (T)this;
	}
}
