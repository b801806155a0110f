/*
 * Polls at random intervals, from one physics step up to 2 seconds, for the distance between the
 * closest player and the vehicle's front anchor. Once that player is within useRange, it uses the
 * pickup once and raises the AI's aggression. OnDequip removes that aggression.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PAICowCatcher : IPickupAI
{
    public float aggression = 50;
    Stackable _stack;
    public float useRange = 30;

    public PAICowCatcher(IPickup pickup) : base(pickup)
    {

    }

    public override void OnDequip()
    {
        if (_stack != null)
        {
            this.ai.aggression.Remove(_stack);
        }
    }

    public override IEnumerator Update()
    {
        float distSqr = 0;
        // Squared distances are compared here, so a useRange of 30 means a threshold of 900.
        float rangeSqr = useRange * useRange;

        do
        {
            yield return new WaitForSeconds(Random.Range(Time.fixedDeltaTime, 2f));
            if (this.ai.ClosestPlayer != null)
            {
                distSqr = (this.ai.ClosestPlayer.transform.position - this.vehicle.GetAnchorPoint(PickupAnchor.Front).position).sqrMagnitude;
            }
            else
            {
                // With no player to aim at, the AI stops here and the pickup is not used.
                Dequip();
                yield break;
            }
        } while (pickup != null && distSqr >= rangeSqr);
        pickup.Use(IPickup.UseState.Start);

        // The returned stack handle is kept so that OnDequip can later remove exactly this
        // aggression entry.
        _stack = this.ai.aggression.Add(aggression, "Cow Catcher", -1);

        yield return new WaitForFixedUpdate();
    }
}
