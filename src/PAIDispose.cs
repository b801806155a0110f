/*
 * Gives the pickup up unused: it waits one second after equip, then dequips it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PAIDispose : IPickupAI
{
    public PAIDispose(IPickup pickup) : base(pickup)
    {

    }

    public override IEnumerator Update()
    {
        yield return new WaitForSeconds(1);
        pickup.Dequip();
    }
}
