using UnityEngine;

/// <summary>
/// Scene singleton base. The instance is found lazily, since most subclasses declare their own
/// private Awake; reading instance creates the component on a new GameObject when the scene has
/// none. Use exists or available where creating one would be wrong (teardown, optional managers).
/// </summary>
public abstract class UnitySingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	/// <summary>
	/// The cached instance. A subclass may assign itself here in its own Awake.
	/// </summary>
	protected static T _instance;

	/// <summary>
	/// The instance, found in the loaded scenes or created on first use.
	/// </summary>
	public static T instance
	{
		get
		{
			if (available == null)
			{
				// AddComponent runs Awake at once, so a subclass Awake that sets _instance is kept.
				T created = new GameObject(typeof(T).Name).AddComponent<T>();
				if (!_instance)
				{
					_instance = created;
				}
			}
			return _instance;
		}
	}

	/// <summary>
	/// The instance if one is cached or in a loaded scene, otherwise null. Never creates one.
	/// </summary>
	public static T available
	{
		get
		{
			// Unity's bool check is also false for destroyed objects, so a destroyed instance
			// triggers a new scene search.
			if (!_instance)
			{
				_instance = FindObjectOfType<T>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Whether an instance is cached or in a loaded scene. Never creates one.
	/// </summary>
	public static bool exists
	{
		get { return available != null; }
	}
}
