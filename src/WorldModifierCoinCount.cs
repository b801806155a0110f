/*
 * Sets CoinManager's coin count from a slider value at match start and at round start.
 */
using UnityEngine;

[System.Serializable]
public class WorldModifierCoinCount : GameModifierSlidable
{
    public int count;

    public override void OnMatchStart(PlayerObj player = null)
    {
        Apply();
    }

    public override void OnRoundStart(PlayerObj player = null)
    {
        Apply();
    }

    public void Apply() {
        CoinManager.instance.SetCoinCount(count, true);
    }

    public override void ApplyValue(float value)
    {
        // Rounds to the nearest whole number, so 4.6 gives 5 coins.
        count = Mathf.RoundToInt(value);
    }

    public override float GetValue()
    {
        return count;
    }
}
