/*
 * Gives a vehicle a speed bonus for driving in another vehicle's slipstream. Each vehicle lays a
 * trail of sphere triggers behind it, registered in a static collider-to-owner map, and the trail
 * shifts one slot each time the vehicle moves twice the drafting radius. OnTriggerStay flags
 * drafting when this vehicle sits in another vehicle's trail, faces nearly the same or the
 * opposite way and is moving. The next FixedUpdate charges a timer that scales the speed stackable
 * created at round start. Flags are cleared after each use, so drafting must be re-detected every
 * physics step.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(VehicleController))]
public class DraftingController : IListenToMainGameEvents
{
    public const string DRAFT_TAG = "DraftZone";

    [Readonly]
    [SerializeField]
    VehicleController _vehicle; 

    public VehicleController vehicle => _vehicle;

    [Tooltip("The drafting SFX")]
    public ParticleSystem[] effects;

    [Tooltip("The bonus (in percent) that the drafting gives to your speed")]
    public float draftBonus = 0.5f;

    [Tooltip("The size of the collision box that detects if you are within a draft zone")]
    public float baseRadius = 3.0f;
    public float draftingRadius = 1;

    [Tooltip("Length of the draft")]
    public float draftLength = 5;
    /// <summary>
    /// Number of trail spheres, e.g. draftLength 5 and radius 1 give 5; it is read when the
    /// colliders are created in Start.
    /// </summary>
    public int draftCount
    {
        get => Mathf.CeilToInt(draftLength / this.draftingRadius);
    }

    [Tooltip("Height offset for the drafting zone")]
    public float height = 2.5f;

    public float maxDraftingDistance = 15.0f;
    public float maxDraftingAngle = 15.0f;

    public AnimationCurve rangeCurve = AnimationCurve.Linear(0.0f, 1.0f, 0.0f, 1.0f);
    public AnimationCurve chargeCurve = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);
    public AnimationCurve profileCurve = AnimationCurve.EaseInOut(0.0f, 0.1f, 1.0f, 1.0f);
    /// <summary>
    /// Seconds of drafting needed to reach full charge.
    /// </summary>
    float chargeDuration = 1;



    float _draftDistanceSqr;

    [SerializeField]
    [Readonly]
    bool _drafting;
    public bool isDrafting => _drafting;
    bool _wasDrafting;

    [SerializeField]
    [Readonly]
    Stackable _boost;

    [SerializeField]
    [Readonly]
    float _rangePercentage;
    [SerializeField]
    [Readonly]
    float _chargeTimer;

    [SerializeField]
    SphereCollider[] _colliders;
    
    Vector3 _vehiclePosition;
    Vector3 _vehicleDirection;

    public bool debug;

    // Use this for initialization
    void Start ()
    {
        _vehicle = GetComponent<VehicleController>();
        _vehiclePosition = transform.position;
        // Trail slots are spaced by twice the radius as it is at Start; SetRadius does not change
        // this spacing later.
        _draftDistanceSqr = Mathf.Pow(draftingRadius * 2.0f, 2);
        PrimeColliders();

        ParticleSystem[] systems = _vehicle.effects.speed.effect.GetComponentsInChildren<ParticleSystem>(true);
        foreach (ParticleSystem system in systems)
        {
            var sMain = system.main;

            // Tints each speed particle system with the player colour while keeping that system's
            // original alpha.
            Color main = _vehicle.player.Color;
            main.a = sMain.startColor.color.a;
            sMain.startColor = new ParticleSystem.MinMaxGradient(main);
        }
	}

    public override void OnRoundStart()
    {
        _boost = _vehicle.effects.speed.Add(1.0f, "draft boost");
        EnableEffect(false);
    }

    public override void OnRoundEnd()
    {
        _vehicle.effects.speed.Remove(_boost);
        EnableEffect(false);
    }

    void FixedUpdate()
    {
        UpdatePositions();
        UpdateEffects();
        UpdateDrafting();
    }

    void OnDrawGizmos()
    {
        if (!_vehicle)
            return;

        if ( !debug )
            return;

        Color c = _vehicle.player.Color;
        c.a = 0.25f;
        for (int i = 0; i < _colliders.Length; i++)
        {
            Gizmos.color = c;
            Gizmos.DrawSphere(_colliders[i].transform.position, _colliders[i].radius);
            XDebug.DrawArrow(_colliders[i].transform.position, _colliders[i].transform.forward, Color.blue);
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (!other.CompareTag(DRAFT_TAG))
            return;

        // Draft Calc
        if (!colliderMapping.TryGetValue(other, out DraftingController draft))
            return;
        
        // A vehicle's own trail never counts.
        if (draft == this)
            return;
        
        // Distance is the sphere's slot index times its owner's radius, e.g. slot 3 with radius 1
        // and maxDraftingDistance 15 gives 0.2.
        float distance = draft.GetDistance(other);
        // Set before the angle and speed checks, so a rejected contact still leaves its value
        // until UpdateDrafting resets it.
        _rangePercentage = Mathf.Clamp(distance / maxDraftingDistance, 0, 1);

        float angle = Vector3.Angle(transform.forward, other.transform.forward);
        // Accepts headings within maxDraftingAngle of parallel or antiparallel, e.g. 10 or 172
        // degrees pass with the default 15.
        bool validAngle = angle < maxDraftingAngle || angle > 180 - maxDraftingAngle;

        if (!validAngle)
            return;

        // Vehicles moving slower than 1 unit per second do not draft.
        if (_vehicle.rigidbody.velocity.sqrMagnitude < 1)
            return;

        _drafting = true;        
    }

    void UpdatePositions()
    {
        // The trail only advances once the vehicle has moved the spacing distance since the last
        // shift.
        float sqrDistance = (transform.position - _vehiclePosition).sqrMagnitude;
        if (sqrDistance < _draftDistanceSqr)
            return;

        // If the vehicle was at rest at the last shift, its forward axis replaces the zero
        // direction.
        if (_vehicleDirection == Vector3.zero)
            _vehicleDirection = _vehicle.transform.forward;

        // Walking from the tail forward lets each sphere copy its predecessor before that one
        // moves; slot 0 takes the last recorded vehicle position, raised by height.
        for (int i = _colliders.Length-1; i >= 0; i--)
        {
            _colliders[i].transform.position = i != 0 
                ? _colliders[i - 1].transform.position 
                : _vehiclePosition + Vector3.up * height;
                
                Vector3 direction = i != 0 
                    ? _colliders[i-1].transform.forward  
                    : _vehicleDirection;
                    
            _colliders[i].transform.forward = direction != Vector3.zero ? direction : _vehicleDirection;
        }       

        _vehiclePosition = transform.position;
        // This direction orients slot 0 on the next shift.
        _vehicleDirection = _vehicle.rigidbody.velocity.normalized;
    }

    void UpdateDrafting()
    {
        if (!_vehicle)
            return;

        if (maxDraftingDistance <= 0 || draftBonus <= 0)
            _boost.value = 1;
        else
        {
            // Charge drains at one second per second when not drafting and fills at
            // rangeCurve(range) per second when drafting; inside FixedUpdate, Time.deltaTime is
            // the fixed step.
            float deltaCharge = !isDrafting ? -Time.deltaTime : (rangeCurve.Evaluate(_rangePercentage) * Time.deltaTime);
            _chargeTimer = Mathf.Clamp(_chargeTimer + deltaCharge, 0.0f, chargeDuration);

            float cPerc = EvaluateCharge();

            // Full charge with the default bonus of 0.5 gives a multiplier of 1.5, and zero charge
            // gives 1.
            _boost.value = draftBonus * cPerc + 1;

            // Effects switch on only on the step where drafting begins and the charge already
            // raises speed.
            if (!_wasDrafting && _drafting && _boost.value > 1)
                OnDraftingEnabled();
        }

        if (_wasDrafting && !_drafting)
            OnDraftingDisabled();

		// FixedUpdate runs before the physics step's trigger callbacks, so OnTriggerStay rebuilds
		// these flags for the next call.
		_wasDrafting = _drafting;
        _drafting = false;		
        _rangePercentage = 0f;
    }

    float EvaluateCharge()
    {
        float percentage = _chargeTimer / chargeDuration;
        return chargeCurve.Evaluate(percentage);
    }

    void UpdateEffects() { }

    void OnDraftingEnabled()
    {
        EnableEffect(true);
    }

    void OnDraftingDisabled()
    {
        EnableEffect(false);
    }

    void EnableEffect(bool state)
    {
    }

    void PrimeColliders()
    {
		_colliders = new SphereCollider[draftCount];
        for (int i = 0; i < _colliders.Length; i++)
        {
            GameObject obj = new GameObject($"draftzone-{this.vehicle.name}")
            {
				tag = DraftingController.DRAFT_TAG,
				layer = (int)Constants.PhysicsLayers.DraftZone
			};

            // Parented to the GameController rather than the vehicle, so the spheres stay where
            // UpdatePositions places them in the world.
            obj.transform.parent = GameController.instance.transform;
            obj.transform.position = _vehiclePosition;

            _colliders[i] = obj.AddComponent<SphereCollider>();
            // Index 0, nearest the vehicle, samples the profile at 1 for the full radius; later
            // slots sample smaller inputs, so the trail tapers.
            _colliders[i].radius = profileCurve.Evaluate((_colliders.Length - i) / (float)_colliders.Length) * draftingRadius;
            _colliders[i].isTrigger = true;
            // The static map lets any controller find a sphere's owner in OnTriggerStay.
            colliderMapping.Add(_colliders[i], this);
        }
    }


    public float GetDistance(Collider origin)
    {
        int index = System.Array.IndexOf(_colliders, origin);
        if (index == -1)
            return -1;

        // Returns -1 for a collider that is not in this trail.
        return index * draftingRadius;
    }


    /// <summary>
    /// Returns true of the collider belongs to this instance
    /// </summary>
    /// <param name="other"></param>
    /// <returns></returns>
    public bool ContainsCollider(Collider other)
    {
        return colliderMapping.TryGetValue(other, out DraftingController draft)
               && draft == this;
    }

    public void SetRadius(float size)
    {
        // Rescales the radii only; the sphere count and spacing stay as set in Start.
        draftingRadius = size * baseRadius;
        for (int i = 0; i < _colliders.Length; i++)
        {
            _colliders[i].radius = profileCurve.Evaluate((_colliders.Length - i) / (float)_colliders.Length) * draftingRadius;
        }
    }

    public Collider GetClosestCollider(Vector3 position, float maxDistance = Mathf.Infinity)
    {
        Collider ret = null;
        // maxDistance is compared against squared distances, so passing 4 admits spheres within 2
        // units.
        float sqrClosestDistance = maxDistance;
        for (int i = 0; i < _colliders.Length; i++)
        {            
            float sqrDist = (_colliders[i].transform.position - position).sqrMagnitude;
            if (sqrDist < sqrClosestDistance)
            {
                ret = _colliders[i];
                sqrClosestDistance = sqrDist;
            }
        }

        return ret;
    }

    /// <summary>
    /// Shared by every instance; entries are added in PrimeColliders.
    /// </summary>
    static Dictionary<Collider, DraftingController> colliderMapping = new Dictionary<Collider, DraftingController>();
}
