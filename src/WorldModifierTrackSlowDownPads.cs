/*
 * Slider modifier for slow-down pad locationsPerLap; the cast truncates, so 2.5 stores 2.
 */
using UnityEngine;

public class WorldModifierTrackSlowDownPads : GameModifierSlidable {
	public int locationsPerLap;

    public override void ApplyValue(float value) { locationsPerLap = (int)value; }
    public override float GetValue() { return locationsPerLap; }
}
