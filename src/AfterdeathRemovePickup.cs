/*
 * Removes a pickup point near the crosshair instead of acting on the ground, and restarts the
 * cooldown only when a pickup is actually disabled.
 */
using UnityEngine;

public class AfterdeathRemovePickup : IAfterdeathAbility {

	public override void OnUse(AfterdeathController controller, Vector3 crosshairPosition) {
		RaycastHit hit;
		var allPickups = GameEventSingleton<LevelManager>.instance.GetPickupPoints();

		Ray ray = GameEventSingleton<CameraController>.instance.ScreenPointToRay(crosshairPosition);
		
		// The ray hits only the PickupPoint layer, so aiming at empty ground does nothing.
		if(Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << (int)Constants.PhysicsLayers.PickupPoint)) {
			Debug.DrawLine(ray.origin, hit.point, Color.magenta, 1f);


			// Takes the first active pickup, in list order, within 3 units horizontally of the
			// hit; height is ignored.
			PickupPoint pickup = allPickups.Find(p => {
				if(p.gameObject.activeSelf) {
					Vector3 distance = p.transform.position - hit.point;
					float groundDistance = Mathf.Sqrt(distance.x * distance.x + distance.z * distance.z);
					return groundDistance <= 3;
				} else {
					return false;
				}
				});

			if(pickup != null) {
				pickup.gameObject.SetActive(false);

				controller._lastFireTime = Time.time;
			}
		}
	}


	public override void PerformAbility(Vector3 position) {

	}
}
