/*
 * Pairs a wall effect type (slippery, grippy, bouncy or damaging) with a PhysicMaterial.
 */
using UnityEngine;

public class WorldModifierTrackWallsEffect : GameModifier {
	public enum Type { Slippery, Grippy, Bouncy, Damaging };
	public Type type = Type.Slippery;
	public PhysicMaterial material;
}
