/*
 * At round start, sets the cooldown duration of every powerup type in the player's controllers to
 * the slider value, truncated to an int.
 */
using UnityEngine;

public class PlayerModifierPowerupCooldown : GameModifierSlidable
{
    public int cooldownTime = 0;

    public override void OnRoundStart(PlayerObj ball)
    {
        base.OnRoundStart(null);

        for (int i = 0; i < PowerupController.powerupTypes.Length; i++)
        {
            ball.powerupController[PowerupController.powerupTypes[i]].cooldownDuration = cooldownTime;
        }
    }

    public override void ApplyValue(float value)
    {
        cooldownTime = (int)value;
    }

    public override float GetValue()
    {
        return cooldownTime;
    }
}
