using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finds scene objects by an interface they implement, which FindObjectsOfType cannot do.
/// </summary>
public static class InterfaceHelper
{
	/// <summary>
	/// Every behaviour in the loaded scenes that implements T; inactive ones only when
	/// includeInactive is set.
	/// </summary>
	public static IList<T> FindObjects<T>(bool includeInactive) where T : class
	{
		List<T> found = new List<T>();
		foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>(includeInactive))
		{
			if (behaviour is T item)
			{
				found.Add(item);
			}
		}
		return found;
	}
}
