using UnityEngine;

/// <summary>
/// Singleton that survives scene loads. It shares the static instance of UnitySingleton&lt;T&gt;, so
/// it is also reached as UnitySingleton&lt;T&gt;.instance. A second copy, such as one brought in by
/// reloading the scene that holds the first, removes its own component.
/// </summary>
public abstract class UnitySingletonPersistent<T> : UnitySingleton<T> where T : MonoBehaviour
{
	protected virtual void Awake()
	{
		if (_instance && _instance != this)
		{
			Destroy(this);
			return;
		}

		_instance = this as T;
		DontDestroyOnLoad(gameObject);
	}
}
