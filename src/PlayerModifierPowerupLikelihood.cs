/*
 * Slider modifier storing one likelihood fraction. Nothing here reads it.
 */
using UnityEngine;

public class PlayerModifierPowerupLikelihood : GameModifierSlidable
{
    public float likelihoodFraction;

    public override void ApplyValue(float value)
    {
        likelihoodFraction = value;
    }

    public override float GetValue()
    {
        return likelihoodFraction;
    }
}
