/*
 * Wall modifier variant that adds a placement choice of Middle or Random.
 */
using UnityEngine;

public class WorldModifierTrackWallsMiddle : WorldModifierTrackWalls {
	public enum Placement { Middle, Random };
	public Placement placement = Placement.Middle;
}
