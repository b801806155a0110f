/*
 * Holds an ArenaController.BaseType choice as a game modifier setting.
 */
using UnityEngine;

public class WorldModifierArenaBase : GameModifier {
	public ArenaController.BaseType type;
}
