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
    /// Off stops the player's drafting; any other type lets it run.
    /// </summary>
    private void ApplyModifier(PlayerObj player)
    {
        player.GetComponent<DraftingController>().enabled = type != Type.Off;
    }
}
