/*
 * Game modifier carrying one SpawnOrder value set in the inspector.
 */
using UnityEngine;

public class WorldModifierSpawnOrder : GameModifier {
	public SpawnOrder order;
}
