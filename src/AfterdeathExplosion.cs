/*
 * Places a delayed explosion effect at the ground hit point.
 */
using UnityEngine;


public class AfterdeathExplosion : IAfterdeathAbility {
	public AfterdeathEffectExplosion effectPrefab;
	public ExplosionOption explosion;
	
	public override void PerformAbility(Vector3 position) {
		AfterdeathEffectExplosion instance = Instantiate(effectPrefab, position, Quaternion.identity);
		if(instance == null) {
			Debug.LogError("Failed to instantiate the effect!");
			return;
		}
		// The controller's chargeSpeed becomes the delay in seconds, and the owner is the
		// controller's player, who gets credit for kills.
		instance.StartDetontation(explosion, owner, controller.chargeSpeed);
	}
}
