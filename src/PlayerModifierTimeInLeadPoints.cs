/*
 * Scores each second a player is the track-position leader, recording each second as its own
 * entry.
 */
using UnityEngine;

public class PlayerModifierTimeInLeadPoints : PlayerModifierPointsTracker
{
    protected override Mode mode { get { return Mode.Individual; } }
    protected override float interval { get { return 1f; } }

    protected override bool AwardPoints(PlayerObj player = null)
    {
        return GameController.instance.TrackPositionLeader == player;
    }
}
