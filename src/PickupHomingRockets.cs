/*
 * A consumable rocket launcher that tracks the nearest living opponent while equipped and fires a
 * homing rocket when use ends. Every frame Update calls UpdateTargetToClosest, which picks or
 * keeps a target and draws an aiming line from the anchor to it. It also slides a ball along that
 * line as targeted time grows; once that time exceeds requiredTargettedTime the target counts as
 * locked and the line and ball switch material. A rocket fired while locked is handed the target,
 * otherwise its target is left unset.
 */
using System;
using UnityEngine;

public class PickupHomingRockets : IPickupConsumed
{
    public GameObject rocket;
    public bool timerResetsOnNewTarget = true;
    public float maxDetectDistance = 50f;
    public float maxDetectAngle = 45;
    public float maxDetectAngleWhileLockedOn = 60;
    public float requiredTargettedTime = 2;

    public GameObject aimingLinePrefab;
    public GameObject aimingLineBallPrefab;
    public Transform yawTransform;
    public Transform pitchTransform;
    public Color notYetTargettedColour;
    public Color targettedColour;
    public Material notYetTargettedMat;
    public Material targettedMat;

    public bool targetCanChangeOnceLockedOn;
    public Transform laserAnchorPoint;

    LineRenderer lineRenderer;
    Transform ball;
    Renderer ballRenderer;

    bool isEqupped;
    bool previousLockedOnState = true;
    PlayerObj _target;
    PlayerObj previousTarget;

	Vector3[] positions;

    float currentTargettedTime;
    bool _isLockedOn;

    [SerializeField] float spawnOffset;

    float _startChargeTime;
    [SerializeField]
    float chargeTimeForFanFire = 0.75f;

    private Vector3 start
    {
        get
        {
            // Falls back to the owner's Center anchor when no laser anchor is assigned.
            return laserAnchorPoint ? laserAnchorPoint.position : owner.GetAnchorPoint(PickupAnchor.Center).transform.position;
        }
    }

    private Vector3 EndPoint(PlayerObj other)
    {
        return other.vehicleController.GetAnchorPoint(PickupAnchor.Center).position;
    }

    private float chargeTime
    {
        get
        {
            // A start time of 0 means not charging, and the 0.01 threshold treats it as such; e.g.
            // charging began at 12.0 and now is 12.5 gives 0.5.
            if (_startChargeTime > 0.01f)
                return Time.time - _startChargeTime;
            return 0f;
        }
    }

    public bool targetLocked
    {
        get
        {
            return _isLockedOn;
        }
    }
    public PlayerObj target
    {
        get
        {
            return _target;
        }
    }

    protected override void OnUse(IPickup.UseState state)
    {
        base.OnUse(state);

        if (state == UseState.Start)
        {
            // Start only records when charging began; the rocket is fired on End, after which the
            // charge start is cleared back to zero.
            _startChargeTime = Time.time;
        }

        if (state == UseState.End)
        {
            FireSingleRocket();
            _startChargeTime = 0f;
        }
    }

    void FireSingleRocket()
    {
        GameObject rocketInstance = Instantiate(rocket);
        HomingRocketController rocketController = rocketInstance.GetComponent<HomingRocketController>();

        rocketController.SetOwner(owner);
        // Only a locked target is passed on; a target still being acquired is not.
        if (_isLockedOn)
            rocketController.target = _target;

        // Spawns spawnOffset units ahead of the pickup, facing the same way.
        rocketInstance.transform.position = transform.position + transform.forward * spawnOffset;
        rocketInstance.transform.rotation = transform.rotation;

        // Each fired rocket spends one use.
        DecrementUse();
    }

    public override Type GetLikelihoodType()
    {
        return typeof(PlayerModifierPowerupLikelihoodHomingMissile);
    }

    protected override IPickupAI GetAIBehaviour()
    {
        return new PAIHomingMissile(this);
    }

    protected override void OnEquip()
    {
        base.OnEquip();

        // set up our line renderer stuff
        var line = Instantiate(aimingLinePrefab, transform);

        // UpdateTargetToClosest uses the line and ball renderers every frame, so they must exist
        // before isEqupped is set below.
        lineRenderer = line.GetComponent<LineRenderer>();

        var ballInstantiated = Instantiate(aimingLineBallPrefab, transform);
        ball = ballInstantiated.transform;
        ballRenderer = ball.GetComponent<Renderer>();
        ballRenderer.material = notYetTargettedMat;

        // Update does nothing until this flag is set.
        isEqupped = true;
    }

    protected override void OnDequip()
    {
        base.OnDequip();

        if (lineRenderer != null)
        {
            Destroy(lineRenderer.gameObject);
        }
        isEqupped = false;
    }

    void Update()
    {
        if (!isEqupped)
            return;
        
        UpdateTargetToClosest();

        if (_target != null)
        {
            if (yawTransform)
            {
                // Yaw aims at the target flattened to the yaw pivot's height so it turns only
                // horizontally; pitch then looks straight at the target.
                var yawPos = _target.transform.position;
                yawPos.y = yawTransform.position.y;
                yawTransform.LookAt( yawPos );
            }

            if (pitchTransform)
            {
                var pitchPos = _target.transform.position;
                pitchTransform.LookAt( pitchPos );
            }
        }
    }

    void UpdateTargetToClosest()
    {
        // we already have a lock before we use. 
        // we only change the target if it goes out of range / sight
        if (!_isLockedOn || targetCanChangeOnceLockedOn)
        {
            // Without a lock, or when switching is allowed, the target is rebuilt from scratch
            // every frame.
            _target = null;
        }
        else if (_isLockedOn && _target != null)
        {
            var diff = _target.transform.position - transform.position;
            // Compared directly with maxDetectDistance.
            var distance = diff.magnitude;

            // A held lock survives while the target stays inside the wider lock angle and within
            // maxDetectDistance of its transform; the scan below measures to its Center anchor
            // instead.
            if (AngleIsBetween(_target, maxDetectAngleWhileLockedOn) == false ||
                distance > maxDetectDistance)
            {
                _target = null;
            }
        }

        // A closer player in range and inside the normal cone replaces the target, unless a lock
        // is held and switching is disabled.
        var closestDistance = (_isLockedOn && !targetCanChangeOnceLockedOn && _target != null) ? 0f : float.MaxValue;
        // With a kept lock the best distance starts at 0, so every candidate fails the dist >=
        // closestDistance test and the loop cannot replace the target.
        for (int i = 0; i < GameController.instance.playersEnabled.Length; i++)
        {
            var other = GameController.instance.playersEnabled[i];

            // Skips dead players and the owner's own player.
            if (!other.isAlive || other == owner.player)
                continue;

            var diff = EndPoint(other) - transform.position;
            var dist = diff.magnitude;

            // Both tests are strict: a player at exactly maxDetectDistance is out of range, and on
            // a tie the earlier player in playersEnabled wins.
            if (dist >= maxDetectDistance || dist >= closestDistance)
                continue;

            if (!AngleIsBetween(other, maxDetectAngle))
                continue;

            _target = other;
            closestDistance = dist;
        }

        // Allocated once and reused every frame for the line's two points.
        if (positions == null)
		{
			positions = new Vector3[2];
		}

		positions[0] = start;

        if (_target == null)
        {
            // With no target the end point lies maxDetectDistance straight ahead, though the line
            // and ball are hidden.
            positions[1] = transform.position + transform.forward * maxDetectDistance;

            currentTargettedTime = 0f;
            ballRenderer.enabled = false;
            lineRenderer.enabled = false;
        }
        else
        {
            positions[1] = EndPoint(_target);

            // Targeted time grows only while something is targeted and drops to zero the moment
            // nothing is.
            currentTargettedTime += Time.deltaTime;
            ballRenderer.enabled = true;
            lineRenderer.enabled = true;
        }

        lineRenderer.SetPositions(positions);

        // When the target changes, the timer restarts, so the new target must be held for the full
        // requiredTargettedTime again.
        if (timerResetsOnNewTarget)
        {
            if (_target != previousTarget)
            {
                currentTargettedTime = 0;
            }
        }

        // Strictly greater: with requiredTargettedTime 2, a target held exactly 2.0 is not yet
        // locked.
        _isLockedOn = currentTargettedTime > requiredTargettedTime;

        //-- lock state has changed --//
        if (_isLockedOn != previousLockedOnState)
        {
            if(_isLockedOn)
            {
                lineRenderer.material = targettedMat;
                ballRenderer.material = targettedMat;
            }
            else
            {
                lineRenderer.material = notYetTargettedMat;
                ballRenderer.material = notYetTargettedMat;
            }
        }

        // The ball moves from start toward the target as time builds, e.g. 1 of 2 seconds puts it
        // halfway; Lerp clamps it at the target once past the lock time.
        ball.position = Vector3.Lerp(positions[0], positions[1], currentTargettedTime / requiredTargettedTime);

        previousLockedOnState = _isLockedOn;
        previousTarget = _target;
    }

    bool AngleIsBetween(PlayerObj other, float checkAngle)
    {
        // Compares headings on the horizontal XZ plane only, in degrees; 57.29578 converts radians
        // to degrees.
        Vector3 direction = EndPoint(other) - transform.position;
        float targetAngle = Mathf.Atan2(direction.z, direction.x) * 57.29578f;

        Vector3 facing = transform.forward;
        float facingAngle = Mathf.Atan2(facing.z, facing.x) * 57.29578f;

        // The second test covers wrap-around: facing 170 and target -170 differ by 340, which
        // exceeds 360 - 45 = 315, so the target counts as inside a 45 degree cone.
        return Mathf.Abs(facingAngle - targetAngle) < checkAngle 
            || Mathf.Abs(facingAngle - targetAngle) > (360f - checkAngle);
    }
}
