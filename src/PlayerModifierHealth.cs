/*
 * At round start, sets the vehicle's initial and current health to the slider value and copies the
 * invincibility flag.
 */
using UnityEngine;

public class PlayerModifierHealth : GameModifierSlidable
{
    public float health;
    public bool isInvincible;

    public override void OnRoundStart(PlayerObj player)
    {
        base.OnRoundStart(null);
        player.vehicleController.initialHealth = health;
        player.vehicleController.SetHealth(health, false);

        player.vehicleController.isInvincible = isInvincible;
    }

    public override void ApplyValue(float value)
    {
        health = value;
    }

    public override float GetValue()
    {
        return health;
    }

    /// <summary>
    /// The modifier is left out of the slider while isInvincible is set.
    /// </summary>
    public override bool IsIncludedInSlider()
    {
        return (!isInvincible);
    }
}
