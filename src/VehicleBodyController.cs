/*
 * Chooses which body model a vehicle shows and keeps its look in step. At round start the player's
 * car-body modifier picks one entry from bodies; enabling it disables the previous body, then
 * reapplies hats, colour and ride height. Colour changes go to the trail material, the current
 * body and the minimap indicator. Each frame the body tilts with steering and acceleration to
 * mimic suspension.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(VehicleController))]
public class VehicleBodyController : IListenToMainGameEvents
{
    private PlayerObj              player;
    private VehicleController      vehicle;
    [SerializeField][Readonly] VehicleBody _current;
    [SerializeField][Readonly][Tooltip("The current color that has been applied the body.")]
    Color _color;
    [Tooltip("How much light does the vehicle give off on its neon?")]
    [SerializeField][Readonly] float _emission = 1;
    Material _trailMaterial;

    public VehicleBody current { get { return _current; } }
    /// <summary>
    /// Created on first use as a copy of baseTrailMaterial, so each vehicle tints its own trail.
    /// </summary>
    public Material trailMaterial { get { return (_trailMaterial) ? _trailMaterial : _trailMaterial = new Material(baseTrailMaterial); } }

    public Material baseTrailMaterial;

    public VehicleBodyMap[] bodies;

    [Serializable]
    public struct VehicleBodyMap
    {
        public PlayerModifierCarBody.Type type;
        public VehicleBody                body;
    }

    public float rideHeight { get { return _rideheight; } }
    [SerializeField][Readonly] float _rideheight;
    TypedGameModifierRow<PlayerModifierCarBody> carBodyRow;
    TypedGameModifierRow<PlayerModifierWheelSize> wheelSizeRow;


    /// <summary>
    /// Half the selected wheel size minus a fixed 0.507: a size of 1 gives -0.007.
    /// </summary>
    public float wheelOffset { get { return wheelSizeRow.selected.size/2 - .507f; } }
    public float width  { get { return (vehicle.wheels.frontLeft.position - vehicle.wheels.frontRight.position).magnitude; } }
    public float length { get { return (vehicle.wheels.frontLeft.position - vehicle.wheels.backLeft.position).magnitude; } }

    [SerializeField][Readonly] float _angle;
    [SerializeField][Readonly] float _steering;
    [SerializeField][Readonly] float _accel;
    [SerializeField][Readonly] float _targetAngle;
    float suspensionSpringSpeed = 5;

    void Awake()
    {
        player  = GetComponent<PlayerObj>();
        vehicle = GetComponent<VehicleController>();
    }

    void Start()
    {
        // Rows are per player, so they need player from Awake; until they exist, ApplyModifierBody
        // does nothing.
        carBodyRow = new TypedGameModifierRow<PlayerModifierCarBody>(player.playerNumber);
        wheelSizeRow = new TypedGameModifierRow<PlayerModifierWheelSize>(player.playerNumber);
        // No body is current yet, so this colours only the trail and minimap.
        ResetColor();
        ResetPickupParticles();
    }

    public override void OnRoundStart() {
        base.OnRoundStart();
        ApplyModifierBody();
        ResetPickupParticles();
    }
    public override void OnRoundEnd() {
        base.OnRoundEnd();
        ResetPickupParticles();
    }

    public override void OnColourChange(PlayerObj player = null) {
        base.OnColourChange(player);
        if(player == this.player) {
            // Emission goes back to 1 on every colour change.
            SetColor(player.Color, 1);
        }
    }

    void Update()
    {
        if(current == null) {
            return;
        }
        _steering = vehicle.currentSteering;
        _accel    = vehicle.CurrentAcceleration;
        // Lean scales with steering times acceleration; the lerp closes about 5 × deltaTime of the
        // gap each frame, roughly 8% at 60 fps, around the body's local forward axis.
        _targetAngle = _steering * _accel * current.maxSuspensionAngle;
        _angle = Mathf.Lerp(_angle, _targetAngle, Time.deltaTime * suspensionSpringSpeed);
        current.transform.localRotation = Quaternion.Euler(Vector3.forward * _angle);
    }

    public void ApplyModifierBody() {
        if(carBodyRow == null) {
            return;
        }
        SetCurrentBody(carBodyRow.selected.type);
    }
    public void SetCurrentBody(PlayerModifierCarBody.Type type) {
        // Every non-matching entry gets OnBodyDisabled even if already off; if several entries
        // share the type, the last one ends up current.
        for(int i = 0; i < bodies.Length; i++) {
            if(bodies[i].type == type) {
                EnableBody(bodies[i].body);
            }
            else {
                DisableBody(bodies[i].body);
            }
        }
    }

    void DisableBody(VehicleBody body) {
        body.OnBodyDisabled(this);
        body.gameObject.SetActive(false);
        if(body == _current) {
            _current = null;
        }
    }
    void EnableBody(VehicleBody body) {
        if(_current != null) {
            // Re-enabling the current body still runs its disable callback first.
            DisableBody(_current);
        }
        _current = body;
        _current.gameObject.SetActive(true);
        _current.OnBodyEnabled(this);
        // The newly shown body has not received hats, colour or ride height yet.
        player.hats.SetBody(body);
        ResetColor();
        ApplyModifiers();
    }

    public void ResetColor() {
        SetColor(vehicle.player.Color, 1f);
    }

    public void SetEmission(float emission) {
        SetColor(vehicle.player.Color, emission);
    }

    void SetColor(Color color, float emission) {
        _color = color;
        _emission = emission;
        // The trail tint comes from the player's colour, not the arguments, so emission affects
        // only the body.
        trailMaterial.SetColor("_Color", vehicle.player.Color*1f);
        if(current) {
            current.SetColor(color, emission);
        }
        player.miniMapIndicator.material.color = color;
    }

    public void ResetPickupParticles() {
        CarCanvas.DoAction(player, (c) => {
            c.SetCurrentPickup(null);
        });
    }

    void ApplyModifiers() {
        SetColor(_color, _emission); // set the color without recalculating paint
        // Applies the stored ride height to the new body.
        SetClearance(rideHeight);
    }

    public void SetWheelSize(float size) {
        Debug.LogError("Wheel Size not yet implemented");
    }

    public void SetClearance(float height) {
        _rideheight = height;
        // Stored even with no body, so the next EnableBody applies it.
        if(_current) {
            _current.transform.localPosition = _rideheight * Vector3.up;
        }
    }

    /// <summary>
    /// Picks a random body and colour from the globals; it applies each one that differs from the
    /// current one.
    /// </summary>
    public void RandomizeCar() {
        // The colour is drawn from the shared player colour list; the body change uses InRound
        // changeability.
        GameModifier body = carBodyRow.row.GetRandom();
        Color color = UnitySingleton<GlobalsSingleton>.instance.playerColours[UnityEngine.Random.Range(0, UnitySingleton<GlobalsSingleton>.instance.playerColours.Length)];
        if(body != carBodyRow.selected) {
            carBodyRow.row.SetSelectionToModifier(player.playerNumber, body, GameModifierRow.Changable.InRound);
        }
        if(color != UnitySingleton<GlobalsSingleton>.instance.GetPlayerColour(player.playerNumber)) {
            UnitySingleton<GlobalsSingleton>.instance.SetPlayerColour(player.playerNumber, color, true);
        }
    }
}
