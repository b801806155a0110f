/*
 * Waits up to 1 second, then rechecks every 0 to 5 seconds until CheckExplosion passes, and then
 * sends End once. Realtime waits make these delays independent of the time scale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PAIShockwave : IPickupAI
{
    public float radius = 0.25f;

    public PAIShockwave(IPickup pickup) : base(pickup)
    {

    }

    public override IEnumerator Update()
    {
        yield return new WaitForSecondsRealtime(Random.Range(0f, 1f));

        while (!CheckExplosion())
        {
            yield return new WaitForSecondsRealtime(Random.Range(0f, 5f));
        }

        pickup.Use(IPickup.UseState.End);
    }

    /// <summary>
    /// Returns true as soon as any enabled, non-immune player is farther than radius from this
    /// vehicle. With radius 0.25 the squared threshold is 0.0625, and the vehicle's own player, at
    /// distance 0, never meets it.
    /// </summary>
    bool CheckExplosion()
    {
        float distSqrThreshold = radius * radius;
        for (int i = 0; i < GameController.instance.playersEnabled.Length; ++i)
        {
            //This vehicle is immune, ignore.
            if (GameController.instance.playersEnabled[i].vehicleController.forceImmunity)
                continue;

            Vector3 vehiclePos = GameController.instance.playersEnabled[i].transform.position;
            float distSqr = (vehiclePos - this.vehicle.transform.position).sqrMagnitude;
            if (distSqr > distSqrThreshold)
            {
                return true;
            }
        }
        return false;
    }
}
