/*
 * Holds a wall gap effect choice of Cliff or Teleport.
 */
using UnityEngine;

public class WorldModifierTrackWallsGapEffect : GameModifier {
	public enum Type { Cliff, Teleport };
	public Type type = Type.Cliff;
}
