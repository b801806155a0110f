/*
 * Writes the slider value into catchUpMultiplier on the single CatchupController instance, both at
 * round start and on a mid-round change. The setting is therefore not per player, and
 * ApplyModifier ignores its player argument.
 */
using UnityEngine;

public class PlayerModifierCatchUpBoost : GameModifierSlidable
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
        GameEventSingleton<CatchupController>.instance.catchUpMultiplier = boost;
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
