/*
 * Slider modifier that stores a speed-mode damage value, passed through the slider unchanged.
 */
using UnityEngine;

[System.Serializable]
public class PlayerModifierSpeedModeDamage : GameModifierSlidable
{
    public float damage = 0f;

    public override void ApplyValue(float value)
    {
        damage = value;
    }

    public override float GetValue()
    {
        return damage;
    }
}
