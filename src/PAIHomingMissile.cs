/*
 * Fires homing rockets once they have locked on and the target is at least minDistance away. It
 * waits a random short delay before each shot and repeats until the pickup is gone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PAIHomingMissile : IPickupAI
{
    public float minDistance = 10;
    float sqrdist = 0;
    bool waitForDamageRedirects;
    PickupHomingRockets rockets;

    public PAIHomingMissile(PickupHomingRockets pickup) : base(pickup)
    {
        rockets = pickup;

        // Roughly one AI in four also holds fire while its target is redirecting damage.
        waitForDamageRedirects = Random.value < 0.25f;
    }

    public override IEnumerator Update()
    {
        while (pickup != null)
        {
            // Waiting continues while there is no lock, or while a redirecting target is being
            // avoided. A 1% chance per physics step adds an extra random wait.
            while ((rockets != null && !rockets.targetLocked) || (rockets != null && rockets.target && waitForDamageRedirects && rockets.target.vehicleController.redirectDamage) || Random.value < 0.01f)
            {
                yield return new WaitForFixedUpdate();
            }

            yield return new WaitForSeconds(Random.Range(0.1f, 1f));
            if (rockets == null)
            {
                break;
            }

            // The lock can be lost during the random delay, in which case the loop restarts its
            // wait.
            if (!rockets.targetLocked)
            {
                continue;
            }

            sqrdist = (this.rockets.target.transform.position - this.vehicle.transform.position).sqrMagnitude;
            // With minDistance 10, firing waits until the squared distance reaches 100, which
            // keeps a too-close target from being shot.
            while (rockets != null && rockets.target != null && sqrdist < minDistance * minDistance)
            {
                sqrdist = (this.rockets.target.transform.position - this.vehicle.transform.position).sqrMagnitude;
                yield return new WaitForFixedUpdate();
            }

            yield return Fire();
        }
    }

    /// <summary>
    /// Fire acts as a single press: Start, then End at the following end of frame.
    /// </summary>
    IEnumerator Fire()
    {
        if (rockets != null)
        {
            rockets.Use(IPickup.UseState.Start);
            yield return new WaitForEndOfFrame();

            rockets.Use(IPickup.UseState.End);
            yield return new WaitForEndOfFrame();
        }
    }
}
