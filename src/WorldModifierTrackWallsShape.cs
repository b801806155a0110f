/*
 * Holds a wall shape choice of Square, Wedge or Pyramid, Square by default.
 */
using UnityEngine;

public class WorldModifierTrackWallsShape : GameModifier {
	public enum WallShape { Square, Wedge, Pyramid };
	public WallShape wallShape = WallShape.Square;
}
