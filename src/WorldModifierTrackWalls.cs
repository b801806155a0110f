/*
 * Slider modifier for wall likelihood in percent; it joins the shared slider only while type is
 * Random, not Predefined.
 */
using UnityEngine;

public class WorldModifierTrackWalls : GameModifierSlidable {
	public enum Type { Random, Predefined };
	public Type type = Type.Random;
	public float likelihoodPercent;

    public override bool IsIncludedInSlider() { return type == Type.Random; }
    public override void ApplyValue(float value) { likelihoodPercent = value; }
    public override float GetValue() { return likelihoodPercent; }
}
