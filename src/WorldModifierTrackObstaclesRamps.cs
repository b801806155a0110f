/*
 * Slider modifier for the ramp count, truncating the slider value to an integer.
 */
using UnityEngine;

public class WorldModifierTrackObstaclesRamps : GameModifierSlidable {
	public int number;

    public override void ApplyValue(float value) { number = (int)value; }
    public override float GetValue() { return number; }
}
