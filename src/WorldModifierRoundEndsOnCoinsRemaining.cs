/*
 * Ends the round once the remaining coin count falls to coinsNeeded or below, checked by
 * FixedUpdateWorkAround only during the Round state.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

[System.Serializable]
public class WorldModifierRoundEndsOnCoinsRemaining : GameModifierSlidable
{
    public int coinsNeeded;

    public void FixedUpdateWorkAround(PlayerObj ball = null) {
        // A negative coinsNeeded turns the check off.
        if (coinsNeeded < 0) { return; }
        if (GameController.instance.state != GameController.State.Round) { return; }
        // Without this check a level with no coins would end at once, since 0 remaining is at or
        // below a coinsNeeded of 0.
        if (CoinManager.instance.initialCoins <= 0) { return; }
        int currentCoinCount = CoinManager.instance.coinsRemaining;
        if (currentCoinCount <= coinsNeeded) {
            RoundEnder.Instance.EndRound();
        }
    }

    public override void ApplyValue(float value)
    {
        coinsNeeded = (int)value;
    }

    public override float GetValue()
    {
        return coinsNeeded;
    }

    public override bool IsIncludedInSlider()
    {
        return true;
    }
}
