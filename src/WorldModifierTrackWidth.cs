/*
 * Slider modifier for track width that stays out of the slider whenever isVariable is set.
 */
using UnityEngine;

public class WorldModifierTrackWidth : GameModifierSlidable {
	public float width;

	public bool isVariable;

    public override void ApplyValue(float value) { width = value; }
    public override float GetValue() { return width; }
	public override bool IsIncludedInSlider() { return false == isVariable; }
}
