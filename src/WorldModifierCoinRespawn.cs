/*
 * Sets CoinManager's coin reuse count from a slider value at match start and at round start.
 */
using UnityEngine;

[System.Serializable]
public class WorldModifierCoinRespawn : GameModifierSlidable
{
    public int respawns;

    public override void OnMatchStart(PlayerObj player = null)
    {
        Apply();
    }

    public override void OnRoundStart(PlayerObj player = null)
    {
        Apply();
    }

    public void Apply() {
        CoinManager.instance.ReuseCount = respawns;
    }

    public override void ApplyValue(float value)
    {
        // Rounds to the nearest whole number, so 2.8 gives 3 respawns.
        respawns = Mathf.RoundToInt(value);
    }

    public override float GetValue()
    {
        return respawns;
    }
}
