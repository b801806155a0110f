/*
 * A consumable rocket launcher. Pressing records the charge start time, and releasing fires either
 * the fan path (after at least chargeTimeForFanFire of holding) or a single rocket.
 * FireSingleRocket spawns the rocket, assigns its owner, places it spawnOffset ahead of the center
 * or the pickup, lets ModifyProjectile adjust it, and takes one use unless told not to.
 */
using UnityEngine;

public class PickupRockets : IPickupConsumed
{
    public GameObject rocket;

    [SerializeField] private float spawnOffset;

    private float _startChargeTime = 0f;

    [SerializeField]
    private float chargeTimeForFanFire = 0.75f;

    [Tooltip("Should the rocket element spawn from the center of the vehicle")]
    public bool spawnFromCenter = false;

    /// <summary>
    /// A start time of 0.01 or less counts as "no press recorded", and then the charge time is 0.
    /// </summary>
    private float chargeTime
    {
        get{
            if(_startChargeTime > 0.01f)
            {
                return Time.time - _startChargeTime;
            }
            return 0f;
        }
    }

    protected override void OnUse(UseState state)
    {
        if(state == UseState.Start){
            _startChargeTime = Time.time;
            return;
        }
        if(state == UseState.Continued)
        {
            if(chargeTime >= chargeTimeForFanFire){
                return;
            }
        }
        if(state == UseState.End){
            if(chargeTime >= chargeTimeForFanFire)
            {
                FireRocketsInFan();
            }else{
                FireSingleRocket();
            }
            // Cleared after firing, so a release without a new Start reads a charge time of 0.
            _startChargeTime = 0f;
        }
    }

    protected void FireSingleRocket(bool decrementUse = true)
    {
        var missile = Object.Instantiate(rocket);
        missile.GetComponent<RocketController>().SetOwner(owner);
        var position = spawnFromCenter ? owner.GetAnchorPoint(PickupAnchor.Center).position : this.transform.position;
        missile.transform.position = position + this.transform.forward * spawnOffset;
        missile.transform.rotation = this.transform.rotation;

        ModifyProjectile(missile);

        if(decrementUse)
            DecrementUse();
    }

    /// <summary>
    /// Hook called after the rocket is positioned and before any use is taken; subclasses adjust
    /// the spawned object here.
    /// </summary>
    protected virtual void ModifyProjectile(GameObject rocket)
    {
    }

    void FireRocketsInFan()
    {
        FireSingleRocket(true);
        Debug.Log("Firing rockets in fan, but not implemented yet.");
    }

    public override System.Type GetLikelihoodType()
    {
        return typeof(PlayerModifierPowerupLikelihoodRockets);
    }

    protected override IPickupAI GetAIBehaviour(){
        return new PAIMines(this);
    }
}
