/*
 * Base class for pickup AI. Equip runs the subclass's Update coroutine on the owning vehicle, and
 * Dequip stops that coroutine before calling the OnDequip hook.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class IPickupAI
{
    Coroutine _updateloop;

    VehicleInputAI _ai;
    IPickup _pickup;

    public IPickupAI(IPickup pickup)
    {
        this._pickup = pickup;
        // The pickup must already have an owner vehicle with a player when this runs, because the
        // AI is read through that chain.
        this._ai = pickup.owner.player.ai;
    }

    public IPickup pickup
    {
        get { return _pickup; }
    }

    public abstract IEnumerator Update();

    public VehicleInputAI ai { get { return _ai; } }
    public VehicleController vehicle { get { return _pickup.owner; } }
    public PlayerObj player { get { return _pickup.owner.player; } }

    public void Equip()
    {
        // The coroutine runs on the vehicle, so it lives only as long as that vehicle.
        _updateloop = vehicle.StartCoroutine(Update());
        OnEquip();
    }

    public void Dequip()
    {
        if (_updateloop != null)
        {
            vehicle.StopCoroutine(_updateloop);
        }

        OnDequip();
    }

    public virtual void OnEquip() { }
    public virtual void OnDequip() { }
}
