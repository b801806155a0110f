/*
 * At round start, sets the strength of every powerup type in the player's controllers to the
 * slider value. The float is truncated to an int, so 2.7 gives 2.
 */
using UnityEngine;

public class PlayerModifierPowerupStrength : GameModifierSlidable
{
    public int strength = 0;

    public override void OnRoundStart(PlayerObj ball)
    {
        base.OnRoundStart(null);

        for (int i = 0; i < PowerupController.powerupTypes.Length; i++)
        {
            ball.powerupController[PowerupController.powerupTypes[i]].strength = strength;
        }
    }

    public override void ApplyValue(float value)
    {
        strength = (int)value;
    }

    public override float GetValue()
    {
        return strength;
    }
}
