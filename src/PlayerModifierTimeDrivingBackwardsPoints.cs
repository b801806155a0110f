/*
 * Scores once per second while the car is moving with a negative direction, and merges consecutive
 * seconds into one entry.
 */
using UnityEngine;

public class PlayerModifierTimeDrivingBackwardsPoints : PlayerModifierPointsTracker
{
    protected override Mode mode { get { return Mode.Grouped; } }
    protected override float interval { get { return 1f; } }

    protected override bool  AwardPoints(PlayerObj player = null)
    {
        return player.vehicleController.CurrentDirection < 0f && player.vehicleController.IsMoving;
    }
}
