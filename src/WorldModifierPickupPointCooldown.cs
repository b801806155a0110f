/*
 * Slider modifier that stores a pickup point cooldown, passed through the slider unchanged.
 */
using UnityEngine;

[System.Serializable]
public class WorldModifierPickupPointCooldown : GameModifierSlidable
{
    public float cooldown;

    public override void ApplyValue(float value)
    {
        cooldown = value;
    }

    public override float GetValue()
    {
        return cooldown;
    }
}
