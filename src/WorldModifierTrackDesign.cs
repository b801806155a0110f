/*
 * Holds a track scene name and loads or unloads it through the SceneLoader singleton as
 * coroutines. Load reloads rather than loading fresh only when the scene is already loaded and
 * reloadPerMatch is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[ExecuteInEditMode]
public class WorldModifierTrackDesign : GameModifier
{
	[HideInInspector]
	public string	sceneName;
	public bool		reloadPerRound = false;
	public bool		reloadPerMatch = false;

	public IEnumerator Load()
	{
		if(IsLoaded() && reloadPerMatch )
		{
			yield return UnitySingleton<SceneLoader>.instance.Reload();
		}
		else
		{
			yield return UnitySingleton<SceneLoader>.instance.Load(sceneName);
		}
	}

	public IEnumerator Unload()
	{
		yield return UnitySingleton<SceneLoader>.instance.Unload();
	}

	public bool IsLoaded()
	{
		return UnitySingleton<SceneLoader>.instance.IsLoaded(sceneName);
	}
}
