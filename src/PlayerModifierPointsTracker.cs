/*
 * Samples a per-player yes/no test at a fixed interval during the round and records points each
 * time it passes. OnRoundStart prepares the player's score list and timers, FixedUpdate runs the
 * sampling, and Calculate hands back the recorded list. The mode decides whether each pass becomes
 * its own entry, consecutive passes merge into one entry, or everything sums into a single entry.
 * Subclasses supply interval, mode and AwardPoints.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class PlayerModifierPointsTracker : PlayerModifierPoints
{
    /// <summary>
    /// With amount 1 and results true, true, false, true: Individual gives [1,1,1], Grouped gives
    /// [2,1], and AllInOne gives [3].
    /// </summary>
    protected enum Mode {Individual, Grouped, AllInOne}
    protected abstract float interval { get; }
    protected virtual float gracePeriod { get { return 1f; } }

    protected abstract Mode mode { get; }

    /// <summary>
    /// Per-player state indexed by playerNumber, with room for four players; each list is created
    /// once and cleared every round.
    /// </summary>
    List<int>[] scores = new List<int>[4];
    float[] lastCheck = new float[4];
    bool[] trueLastTime = new bool[4];

    public override void OnRoundStart(PlayerObj player = null)
    {
        base.OnRoundStart(player);
        if (scores[player.playerNumber] == null) { scores[player.playerNumber] = new List<int>(); }
        scores[player.playerNumber].Clear();
        lastCheck[player.playerNumber] = Time.fixedTime;
        trueLastTime[player.playerNumber] = false;
    }

    void FixedUpdate()  
    {
        // By enum order, only states from RoundIntro through Round are sampled.
        if (GameController.instance.state < GameController.State.RoundIntro) { return; }
        if (GameController.instance.state > GameController.State.Round) { return; }

        foreach (PlayerObj player in GameController.instance.playerObjs)
        {
            if (!player.isAlive) { continue; }    //don't bother to check any further 
            if (!IsSelectedModifier(player.playerNumber)) { continue; }
            // Skips players whose OnRoundStart has not yet created a list.
            if (scores[player.playerNumber] == null) { continue;}
            if (GameController.instance.state == GameController.State.RoundIntro || Globals.adjustedTimeSinceLevelLoad - GameController.instance.roundStartTime < gracePeriod) {
                // Moving lastCheck forward through the intro and grace time makes the first sample
                // come one full interval after the grace time ends.
                lastCheck[player.playerNumber] = Time.fixedTime;
                continue;
            }

            // The comparison is strict, so with an interval of 1 a sample is taken on the first
            // fixed step after more than one second has passed.
            if (Time.fixedTime - lastCheck[player.playerNumber] > interval) {
                lastCheck[player.playerNumber] = Time.fixedTime;
                if (AwardPoints(player)) {
                    player.DoActionOnCarCanvas((CarCanvas c) => c.DisplayPoints(amount));
                    if (mode == Mode.AllInOne && scores[player.playerNumber].Count > 0) {
                        scores[player.playerNumber][scores[player.playerNumber].Count - 1] += amount;
                    } 
                    else if (mode == Mode.Grouped && trueLastTime[player.playerNumber] && scores[player.playerNumber].Count > 0) {
                        scores[player.playerNumber][scores[player.playerNumber].Count - 1] += amount;
                    }
                    else {
                        scores[player.playerNumber].Add(amount);
                    }
                    trueLastTime[player.playerNumber] = true;
                }
                else {
                    trueLastTime[player.playerNumber] = false;
                }
            }
        }

    }

    protected override List<int> Calculate(PlayerObj player)
    {
        // Returns the stored list itself rather than a copy; it is null for a player whose
        // OnRoundStart never ran.
        return scores[player.playerNumber];
    }


    protected abstract bool AwardPoints(PlayerObj player = null);
}
