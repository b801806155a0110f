/*
 * Slider modifier storing the track scale factor, copied unchanged from the slider.
 */
using UnityEngine;

public class WorldModifierTrackSize : GameModifierSlidable {
	public float scale;

    public override void ApplyValue(float value) { scale = value; }
    public override float GetValue() { return scale; }
}
