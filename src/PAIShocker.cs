/*
 * At random intervals of up to about 6 seconds, it checks whether the closest player is within a
 * jittered radius. It starts or continues the shock while they are, and sends End once they leave.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PAIShocker : IPickupAI
{
    bool isStarted = false;

    public float radius = 5f;
    public float deviation = 0.5f;

    public PAIShocker(PickupShocker pickup) : base(pickup)
    {
        // The radius is copied from the pickup once, so later changes to the pickup's radius are
        // not seen here.
        this.radius = pickup.radius;
    }

    public override IEnumerator Update()
    {
        yield return new WaitForSeconds(Random.Range(Time.fixedDeltaTime, 5f));
        while (pickup != null)
        {
            if (CheckRadius())
            {
                pickup.Use(isStarted ? IPickup.UseState.Continued : IPickup.UseState.Start);
                isStarted = true;
            }
            else if (isStarted)
            {
                pickup.Use(IPickup.UseState.End);
                isStarted = false;
            }

            yield return new WaitForSeconds(Random.Range(Time.fixedDeltaTime, 6f));
        }
    }

    bool CheckRadius()
    {
        if(ai.ClosestPlayer == null)
        {
            // With no player to target, the pickup is dequipped and the check reports out of
            // range.
            pickup.Dequip();
            return false;
        }

        float distSqr = (ai.ClosestPlayer.transform.position - pickup.transform.position).sqrMagnitude;

        // Each check jitters the radius by up to ±deviation. With radius 5 and deviation 0.5, r
        // falls between 2.5 and 7.5.
        float r = radius + (radius * Random.Range(-deviation, deviation));
        float rSqr = r * r;

        return distSqr <= rSqr;
    }
}
