using UnityEngine;

/// <summary>
/// Base of every pickup. The inspector copy is a template: each vehicle gets its own instantiated
/// copy through Equip, which rides on the vehicle at the anchor, and Dequip removes it again.
/// Humans drive Use from VehicleController; computer drivers through GetAIBehaviour.
/// </summary>
public abstract class IPickup : MonoBehaviour
{
	public enum UseState
	{
		Start,
		Continued,
		End
	}

	[Tooltip("Name shown for this pickup.")]
	public string displayName;
	[Tooltip("Colour of the icon on pickup points and on the car canvas.")]
	public Color displayColor = Color.white;
	[Tooltip("Icon shown on pickup points and on the car canvas.")]
	public Texture displayTexture;
	[Tooltip("Where on the vehicle the equipped pickup sits.")]
	public PickupAnchor anchor;

	IPickupAI _ai;

	/// <summary>
	/// The vehicle holding this pickup; null before Equip and after Dequip.
	/// </summary>
	public VehicleController owner { get; private set; }

	/// <summary>
	/// Equip runs right after Instantiate, before Start; the icon is shown again here for car
	/// canvases that were created in between.
	/// </summary>
	protected virtual void Start()
	{
		if (owner)
		{
			ShowIcon(true);
		}
	}

	/// <summary>
	/// A vehicle can take a pickup while it is alive and holds none.
	/// </summary>
	public virtual bool CanEquip(VehicleController vehicle)
	{
		return vehicle && vehicle.isAlive && !vehicle.hasPickup;
	}

	/// <summary>
	/// Gives this copy to the vehicle. Returns false, changing nothing, when there is no vehicle or
	/// it already holds another pickup; the caller then destroys the copy.
	/// </summary>
	public virtual bool Equip(VehicleController vehicle)
	{
		if (!vehicle || (vehicle.hasPickup && vehicle.pickup != this))
		{
			return false;
		}

		owner = vehicle;
		vehicle.OnEquip(this);

		// A vehicle without its body controller has no anchors; the pickup then rides on the vehicle.
		transform.SetParent(vehicle.bodies ? vehicle.GetAnchorPoint(anchor) : vehicle.transform, false);
		ShowIcon(true);

		OnEquip();

		// OnEquip may already have used up and dequipped the pickup.
		if (!owner)
		{
			return true;
		}

		if (vehicle.input != null && vehicle.input.isAI)
		{
			_ai = GetAIBehaviour();
			if (_ai != null)
			{
				_ai.Equip();
			}
		}
		return true;
	}

	/// <summary>
	/// Takes the pickup off its vehicle and destroys it. Safe to call more than once, which
	/// happens when a timed Invoke("Dequip") fires after another dequip.
	/// </summary>
	public void Dequip()
	{
		VehicleController vehicle = owner;
		if (!vehicle)
		{
			return;
		}

		if (_ai != null)
		{
			IPickupAI ai = _ai;
			_ai = null;
			ai.Dequip();
		}

		OnDequip();
		ShowIcon(false);

		if (vehicle.pickup == this)
		{
			vehicle.OnDequip(this);
		}
		owner = null;

		Destroy(gameObject);
	}

	/// <summary>
	/// Forwards a press state of the use button to OnUse while the pickup is held.
	/// </summary>
	public virtual void Use(UseState state)
	{
		if (!owner)
		{
			return;
		}

		OnUse(state);
	}

	protected virtual void OnUse(UseState state) { }
	protected virtual void OnEquip() { }
	protected virtual void OnDequip() { }

	/// <summary>
	/// The computer-driver logic for this pickup. Null means the pickup needs none, for pickups
	/// that use themselves when equipped.
	/// </summary>
	protected virtual IPickupAI GetAIBehaviour()
	{
		return null;
	}

	/// <summary>
	/// The PlayerModifierPowerupLikelihood type whose row sets how often this pickup is given.
	/// </summary>
	public abstract System.Type GetLikelihoodType();

	public virtual void OnVehicleCollisionEnter(Collision collision) { }
	public virtual void OnVehicleCollisionStay(Collision collision) { }
	public virtual void OnVehicleCollisionExit(Collision collision) { }

	/// <summary>
	/// Sets the alpha of this pickup's icon on the owner's car canvases, e.g. the uses or time left.
	/// </summary>
	protected void SetIconAlpha(float alpha)
	{
		if (!owner)
		{
			return;
		}

		foreach (CarCanvas canvas in OwnerCanvases())
		{
			canvas.SetCurrentPickupAlpha(alpha);
		}
	}

	void ShowIcon(bool show)
	{
		foreach (CarCanvas canvas in OwnerCanvases())
		{
			canvas.SetCurrentPickup(show ? displayTexture : null);
			if (show)
			{
				canvas.SetCurrentPickupColor(displayColor);
			}
		}
	}

	/// <summary>
	/// The owner's car canvases, one per split-screen view. Searched rather than read through
	/// CarCanvas.DoAction, which throws before the canvases have started.
	/// </summary>
	System.Collections.Generic.IEnumerable<CarCanvas> OwnerCanvases()
	{
		if (!owner || owner.player == null)
		{
			yield break;
		}

		int playerNumber = owner.player.playerNumber;
		foreach (CarCanvas canvas in FindObjectsOfType<CarCanvas>())
		{
			if (canvas.playerNumber == playerNumber)
			{
				yield return canvas;
			}
		}
	}
}
