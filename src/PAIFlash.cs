/*
 * After 1 to 2.5 seconds, with probability chance it waits up to 10 more seconds and uses the
 * pickup once. Otherwise it dequips the pickup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PAIFlash : IPickupAI
{
    float chance = 0.85f;

    public PAIFlash(IPickup pickup, float chance) : base(pickup)
    {
        // The value passed to the constructor replaces the 0.85 default.
        this.chance = chance;
    }

    public override IEnumerator Update()
    {
        yield return new WaitForSeconds(Random.Range(1f, 2.5f));
        if (pickup != null)
        {
            if (Random.value <= chance)
            {
                yield return new WaitForSeconds(Random.Range(0f, 10f));
                pickup.Use(IPickup.UseState.Start);
            }
            else
            {
                pickup.Dequip();
            }
        }
    }
}
