using UnityEngine;

/// <summary>
/// Camera that follows the track rail behind a target: a single player's car when target is set,
/// otherwise the average of the players.
/// </summary>
public class RailFollowingCamera : RailFollowingObjectTracker
{
	[Tooltip("Followed object. When empty, the players' average position is followed.")]
	public Transform target;

	public override Vector3? DetermineBaseFocusPoint()
	{
		if (target)
		{
			return target.position;
		}
		return base.DetermineBaseFocusPoint();
	}
}
