/*
 * Passes the slider value to the player's vehicle bodies as clearance, both at round start and on
 * a mid-round change. A change during a round therefore takes effect at once.
 */
using UnityEngine;

public class PlayerModifierClearance : GameModifierSlidable
{
    public float clearance;

    public override void OnRoundStart(PlayerObj player)
    {
        base.OnRoundStart(null);
        player.vehicleBodies.SetClearance(clearance);
    }

    public override void OnChangeMidRound(PlayerObj player = null)
    {
        base.OnChangeMidRound(player);
        player.vehicleBodies.SetClearance(clearance);
    }

    public override void ApplyValue(float value)
    {
        clearance = value;
    }

    public override float GetValue()
    {
        return clearance;
    }
}
