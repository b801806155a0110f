/*
 * Slider modifier whose value is copied unchanged into followDistance for the death line.
 */
using UnityEngine;

public class WorldModifierDeathLine : GameModifierSlidable {
	public float followDistance;

    public override void ApplyValue(float value) { followDistance = value; }
    public override float GetValue() { return followDistance; }
}
