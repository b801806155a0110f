/*
 * Kills the vehicle of any player whose collider enters this trigger, with the off-track damage
 * source, but only while a round is running.
 */
using System; using System.Collections; using System.Collections.Generic; using UnityEngine; [System.Obsolete("Use KillZone instead.")] public class KillPlayer: IListenToMainGameEvents
{
    private void OnTriggerEnter(Collider other)
    {
        if (GameController.instance.state != GameController.State.Round)
            return;

        PlayerObj player = other.GetComponentInParent<PlayerObj>();
        if (player != null)
        {
            player.vehicleController.Kill(DamageSource.OffTrack);
        }
    }
}
