/*
 * This tracks progress along a Rail as an unbounded node-index offset from a starting node, so
 * laps accumulate instead of wrapping. Each update searches for the nearest node within
 * maxJumpAllowed of the current one and projects the position onto the segment toward its
 * second-nearest node. It then adds the shortest wrapped signed step to that point, scaled by a
 * lerp factor. The accumulated offset drives lap counts, positions ahead or behind, and ordering
 * between trackers.
 */
using UnityEngine.Assertions;
using UnityEngine;
using Random = UnityEngine.Random;

[System.Serializable]
public struct NodeTraversalTracker
{
	public Rail rail;

	public int startingNodeIndex;

	public int maxJumpAllowed;
	/// <summary>
	/// Grows past totalNodes and can go negative; one full lap adds exactly totalNodes.
	/// </summary>
	public float currentTotalNodeIndexOffset;
    
	public NodeTraversalTracker(Rail rail, int startingNodeIndex, float maxJumpAllowedPercent = 1)
	{
		this.rail = rail;
		this.startingNodeIndex = startingNodeIndex;
		// For example, 200 nodes with a percent of 0.25 allow jumps of up to 50 nodes; the clamp
		// keeps this between 0 and totalNodes.
		this.maxJumpAllowed = Mathf.FloorToInt((float)rail.totalNodes * Mathf.Clamp01(maxJumpAllowedPercent));
		currentTotalNodeIndexOffset = 0;
	}

	public NodeTraversalTracker (Rail rail, Vector3 startingPosition, float maxJumpAllowedPercent = 1)
	{
		this.rail = rail;
		// int.MaxValue as the range lets the start be found anywhere on the rail.
		startingNodeIndex = rail.GetNearestNodeIndex(startingPosition, 0, int.MaxValue);
		this.maxJumpAllowed = Mathf.FloorToInt((float)rail.totalNodes * Mathf.Clamp01(maxJumpAllowedPercent));
		currentTotalNodeIndexOffset = 0;
	}

	private static int ProperMod(int x, int m)
	{
		// Always non-negative for a positive m: -3 mod 10 gives 7, whereas C#'s % alone gives -3.
		return (x % m + m) % m;
	}

	private static float ProperMod(float x, float m)
	{
		return (x % m + m) % m;
	}

	/// <summary>
	/// Unsigned wrapped distance using plain %, so it expects non-negative inputs. For example, 9
	/// and 1 with m 10 give min(8, 18, 2), which is 2.
	/// </summary>
	public static float ProperModMinDifference(float x, float y, float m)
	{
		x = x % m;
		y = y % m;
		return Mathf.Min(Mathf.Abs(x - y), Mathf.Abs((x + m) - y), Mathf.Abs((y + m) - x));
	}

	private static float ProperModMinDistance(float x, float y, float m)
	{
		// Signed step from x to y the short way round, in (-m/2, m/2]; for example, 9 to 1 with m
		// 10 gives +2.
		float dist = ProperMod(y - x, m);
		return dist > m / 2 ? dist - m : dist;
	}

	/// <summary>
	/// The fractional current position, wrapped into 0 up to totalNodes.
	/// </summary>
	private float currentNodeIndex => rail != null ? ProperMod(startingNodeIndex + currentTotalNodeIndexOffset, rail.totalNodes) : 0;

	/// <summary>
	/// The offset is rounded before wrapping, giving the integer node used as the search centre.
	/// </summary>
	public int currentNodeIndexAsInt => rail != null ? ProperMod(startingNodeIndex + Mathf.RoundToInt(currentTotalNodeIndexOffset), rail.totalNodes) : 0;

	public void Update(Vector3 currentPosition)
	{
		UpdateLerped(currentPosition, 1);
	}

	public void UpdateLerped(Vector3 currentPosition, float lerpAmount)
	{
		if (rail == null)
		{
			return;
		}
        
		int nearestNodeIndex = rail.GetNearestNodeIndex(currentPosition, currentNodeIndexAsInt, maxJumpAllowed);
		
		// A nearest node farther than the allowed jump is ignored, and the offset stays unchanged
		// for this update.
		if (ProperModMinDifference(nearestNodeIndex, currentNodeIndex, rail.totalNodes) > maxJumpAllowed)
		{
			return;
		}
		
		int secondNearestIndex = rail.GetSecondNearestNodeIndex(currentPosition, nearestNodeIndex);

		float closestT = rail.GetClosestGlobalTOnLine(nearestNodeIndex, secondNearestIndex, currentPosition);
        
		// The projected point is compared in node-index units. For example, current 199.5 and
		// projected 0.5 on 200 nodes give +1, not -199.
		float diff = ProperModMinDistance(currentNodeIndex, closestT, rail.totalNodes);

		lerpAmount = Mathf.Clamp01(lerpAmount);
		
		// A lerpAmount of 0.5 moves the tracker halfway toward the projected point; Update passes
		// 1 for a full move.
		float lerpedDiff = diff * lerpAmount;
		
		currentTotalNodeIndexOffset += lerpedDiff;
	}

	public Vector3 GetClosestPointOnRailSpline(Vector3 currentPosition)
	{
		int nearestNodeIndex = rail.GetNearestNodeIndex(currentPosition, currentNodeIndexAsInt, maxJumpAllowed);
		int secondNearestIndex = rail.GetSecondNearestNodeIndex(currentPosition, nearestNodeIndex);
        
		float closestT = rail.GetClosestGlobalTOnLine(nearestNodeIndex, secondNearestIndex, currentPosition);
        
		return rail.GetRailPoint(closestT);
	}

	public float nodeIndexDistance => currentTotalNodeIndexOffset;

	public float closestNodeIndex => startingNodeIndex + currentTotalNodeIndexOffset;

	/// <summary>
	/// Floors the raw offset: 450 on a 200-node rail gives 2, and any negative offset gives -1 or
	/// lower.
	/// </summary>
	public int lapsFullyCompleted => Mathf.FloorToInt(currentTotalNodeIndexOffset / rail.totalNodes);

	public float lapCount => rail != null ? currentTotalNodeIndexOffset / rail.totalNodes : 0;

	public Vector3 GetWorldPosition(float nodeIndexOffset)
	{
		if (rail == null)
		{
			return Vector3.zero;
		}

		if (rail.looped)
		{
			// On a looped rail the requested index wraps; otherwise it is clamped to the first and
			// last node.
			return rail.GetRailPoint(ProperMod(currentNodeIndex + nodeIndexOffset, rail.totalNodes));
		}

		return rail.GetRailPoint(Mathf.Clamp(currentNodeIndex + nodeIndexOffset, 0, rail.totalNodes - 1));
	}
    
	//this is the operator used for trackers only
	public static int CompareTo(NodeTraversalTracker ntt1, float nodeOffset1, NodeTraversalTracker ntt2, float nodeOffset2)
	{
		// Compares only the accumulated offsets plus the given adjustments; startingNodeIndex
		// plays no part.
		return (ntt1.currentTotalNodeIndexOffset + nodeOffset1).CompareTo(ntt2.currentTotalNodeIndexOffset + nodeOffset2);
	}

	public PositionRotation GetPositionAndRotation()
	{
		// Passes the unwrapped index, starting node plus offset, to the rail.
		return rail.GetPositionRotationAtIndex(closestNodeIndex);
	}
}
