/*
 * A rapid single-target gun built on the laser's FireRay. While use is held, it fires at fixed
 * intervals from a randomly chosen left or right barrel, with random spread, aimed at a homing
 * target when one is found. It clears hitCars before every shot so the same car can be hit again.
 * MaxHits of 1 limits each shot to the nearest car in front of any wall.
 */
using UnityEngine;

public class PickupMachineGun : PickupLaser
{
    private float _timeSinceLastBulletRocket = 0f;
    private int _currentRandomSide = 0;

    public Transform leftGunOrigin, rightGunOrigin;

    public float spreadInDegrees = 3f;
    public float intervalInSeconds = 0.015f;

    /** Given an average velocity of 30m/s -> to target a player that is 3 seconds away... is 90m.. so the rocket may spawn on top of them
     * where as they may not be close to it.
     */
    public float maxDetectDistance = 100.0f;
    
    /** The max angle that we can target in. This shouldn't be too high**/
    public float maxDetectAngle = 20f;
    private float currentModifiedAngle;
    private PlayerObj currentTarget;

    protected override void OnUse(UseState state)
    {
        // Only Continued does anything here. Start and End are ignored, and base.OnUse is not
        // called.
        if(state == UseState.Continued)
        {
            _timeSinceLastBulletRocket += Time.deltaTime;
            // At most one shot per frame. The default interval of 0.015 is shorter than a 60 fps
            // frame (about 0.0167 s), so it fires every frame at that rate.
            if(_timeSinceLastBulletRocket > intervalInSeconds){
            
                _timeSinceLastBulletRocket = 0f;
                // -1 selects the left barrel and 1 the right one, as read by rayStart.
                _currentRandomSide = UnityEngine.Random.value > 0.5f ? -1 : 1;

                var angle = UnityEngine.Random.Range(-spreadInDegrees, spreadInDegrees);
                currentModifiedAngle = angle;
                // May return null, in which case rayEnd aims straight along the pickup's forward
                // axis.
                currentTarget = HomingRocketController.FindTarget(owner.player, maxDetectAngle, maxDetectDistance);

                for(int i = 0; i < hitCars.Length; ++i)
                {
                    hitCars[i] = false;
                }
                var gameObject = FireRay();
            }
        }
    }

    protected virtual float globalAngle { get { return 0f; }}

    protected override Vector3 rayStart => _currentRandomSide == -1 ? leftGunOrigin.transform.position : rightGunOrigin.transform.position;

    protected override Vector3 rayEnd {
        get {
            // With a target, the direction runs from the pickup's position to the target's center.
            // Either way it is then turned about the up axis by the spread plus globalAngle.
            var dir = base.transform.forward * railLength;
            if(currentTarget != null){
                dir = (currentTarget.vehicleController.GetAnchorPoint(PickupAnchor.Center).position - base.transform.position);
            }
            var angle = Quaternion.AngleAxis(currentModifiedAngle + globalAngle, base.transform.up);
            dir = angle * dir;
            return rayStart + dir;
        }
    }

    protected override int MaxHits => 1;

    protected override void HandleExplosion(Explosion explosion){
        base.HandleExplosion(explosion);
        // Turns the explosion effect to face the barrel the shot came from, as rayStart still
        // reflects the side chosen for this shot.
        explosion.effect.transform.LookAt(rayStart);
    }

    public override System.Type GetLikelihoodType()
    {
        return typeof(PlayerModifierPowerupLikelihoodGun);
    }

    protected override IPickupAI GetAIBehaviour(){
        return new PAIGun(this, true);
    }
}
