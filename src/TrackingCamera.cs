/*
 * A GameCamera of the Tracking type that holds a rail-following tracker.
 */
using UnityEngine;

public class TrackingCamera : GameCamera {
	public RailFollowingCamera tracker;

	public override Type GetCameraType ()
	{
		return Type.Tracking;
	}
}
