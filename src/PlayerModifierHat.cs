/*
 * Puts the chosen hat on the player at round start and on a mid-round change. A null player logs
 * an error and changes nothing.
 */
using UnityEngine;

public class PlayerModifierHat : GameModifier
{
    public Hat.Type hat;

    public override void OnRoundStart(PlayerObj player = null)
    {
        Apply(player);
    }
    public override void OnChangeMidRound(PlayerObj player = null)
    {
        Apply(player);
    }

    public void Apply(PlayerObj player)
    {
        if(player == null)
        {
            Debug.LogError("Cannot apply Hat modifier on null!");
            return;
        }

        player.hats.SetHat(hat, true);
    }
}
