/*
 * Game modifier carrying one SpawnArrangement value set in the inspector.
 */
using UnityEngine;

public class WorldModifierSpawnArrangement : GameModifier {
	public SpawnArrangement arrangement;
}
