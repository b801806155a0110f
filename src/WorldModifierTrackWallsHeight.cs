/*
 * Slider modifier storing track wall height, copied unchanged from the slider value.
 */
using UnityEngine;

public class WorldModifierTrackWallsHeight : GameModifierSlidable {
	public float height;

    public override void ApplyValue(float value) { height = value; }
    public override float GetValue() { return height; }
}
