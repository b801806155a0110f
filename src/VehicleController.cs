/*
 * Drives a car each physics step and resolves its damage, death and respawn state.
 * UpdateVehicleController casts two rays down at the ground layer. When the car is grounded, stick
 * input becomes steering, throttle and braking, written straight into the rigidbody velocity. In
 * the air it only adds extra downward pull. A tilt timer then eases a long-tipped car back
 * upright. Damage passes through a per-frame buffer that keeps the largest hit, and Update flushes
 * it through DamageImmediate, which can divert it to a shield pickup or call Kill. Kill hands out
 * trophies and kill credit, spawns debris, and passes the car to the respawn manager.
 * BeginRespawn, EndRespawn and PostRespawn set and clear isRespawning, which blocks damage and
 * deathline kills in between.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Awake caches this EffectStack into _effects; each grounded step reads steering noise,
/// acceleration, top speed and grip from it.
/// </summary>
[RequireComponent(typeof(EffectStack))]
/// <summary>
/// Handles the vehicle's mechanics. In particular, acceleration, steering and rolling (being upside down).
/// </summary>
public class VehicleController : IListenToMainGameEvents, IDamagable
{
    /// <summary>
    /// Holds the four wheel transforms, which are moved for scale and steering, and their
    /// WheelColliders, which FindColliders fills from the same objects.
    /// </summary>
    [System.Serializable]
    public class WheelAnchors
    {
        public Transform frontLeft;
        public Transform frontRight;
        public Transform backLeft;
        public Transform backRight;

        public WheelCollider frontLeftCollider;
        public WheelCollider frontRightCollider;
        public WheelCollider backLeftCollider;
        public WheelCollider backRightCollider;

        /// <summary>
        /// Front-wheel yaw in degrees at full left and at full right input; SetSteering
        /// interpolates between these two.
        /// </summary>
        public float angleLeft = -20;
        public float angleRight = 20;

        /// <summary>
        /// Multiplied by the current scale to give height, which UpdateVehicleController adds to
        /// the car's y scale as the grounded distance limit.
        /// </summary>
        public float baseHeight = 0.5f;
        /// <summary>
        /// Scaled by SetScale to set how far each wheel sits from the centre on local x.
        /// </summary>
        public float baseDepth = 0.5f;

        [SerializeField, Readonly]
        private float _scale = 1;

        /// <summary>
        /// Example: baseHeight 0.5 at scale 2 gives 1.
        /// </summary>
        public float height { get { return baseHeight * _scale; } }

        public void SetActive(bool state)
        {
            frontLeft.gameObject.SetActive(state);
            frontRight.gameObject.SetActive(state);
            backLeft.gameObject.SetActive(state);
            backRight.gameObject.SetActive(state);
        }

        /// <summary>
        /// Scales all four wheels uniformly and pushes them sideways so larger wheels sit further
        /// out. Left wheels go to x = -offset and right wheels to +offset; y and z stay as they
        /// were. Example: scale 2 with baseDepth 0.5 gives offset 2 * 0.5 + 1 = 2.
        /// </summary>
        public void SetScale(float scale)
        {
            _scale = scale;

            Vector3 scalev = Vector3.one * _scale;
            float offset = scale * baseDepth + 1;

            frontLeft.localScale = scalev;
            frontRight.localScale = scalev;
            backLeft.localScale = scalev;
            backRight.localScale = scalev;

            Vector3 localPos = frontLeft.localPosition;
            localPos.x = -offset;
            frontLeft.localPosition = localPos;

            localPos = frontRight.localPosition;
            localPos.x = offset;
            frontRight.localPosition = localPos;

            localPos = backLeft.localPosition;
            localPos.x = -offset;
            backLeft.localPosition = localPos;

            localPos = backRight.localPosition;
            localPos.x = offset;
            backRight.localPosition = localPos;
        }

        /// <summary>
        /// Maps input -1..1 onto 0..1 for Slerp: -1 gives angleLeft, 0 the midpoint (0 degrees with
        /// the defaults -20 and 20), and 1 gives angleRight. Quaternion.Slerp clamps its parameter,
        /// so input beyond the range holds at the limits. Only the front wheels turn, and both get
        /// the same rotation.
        /// </summary>
        public void SetSteering(float angle)
        {
            Quaternion left = Quaternion.Euler(0, angleLeft, 0);
            Quaternion right = Quaternion.Euler(0, angleRight, 0);
            Quaternion handling = Quaternion.Slerp(left, right, (angle + 1) / 2);

            frontLeft.localRotation = handling;
            frontRight.localRotation = handling;
        }

        /// <summary>
        /// Replaces any inspector-assigned colliders with those found on the wheel transforms;
        /// Awake calls this once.
        /// </summary>
        public void FindColliders()
        {
            frontLeftCollider = frontLeft.GetComponent<WheelCollider>();
            frontRightCollider = frontRight.GetComponent<WheelCollider>();
            backLeftCollider = backLeft.GetComponent<WheelCollider>();
            backRightCollider = backRight.GetComponent<WheelCollider>();
        }
    }

    public WheelAnchors wheels;
    public SkidmarkController skidmarks;
    private EffectStack _effects;

    public StickyBomb attachedBomb;

    public OnCarCanvas onCarCanvas;
    public ExplosionOption deathExplosion;
    public GameObject deathVisuals;
    public GameObject deathLineVisuals;
    /// <summary>
    /// Impulse given to each detached wheel in InstantiateDeathVisuals, aimed at this player's
    /// camera.
    /// </summary>
    public float deathWheelForce = 250f;
    public GameObject deathWheelPrefab;
    public DeathEffect deathEffect;
    public float deadVehicleMassFactor = 0.5f;
    /// <summary>
    /// While true, grounded steps skip the scripted yaw and zero the velocity; OnRoundStart sets it
    /// back to false.
    /// </summary>
    public bool overrideToBeStationary = false;

    /// <summary>
    /// Resolved through player on every access, so it follows whichever body set the player
    /// currently holds.
    /// </summary>
    public VehicleBodyController bodies { get { return player.vehicleBodies; } }
    public EffectStack effects { get { return _effects; } }

    [SerializeField, Readonly]
    private float _rideHeight = 0;
    public float rideHeight { get { return _rideHeight; } }

    /// <summary>
    /// Health restored by EndRespawn through SetHealth.
    /// </summary>
    [Readonly]
    public float initialHealth;
    [SerializeField, Readonly]
    private float __health = 100;
    private float _health { get { return __health; } set { __health = value; } }
    public float health { get { return _health; } }

    /// <summary>
    /// Death is defined only by health: zero or below counts as dead.
    /// </summary>
    public bool isAlive { get { return _health > 0; } }
    /// <summary>
    /// Set by BeginRespawn and cleared by PostRespawn or AbortRespawn. While it is set, Damage,
    /// DamageImmediate and Kill return early, and FixedUpdate skips the deathline check.
    /// </summary>
    public bool isRespawning = false;
    public bool isAliveOrRespawning { get { return isAlive || isRespawning; } }

    /// <summary>
    /// Largest hit registered since the last flush, with its source and owner; ApplyFrameDamage
    /// consumes and resets all three. BeginRespawn, EndRespawn and SetHealth zero the amount, which
    /// drops any pending hit.
    /// </summary>
    private float _frameDamage = 0;
    private DamageSource _frameDamageSource = DamageSource.OtherPlayer;
    private PlayerObj _frameDamageOwner = null;

    /// <summary>
    /// Set by OnEquip and cleared by OnDequip; hasPickup tests it for null.
    /// </summary>
    IPickup _pickup;
    public bool hasPickup { get { return _pickup != null; } }
    public IPickup pickup { get { return _pickup; } }

    /// <summary>
    /// Applied in OnCollisionEnter after the impact is divided by this car's mass.
    /// </summary>
    public float collisionDamageConst;

    [Tooltip("Resistences the vehicle has to different types of damage.")]
    public DamageResistances resistances;
    /// <summary>
    /// When true, DamageImmediate leaves health unchanged but still records statistics and the
    /// damage flash. Other cars also skip their bounce damage when they hit this car.
    /// </summary>
    public bool isInvincible = false;

    /// <summary>
    /// The new modifier hides an inherited member of the same name; Awake assigns it from
    /// GetComponent.
    /// </summary>
    public new Rigidbody rigidbody;
    public PlayerObj player;
    public TrailerSpawner trailerSpawner;
    public SpeedModeController speedModeController;

    // -------------------

    public IVehicleInput input
    {
        get {
            return (player.playerIsAI ? (IVehicleInput)player.ai : binding);
        }
    }       //Player's input.
    VehicleInputBinding binding;

    /// <summary>
    /// Soft cap, scaled by the speed effect; see the speed cap in UpdateVehicleController.
    /// </summary>
    public float maxSpeed = 10;                         //The maximum speed the vehicle can go.
    /// <summary>
    /// Degrees of yaw per sixtieth of a second at full steering, applied regardless of current
    /// speed.
    /// </summary>
    public float baseSteering = 12.34f;                         //The maximum steering the vehicle can do at an specific speed.
    public float baseAcceleration = 10;                 //How fast the vehicle accelerates.
    /// <summary>
    /// Share of the new velocity aimed along the car's nose, multiplied by the grip effect; the
    /// remainder follows the previous direction of travel.
    /// </summary>
    public float baseGrip = .95f;
    /// <summary>
    /// Written to rigidbody.centerOfMass in EnableVehicle, and drawn as a gizmo relative to the
    /// transform.
    /// </summary>
    public Vector3 centerOfGravity = Vector3.zero;
    /// <summary>
    /// Off and OffNoBrakes leave throttle to the stick; other values force forward throttle.
    /// Braking runs only under Off and OnWithBrakes.
    /// </summary>
    public PlayerModifierConstantAcceleration.ConstantAcceleration constantAcceleration;

    public bool enableRollPrevention = true;            //Prevents the vehicle from flipping sideways. If this is false the vehicle might get stuck upside down regardless of the modifiers.
    public bool enableAutoRollPrevention = true;        //Calculates an angle above which there's a good chance the vehicle has flipped and will be stuck if it doesn't reset automatically.

    public float timeBeforeFlipping = 1.0f;             //How long the player has to be flipped before it's actually considered an issue.
    /// <summary>
    /// Subtracted from velocity each grounded step as a velocity change, not a force; doubled while
    /// airborne.
    /// </summary>
    public float downForce = 1.5f;                      //How much does the vehicle falls to the ground. Should be low if the terrain has . or ,.

    /// <summary>
    /// Changes only when velocity lies close to the nose or tail axis, or when the car is nearly
    /// stopped, so brief sideways slides keep the previous value.
    /// </summary>
    [Readonly]
    public bool isGoingForward = true;                  //Whether the vehicle is charging forward or going backwards.

    [SerializeField, Readonly]
    private bool _isGrounded = false;
    /// <summary>
    /// Result of the ray along the car's own down axis; downHit comes from the world-down ray. Both
    /// keep their last values while the car is dead.
    /// </summary>
    public RaycastHit groundHit;
    public bool isGrounded { get { return _isGrounded; } }

    [SerializeField, Readonly]
    private bool _aboveTrack = false;
    public RaycastHit downHit;
    public bool aboveTrack { get { return _aboveTrack; } }

    [Range(0.0f, 2f)]
    public float emission = 0.5f;                       //Intensity of light of the vehicle's body.

    public float maxAngleToAdjust = 5;                  //Maximum angle the vehicle's sprites can adjust to match the terrain.
    /// <summary>
    /// Roll or pitch further than this many degrees from level makes timeFlipped count up.
    /// </summary>
    public float angleToStartAdjusting = 5;             //Minimum angle the vehicle needs to be before the sprites start adjusting.
    /// <summary>
    /// Once flipping is needed, RollPrevent keeps running until roll and pitch are both within this
    /// many degrees of level.
    /// </summary>
    public float angleToStopAdjusting = 10;             //Minimum angle before the sprites stop adjusting.

    /// <summary>
    /// Accumulates fixed time while tilted past angleToStartAdjusting; returns to 0 as soon as the
    /// car is level again.
    /// </summary>
    public float timeFlipped = 0;                       //How long the vehicle has been upside down.
    private bool needsFlipping = false;                 //Whether the vehicle needs flipping or not.

    /// <summary>
    /// Replaces the throttle with 1 or -1 matching isGoingForward, before the near-stop check.
    /// </summary>
    public bool forceAcceleration = false;              //Whether the vehicle will be forced to accelerate or not (regardless of input).

    /// <summary>
    /// With a pickup held, DamageImmediate casts it to PickupShield and sends the whole hit there
    /// instead of to health.
    /// </summary>
    public bool redirectDamage = false;
    public bool forceImmunity = false;

    public float CurrentDirection { get { return currentDirection; } }
    public float CurrentSpeed { get { return currentSpeed; } }

    // -- ABilities --
    public float CurrentAcceleration { get { return currentAcceleration; } }

    /// <summary>
    /// Uses the same 1 unit per second threshold as the near-stop check in UpdateVehicleController.
    /// </summary>
    public bool IsMoving { get { return CurrentSpeed > 1.0f; } }

    /// <summary>
    /// Created in Start; each grounded step and each collision reads their selected entries.
    /// </summary>
    public TypedGameModifierRow<PlayerModifierReverseControls> reverseControlsRow;
    public TypedGameModifierRow<PlayerModifierSteeringLock> steeringLockRow;
    public TypedGameModifierRow<PlayerModifierCollisionDamage> collisionDamageRow;

    Vector3 _prevLocation;
    /// <summary>
    /// Layer index looked up by name in Awake; collisions with objects on this layer cause no
    /// bounce damage.
    /// </summary>
    private int _groundlayer;

    /// <summary>
    /// Usually plus or minus 1, but takes the raw throttle when the velocity is well off the nose
    /// axis.
    /// </summary>
    private float currentDirection;
    private float currentSpeed;
    private float currentAcceleration;

    private List<Vector3> allWallPoints;
    private Vector3 lastCheckedPoint;
    private WallTag[] allWalls;

    #region JAMMER_CODE

    /// <summary>
    /// Last applied steering in -1..1. Steering lock OnNoStraight reuses it when the stick is
    /// centred, and OnRoundStart resets it.
    /// </summary>
    public float currentSteering = 0;
    /// <summary>
    /// Counted down by Update every frame with no lower bound; the jammer checks treat any positive
    /// value as active. OnRoundStart resets it to 0.
    /// </summary>
    public float flashTime = 0;
    public AnimationCurve flashCurve;
    /// <summary>
    /// DamageImmediate raises this by 0.005 plus a hundredth of each hit. Update decays it by 0.2
    /// per second and clamps it to 0..1.
    /// </summary>
    public float damageEffectStrength = 0;

    /// <summary>
    /// A convenience method that returns true if ANY Jammer in the scene is active, false otherwise.
    /// </summary>
    public static bool IsJammerActive()
    {
        // Includes this car: returns true as soon as any enabled player has positive flashTime.
        foreach (PlayerObj player in GameController.instance.playersEnabled)
        {
            if (player.vehicleController.flashTime > 0f)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Tells us whether or not this Vehicle is being jammed to the point where it should "freak out."
    /// "Jammed" means any other Vehicle has been struck with a Jammer within the last MAX_JAMMER_DURATION
    /// seconds.  "Freaking out" means its currentSteering value is being modified randomly.
    /// </summary>
    public bool IsJammerHurtingMe()
    {
        // Only other players can trigger this. Once one with positive flashTime is found, the
        // answer depends on this car's own flashTime: below 0.4 of MAX_JAMMER_DURATION means hurt,
        // so a car whose own jammer still has a long time left is unaffected.
        foreach (PlayerObj other in GameController.instance.playersEnabled)
        {
            if (other != player && other.vehicleController.flashTime > 0f)
            {
                return flashTime < PickupFlash.MAX_JAMMER_DURATION * 0.4f;
            }
        }

        return false;
    }

    /// <summary>
    /// Assuming that this player is being JammerHurt (see "Function: IsJammerHurtingMe" above), this
    /// function will return a fraction (between 0.0 and 1.0) of how badly they're being hurt.  This
    /// allows us to fade out the JammerHurt music and end the effect in an interesting way.
    /// </summary>
    public float JammerHurtingMeAmount()
    {
        // Takes the longest remaining flashTime among other players, subtracts this car's own
        // flashTime (negative counted as 0), and divides by MAX_JAMMER_DURATION. If that were 4,
        // another car at 3 and this one at -1 would give (3 - 0) / 4 = 0.75. The result is never
        // below 0.
        float maxTime = 0f;

        foreach (PlayerObj other in GameController.instance.playersEnabled)
        {
            if (other != player && other.vehicleController.flashTime > 0f)
            {
                maxTime = Mathf.Max(maxTime, other.vehicleController.flashTime);
            }
        }

        return Mathf.Max(0f, maxTime - Mathf.Max(0f, flashTime)) / PickupFlash.MAX_JAMMER_DURATION;
    }
    #endregion

    /// <summary>
    /// Caches sibling components; FindColliders needs the wheel transforms already assigned. Start
    /// relies on player being set here.
    /// </summary>
    void Awake()
    {
        rigidbody = GetComponent<Rigidbody>();
        player = GetComponent<PlayerObj>();
        skidmarks = GetComponent<SkidmarkController>();
        trailerSpawner = GetComponent<TrailerSpawner>();
        speedModeController = GetComponent<SpeedModeController>();
        _effects = GetComponent<EffectStack>();

        binding = new VehicleInputBinding { vehicle = this };
        
        wheels.FindColliders();

        // Used only by OnCollisionEnter to ignore ground contacts.
        _groundlayer = LayerMask.NameToLayer("GroundPlane");
    }

    void Start()
    {
        // Seeding the last position here stops the first counted step from measuring distance from
        // wherever the car was before.
        _prevLocation = this.transform.position;

        reverseControlsRow = new TypedGameModifierRow<PlayerModifierReverseControls>(player);
        steeringLockRow = new TypedGameModifierRow<PlayerModifierSteeringLock>(player);
        collisionDamageRow = new TypedGameModifierRow<PlayerModifierCollisionDamage>(player);
    }

    void Update()
    {
        // Flushes damage buffered since the previous frame first, so several physics steps and
        // collisions resolve to one hit per rendered frame.
        ApplyFrameDamage();

        // Pickup buttons are read only for human players with a device.
        if (!input.isAI)
        {

            if (hasPickup && player.Device)
            {
                VehicleActionSet vah = player.Device.bindingsVehicle;
                // Dispose takes priority: on a frame where both are pressed, only Dequip runs. The
                // press flag makes Continued and End follow only a Start seen here, so a button
                // held while a pickup is equipped does not fire Continued.
                if (vah.DisposeItem.WasPressed)
                {
                    _pickup.Dequip();
                }
                else if (vah.UseItem.WasPressed)
                {
                    player.trophyTrackingStatsThisSession.pickupsUsedThisRound += 1;
                    _pickup.Use(IPickup.UseState.Start);
                    _pickupHasPressed = true;
                }
                else if (vah.UseItem.IsPressed && _pickupHasPressed)
                {
                    _pickup.Use(IPickup.UseState.Continued);
                }
                else if (vah.UseItem.WasReleased && _pickupHasPressed)
                {
                    _pickup.Use(IPickup.UseState.End);
                    _pickupHasPressed = false;
                }

            }
            else
            {
                // Cleared whenever there is no pickup or no device, so a later pickup needs a
                // fresh press.
                _pickupHasPressed = false;
            }

        }
        flashTime -= Time.deltaTime;
        damageEffectStrength = Mathf.Clamp01(damageEffectStrength - Time.deltaTime * 0.2f);
        // Counts down every frame with no lower bound.
        teleportCooldown -= Time.deltaTime;
    }

    bool _pickupHasPressed = false;

    void FixedUpdate()
    {
        // Reset every step, so it reads 0 outside rounds, in the air or when dead; only a grounded
        // step sets it.
        currentAcceleration = 0;
        // Physics control runs only in Round and RoundScores.
        if (GameController.instance.state != GameController.State.Round
            && GameController.instance.state != GameController.State.RoundScores)
        {
            // Outside the round the car is placed on the grid; that jump is not distance driven.
            _prevLocation = this.transform.position;
            return;
        }

        // Skipped while respawning, so a car still behind the wall is not killed again before it
        // is moved.
        if (!isRespawning && BehindDeathline())
        {
            Kill(DamageSource.DeathLine);
        }

        UpdateVehicleController();

        // Distance since the previous step goes to the driven total while alive and to the
        // postmortem total while dead.
        float displacement = Vector3.Distance(_prevLocation, this.transform.position);
        if (isAlive)
        {
            player.statistics.distanceTraveled += displacement;
        }
        else
        {
            player.statistics.postmortemDistanceTraveled += displacement;
        }

        _prevLocation = this.transform.position;

        // Touching ground clears the cow catcher attacker. While airborne above the track with an
        // attacker recorded, each step checks OuttaMyWay for that attacker, with the height above
        // ground floored to an integer.
        if (isGrounded)
        {
            player.trophyTrackingStatsThisSession.lastCowCatcherAttacker = null;
        }
        else if (aboveTrack && player.trophyTrackingStatsThisSession.lastCowCatcherAttacker != null)
        {
            player.trophyTrackingStatsThisSession.lastCowCatcherAttacker.
                CheckAwardTrophy(Constants.Trophies.OuttaMyWay, Mathf.FloorToInt(downHit.distance));
        }
    }

    void LateUpdate()
    {
    }

    public override void OnMatchEnd()
    {
        DisableTrails();
        ClearDeathVisuals();

        // Freezes the car until EnableVehicle clears kinematic.
        rigidbody.isKinematic = true;
        RemoveBomb();
        if (pickup)
            pickup.Dequip();
        damageEffectStrength = 0;
    }

    /// <summary>
    /// Skipped for disabled controllers. Clears steering, jammer and damage flash, and freezes
    /// physics until OnCountdownEnd calls EnableVehicle.
    /// </summary>
    public override void OnRoundStart()
    {
        if (!isActiveAndEnabled)
            return;

        overrideToBeStationary = false;

        DisableTrails();
        ClearDeathVisuals();
        currentSteering = 0;

        rigidbody.isKinematic = true;
        if (pickup)
            pickup.Dequip();

        flashTime = 0;
        damageEffectStrength = 0;
    }

    public override void OnRoundEnd()
    {
        DisableTrails();
        ClearDeathVisuals();

        // Removes trailers, bomb and pickup and cancels any respawn, but leaves the rigidbody
        // unfrozen.
        trailerSpawner.SetCount( 0 );

        RemoveBomb();
        if (pickup)
            pickup.Dequip();

        AbortRespawn();
    }

    public override void OnCountdownEnd()
    {
        EnableVehicle();
    }

    /// <summary>
    /// Releases physics, launches along the current facing at initialSpeed (0 from the countdown)
    /// with spin cleared, and reapplies the centre of mass.
    /// </summary>
    void EnableVehicle(float initialSpeed = 0)
    {
        rigidbody.isKinematic = false;
        rigidbody.velocity = transform.forward * initialSpeed;
        rigidbody.angularVelocity = Vector3.zero;
        rigidbody.centerOfMass = centerOfGravity;

        EnableTrails();
        ClearDeathVisuals();
    }

    public void BeginRespawn()
    {
        isRespawning = true;
        // Dropping pending damage stops a hit from the dying frame landing on the respawned car.
        _frameDamage = 0;

        DisableTrails();
    }

    public void EndRespawn( Vector3 position, Quaternion rotation )
    {
        _frameDamage = 0;
        // Restores full health without showing the bar; isRespawning stays set, so damage remains
        // blocked until PostRespawn.
        SetHealth(initialHealth, false);
        bodies.SetEmission(1f);
        ClearDeathVisuals();

        transform.SetPositionAndRotation( position, rotation );
        // Resetting the last position keeps the teleport out of the distance statistics.
        _prevLocation = position;
    }

    public void PostRespawn( float initialSpeed, float ghostTime )
    {
        EnableVehicle(initialSpeed);
        EnableTrails();

        // Each completed respawn uses one; Kill treats zero or fewer as elimination.
        player.respawnsRemaining--;
        speedModeController.ResetFunctionality();

        isRespawning = false;
        damageEffectStrength = 0;
    }

    public void AbortRespawn()
    {
        // Clears the flag only; health, position and physics stay as they were.
        isRespawning = false;
    }

    void ClearDeathVisuals()
    {
        // Undoes InstantiateDeathVisuals: hides the death effects and shows the real wheels again.
        deathVisuals.SetActive(false);
        deathLineVisuals.SetActive(false);
        wheels.SetActive(true);
    }

    /// <summary>
    /// Function: UpdateVehicleController -
    /// This is the core controller function for the player's car.  It updates the input in accordance with
    /// the Keyboard / Mouse, controllers and/or AI.  Additionally, it handles the speed & controls of the
    /// car.
    /// </summary>
    void UpdateVehicleController()
    {
        // Dead cars skip control, flip correction and the teleport check.
        if (!isAlive)
        {
            return;
        }

        // Straight-down ray from one unit above, unlimited length, ground layer only: aboveTrack
        // is true whenever any ground lies below.
        Ray untiltedRay = new Ray(transform.position + Vector3.up, Vector3.down);
        bool hitSomethingAbove = Physics.Raycast(untiltedRay, out downHit, float.MaxValue,
                                                 1 << (int)Constants.PhysicsLayers.GroundPlane);
        _aboveTrack = hitSomethingAbove;

        // Second ray along the car's own down axis from one local up above it. Grounded needs a
        // hit within localScale.y + wheels.height; for example, y scale 1 and height 0.5 give a
        // limit of 1.5.
        Ray tiltedRay = new Ray(transform.position + transform.up, -transform.up);
        float maxDistance = transform.localScale.y + wheels.height;
        bool hitSomething = Physics.Raycast(tiltedRay, out groundHit, float.MaxValue,
                                            1 << (int)Constants.PhysicsLayers.GroundPlane);

        _isGrounded = hitSomething && groundHit.distance <= maxDistance;

        if (isGrounded)
        {
            float stickAcceleration = Mathf.Clamp(input.acceleration, -1, 1);
            float stickSteering = Mathf.Clamp(input.steering, -1, 1);

            PlayerModifierSteeringDirection.Direction steeringDirection =
                PlayerModifierSteeringDirection.Direction.Both;
            PlayerModifierSteeringLock.SteeringLock steeringLock = steeringLockRow.
                selected.steeringLock;

            // Handle JAMMER
            float steeringRange = effects.handling.Collapse();
            stickSteering += Random.Range(-steeringRange, steeringRange);

            // Called before applying handling.
            if (steeringDirection == PlayerModifierSteeringDirection.Direction.Both ||
                stickSteering > 0 && steeringDirection == PlayerModifierSteeringDirection.Direction.Right ||
                stickSteering < 0 && steeringDirection == PlayerModifierSteeringDirection.Direction.Left)
            {
                // OnNoStraight holds the previous steering while the stick is centred. Any lock
                // then rounds to -1, 0 or 1; for example, 0.3 becomes 1.
                if (steeringLock != PlayerModifierSteeringLock.SteeringLock.Off)
                {
                    if (steeringLock == PlayerModifierSteeringLock.SteeringLock.OnNoStraight
                        && stickSteering == 0)
                    {
                        stickSteering = currentSteering;
                    }
                    // Round the value to 1/-1 if the player is turning.
                    stickSteering = stickSteering > 0 ? 1 : (stickSteering < 0 ? -1 : 0);

                }
                // Reverse controls invert after locking, so the locked value is negated as a
                // whole.
                currentSteering = reverseControlsRow.selected.on ? -stickSteering : stickSteering;
            }

            //Update Sprite Rotations
            wheels.SetSteering(currentSteering);

            // OnNoBrakes forces full throttle. The other on modes turn reverse input into weaker
            // forward throttle: input -0.4 gives 1 + -0.4 = 0.6, and -1 gives 0.
            if (constantAcceleration != PlayerModifierConstantAcceleration.ConstantAcceleration.Off
                && constantAcceleration != PlayerModifierConstantAcceleration.ConstantAcceleration.OffNoBrakes)
            {
                stickAcceleration = constantAcceleration !=
                    PlayerModifierConstantAcceleration.ConstantAcceleration.OnNoBrakes && input.acceleration < 0 ?
                    1 + input.acceleration : 1;
            }
            //save asbility level
            currentAcceleration = stickAcceleration;

            //Get Value Directions
            Vector3 speedWithInertia = rigidbody.velocity;
            // Zero velocity gives a zero vector and a dot of 0; Mathf.Sign(0) returns 1, and the
            // check below then replaces it with the throttle.
            Vector3 vehicleDirection = speedWithInertia.normalized;
            float dotValue = Vector3.Dot(transform.TransformDirection(Vector3.forward), vehicleDirection);
            float currentDirection = Mathf.Sign(dotValue);

            //If player has lost control of the vehicle
            if (Mathf.Abs(dotValue) < 0.9f)
            {
                currentDirection = stickAcceleration;
            }

            this.currentDirection = currentDirection;
            currentSpeed = rigidbody.velocity.magnitude;

            //Reverse --------------------------------------------------------------

            float speed = currentSpeed;
            // Hysteresis: forward is set only within about 18 degrees of the nose and backward
            // within 18 of the tail (cos 0.95); between those the previous value holds.
            float reverseThreshold = 0.95f;
            if (dotValue > reverseThreshold && !isGoingForward)
            {
                isGoingForward = true;
            }
            else if (dotValue < -reverseThreshold && isGoingForward)
            {
                isGoingForward = false;
            }

            if (forceAcceleration)
            {
                stickAcceleration = isGoingForward ? 1 : -1;
            }

            float notMovingThreshold = 1f;
            //Check if vehicle is barely moving
            if (currentSpeed < notMovingThreshold)
            {
                Vector3 rotation = transform.rotation.eulerAngles;
                vehicleDirection = stickAcceleration * transform.TransformDirection(Vector3.forward);
            }

            // Below 1 unit per second, direction comes from the throttle, with 0 counting as
            // forward. Example: stick -1 at rest gives direction -1 and isGoingForward false, so
            // the car accelerates backward instead of braking.
            if (currentSpeed < notMovingThreshold)
            {
                vehicleDirection = stickAcceleration * transform.TransformDirection(Vector3.forward);
                dotValue = Vector3.Dot(transform.TransformDirection(Vector3.forward), vehicleDirection);
                currentDirection = Mathf.Sign(dotValue);
                isGoingForward = (stickAcceleration >= 0);
            }

            // Throttle against the direction of travel adds no speed here; it becomes braking
            // after the velocity is written.
            if (stickAcceleration < 0 && isGoingForward || stickAcceleration > 0 && !isGoingForward)
            {
            }
            else
            {
                // Example: baseAcceleration 10, a 0.02 step, effect 1, stick 1 and direction 1 add
                // 0.2. Reversing (direction -1, stick -1) also adds 0.2, and currentDirection sets
                // the sign later.
                currentSpeed += currentDirection * stickAcceleration * (baseAcceleration *
                    Time.fixedDeltaTime) * effects.acceleration.Collapse();
            }


            //Check max speed value
            float adjustedMaxSpeed = maxSpeed * effects.speed.Collapse();
            if (currentSpeed > adjustedMaxSpeed)
            {
                currentSpeed = 0.95f * currentSpeed + 0.05f * adjustedMaxSpeed;
            }

            //Handling -------------------------------------------------------------
            float speedDependantSteering = (currentSteering * baseSteering * 60) * Time.deltaTime;

            if (!overrideToBeStationary)
            {
                // Force angular velocity y to zero, then rotate the machine using Quaternions.
                rigidbody.angularVelocity = new Vector3(rigidbody.angularVelocity.x, 0, rigidbody.angularVelocity.z);
                Quaternion angleRot = Quaternion.Euler(new Vector3(0, speedDependantSteering, 0));
                rigidbody.MoveRotation(rigidbody.rotation * angleRot);
            }

            // Target velocity along the nose, signed by currentDirection.
            Vector3 rbSpeed = currentDirection * this.transform.TransformDirection(Vector3.forward) * currentSpeed;

            // New velocity is a blend. The grip share runs along the nose at the new speed. A
            // sideways share runs along the old travel at the new speed, weighted 0.5 to 1 by
            // alignment. The rest keeps the old travel at the old speed. Grip 0.95 with alignment
            // 1 gives 0.05 sideways and 0 remainder; at alignment 0, 0.025 and 0.025.
            float movingGrip = (baseGrip * effects.grip.Collapse());
            float forwardFacingness = Vector3.Dot(transform.TransformDirection(Vector3.forward), vehicleDirection);
            float sidewaysFactor = (1f - (movingGrip)) * Mathf.Lerp(0.5f, 1, forwardFacingness);

            if (overrideToBeStationary)
            {
                rigidbody.velocity = Vector3.zero;
            }
            else
            {
                rigidbody.velocity = rbSpeed * movingGrip + vehicleDirection * currentSpeed * sidewaysFactor +
                    vehicleDirection * speed * (1f - movingGrip - sidewaysFactor) + Vector3.down * downForce;
            }

            // Braking
            if (stickAcceleration < 0 && isGoingForward || stickAcceleration > 0 && !isGoingForward)
            {
                if (constantAcceleration == PlayerModifierConstantAcceleration.ConstantAcceleration.Off ||
                    constantAcceleration == PlayerModifierConstantAcceleration.ConstantAcceleration.OnWithBrakes)
                {
                    float acceleration = (baseAcceleration / 3) * Time.fixedDeltaTime * effects.acceleration.Collapse();

                    float magnitude = rigidbody.velocity.magnitude;
                    if (magnitude < acceleration)
                    {
                        rigidbody.velocity = Vector3.zero;
                    }
                    else
                    {
                        rigidbody.velocity -= rigidbody.velocity.normalized * acceleration;
                    }
                }
            }
        }
        else
        {
            // Airborne cars get double downforce and no steering or throttle.
            rigidbody.velocity += Vector3.down * downForce * 2;
        }

        //If vehicle is upside down, make it flip as fast as possible ("We don't want the car to fly, isn't?")
        float rollAngle;
        // Euler angles near 0 and near 360 both count as level. With start 5, a roll of 3 or 357
        // is level and 10 is tilted.
        rollAngle = Mathf.Abs(transform.rotation.eulerAngles.z % 360);
        float pitchAngle = Mathf.Abs(transform.rotation.eulerAngles.x % 360);

        if ((rollAngle > angleToStartAdjusting && rollAngle < 360 - angleToStartAdjusting)
            || (pitchAngle > angleToStartAdjusting && pitchAngle < 360 - angleToStartAdjusting))
        {
            timeFlipped += Time.fixedDeltaTime;
        }
        else
        {
            timeFlipped = 0;
        }

        // Once set, the flag stays latched until roll and pitch both return inside
        // angleToStopAdjusting.
        if (timeFlipped > timeBeforeFlipping)
        {
            needsFlipping = true;
        }

        if (needsFlipping)
        {

            if ((rollAngle > angleToStopAdjusting && rollAngle < 360 - angleToStopAdjusting) ||
                (pitchAngle > angleToStopAdjusting && pitchAngle < 360 - angleToStopAdjusting))
            {
                RollPrevent();
            }
            else
            {
                needsFlipping = false;
            }
        }

        // Runs every alive step, after velocity and rotation are set.
        UnitySingleton<TrackGenerator>.instance.CheckForTeleport(this);
    }

    /// <summary>
    /// Turns a speed and a yaw angle in degrees into a flat vector: angle 0 gives (0, 0, speed) and
    /// 90 gives (speed, 0, 0).
    /// </summary>
    Vector3 MakeVector(float speed, float angle)
    {
        return new Vector3(Mathf.Cos(Mathf.Deg2Rad * (angle - 90)) * speed, 0, -Mathf.Sin(Mathf.Deg2Rad * (angle - 90)) * speed);
    }

    /// <summary>
    /// Clears all spin and moves 5% of the way toward upright each call, keeping the current yaw;
    /// the transform rotation is set directly.
    /// </summary>
    void RollPrevent()
    {
        rigidbody.angularVelocity = Vector3.zero;
        Quaternion upQuaternionraternion = Quaternion.Euler(new Vector3(0, transform.rotation.eulerAngles.y, 0));
        transform.rotation = Quaternion.Slerp(transform.rotation, upQuaternionraternion, .05f);
    }

    void OnCollisionEnter(Collision collision)
    {
        // Both cars record each other with a 0.5 window, which Kill uses to credit an off-track
        // death to the other car.
        VehicleController controller = collision.collider.GetComponentInParent<VehicleController>();
        if (controller != null)
        {
            controller.player.trophyTrackingStatsThisSession.lastCollisionPlayer = player;
            controller.player.trophyTrackingStatsThisSession.timeSinceLastCollisionPlayer = 0.5f;
            player.trophyTrackingStatsThisSession.lastCollisionPlayer = controller.player;
            player.trophyTrackingStatsThisSession.timeSinceLastCollisionPlayer = 0.5f;
        }

        // The held bomb passes to the car that was hit.
        if (HasBomb() && controller)
        {
            attachedBomb.Attach(controller);
        }

        // Impact is the first contact normal dotted with relative velocity, times the other car's
        // mass over this car's mass, the constant and the modifier. Example: closing speed 10,
        // masses 2 and 1, constants 1 give 20. Damage drops non-positive results.
        if (collision.gameObject.layer != _groundlayer && collisionDamageRow.selected.damageMultiplier != 0)
        {
            Rigidbody otherBody = collision.collider.attachedRigidbody;
            // Ground contacts, a zero multiplier, non-vehicles, and dead or invincible cars cause
            // no damage here.
            if (otherBody != null && (otherBody != rigidbody) && controller != null && 
                controller != this && controller.isAlive && !controller.isInvincible)
            {
                float damage = Vector3.Dot(collision.contacts[0].normal,
                                           collision.relativeVelocity) * otherBody.mass;

                //Damage due to weight of the vehicle
                damage /= rigidbody.mass;
                damage *= collisionDamageConst;

                damage *= collisionDamageRow.selected.damageMultiplier;
                Damage(damage, DamageSource.CarBounce, controller.player);
            }
        }

        if (hasPickup)
        {
            _pickup.OnVehicleCollisionEnter(collision);
        }
    }

    void OnCollisionStay(Collision collision)
    {
        if (hasPickup)
        {
            _pickup.OnVehicleCollisionStay(collision);
        }
    }

    void OnCollisionExit(Collision collision)
    {
        if (hasPickup)
        {
            _pickup.OnVehicleCollisionExit(collision);
        }
    }

    #region Damage

    /* Registers a number of damage points to be applied this frame.
     * Only the maximum value registered per frame is actually dealt,
     * which can prevent multiple sources of damage causing enormous
     * damage that is unfairly assigned to players. */
    public void Damage(float amount, DamageSource source, PlayerObj owner = null)
    {
        // Example: hits of 10 and 25 in one frame leave only 25, with its source and owner, for
        // the next Update.
        if (!isAlive || amount <= 0)
            return;

        if (isRespawning)
            return;

        float adjustedAmount = amount;
        if (adjustedAmount > _frameDamage)
        {
            _frameDamage = adjustedAmount;
            _frameDamageSource = source;
            _frameDamageOwner = owner;
        }
    }

    /* Inflicts damage immediately, rather than awaiting the frame end
     * for aggregated damage values. This should not be used if the action
     * potentially causes lots of damage. */
    public void DamageImmediate(float amount, DamageSource source, PlayerObj attacker = null)
    {
        if (!isAlive || amount <= 0)
            return;

        if (isRespawning)
            return;

        float adjustedAmount = amount;;
        // The flash grows before the shield and invincibility checks, so blocked hits still show;
        // a hit of 20 adds 0.205.
        damageEffectStrength += 0.005f + adjustedAmount / 100f;

        // A redirected hit is booked as blocked for both sides and returns before health or damage
        // statistics change.
        if (redirectDamage && hasPickup)
        {
            PickupShield shield = pickup as PickupShield;
            shield.DamageImmediate(amount, attacker, true);
            player.statistics.damageBlocked += adjustedAmount;
            if (attacker != null && attacker != player)
            {
                attacker.statistics.damageCausedBlocked += adjustedAmount;
            }
            return;
        }

        // Clamping to remaining health caps the counted damage: 50 against 30 health records 30
        // and kills.
        adjustedAmount = Mathf.Clamp(adjustedAmount, 0, _health);

        if (!isInvincible)
        {
            float healthAfter = _health - adjustedAmount;
            if (healthAfter <= 0)
            {
                // Kill runs before health is zeroed because it returns early once isAlive is
                // false; it zeroes health itself.
                Kill(source, attacker, incrementDeathCount: true, incrementKillCount: true);
                __health = 0;
            }
            else
            {
                _health = healthAfter;
            }

            CarCanvas.DoAction(player, (c) => c.SetHealth(_health));

            // The statistics copy of health follows only during Round.
            if (GameController.instance.state == GameController.State.Round)
            {
                player.statistics.health = _health;
            }
        }

        // Attacker credit is counted even when this car is invincible; self-damage is excluded.
        if (attacker && attacker != player)
        {
            attacker.statistics.damageCaused += adjustedAmount;
            attacker.trophyTrackingStatsThisSession.damageCausedThisMatch += adjustedAmount;
        }
        player.statistics.damageReceived += adjustedAmount;
    }

    /* Resolves all aggregated damage for this frame. */
    private void ApplyFrameDamage()
    {
        // Resets after applying, so each buffered hit lands once.
        if (_frameDamage <= 0)
            return;

        DamageImmediate(_frameDamage, _frameDamageSource, _frameDamageOwner);

        _frameDamage = 0;
        _frameDamageSource = DamageSource.OtherPlayer;
        _frameDamageOwner = null;
    }

    public void Kill(DamageSource source = DamageSource.Unknown, PlayerObj killer = null)
    {
        // Counts a death but gives no kill credit, even when a killer is passed.
        Kill(source, killer, incrementDeathCount: true, incrementKillCount: false);
    }

    public void Kill(DamageSource source, PlayerObj killer,
                     bool incrementDeathCount = true, bool incrementKillCount = true)
    {
        if (!isAlive)
            return;

        if (isRespawning)
            return;

        // Player order is taken before death for the DeadMansBoots check further down.
        var checkpoints = UnitySingleton<CheckpointManager>.instance.GetPlayerOrder();
        __health = 0;
        player.statistics.health = _health;

        // The implicit assumption is that the most recent damage dealt or received by an attacker
        // (and, thus, who was probably responsible for the victim's death) counts as a proper assist.
        if (source == DamageSource.OffTrack)
        {
            // Credit goes in priority order: the cow catcher attacker, then a recent collision,
            // then a recent shockwave. A collision timer below -5 counts as a solo accident.
            player.AwardTrophy(Constants.Trophies.CliffDiving);
            if (player.trophyTrackingStatsThisSession.lastCowCatcherAttacker != null)
            {
                player.trophyTrackingStatsThisSession.lastCowCatcherAttacker.RecordKill(player);
            }
            else if (player.trophyTrackingStatsThisSession.timeSinceLastCollisionPlayer > 0)
            {
                if (player.trophyTrackingStatsThisSession.lastCollisionPlayer != null)
                {
                    player.trophyTrackingStatsThisSession.lastCollisionPlayer.RecordKill(player);
                    player.trophyTrackingStatsThisSession.lastCollisionPlayer.AwardTrophy(
                        Constants.Trophies.FullContactRacing);
                }
            }
            else if (player.trophyTrackingStatsThisSession.timeSinceLastShockwaveHit > 0)
            {
                if (player.trophyTrackingStatsThisSession.lastShockwavePlayer != null)
                {
                    player.trophyTrackingStatsThisSession.lastShockwavePlayer.RecordKill(player);
                }
            }
            else if (player.trophyTrackingStatsThisSession.timeSinceLastCollisionPlayer < -5.0f)
            {
                player.AwardTrophy(Constants.Trophies.SingleVehicleAccident);
            }
        }


        if (source == DamageSource.DeathLine)
        {
            player.AwardTrophy(Constants.Trophies.TooSlow);
            // Consecutive deathline deaths build a streak for ChickenMarengo; any other death
            // cause resets it.
            player.trophyTrackingStatsThisSession.deathLineDeathStreak += 1;
            player.CheckAwardTrophy(Constants.Trophies.ChickenMarengo, 
                                    player.trophyTrackingStatsThisSession.deathLineDeathStreak);

            var order = UnitySingleton<CheckpointManager>.instance.GetPlayerOrder();
            if (order.Count > 0)
            {
                // The race leader is credited with the deathline kill.
                order[0].RecordKill(player);
            }
        }
        else
        {
            player.trophyTrackingStatsThisSession.deathLineDeathStreak = 0;
        }

        // When this car is out of respawns, every enabled player with none left and neither alive
        // nor respawning switches to afterdeath. That includes this car, since its health is
        // already 0.
        if (player.respawnsRemaining <= 0)
        {
            player.stats.timeElimintedAt = Globals.adjustedTimeSinceLevelLoad - GameController.instance.roundStartTime;
            player.statistics.timeEliminatedAt = Globals.adjustedTimeSinceLevelLoad - GameController.instance.roundStartTime;

            foreach (PlayerObj playerObj in GameController.instance.playersEnabled)
            {
                if (playerObj.respawnsRemaining <= 0)
                {
                    if (!playerObj.vehicleController.isAliveOrRespawning)
                    {
                        if (playerObj.afterdeath)
                        {
                            playerObj.afterdeath.SetState(true);
                        }
                    }
                }
            }
        }

        if (killer && killer != player)
        {
            // Kill credit needs a killer other than the victim, and incrementKillCount.
            if (incrementKillCount)
            {
                killer.RecordKill(player);
            }
        }

        if (incrementDeathCount)
        {
            player.statistics.deaths += 1;
            player.DoActionOnCarCanvas((CarCanvas c) => c.DisplayPoints(player.deathPointsRow.selected.amount));
        }

        // DeadMansBoots goes to the second-place killer when the leader dies to a bullet or
        // missile.
        if (player == checkpoints[0])
        {
            if (source == DamageSource.Bullet || source == DamageSource.Missile)
            {
                if (checkpoints.Count >= 2 && checkpoints[1] == killer)
                {
                    killer.AwardTrophy(Constants.Trophies.DeadMansBoots);
                }
            }
        }

        // Dims the body; EndRespawn restores emission to 1.
        bodies.SetEmission(0.01f);

        trailerSpawner.Detatch();
        if (attachedBomb)
        {
            attachedBomb.Detonate();
        }

        InstantiateDeathVisuals();
        if (source == DamageSource.DeathLine || source == DamageSource.OffTrack)
        {
            // Deathline and off-track deaths also show the deathline effect.
            deathLineVisuals.gameObject.SetActive(true);
        }

        if (hasPickup)
        {
            pickup.Dequip();
        }

        // Called last, once health is zero and the death effects are set up.
        UnitySingleton<RespawnManager>.instance.RespawnVehicle(this);
    }

    void InstantiateDeathVisuals()
    {
        // Outside Round no debris or explosion is spawned, though Kill still runs its other steps.
        if (GameController.instance.state != GameController.State.Round)
            return;

        DisableTrails();
        deathEffect.OnVehicleDied();

        Transform[] wheelTransforms = { wheels.frontLeft, wheels.backLeft, wheels.frontRight, wheels.backRight };
        for (int i = 0; i < wheelTransforms.Length; i++)
        {
            // Each wheel is copied as a physics prefab at its current pose and pushed toward this
            // player's camera; the real wheels are hidden until ClearDeathVisuals.
            GameObject wheelInstance = Instantiate(deathWheelPrefab, wheelTransforms[i].transform.position,
                                                   wheelTransforms[i].transform.rotation);
            Rigidbody wheelBody = wheelInstance.GetComponent<Rigidbody>();

            GameCamera cam = GameEventSingleton<CameraController>.instance.GetCurrentCamera( player );

            Vector3 dirToCam = (cam.transform.position - wheelInstance.transform.position).normalized;
            wheelBody.AddForce(dirToCam * deathWheelForce, ForceMode.Impulse);
        }

        wheels.SetActive(false);

        // The death explosion goes off at the current body's position, passing nulls for the other
        // explosion arguments.
        ExplosionUtil.Explode(bodies.current.transform.position, deathExplosion, null, null, null, DamageSource.Explosion);

        deathVisuals.SetActive(true);
        deathVisuals.transform.localPosition = Vector3.zero;
    }

    public void SetHealth(float health, bool showHealthBar = true)
    {
        // Pending damage is dropped. When health is zero or below, Kill runs before the new value
        // is stored; if the car is already dead, Kill returns at once.
        _frameDamage = 0;
        if (health <= 0)
        {
            Kill();
        }

        _health = health;

		CarCanvas.DoAction( player, ( c ) => c.SetHealth( _health, showHealthBar ) );
		player.statistics.health = _health;

        if (player.afterdeath)
        {
            // Afterdeath is shown exactly when the new health is zero or below.
            player.afterdeath.SetState(health <= 0);
        }
    }

    #endregion

    #region Pickup

    public void OnEquip(IPickup pickup)
    {
        // Both paths clear the press flag, so a held button does not carry across pickups.
        _pickupHasPressed = false;
        _pickup = pickup;
    }

    public void OnDequip(IPickup pickup)
    {
        _pickupHasPressed = false;
        // Clears whatever is equipped, whichever pickup is passed in.
        _pickup = null;
    }

    #endregion

    public Transform GetAnchorPoint(PickupAnchor anchor)
    {
        // Without a current body, logs an error and falls back to this transform.
        if (!bodies.current)
        {
            Debug.LogError("No body was assigned while trying to get the anchors");
            return this.transform;
        }
        return bodies.current.GetAnchorPoint(anchor);
    }

    public void EnableTrails()
    {
        if (skidmarks)
            skidmarks.active = true;
        bodies.current.SetTrails(true);
    }

    public void DisableTrails()
    {
        if (skidmarks)
        {
            skidmarks.active = false;
            // Disabling also detaches existing skid marks, so turning trails back on starts new
            // marks.
            skidmarks.DetatchAll();
        }

        bodies.current.SetTrails(false);
    }

    private bool BehindDeathline()
    {
        // Any missing level manager or wall, or a zero follow offset, counts as not behind.
        if (!GameEventSingleton<LevelManager>.referenced)
            return false;

        var wall = GameEventSingleton<LevelManager>.instance.chasingWallController;

        if (wall == null)
            return false;

        if (wall.followOffsetT == 0)
            return false;

        // Compares the wall's node index, set back by followOffsetT, with the player's grid
        // tracker; a positive result means the player is behind.
        float distBetweenWallAndCurrent = NodeTraversalTracker.CompareTo(wall.currentClosestRailNodeIndex, -wall.followOffsetT,
                                                                         player.nodeIndexDistanceFromStartingGridPosition, 0);
        float playerNodeIndex = player.nodeIndexDistanceFromStartingPosition.currentTotalNodeIndexOffset;
        float wallDistance = player.nodeIndexDistanceFromStartingGridPosition.currentTotalNodeIndexOffset;

        return distBetweenWallAndCurrent > 0;
    }

    public float DistanceInFrontOfDeathline()
    {
        // float.MaxValue signals that no deathline applies, so callers comparing distances treat
        // the car as far ahead.
        if (!GameEventSingleton<LevelManager>.referenced)
            return float.MaxValue;

        var wall = GameEventSingleton<LevelManager>.instance.chasingWallController;

        if (wall == null)
            return float.MaxValue;

        if (wall.followOffsetT == 0)
            return float.MaxValue;

        if (player.nodeIndexDistanceFromStartingGridPosition.rail == null)
            return float.MaxValue;

        // Node-index difference between the wall (set back by its offset) and the player, taken
        // modulo the rail's node count by ProperModMinDifference.
        float distanceDifference = NodeTraversalTracker.ProperModMinDifference(wall.currentClosestRailNodeIndex.nodeIndexDistance - wall.followOffsetT,
                                                                               player.nodeIndexDistanceFromStartingGridPosition.nodeIndexDistance,
                                                                               player.nodeIndexDistanceFromStartingGridPosition.rail.totalNodes);
        return distanceDifference;
    }

    public bool HasBomb()
    {
        return attachedBomb != null;
    }

    public void RemoveBomb()
    {
        if (attachedBomb != null)
        {
            // Unity's Destroy completes at the end of the frame; the reference is cleared at once
            // so HasBomb reports false immediately.
            Destroy(attachedBomb.gameObject);
            attachedBomb = null;
        }
    }

    public float teleportCooldown = 0f;

    void OnDrawGizmos()
    {
        // Marks the centre of mass in the player's colour, or white before player is assigned.
        Gizmos.color = player == null ? Color.white : player.Color;
        Gizmos.DrawSphere(transform.TransformPoint(centerOfGravity), 0.25f);
    }
}
