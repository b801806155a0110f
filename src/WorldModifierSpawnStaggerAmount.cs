/*
 * Slider modifier storing the spawn stagger offset, copied unchanged from the slider.
 */
using UnityEngine;

public class WorldModifierSpawnStaggerAmount : GameModifierSlidable {
	public float offset;

    public override void ApplyValue(float value) { offset = value; }
    public override float GetValue() { return offset; }
}
