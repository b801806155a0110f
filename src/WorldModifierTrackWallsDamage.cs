/*
 * Slider modifier storing the track wall damage amount, copied unchanged from the slider.
 */
using UnityEngine;

public class WorldModifierTrackWallsDamage : GameModifierSlidable {
	public float damageAmount;

    public override void ApplyValue(float value) { damageAmount = value; }
    public override float GetValue() { return damageAmount; }
}
