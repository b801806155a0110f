/*
 * Ends the round when the number of alive players drops to playerCountNeeded or below. The check
 * runs on every physics step from the intro through the round, while this modifier is selected for
 * player 0.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

[System.Serializable]
public class WorldModifierRoundEndsOnPlayersRemaining : GameModifierSlidable
{
    public int playerCountNeeded;

    public override void OnRoundStart(PlayerObj ball)
    {
        base.OnRoundStart(null);
    }

    void FixedUpdate() {
        if (GameController.instance.state < GameController.State.RoundIntro) { return; }
        if (GameController.instance.state > GameController.State.Round) { return; }
        if (!IsSelectedModifier(0)) { return; }

                
        int minListeners = 0;
        // With a single enabled player the threshold is 0, so a solo round ends only when that
        // player is no longer alive; with 4 players and playerCountNeeded 1 it ends when one
        // player is left.
        if (GameController.instance.playersEnabled.Length != 1) {
            minListeners = playerCountNeeded;
        }


        int aliveListeners = GameController.instance.AliveCount();

        if (aliveListeners <= minListeners) {
            RoundEnder.Instance.EndRound();
        }
    }

    public override void ApplyValue(float value)
    {
        playerCountNeeded = (int)value;
    }

    public override float GetValue()
    {
        return playerCountNeeded;
    }
}
