/*
 * A charge weapon built on the rocket pickup. Holding grows the charge up to
 * maxHoldDurationInSeconds, colors and scales the indicator, and self-destructs on the owner after
 * being held at the cap for longer than timeBeforeSelfDestruct. Releasing fires one rocket whose
 * size, damage, color and hitpoints come from the charge, and costs uses in proportion to the hold
 * time. ModifyProjectile reads _currentHoldDuration, so End resets that value only after the
 * rocket is fired.
 */
using UnityEngine;

public class PickupPlasmaGun : PickupRockets
{
    public float maxHoldDurationInSeconds = 4f;
    public float holdDurationForOneUseInSeconds = 0.25f;
    
    public AnimationCurve damageRamp;
    public AnimationCurve sizeRamp;
    public Transform chargingIndicator;
    public Renderer chargingRenderer;
    public ParticleSystem chargingLightning;
    public float timeBeforeSelfDestruct = 1f; 

    private Vector3 normalizedChargingIndictorScale;
    
    public Gradient chargingGradient;
    public Gradient dangerGradient;
    public ExplosionOption overChargeExplosion;

    private float _currentHoldDuration = 0f;
    private float _timeAtMaxDuration = 0f;

    // Start is called before the first frame update
    protected override void Start()
    {
        base.Start();
        
        if(chargingLightning) chargingLightning.gameObject.SetActive(false);
        // Keeps only the direction of the scale (length 1); the actual size is later multiplied in
        // from sizeRamp.
        normalizedChargingIndictorScale = chargingIndicator.transform.localScale.normalized;
        chargingIndicator.transform.localScale = Vector3.zero;
    }

    protected override void OnUse(UseState state)
    {
        // Start does not call base.OnUse, so the rocket pickup's fan-charge timer is never set
        // here.
        if(state == UseState.Start){
            _currentHoldDuration = 0f;
            _timeAtMaxDuration = 0f;
            if(chargingLightning) chargingLightning.gameObject.SetActive(true);
            return;
        }

        if(state == UseState.Continued){
            // The color is taken before this frame's time is added, so t stays within 0 to 1.
            chargingRenderer.material.color = chargingGradient.Evaluate(_currentHoldDuration / maxHoldDurationInSeconds);
            _currentHoldDuration += Time.deltaTime;
            if(_currentHoldDuration > maxHoldDurationInSeconds)
            {
                // The hold time is clamped at the cap, and further frames add to the danger time
                // instead.
                _currentHoldDuration = maxHoldDurationInSeconds;
                _timeAtMaxDuration += Time.deltaTime;
                chargingRenderer.material.color = dangerGradient.Evaluate(_timeAtMaxDuration / timeBeforeSelfDestruct);
                if(_timeAtMaxDuration > timeBeforeSelfDestruct){
                    
                    // Self destruct
                    ExplosionUtil.Explode(
                        owner.GetAnchorPoint(PickupAnchor.Center).position, 
                        overChargeExplosion, 
                        null, 
                        null, 
                        owner.player, 
                        DamageSource.Explosion);

                    // No rocket is fired on self-destruct; the pickup simply dequips.
                    Dequip();
                }
            }

            // Uses grow as hold time divided by holdDurationForOneUseInSeconds; with 0.25 a 4 s hold
            // costs 16 uses.
            var usesWillBeTaken = _currentHoldDuration / holdDurationForOneUseInSeconds;
            // If the remaining uses cannot pay for the current hold, the shot is released at once.
            // For example, 3 uses and a 0.8 s hold gives a cost of 3.2, which is more than 3.
            if(GetRemainingUses() - usesWillBeTaken < 0)
            {
                Use(UseState.End);
                Dequip();
            }

            chargingIndicator.transform.localScale = normalizedChargingIndictorScale * sizeRamp.Evaluate(_currentHoldDuration / maxHoldDurationInSeconds);
            return;
        }

        if(state == UseState.End){
            // false stops FireSingleRocket from taking a use, since the cost is worked out here
            // instead.
            FireSingleRocket(false);
            var usesWillBeTaken = _currentHoldDuration / holdDurationForOneUseInSeconds;
            // The cost is at least one use, and the int cast truncates: a 0.9 s hold costs 3.6,
            // which becomes 3.
            if(usesWillBeTaken < 1) usesWillBeTaken = 1;
            DecrementUse((int)usesWillBeTaken);
            if(chargingLightning) chargingLightning.gameObject.SetActive(false);
            chargingIndicator.transform.localScale = Vector3.zero;
            _currentHoldDuration = 0f;
            return;
        }
    }

    protected override void ModifyProjectile(GameObject rocket)
    {
        base.ModifyProjectile(rocket);

        // The rocket's original scale is reduced to its direction and then sized by the charge
        // fraction.
        rocket.transform.localScale = rocket.transform.localScale.normalized * sizeRamp.Evaluate(_currentHoldDuration / maxHoldDurationInSeconds);
        var homingRocketCtrl = rocket.GetComponentInChildren<HomingRocketController>();

        var explosion = homingRocketCtrl.explosion;
        // Damage is the damageRamp value at the charge fraction, scaled by 0.4.
        explosion.maxDamage = damageRamp.Evaluate(_currentHoldDuration / maxHoldDurationInSeconds) * 0.4f ;
        homingRocketCtrl.explosion = explosion;

        var particleSystem = rocket.GetComponentInChildren<ParticleSystem>();
        var main = particleSystem.main;
        main.startColor = chargingRenderer.material.color;

        homingRocketCtrl.colorRamp = dangerGradient;
        // Hitpoints come from scale magnitude × hitpoints per unit, with a minimum of 1. For
        // example, a magnitude of 2 at 3 per unit gives 6.
        homingRocketCtrl.CurrentBouncyHitpoints = Mathf.Max(1,Mathf.FloorToInt(rocket.transform.localScale.magnitude * homingRocketCtrl.BouncyHitpointsPerScaleUnit));

        // The maximum uses the ramp at full charge (t = 1).
        homingRocketCtrl.maxPossibleHitpoints = Mathf.FloorToInt(sizeRamp.Evaluate(1) * homingRocketCtrl.BouncyHitpointsPerScaleUnit);
    }

    public override System.Type GetLikelihoodType()
    {
        return typeof(PlayerModifierPowerupLikelihoodPlasmaBalls);
    }
}
