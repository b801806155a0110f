/*
 * Powerup that, while in use, adds an effect stack entry to every other enabled player's vehicle
 * within a radius, damages those vehicles each frame and draws a jittering line to them.
 * FixedUpdate spends the duration and keeps the dictionary of affected vehicles in step with
 * distance. Update reads that dictionary to draw the line and deal damage. Ending use, or
 * dequipping when the duration runs out, removes each stack entry the pickup added.
 */
using System;
using System.Collections.Generic;
using InControl;
using UnityEngine;

public class PickupShocker : IPickup
{
	[Header("Visuals")]
	[Tooltip("The line renderer used to represent shocking")]
	public LineRenderer lineRenderer;

	[Tooltip("The origin point of the shocker line renderer")] 
	public Transform shockOrigin;

	[Header("Debug")]
	[Tooltip("Is the pickup currently being used?")] [SerializeField] [Readonly] bool _beingUsed;

	[Header("Properties")]
    [Tooltip("Duration in seconds that this item can be used for")]
    public float duration = 2f;
    [Tooltip("Damage per second that is delt to cars within the shock radius")]
    public float damageRate = 5f;
    [Tooltip("Damage per second that is delt to shields")]
    public float damageRateShielded = 15f;
    [Tooltip("Radius vehicles have to be within to be shocked")]
    public float radius = 10f;
    [Tooltip("The type of effect")]
    public EffectStackType type = EffectStackType.Handling;
    [Tooltip("The amount to effect the vehicle by")]
    public float amount = 10f;

	/// <summary>
	/// Maps each affected vehicle to the stack entry added to it, so that exact entry can be
	/// removed when the vehicle leaves range or use ends.
	/// </summary>
	Dictionary<VehicleController, Stackable> _stackmap = new Dictionary<VehicleController, Stackable>(8);

	public override Type GetLikelihoodType()
	{
		return typeof(PlayerModifierPowerupLikelihoodShocker);
	}

	protected override IPickupAI GetAIBehaviour()
	{
		return new PAIShocker(this);
	}

	protected override void OnDequip()
	{
		OnUseEnd();
	}

	protected override void OnUse(UseState state)
	{
		base.OnUse(state);

		switch(state)
		{
			case UseState.Start:
				OnUseStart();
				break;
			case UseState.End:
				OnUseEnd();
				break;
		}
	}

	void OnUseStart()
	{
		// Starting again while already active first removes the existing entries, so no vehicle
		// keeps a stale one.
		if (_beingUsed)
		{
			OnUseEnd();
		}
		_beingUsed = true;
	}

	void OnUseEnd()
	{
		_beingUsed = false;
		foreach (KeyValuePair<VehicleController, Stackable> item in _stackmap)
		{
			item.Key.effects[type].Remove(item.Value);
		}
		_stackmap.Clear();
	}

	public void FixedUpdate()
	{
		if(!_beingUsed) { return; }

		// Duration drains only while in use and is never restored here, so separate presses share
		// the same total time.
		duration -= Time.fixedDeltaTime;
		if (duration <= 0f)
		{
			Dequip();
			return;
		}

		// Comparing squared distances avoids a square root: with radius 10, a vehicle 9 units away
		// gives 81 <= 100 and is shocked.
		float r2 = radius * radius;
        for(int i = 0; i < GameController.instance.playersEnabled.Length; i++)
        {
            var listener = GameController.instance.playersEnabled[i];
            VehicleController vehicle = listener.vehicleController;
			
			if (vehicle == owner) { continue; }

			float dist = (vehicle.transform.position - transform.position).sqrMagnitude;
			if(dist <= r2)
			{
				if (!_stackmap.ContainsKey(vehicle))
				{
					// Immune vehicles still get an entry, with value 0, so they are tracked and
					// drawn to but not affected.
					var s = vehicle.effects[type].Add(!vehicle.forceImmunity ? amount : 0f, owner.name + " - Shocker");
					_stackmap.Add(vehicle, s);
				}
				// The value is rewritten every step, so a change in immunity takes effect while
				// the vehicle stays in range.
				_stackmap[vehicle].value = !vehicle.forceImmunity ? amount : 0f;
			}
			else
			{
				if (_stackmap.TryGetValue(vehicle, out Stackable stack))
				{
					vehicle.effects[type].Remove(stack);
					_stackmap.Remove(vehicle);
				}
				continue;
			}

			
		}
	}

	private void Update()
	{
		float range = !_beingUsed ? 0f : 0.02f;
		
		// The line always has 8 points. Index 0 is the origin, then comes one point per affected
		// vehicle, and the rest are scattered around the origin.
		if(lineRenderer.positionCount != 8) { lineRenderer.positionCount = 8; }
		lineRenderer.endColor = lineRenderer.startColor = owner.player.Color;
		int index = 0;
		lineRenderer.SetPosition(index++, shockOrigin.position);
		foreach (VehicleController veh  in _stackmap.Keys)
		{
			lineRenderer.SetPosition(index++, Randomise(veh.GetAnchorPoint(PickupAnchor.Center).position, range));
			// Damage is scaled by frame time so it acts as a per-second rate: at 60 fps an
			// unshielded vehicle takes 5/60, about 0.083, per frame.
			float dmg = !veh.redirectDamage ? damageRate : damageRateShielded;
			veh.Damage(dmg * Time.deltaTime, DamageSource.OtherPlayer, owner.player);
		}
		for (int i = index; i < lineRenderer.positionCount; i++)
		{
			// Spare points jitter by range*100, which is 2 units while in use. When idle, range is
			// 0 and Randomise returns the origin unchanged.
			lineRenderer.SetPosition(i, Randomise(shockOrigin.position, range*100f));
		}
	}

	Vector3 Randomise(Vector3 vector, float amount=0.01f)
	{
		if(amount == 0f)
		{
			return vector;
		}
		return new Vector3(vector.x + UnityEngine.Random.Range(-amount,amount), vector.y + UnityEngine.Random.Range(-amount, amount), vector.z + UnityEngine.Random.Range(-amount, amount));
	}
}
