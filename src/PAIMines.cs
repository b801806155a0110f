/*
 * After an initial 0.5 to 5 seconds, it repeatedly presses and releases the pickup, with Start
 * then End at the end of the frame, pausing 0.15 to 2 seconds between drops until the pickup is
 * gone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PAIMines : IPickupAI
{
    public PAIMines(IPickup pickup) : base(pickup)
    {

    }

    public override IEnumerator Update()
    {
        yield return new WaitForSeconds(Random.Range(0.5f, 5f));
        while (pickup != null)
        {
            pickup.Use(IPickup.UseState.Start);
            yield return new WaitForEndOfFrame();

            pickup.Use(IPickup.UseState.End);
            yield return new WaitForSeconds(Random.Range(0.15f, 2f));
        }
    }
}
