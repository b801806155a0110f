using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lifts UI elements above the rest of their canvas. The element is moved, keeping its place on
/// screen, onto an always-on-top canvas nested in its root canvas (so it keeps that canvas's
/// scaling) and drawn after everything else; it no longer moves with its old parent until it is
/// put back.
/// </summary>
public static class UIUtils
{
	const string AlwaysOnTopName = "Always On Top Canvas";
	const int AlwaysOnTopSortingOrder = short.MaxValue;

	static readonly Dictionary<Transform, Transform> originalParents = new Dictionary<Transform, Transform>();

	public static void AddToAlwaysOnTopCanvas(Transform element)
	{
		if (!element)
		{
			return;
		}

		Canvas canvas = element.GetComponentInParent<Canvas>();
		if (!canvas)
		{
			Debug.LogWarning("Cannot move " + element.name + " to the always-on-top canvas: it is not on a canvas.", element);
			return;
		}

		Transform top = GetAlwaysOnTopCanvas(canvas.rootCanvas);
		if (element.parent == top)
		{
			return;
		}

		originalParents[element] = element.parent;
		element.SetParent(top, true);
	}

	/// <summary>
	/// Puts the element back under the parent it had before AddToAlwaysOnTopCanvas. Null, or an
	/// element that was never moved, is ignored.
	/// </summary>
	public static void RemoveFromAlwaysOnTopCanvas(Transform element)
	{
		if (!element)
		{
			return;
		}

		if (originalParents.TryGetValue(element, out Transform parent))
		{
			originalParents.Remove(element);
			if (parent)
			{
				element.SetParent(parent, true);
			}
		}
	}

	static Transform GetAlwaysOnTopCanvas(Canvas root)
	{
		Transform existing = root.transform.Find(AlwaysOnTopName);
		if (existing)
		{
			return existing;
		}

		GameObject go = new GameObject(AlwaysOnTopName, typeof(RectTransform));
		go.layer = root.gameObject.layer;
		RectTransform rect = go.GetComponent<RectTransform>();
		rect.SetParent(root.transform, false);
		rect.anchorMin = Vector2.zero;
		rect.anchorMax = Vector2.one;
		rect.offsetMin = Vector2.zero;
		rect.offsetMax = Vector2.zero;

		Canvas canvas = go.AddComponent<Canvas>();
		canvas.overrideSorting = true;
		canvas.sortingOrder = AlwaysOnTopSortingOrder;
		return rect;
	}
}
