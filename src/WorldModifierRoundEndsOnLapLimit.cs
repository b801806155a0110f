/*
 * Ends a round by laps in one of two ways, chosen by player 0's round-end conditions row. If all
 * players must complete, the round ends once every alive or respawning player reaches lapLimit.
 * Otherwise the first finisher starts a countdown of timeAfter, and the round ends outright once
 * all players have finished. Each finishing player is passed to the car-action modifier. Start
 * must run before FixedUpdateWorkAround.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

[System.Serializable]
public class WorldModifierRoundEndsOnLapLimit : WorldModifierRoundEndsBase
{
    public int lapLimit;

    TypedGameModifierRow<WorldModifierRoundEndConditions> roundEndConditionRow;
    TypedGameModifierRow<WorldModifierRoundEndsCarAction> roundEndActionRow;

    /// <summary>
    /// Reset each round; it keeps the countdown and the all-complete EndRound from repeating on
    /// later steps.
    /// </summary>
    bool startedCountdown;

    void Start() {
        roundEndConditionRow = new TypedGameModifierRow<WorldModifierRoundEndConditions>(0);
        roundEndActionRow = new TypedGameModifierRow<WorldModifierRoundEndsCarAction>(0);
    }

    public override void OnRoundStart(PlayerObj ball)
    {
        startedCountdown = false;
        base.OnRoundStart(null);
    }

    public void FixedUpdateWorkAround(PlayerObj ball = null) {
        if (GameController.instance.state != GameController.State.Round) { return; }
        if (roundEndConditionRow.selected.allPlayersMustCompleteLaps) {
            bool allCompleted = true;
            // The loop runs to numPlayers but indexes playersEnabled, so numPlayers must not
            // exceed its length.
            for (int i = 0; i < GameController.instance.numPlayers; i++) {
                PlayerObj player = GameController.instance.playersEnabled[i];
                // A player who is neither alive nor respawning counts as done. For example, with
                // lapLimit 3, one alive player on lap 3 and one eliminated on lap 1 end the round.
                if (player.vehicleController.isAliveOrRespawning &&  player.statistics.laps < lapLimit) {
                    allCompleted = false;
                }
                else {
                    roundEndActionRow.selected.HandlePlayerCompletedLapsAction(player);
                }
            }

            if (allCompleted && !startedCountdown) {
                RoundEnder.Instance.EndRound();
                startedCountdown = true;
            }
        }
        else {
            bool allPlayersFinished = true;
            for (int i = 0; i < GameController.instance.numPlayers; i++) {
                PlayerObj player = GameController.instance.playersEnabled[i];
                // In this mode an eliminated player never counts as finished, so the immediate
                // EndRound below needs every enabled player to be alive or respawning and at
                // lapLimit.
                if (player.vehicleController.isAliveOrRespawning &&  player.statistics.laps >= lapLimit) {
                    roundEndActionRow.selected.HandlePlayerCompletedLapsAction(player);

                    //the countdown starts when the first player has finished
                    if (!startedCountdown) {
                        //make sure the number is an int, so it can be reliably passed into the round
                        RoundEnder.Instance.CountdownToRoundEndIn(roundEndConditionRow.selected.timeAfter);
                        startedCountdown = true;
                    }
                }
                else {
                    allPlayersFinished = false;
                }
            }
            // This ends the round without waiting for any countdown started above.
            if (allPlayersFinished) {
                RoundEnder.Instance.EndRound();
                startedCountdown = true;
            }
        }
    }

    public override void ApplyValue(float value)
    {
        lapLimit = (int)value;
    }

    public override float GetValue(){
        return lapLimit;
    }
    
    public override bool IsIncludedInSlider()
    {
        return true;
    }
}
