/*
 * Game modifier carrying a single GameCamera.Type value chosen in the inspector.
 */
using UnityEngine;

public class WorldModifierCameraType : GameModifier {
	public GameCamera.Type type;
}
