/*
 * A rail path node with two tangent control points whose editor gizmo pass keeps them in line with
 * the chosen constraint. Start hides the node's renderer at runtime. Two button methods let the
 * editor assign the renderer or toggle its visibility.
 */
using UnityEngine;

public class RailNode : MonoBehaviour {
	public enum Constraints {
		Free,
		Aligned,
		Mirrored
	}

	public Renderer renderer;

	public bool isControlPoint;

	public float trackWidthMultiplier = 1;
	public float chasingWallWidthMultiplier = 1;


	public GameObject controlPointA;
	public GameObject controlPointB;
	public Constraints constraints = Constraints.Aligned;
	
	/// <summary>
	/// Snapshots from the previous gizmo pass, used to tell which control point the user moved. The
	/// enum default is Free, so the first pass with Aligned or Mirrored realigns point B.
	/// </summary>
	Constraints oldConstraints;
	Vector3 oldPointA;
	Vector3 oldPointB;
	
	public bool debugDraw = true;
	
	void Start ()
	{
		if (renderer)
		{
			renderer.enabled = false;
		}

		if (controlPointA != null && controlPointB != null) {
			oldPointA = controlPointA.transform.localPosition;
			oldPointB = controlPointB.transform.localPosition;
		}
	}

	void OnDrawGizmos ()
	{
		if (!debugDraw) return;
		if (controlPointA == null || controlPointB == null) return;

		Gizmos.color = Color.cyan;
		
		// Changing the constraint snaps B to follow A. Free leaves both points untouched in every
		// branch.
		if (constraints != oldConstraints) {
			if (constraints == Constraints.Mirrored) {
				// Mirrored makes B the exact negation: with A at (2,0,0), B becomes (-2,0,0).
				controlPointB.transform.localPosition = -controlPointA.transform.localPosition;
			} else if (constraints == Constraints.Aligned) {
				// Aligned points B opposite A but keeps B's length: with A (2,0,0) and B (0,3,0),
				// B becomes (-3,0,0).
				controlPointB.transform.localPosition = -controlPointA.transform.localPosition.normalized * controlPointB.transform.localPosition.magnitude;
			}
		} else if (constraints == Constraints.Mirrored) {
			// If both points moved since the last pass, A wins and B is recalculated.
			if (oldPointA != controlPointA.transform.localPosition) {
				controlPointB.transform.localPosition = -controlPointA.transform.localPosition;
			} else if (oldPointB != controlPointB.transform.localPosition) {
				controlPointA.transform.localPosition = -controlPointB.transform.localPosition;
			}
		} else if (constraints == Constraints.Aligned) {
			if (oldPointA != controlPointA.transform.localPosition) {
				controlPointB.transform.localPosition = -controlPointA.transform.localPosition.normalized * controlPointB.transform.localPosition.magnitude;
			} else if (oldPointB != controlPointB.transform.localPosition) {
				controlPointA.transform.localPosition = -controlPointB.transform.localPosition.normalized * controlPointA.transform.localPosition.magnitude;
			}
		}
	
		Gizmos.DrawLine(controlPointA.transform.position, transform.position);
		Gizmos.DrawLine(controlPointB.transform.position, transform.position);
		
		// Stored after any correction, so the corrected positions do not count as user moves on
		// the next pass.
		oldPointA = controlPointA.transform.localPosition;
		oldPointB = controlPointB.transform.localPosition;
		
		oldConstraints = constraints;
	}

	[Button("Assign Renderer")]
	public void AssignRenderer ()
	{
		renderer = GetComponent<Renderer>();
	}

	[Button("Toggle Renderer")]
	public void ToggleRenderer ()
	{
		if (!renderer)
		{
			// Tries to fetch the Renderer on this object first; the toggle is skipped if there
			// still is none.
			AssignRenderer();
		}
		if (renderer)
		{
			renderer.enabled = !renderer.enabled;
		}
		
	}
}
