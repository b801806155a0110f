/*
 * Spawns the pickupPoint prefab at the ground hit point and flags its PickupPoint useOnce.
 */
using UnityEngine;

public class AfterdeathDropPickup : IAfterdeathAbility {
	public GameObject pickupPoint;

	public override void PerformAbility(Vector3 position) {
		GameObject go = Instantiate(pickupPoint, position, Quaternion.identity);
		go.GetComponent<PickupPoint>().useOnce = true;
	}
}
