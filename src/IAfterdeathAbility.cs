/*
 * Base for afterdeath abilities: OnUse casts a ray from the crosshair onto the ground plane and,
 * on a hit, calls PerformAbility there and restarts the controller's cooldown.
 */
using UnityEngine;

public abstract class IAfterdeathAbility : MonoBehaviour {

	public AfterdeathController controller;

	public PlayerObj owner {
		get {
			return controller.player;
		}
	}

	public virtual void OnUse(AfterdeathController controller, Vector3 crosshairPosition) {
		Ray ray = GameEventSingleton<CameraController>.instance.ScreenPointToRay(crosshairPosition);
		Debug.DrawLine(ray.origin, ray.origin + (ray.direction * 100f), Color.magenta, 1f);

		RaycastHit hit;
		if(Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << (int)Constants.PhysicsLayers.GroundPlane)) {
			// Set first so that owner and controller are valid inside PerformAbility.
			this.controller = controller;
			PerformAbility(hit.point);

			controller._lastFireTime = Time.time;
		}
	}

	public abstract void PerformAbility(Vector3 position);
}
