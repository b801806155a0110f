/*
 * Stores a damage multiplier from the slider. Nothing here applies it to vehicles.
 */
using UnityEngine;

public class PlayerModifierCollisionDamage : GameModifierSlidable
{
    public float damageMultiplier;

    public override void ApplyValue(float value)
    {
        damageMultiplier = value;
    }

    public override float GetValue()
    {
        return damageMultiplier;
    }
}
