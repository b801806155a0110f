/*
 * Colours a vehicle body's renderers, runs its two rear light trails, and hands out the transforms
 * where equipment attaches. A controller calls OnBodyEnabled to pass in the shared trail material.
 * SetColor and SetEmission share the stored colour and emission: emissive renderers always take
 * them, while base renderers take either the scaled colour or black, chosen from the owning
 * player's filled-colour modifier and the camera-type modifier. SetTrails turns the trails on or
 * off, and during round states it swaps the live trails for disabled copies so the old ones can
 * fade out where they were left.
 */
using UnityEngine;

public class VehicleBody : MonoBehaviour
{
    [Tooltip("The master controller of this body.")]
    [SerializeField] [Readonly] VehicleBodyController controller;
    /// <summary>
    /// When set, Awake deactivates the whole GameObject as soon as it loads.
    /// </summary>
    [SerializeField][Tooltip("Does this effect automatically disable itself when it spawns? Used for keeping a debug visual.")] bool _autoDisable;
    [System.Serializable] public struct Renderers
    {
        [Tooltip("The rear trail that emits from the lights.")] public TrailRenderer leftTrail;
        [Tooltip("The rear trail that emits from the lights.")] public TrailRenderer rightTrail;
        [Tooltip("Place any renderers that are not emissive and use the base material within this array.")] public Renderer[] baseRenderer;
        [Tooltip("Place any renderers that are emissive within this array and their colour will be automatically updated.")] public Renderer[] emissiveRenderer;
    }
    [Tooltip("Attachment points for equipment")] public Transform anchorFont;
    [Tooltip("Attachment points for equipment")] public Transform anchorBack;
    [Tooltip("Attachment points for equipment")] public Transform anchorTop;
    [Tooltip("Attachment points for equipment")] public Transform anchorCenter;
    [Tooltip("Attachment points for equipment")] public Transform anchorBonnet;
    [Tooltip("Attachment points for equipment")] public Transform anchorBoot;
    [Tooltip("Attachment points for equipment")]
    public Transform anchorFloor;

    [Tooltip("Attachment point for the crown/hat")]
    public Transform anchorCrown;
    /// <summary>
    /// Last colour given to SetColor, kept so SetEmission can reapply it with a new emission.
    /// </summary>
    Color _color;

    [Tooltip("Renderers of the body")]
    public Renderers renderers;

    /// <summary>
    /// Created in Start with 0 rather than a player number, so it is null if SetColor runs before
    /// Start; SetColor checks for that.
    /// </summary>
    TypedGameModifierRow<WorldModifierCameraType> cameraRow;
    TypedGameModifierRow<PlayerModifierCarColourFilled> _filledRow;
    [Tooltip("The length of the light trails in seconds.")] public float lightLength = 2;
    [Tooltip("The maxium angle (along the z) the body is allowed to rotate by to simulate the suspension.")]
    public float maxSuspensionAngle = 15;

    /// <summary>
    /// Built on first read from the playerNumber of the PlayerObj found up the hierarchy. With no
    /// PlayerObj it logs, pauses the editor and returns null, and _filledRow stays null, so the
    /// lookup is tried again on the next read.
    /// </summary>
    TypedGameModifierRow<PlayerModifierCarColourFilled> filledRow
    {
        get
        {
            if (_filledRow == null)
            {
                PlayerObj obj = GetComponentInParent<PlayerObj>();
                if (obj == null)
                {
                    Debug.LogError("The mysterious PlayerObj parent of VehicleBody is null error has occurred. Click me to highlight the borked object", gameObject);
                    Debug.Break();
                    return null;
                }
                _filledRow = new TypedGameModifierRow<PlayerModifierCarColourFilled>(obj.playerNumber);
            }
            return _filledRow;
        }
    }

    /// <summary>
    /// Assigns through sharedMaterial, so both trails use the controller's material itself rather
    /// than a per-renderer copy. Trails left unassigned are skipped.
    /// </summary>
    public void OnBodyEnabled(VehicleBodyController controller)
    {
        this.controller = controller;
        if (renderers.leftTrail)
        {
            renderers.leftTrail.sharedMaterial = controller.trailMaterial;
        }
        if (renderers.rightTrail)
        {
            renderers.rightTrail.sharedMaterial = controller.trailMaterial;
        }
    }
    public void OnBodyDisabled(VehicleBodyController controller)
    {

    }

    /// <summary>
    /// Any enum value not listed falls back to anchorCenter; an anchor that was never assigned is
    /// returned as null.
    /// </summary>
    public Transform GetAnchorPoint(PickupAnchor anchor)
    {
        switch (anchor)
        {
            case PickupAnchor.Front: return anchorFont;
            case PickupAnchor.Back: return anchorBack;
            case PickupAnchor.Top: return anchorTop;
            case PickupAnchor.Center: return anchorCenter;
            case PickupAnchor.Bonnet: return anchorBonnet;
            case PickupAnchor.Boot: return anchorBoot;
            case PickupAnchor.Floor: return anchorFloor;
        }
        return anchorCenter;
    }

    private void Awake()
    {
        if (_autoDisable)
            gameObject.SetActive(false);
    }
    private void Start()
    {
        cameraRow = new TypedGameModifierRow<WorldModifierCameraType>(0);
        // Passing false for detaching means a fresh body starts with its trails disabled and
        // cleared, never with trail objects left behind.
        SetTrails(false, false);
    }
    /// <summary>
    /// Trail length is reset to lightLength on every call. Detaching is only honoured in Round,
    /// RoundIntro and RoundScores. For example, SetTrails(false) during Round leaves the current
    /// trails behind in the world and puts disabled copies into renderers, while the same call in
    /// any other state just disables and clears the existing trails. Enabling also clears them, so
    /// no streak is drawn from an old position.
    /// </summary>
    public void SetTrails(bool enabled, bool detatch = true)
    {

        if (renderers.leftTrail)
        {
            renderers.leftTrail.time = lightLength;
        }
        if (renderers.rightTrail)
        {
            renderers.rightTrail.time = lightLength;
        }

        GameController.State state = GameController.instance.state;
        if (state != GameController.State.Round && state != GameController.State.RoundIntro && state != GameController.State.RoundScores)
        {
            detatch = false;
        }

        if (!enabled)
        {
            if (detatch)
            {
                if (renderers.leftTrail)
                {
                    renderers.leftTrail = DetatchDisableTrailRenderer(renderers.leftTrail);
                }
                if (renderers.rightTrail)
                {
                    renderers.rightTrail = DetatchDisableTrailRenderer(renderers.rightTrail);
                }
            }
            else
            {
                if (renderers.leftTrail)
                {
                    renderers.leftTrail.enabled = false;
                    renderers.leftTrail.Clear();
                }
                if (renderers.rightTrail)
                {
                    renderers.rightTrail.enabled = false;
                    renderers.rightTrail.Clear();
                }
            }
        }
        else
        {
            if (renderers.leftTrail)
            {
                renderers.leftTrail.enabled = true;
                renderers.leftTrail.Clear();
            }
            if (renderers.rightTrail)
            {
                renderers.rightTrail.enabled = true;
                renderers.rightTrail.Clear();
            }
        }
    }
    /// <summary>
    /// The copy is created under the same parent so it takes the trail's place on the body, and it
    /// starts disabled and empty. The original is unparented so it stays where it is in the world,
    /// and it is set to autodestruct and given DestroyAfterFX. The caller must store the returned
    /// copy, because the original no longer belongs to the body.
    /// </summary>
    TrailRenderer DetatchDisableTrailRenderer(TrailRenderer trail)
    {
        TrailRenderer returning = Instantiate(trail, trail.transform.parent);
        returning.enabled = false;
        returning.Clear();
        trail.transform.parent = null;
        trail.autodestruct = true;
        trail.gameObject.AddComponent<DestroyAfterFX>();
        return returning;
    }
    /// <summary>
    /// Starts at 1, so SetColor(color) before any SetEmission call gives full brightness.
    /// </summary>
    float _emission = 1;
    public void SetEmission(float emission)
    {
        SetColor(_color, emission);
    }
    public void SetColor(Color color)
    {
        SetColor(color, _emission);
    }
    /// <summary>
    /// Reading Renderer.material gives each renderer its own material instance. Emissive renderers
    /// get _EmissionColor = colour × emission and _Color = the plain colour. For example, colour
    /// (1, 0.5, 0, 1) at emission 2 gives an emission colour of (2, 1, 0, 2).
    /// </summary>
    public void SetColor(Color color, float emisison)
    {
        _color = color;
        _emission = emisison;
        Color col = color * _emission;
        int i;
        for (i = 0; i < renderers.emissiveRenderer.Length; i++)
        {
            if (renderers.emissiveRenderer[i] != null)
            {
                renderers.emissiveRenderer[i].material.SetColor("_EmissionColor", col);
                renderers.emissiveRenderer[i].material.SetColor("_Color", _color);
            }
        }

        // Base renderers are only updated when the filled row exists. They are lit when the
        // selected type is Filled, or when its underlying value is 0 and the camera controller
        // reports solid cars for the current camera type. Otherwise they get black. For example,
        // emission 2 with a colourMultiplier of 0.5 gives colour × 1.
        bool filled = false;
        if (filledRow != null)
        {
            if (filledRow.selected.type == PlayerModifierCarColourFilled.Type.Filled)
            {
                filled = true;
            }

            if ((int)filledRow.selected.type == 0 && CameraController.instance != null && cameraRow != null && CameraController.instance.ShouldCarsRenderSolidForType(cameraRow.selected.type))
            {
                filled = true;
            }
            col = (!filled) ? UnityEngine.Color.black : color * _emission * filledRow.selected.colourMultiplier;

            for (i = 0; i < renderers.baseRenderer.Length; i++)
            {
                if (renderers.baseRenderer[i] != null)
                {
                    renderers.baseRenderer[i].material.SetColor("_EmissionColor", col);
                }
            }
        }

    }
    /// <summary>
    /// Unlike the detaching check in SetTrails, RoundIntro does not count here, so the effect flag
    /// is 0 in every state except Round and RoundScores. The plane point and normal are written
    /// whatever the flag is.
    /// </summary>
    public void SetTeleportEffectSettings(Vector3 position, Vector3 normal, bool on)
    {
        on = on && (GameController.instance.state == GameController.State.Round || GameController.instance.state == GameController.State.RoundScores);
        for (int i = 0; i < renderers.emissiveRenderer.Length; i++)
        {
            if (renderers.emissiveRenderer[i] != null)
            {
                renderers.emissiveRenderer[i].material.SetVector("_PlanePoint", position);
                renderers.emissiveRenderer[i].material.SetVector("_PlaneNormal", normal);
                renderers.emissiveRenderer[i].material.SetFloat("_TeleportEffectOn", (!on) ? 0f : 1f);
            }
        }

    }
}
