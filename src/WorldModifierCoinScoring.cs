/*
 * Gives CoinManager each player's share of a coin's value, setting it at round start and at match
 * start.
 */
using UnityEngine;

[System.Serializable]
public class WorldModifierCoinScoring : GameModifier
{
    [Tooltip("What percentage of the coins value do each player get?")]
    [Range(0, 1)]
    public float[] spread = {1, 1, 1, 1, 1, 1, 1, 1};

    public override void OnRoundStart(PlayerObj player = null)
    {
        Apply();
    }

    public override void OnMatchStart(PlayerObj player = null)
    {
        Apply();
    }

    public void Apply() {
        // The array itself is assigned, so later edits to spread reach the manager without another
        // Apply.
        CoinManager.instance.scoringSpread = spread;
    }
}
