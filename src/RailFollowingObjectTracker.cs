using UnityEngine;

/// <summary>
/// Follows the track rail: each frame it takes a focus point (by default the players' average
/// position), tracks the rail node closest to it, and moves to the rail point followOffsetT nodes
/// behind, turning towards WhereToLook. Moves and turns are smoothed by the lerp speeds.
/// </summary>
public class RailFollowingObjectTracker : IListenToMainGameEvents
{
	[Tooltip("The rail to follow. Taken from the LevelManager at match start when empty.")]
	public Rail rail;

	[Tooltip("How many rail nodes behind the focus point this object stays.")]
	public float followOffsetT = 0f;

	[Tooltip("How high above its rail point the object sits; it looks down at the focus point.")]
	public float height = 0f;

	[Tooltip("How fast the object turns towards where it looks, per second.")]
	public float LookLerpSpeed = 5f;
	[Tooltip("How fast the object moves to its rail point, per second.")]
	public float MoveLerpSpeed = 5f;

	/// <summary>
	/// Tracks the rail node closest to the focus point.
	/// </summary>
	public NodeTraversalTracker currentClosestRailNodeIndex;

	float _initialLookLerpSpeed;
	float _initialMoveLerpSpeed;
	bool _initialSpeedsStored;
	Vector3 _focusPoint;

	/// <summary>
	/// Restores the speeds of the first match start (the inspector ones), takes the level's rail
	/// and places the object at once.
	/// </summary>
	public override void OnMatchStart()
	{
		base.OnMatchStart();

		if (_initialSpeedsStored)
		{
			LookLerpSpeed = _initialLookLerpSpeed;
			MoveLerpSpeed = _initialMoveLerpSpeed;
		}
		else
		{
			_initialLookLerpSpeed = LookLerpSpeed;
			_initialMoveLerpSpeed = MoveLerpSpeed;
			_initialSpeedsStored = true;
		}

		ResetToFocus();
	}

	/// <summary>
	/// Cars are placed anew on the grid each round (after the match start), so the object jumps to
	/// them instead of sweeping over, and its tracked node counts from there as theirs do.
	/// </summary>
	public override void OnRoundStart()
	{
		base.OnRoundStart();
		ResetToFocus();
	}

	/// <summary>
	/// Starts tracking again from the current focus point and jumps there without smoothing.
	/// </summary>
	protected void ResetToFocus()
	{
		if (GameEventSingleton<Peltatia.LevelManager>.exists && GameEventSingleton<Peltatia.LevelManager>.instance.trackRail)
		{
			rail = GameEventSingleton<Peltatia.LevelManager>.instance.trackRail;
		}
		if (!rail || rail.totalNodes == 0)
		{
			return;
		}

		Vector3? focus = DetermineBaseFocusPoint();
		Vector3 start = focus.HasValue ? focus.Value : transform.position;
		currentClosestRailNodeIndex = new NodeTraversalTracker(rail, start);
		UpdatePosition(start, true);
	}

	protected virtual void LateUpdate()
	{
		if (!rail || currentClosestRailNodeIndex.rail == null)
		{
			return;
		}

		Vector3? focus = DetermineBaseFocusPoint();
		if (focus.HasValue)
		{
			UpdatePosition(focus.Value);
		}
	}

	/// <summary>
	/// The point followed along the rail; null when there is nothing to follow.
	/// </summary>
	public virtual Vector3? DetermineBaseFocusPoint()
	{
		return GetAveragePlayerPosition();
	}

	/// <summary>
	/// Moves the tracked node to the focus point, then moves and turns the object towards its
	/// rail point. With force the object is placed there at once.
	/// </summary>
	public virtual void UpdatePosition(Vector3 focusPoint, bool force = false)
	{
		_focusPoint = focusPoint;
		currentClosestRailNodeIndex.Update(focusPoint);

		Vector3 targetPosition = currentClosestRailNodeIndex.GetWorldPosition(-followOffsetT) + Vector3.up * height;
		Vector3 lookDirection = WhereToLook() - targetPosition;
		Quaternion targetRotation = lookDirection.sqrMagnitude > 0.0001f ? Quaternion.LookRotation(lookDirection) : transform.rotation;

		if (force)
		{
			transform.position = targetPosition;
			transform.rotation = targetRotation;
		}
		else
		{
			transform.position = Vector3.Lerp(transform.position, targetPosition, Mathf.Clamp01(MoveLerpSpeed * Time.deltaTime));
			transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Mathf.Clamp01(LookLerpSpeed * Time.deltaTime));
		}
	}

	/// <summary>
	/// The point the object turns towards: by default the focus point.
	/// </summary>
	public virtual Vector3 WhereToLook()
	{
		return _focusPoint;
	}

	/// <summary>
	/// Average position of the living players; null when there are none.
	/// </summary>
	public static Vector3? GetAveragePlayerPosition()
	{
		if (GameController.instance == null || GameController.instance.playersEnabled == null)
		{
			return null;
		}

		Vector3 sum = Vector3.zero;
		int count = 0;
		foreach (PlayerObj player in GameController.instance.playersEnabled)
		{
			if (player != null && player.isAlive)
			{
				sum += player.transform.position;
				count++;
			}
		}

		if (count == 0)
		{
			return null;
		}
		return sum / count;
	}
}
