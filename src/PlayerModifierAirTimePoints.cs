/*
 * Awards a grouped point for each second of air time. Each call adds the frame time while the
 * vehicle is above the track, not grounded, and its ground hit is more than its scaled height plus
 * wheel height plus 1 away.
 */
using UnityEngine;

public class PlayerModifierAirTimePoints : PlayerModifierPointsTracker
{
    protected override Mode mode => Mode.Grouped;
    protected override float interval => 0f;

    protected override bool AwardPoints(PlayerObj player = null)
    {
        float height = player.transform.localScale.y + player.vehicleController.wheels.height;

        if (player.vehicleController.aboveTrack && !player.vehicleController.isGrounded && player.vehicleController.downHit.distance > height + 1f)
        {
            player.statistics.airTimeThisRound += Time.deltaTime;
        }

        // Reaching 1 resets the counter to zero rather than subtracting 1, so any excess over the
        // second is dropped.
        if (player.statistics.airTimeThisRound >= 1f)
        {
            player.statistics.airTimeThisRound = 0f;
            return true;
        }

        return false;
    }
}
