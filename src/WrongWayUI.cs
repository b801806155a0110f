/*
 * Shows a wrong-way label while the parent camera's player keeps dropping to lower track node
 * indices during a round, and hides it otherwise.
 */
using UnityEngine;

public class WrongWayUI : MonoBehaviour
{
	public GameObject text;

	SplitScreenCamera parent;
	UnityEngine.UI.Text textDebug;

	int lastIndex = 0;
	int framesWeHaveBeenBackwards = 0;
	int frameThreshold = 40;	// We need to see this many consecutive frames of going the wrong way before the UI appears.

	void Start()
	{
		parent = GetComponentInParent<SplitScreenCamera>();
		Hide();
		textDebug = text.GetComponent<UnityEngine.UI.Text>();
	}
	
	void Update()
	{
		if (GameController.instance.state == GameController.State.Round)
		{
			int currentIndex = parent.playerObj.nodeIndexDistanceFromStartingGridPosition.currentNodeIndexAsInt;
			// Positive when the node index dropped since last frame: last 12, now 11 gives 1.
			int difference = lastIndex - currentIndex;
			if (difference > 0)
			{
				framesWeHaveBeenBackwards += 1;
			}
			else if (difference < 0)
			{
				// A forward step resets the count; an unchanged index (difference 0) keeps it.
				framesWeHaveBeenBackwards = 0;
			}

			// Strictly greater, so with threshold 40 the label appears on the 41st counted
			// backward frame.
			if (framesWeHaveBeenBackwards > frameThreshold)
			{
				Show ();
			}
			else
			{
				Hide();
			}
			lastIndex = currentIndex;
		}
		else
		{
			framesWeHaveBeenBackwards = 0;
			Hide();
		}
	}

	void Show()
	{
		if (!text.activeInHierarchy)
		{
			text.SetActive(true);
		}
	}

	void Hide()
	{
		if (text.activeInHierarchy)
		{
			text.SetActive(false);
		}
	}
}
