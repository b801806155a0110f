using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lifts UI elements above everything else by moving them, keeping their place on screen, onto
/// the scene's always-on-top canvas (GlobalsSingleton.alwaysOnTopCanvas); an element no longer
/// moves with its old parent until it is put back.
/// </summary>
public static class UIUtils
{
	static readonly Dictionary<Transform, Transform> originalParents = new Dictionary<Transform, Transform>();

	public static void AddToAlwaysOnTopCanvas(Transform element)
	{
		Canvas top = UnitySingleton<GlobalsSingleton>.instance.alwaysOnTopCanvas;
		if (!element || !top || element.parent == top.transform)
		{
			return;
		}

		originalParents[element] = element.parent;
		element.SetParent(top.transform, true);
	}

	/// <summary>
	/// Puts the element back under the parent it had before AddToAlwaysOnTopCanvas. Null, or an
	/// element that was never moved, is ignored.
	/// </summary>
	public static void RemoveFromAlwaysOnTopCanvas(Transform element)
	{
		if (element && originalParents.TryGetValue(element, out Transform parent))
		{
			originalParents.Remove(element);
			if (parent)
			{
				element.SetParent(parent, true);
			}
		}
	}
}
