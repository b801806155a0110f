/*
 * At round start, sets usesRemaining on every powerup type in the player's controllers to the
 * slider value truncated to an int. Each type therefore begins every round with the same count.
 */
using UnityEngine;

public class PlayerModifierPowerupUsesPerRound : GameModifierSlidable
{
    public int usesPerRound;

    public override void OnRoundStart(PlayerObj ball)
    {
        base.OnRoundStart(null);

        for (int i = 0; i < PowerupController.powerupTypes.Length; i++)
        {
            ball.powerupController[PowerupController.powerupTypes[i]].usesRemaining = usesPerRound;
        }
    }

    public override void ApplyValue(float value)
    {
        usesPerRound = (int)value;
    }

    public override float GetValue()
    {
        return usesPerRound;
    }
}
