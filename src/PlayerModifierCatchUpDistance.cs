/*
 * Writes the slider value into distanceFactor on the single CatchupController instance, both at
 * round start and on a mid-round change. The value is not stored per player, because ApplyModifier
 * ignores its player argument.
 */
using UnityEngine;

public class PlayerModifierCatchUpDistance : GameModifierSlidable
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
        GameEventSingleton<CatchupController>.instance.distanceFactor = distance;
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
