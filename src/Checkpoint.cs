/*
 * Marks a point on the track with an index and optional spawn-position groups, each a Transform
 * whose children are spawn spots. When the checkpoint is a respawn location, Awake logs an error
 * if the single-file group is missing. In the editor, each assigned group is drawn in its own
 * colour.
 */
using System;
using UnityEngine;

public class Checkpoint : MonoBehaviour
{


	public int index;
	public Transform singleFileSpawnLocationsParent;
	public Transform landRushSpawnLocationsParent;
	public Transform twoByTwoSpawnLocationsParent;
	public Transform fourAcrossStaggeredSpawnLocationsParent;
	public Transform twoByTwoStaggeredSpawnLocationsParent;
	public bool isRespawnLocation = true;


	void Awake () {
		if (isRespawnLocation && singleFileSpawnLocationsParent == null) {
			Debug.LogError("no singleFileSpawnLocationsParent");
		}
	}

	[Obsolete]
	public void OnCheckpointEnter(PlayerObj player)
	{
	}
	
	public Transform GetCurrentArrangement(SpawnArrangement arrangement) {
		// Returns the single-file group whatever arrangement is passed.
		return singleFileSpawnLocationsParent;
	}

	void OnDrawGizmos ()
	{
		if (!isRespawnLocation) return;
		DrawSpawnGizmos(singleFileSpawnLocationsParent, Color.gray);
		DrawSpawnGizmos(landRushSpawnLocationsParent, Color.yellow);
		DrawSpawnGizmos(twoByTwoSpawnLocationsParent, Color.blue);
		DrawSpawnGizmos(fourAcrossStaggeredSpawnLocationsParent, Color.green);
		DrawSpawnGizmos(twoByTwoStaggeredSpawnLocationsParent, Color.magenta);
	}

	void DrawSpawnGizmos (Transform holder, Color color)
	{
		if (!holder) return;
		Gizmos.color = color;
		// Child order is the spawn order shown: each child gets a radius-1 sphere, and a line
		// joins it to the next child, so the last child has no outgoing line.
		for (int i = 0, l = holder.childCount; i < l; i ++) {
			var curTransform = holder.GetChild(i);
			var nextTransform = i+1 >= l ? null : holder.GetChild(i+1);
			Gizmos.DrawWireSphere(curTransform.position, 1f);
			if (nextTransform) {
				Gizmos.DrawLine(curTransform.position, nextTransform.position);
			}
		}
	}

	public override string ToString ()
	{
		return "Checkpoint " + index + " " + transform.position;
	}
}
