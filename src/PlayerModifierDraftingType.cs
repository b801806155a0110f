using UnityEngine;

/// <summary>
/// Drafting mode selector. The round-start and mid-round hooks both route through ApplyModifier.
/// </summary>
public class PlayerModifierDraftingType : GameModifier
{
    public enum Type { Off, Charged, Instance, Both }
    public Type type;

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

    /// <summary>
    /// No body; other code reads the type from this modifier.
    /// </summary>
    private void ApplyModifier(PlayerObj player)
    {
    }
}
