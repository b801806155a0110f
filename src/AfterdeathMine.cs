/*
 * Drops a land mine at the ground hit point, owned by the controlling player's vehicle.
 */
using UnityEngine;

public class AfterdeathMine : IAfterdeathAbility {
	public LandMine mine;

	public override void PerformAbility(Vector3 position) {
		LandMine instance = Instantiate(mine, position, Quaternion.identity);
		if(instance == null) {
			Debug.LogError("Failed to instantiate the effect!");
			return;
		}
		instance.SetOwner(owner.vehicleController);
	}
}
