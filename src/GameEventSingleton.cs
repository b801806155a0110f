using UnityEngine;

/// <summary>
/// Singleton that also receives the main game events. These objects belong to a scene (the level,
/// the cameras), so instance only finds one and is null when there is none; it never creates one.
/// </summary>
public abstract class GameEventSingleton<T> : IListenToMainGameEvents where T : IListenToMainGameEvents
{
	static T _instance;

	/// <summary>
	/// The cached instance, or the one found in the loaded scenes; null when there is none.
	/// </summary>
	public static T instance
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
	/// Same as instance, for callers that only want it when it is there.
	/// </summary>
	public static T available
	{
		get { return instance; }
	}

	/// <summary>
	/// Whether an instance is cached or in a loaded scene.
	/// </summary>
	public static bool exists
	{
		get { return instance != null; }
	}

	/// <summary>
	/// Whether a live instance is already cached, without searching the scene. Cheap enough for
	/// per-frame checks.
	/// </summary>
	public static bool referenced
	{
		get { return _instance; }
	}
}
