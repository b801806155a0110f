/*
 * Writes the slider value into the player's DraftingController maxDraftingDistance, both at round
 * start and on a mid-round change. An adjustment made during a round therefore applies
 * immediately, not only at the next round.
 */
using UnityEngine;

public class PlayerModifierDraftingDistance : GameModifierSlidable
{
    public float distance = 0f;

    public override void OnRoundStart(PlayerObj player)
    {
        base.OnRoundStart(null);
        ApplyModifier(player);
    }

    public override void OnChangeMidRound(PlayerObj player = null)
    {
        base.OnChangeMidRound(player);
        ApplyModifier(player);
    }

    private void ApplyModifier(PlayerObj player)
    {
        player.GetComponent<DraftingController>().maxDraftingDistance = distance;
    }

    public override void ApplyValue(float value)
    {
        distance = value;
    }

    public override float GetValue()
    {
        return distance;
    }
}
