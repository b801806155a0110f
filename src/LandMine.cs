
/*
 * Implements a mine that snaps down to the ground when created, arms after activationTime seconds,
 * and explodes on trigger contact. Its owner may be ignored, depending on the game's
 * explosion-ignore setting.
 */
using System.Collections.Generic;
using UnityEngine;

public class LandMine : MonoBehaviour
{
    [SerializeField]
    [Readonly(false, false)]
    VehicleController _owner;

    public LayerMask groundingLayers = ~0;

    public ExplosionOption explosion = new ExplosionOption { radius = 10f, maxDamage = 25f, maxForce = 10f, upwardsModifier = 1 };

    public float activationTime = 5f;

    [SerializeField] Renderer _graphics;

    public GameObject explosionFX;
    private TypedGameModifierRow<WorldModifierExplosionIgnoreMode> _explosionIgnoreMode;

    public Color color = Color.white;

    private float _startTime = -1f;

    private bool _exploded;

    /// <summary>
    /// This cache is shared by every mine and keyed by player number, so each player gets one
    /// material instance for all of their mines.
    /// </summary>
    private static Dictionary<int, Material> materialCache = new Dictionary<int, Material>();
    public static float emission = 5f;

    public void SetOwner(VehicleController owner)
    {
        _owner = owner;
        color = owner.player.Color;
        // SetOwner must run before Start, since Start does not set the material.
        _graphics.sharedMaterial = GetCachedMaterial(owner.player, _graphics.sharedMaterial);
    }

    void Start()
    {
        _explosionIgnoreMode = GameController.instance.explosionIgnoreModeRow;
        _startTime = Time.time;
        GroundMine();
    }

    /// <summary>
    /// Oscillates between min and max around their midpoint. For example, min 1 and max 5 give v=2
    /// and m=3, so the result swings between 1 and 5 as sin(t) goes from -1 to 1.
    /// </summary>
    float PingPong(float t, float min, float max)
    {
        float v = (max - min) / 2f;
        float m = v + min;

        return m + Mathf.Sin(t) * v;
    }

    public void GroundMine()
    {
        // The ray is cast from one unit above the mine, straight down, with no distance limit. If
        // no grounding surface is found, the mine detonates at once.
        if (!Physics.Raycast(transform.position + Vector3.up, Vector3.down, out RaycastHit hit, float.PositiveInfinity, groundingLayers))
        {
            Explode();
            return;
        }

        transform.position = hit.point;
    }

    void OnTriggerEnter(Collider col)
    {
        //Ignore triggers until the mine is armed.
        if (Time.time < _startTime + activationTime)
            return;

        if(_owner != null)
        {
            VehicleController v = col.GetComponentInParent<VehicleController>();
            // The owner's own vehicle passes through without detonating only when the selected
            // ignore mode says to ignore triggers.
            if(v == this._owner && this._explosionIgnoreMode.selected.ignoreTrigger)
            {
                return;
            }
        }

        Explode();
    }

    public void Explode()
    {
        // This guard makes repeated calls harmless, for example when a trigger fires during the
        // same frame as the destroy.
        if (_exploded)
            return;

        _exploded = true;

        ExplosionUtil.Explode(transform.position, explosion, owner: _owner ? _owner.player : null);
        Destroy(gameObject);
    }

    public static Material GetCachedMaterial(PlayerObj player, Material baseMaterial, bool update = true)
    {
        if (!materialCache.TryGetValue(player.playerNumber, out Material material))
        {
            material = new Material(baseMaterial)
            {
                name = baseMaterial.name + " #" + player.playerNumber + " Instance"
            };
            materialCache.Add(player.playerNumber, material);
        }

        // The emission is refreshed on every call when update is true, so a changed player colour
        // reaches the cached material. Multiplying by emission (5) brightens it.
        if (update)
            material.SetColor("_EmissionColor", player.Color * emission);

        return material;
    }
}
