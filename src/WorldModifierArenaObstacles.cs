/*
 * Holds an ArenaController.ObstacleType choice as a game modifier setting.
 */
using UnityEngine;

public class WorldModifierArenaObstacles : GameModifier {
	public ArenaController.ObstacleType type;
}
