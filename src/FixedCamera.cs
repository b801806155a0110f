/*
 * This keeps a stationary camera at its scene offset from a centre point, stretched by the
 * selected track size. Start creates the track modifier rows and records the offset. At each round
 * start, the camera is moved along that offset scaled by the selected size. GetCameraType maps
 * fixedType to a GameCamera type, so only the matching camera is enabled.
 */
using UnityEngine;

public class FixedCamera : GameCamera
{
	public enum FixedType
	{
		Default,
		Overhead,
		Angled
	}
	public FixedType fixedType = FixedType.Default;

	public Transform centerPoint;
	TypedGameModifierRow<WorldModifierTrackSize> trackSizeRow;
	TypedGameModifierRow<WorldModifierTrackDesign> trackDesignRow;
	Vector3 initialOffset;
	bool respectTrackSize;

	void Start()
	{
		trackSizeRow = new TypedGameModifierRow<WorldModifierTrackSize>(0);
		trackDesignRow = new TypedGameModifierRow<WorldModifierTrackDesign>(0);
		
		Init();
	}

	void Init()
	{
		if (centerPoint != null)
		{
			respectTrackSize = true;
			// The offset is captured once, in Start; later moves of the camera before a round
			// start are overwritten by SetPosition.
			initialOffset = transform.position - centerPoint.position;
		}
		else
		{
			Debug.LogError("In a prodcedural track, but no center point linked up to " + name);
		}
	}

	public override void OnRoundStart()
	{
		base.OnRoundStart();
		var size = trackSizeRow.selected.scale;
		SetPosition(size);
	}

	void SetPosition(float size)
	{
		var direction = initialOffset.normalized;
		var magnitude = initialOffset.magnitude;
		// Direction times magnitude is the original offset, so this scales the offset: (0, 10,
		// -10) with size 1.5 puts the camera at centre plus (0, 15, -15).
		transform.position = centerPoint.position + (direction * magnitude * size);
	}

	public override GameCamera.Type GetCameraType()
	{
		// Default maps to Fixed, Overhead maps to Overhead, and anything else maps to FixedAngled.
		return fixedType == FixedType.Default ? Type.Fixed : fixedType == FixedType.Overhead ? Type.Overhead : Type.FixedAngled;
	}
}
