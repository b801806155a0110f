/*
 * Awards a player's points only if a per-player condition held on every physics step of the round
 * after a short grace period and the player stayed alive. OnRoundStart arms the player's flag,
 * FixedUpdate can only clear it, and Calculate reads it when points are totalled. Subclasses
 * supply Condition.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class PlayerModifierPointsConditionForWholeRace : PlayerModifierPoints
{
    /// <summary>
    /// Per-player award flag indexed by playerNumber, with room for four players.
    /// </summary>
    bool[] shouldAward = new bool[4];

    protected virtual float gracePeriod { get { return 2f; } }
    
    public override void OnRoundStart(PlayerObj player = null)
    {
        base.OnRoundStart(player);
        // The flag is armed again each round, so a failure in one round does not carry into the
        // next.
        shouldAward[player.playerNumber] = true;
    }

    void FixedUpdate()  
    {
        if (GameController.instance.state < GameController.State.RoundIntro) { return; }
        if (GameController.instance.state > GameController.State.Round) { return; }
        
        for (int i = 0; i < GameController.instance.playerObjs.Length; i++) {
            PlayerObj player = GameController.instance.playerObjs[i];
            // A dead player loses the award.
            if (!player.isAlive) {
                shouldAward[player.playerNumber] = false;
                continue;    //don't bother to check any further 
            }
            // Returning here ends the whole pass, so during the intro and the first gracePeriod
            // seconds of the round no Condition is applied.
            if (GameController.instance.state == GameController.State.RoundIntro || Globals.adjustedTimeSinceLevelLoad - GameController.instance.roundStartTime < gracePeriod) { return; }
            // AND-ing makes a failure stick: results true, true, false, true leave the flag false
            // for the rest of the round.
            shouldAward[player.playerNumber] &= Condition(player);
        }
    }

    protected override List<int> Calculate(PlayerObj player)
    {
        return shouldAward[player.playerNumber] ? awardPoints : noPoints;
    }

    protected abstract bool Condition(PlayerObj player = null);
}
