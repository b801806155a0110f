/*
 * Writes the slider value into the player's DraftingController draftBonus, both at round start and
 * on a mid-round change. A changed value therefore reaches the controller during the round, not
 * only at the next round.
 */
using UnityEngine;

public class PlayerModifierDraftingBoost : GameModifierSlidable
{
    public float boost = 0f;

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
        player.GetComponent<DraftingController>().draftBonus = boost;
    }

    public override void ApplyValue(float value)
    {
        boost = value;
    }

    public override float GetValue()
    {
        return boost;
    }
}
