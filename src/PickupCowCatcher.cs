/*
 * A timed grill that stays hidden and non-colliding after equip; when use starts it shows the
 * grill, scales it up from zero over half a second and turns its colliders back on. While a
 * trigger collider overlaps another rigidbody, it applies an upward impulse scaled by that body's
 * mass. It skips the ground plane, its own vehicle and force-immune vehicles, and records the
 * owner as the last cow-catcher attacker of any vehicle it hits.
 */
using UnityEngine;

public class PickupCowCatcher : IPickupTimed
{
	public Renderer grillRenderer;
	public Transform grillPiviot;
	[SerializeField] Collider[] _colliders;
	public float force = 5f;

	[SerializeField] bool _showRays = true;

	protected override void OnEquip()
	{
		if (grillRenderer)
		{
			grillRenderer.enabled = false;
		}

		// Gathers every child collider here so OnUse re-enables exactly the set that was switched
		// off.
		_colliders = GetComponentsInChildren<Collider>();
		for (int i = 0; i < _colliders.Length; i++)
		{
			_colliders[i].enabled = false;
		}
	}

	protected override void OnUse(IPickup.UseState state)
	{
        if (state != IPickup.UseState.Start) return;

        base.OnUse(state);

		if (grillRenderer)
		{
			grillRenderer.enabled = true;
		}

		if (grillPiviot)
		{
			var shrink = grillPiviot.gameObject.AddComponent<ShrinkDestroy>();
			shrink.destroyGameObject = false;
			shrink.playOnAwake = false;
			shrink.duration = 0.5f;
			shrink.useGlobalsCurve = true;
			shrink.Play(Vector3.zero, Vector3.one);
		}

		for (int i = 0; i < _colliders.Length; i++)
		{
			_colliders[i].enabled = true;
		}
	}

	public void OnTriggerStay(Collider other)
	{
		if (other.gameObject.layer == LayerMask.NameToLayer("GroundPlane"))
		{
			return;
		}

		var other_rb = other.GetComponentInParent<Rigidbody>();

		if (!other_rb)
		{
			return;
		}

		var vehicle = other.GetComponentInParent<VehicleController>();
		if (vehicle && vehicle == owner)
		{
			return;
		}

        if (vehicle && vehicle.forceImmunity)
        { return; }

		var contact_point = other.ClosestPointOnBounds(transform.position);
		var up = Vector3.up;
		// Scaling by mass makes the velocity change equal force for any body, e.g. force 5 lifts a
		// 1000 mass car and a 10 mass crate both by 5 units per second.
		var total = up * other_rb.mass * force;
		other_rb.AddForceAtPosition(total, contact_point, ForceMode.Impulse);

		if (_showRays)
		{
			Debug.DrawRay(contact_point, total, Color.blue, Time.fixedDeltaTime);
		}

        if (vehicle)
            vehicle.player.trophyTrackingStatsThisSession.lastCowCatcherAttacker = owner.player;
	}

    public override System.Type GetLikelihoodType()
    {
        return typeof(PlayerModifierPowerupLikelihoodCowCatcher);
    }
    protected override IPickupAI GetAIBehaviour()
	{
		return new PAICowCatcher(this);
	}
}
