/*
 * Scores each second a player spends in the last track position, counted only while more than one
 * player is alive.
 */
using UnityEngine;

public class PlayerModifierTimeInLastTrackPosition : PlayerModifierPointsTracker
{
    protected override Mode mode { get { return Mode.Individual; } }
    protected override float interval { get { return 1f; } }

    protected override bool AwardPoints(PlayerObj player = null)
    {
        return GameController.instance.AliveCount() > 1 && GameController.instance.TrackPostionLast == player;
    }
}
