/*
 * Slider modifier for wiggly pad locationsPerLap, storing only the integer part of values.
 */
using UnityEngine;

public class WorldModifierTrackWigglyPads : GameModifierSlidable {
	public int locationsPerLap;

    public override void ApplyValue(float value) { locationsPerLap = (int)value; }
    public override float GetValue() { return locationsPerLap; }
}
