/*
 * Pushes the chosen coin collection mode into CoinManager at match start, at round start and on a
 * mid-round change.
 */
using UnityEngine;

[System.Serializable]
public class WorldModifierCoinCollection : GameModifier
{
    public CoinManager.CollectionMode mode;

    public override void OnMatchStart(PlayerObj player = null)
    {
        Apply();
    }

    public override void OnChangeMidRound(PlayerObj player = null)
    {
        Apply();
    }

    public override void OnRoundStart(PlayerObj player = null)
    {
        Apply();
    }

    public void Apply() {
        CoinManager.instance.collectMode = mode;
    }
}
