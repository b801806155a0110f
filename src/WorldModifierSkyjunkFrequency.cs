/*
 * Slider modifier storing the skyjunk frequency, copied unchanged from the slider value.
 */
using UnityEngine;

public class WorldModifierSkyjunkFrequency : GameModifierSlidable {
	public float frequency;

    public override void ApplyValue(float value) { frequency = value; }
    public override float GetValue() { return frequency; }
}
