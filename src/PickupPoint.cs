/*
 * A trigger volume that hands pickups to vehicles and runs its own cooldown. On Start it registers
 * with the level manager, and SelectNextPickup decides what it offers: the group pickup, the fixed
 * item, a random one from PickupManager, or nothing in hidden random mode. The particle controller
 * shows that choice. Update reselects when the cooldown ends or the manager's pickup mode changes,
 * and a vehicle entering the trigger receives a fresh copy of the pickup if every check passes,
 * restarting the cooldown.
 */
using UnityEngine;

public class PickupPoint : IListenToMainGameEvents
{
	[SerializeField][Tooltip("The pickup to default too.")] IPickup _fixedItem;
    [SerializeField][Tooltip("The particle system")] PickupParticleController _particles;
    [Readonly][SerializeField][Tooltip("The next item that will be picked. Null if hidden random is used.")] IPickup _current;

    /// <summary>
    /// A negative expiry time means no cooldown has started, so the point counts as ready.
    /// </summary>
    public bool cooldownExpired => _cooldownExpireTime < 0 || Time.time > _cooldownExpireTime;
    [System.NonSerialized] public PickupGroup pickupGroup;

    PickupMode _mode;
    /// <summary>
    /// Last frame's cooldownExpired value, used to catch the frame the cooldown ends.
    /// </summary>
    bool _lfCooldownExpire;

    TypedGameModifierRow<WorldModifierPickupPointCooldown> cooldownRow;
    public bool useOnce;
    [SerializeField] bool debug;

    [Tooltip("Time it takes to cooldown after pickup")]public float cooldown = 10f;
    float _cooldownExpireTime = -1f;

    private void Awake()
    {
        _cooldownExpireTime = -1f;
        _lfCooldownExpire = false;
        // OnRoundStart copies this modifier row's selected cooldown into the cooldown field.
        cooldownRow = new TypedGameModifierRow<WorldModifierPickupPointCooldown>(0);

        if (!_particles)
        {
            Debug.LogWarning("Could not find the particles. Attempting to search children for them instead.");
            _particles = GetComponentInChildren<PickupParticleController>();

            if (!_particles) Debug.LogError("Could not find the particles after a search!");
        }
    }

    private void Start()
    {
        if (!UnitySingleton<PickupManager>.exists)
        {
            Debug.LogError("Could not find the pickup master!");
            Destroy(gameObject);
        }
        else
        {
            var main = GameEventSingleton<LevelManager>.instance;
            main.RegisterPickupPoint(this);
        }
    }

    private void OnTriggerEnter(Collider other)
	{
		var v = other.GetComponentInParent<VehicleController>();
        if (v)
        {
            OnPickup(v);
        }
	}

    private void Update()
    {
        // Fires only on the frame cooldownExpired turns true, because _lfCooldownExpire is
        // refreshed after both checks.
        if (!_lfCooldownExpire && cooldownExpired)
        {
            OnCooldownExpire();
        }

        var manager = UnitySingleton<PickupManager>.instance;
        // _mode starts at the enum's default value, so a manager in any other mode triggers a
        // reselect on the first frame.
        if (_mode != manager.pickupMode)
        {
            OnPickupModeChange();
        }

        _lfCooldownExpire = cooldownExpired;
        _mode = manager.pickupMode;
    }

    public void UpdateDisplay()
    {
        if (!_particles) return;

        if (!Application.isPlaying)
        {
            Debug.LogError("Attempted to update the display of a pickup point while in editor.");
            return;
        }

        var manager = PickupManager.instance;
        // Particles emit only when the point is ready and the manager has any pickups available.
        _particles.SetEmit(cooldownExpired && manager.HasPickupsAvailable());
        if (_particles.emit)
        {
            _particles.gameObject.SetActive(true);

            // Hidden random shows the manager's generic icon and colour, because _current is null
            // in that mode.
            if (manager.pickupMode == PickupMode.HiddenRandom)
            {
                _particles.SetIcon(manager.randomTexture);
                _particles.SetColor(manager.randomColor);
            }
            else
            {
                // No current pickup shows magenta, and a pickup without a texture shows the
                // manager's missingTexture.
                Color color = _current ? _current.displayColor : Color.magenta;
                Texture texture = _current ? _current.displayTexture : null;

                if (!texture)
                {
                    texture = manager.missingTexture;
                }

                _particles.SetIcon(texture);
                _particles.SetColor(color);
            }
        }
        else
        {
            _particles.gameObject.SetActive(false);
        }
    }

    public override void OnRoundStart()
    {
        cooldown = cooldownRow.selected.cooldown;
    }

    public override void OnMatchStart()
    {
        SelectNextPickup();
        // Backdates the expiry by 10 so the point is ready at once when the match starts.
        _cooldownExpireTime = Time.time-10f;
    }

    void OnPickupModeChange()
    {
        SelectNextPickup();
    }

    void OnCooldownExpire()
    {
        SelectNextPickup();
    }

    public void SelectNextPickup(bool forceThisPickupToUseGroupPickup = false)
    {
        var manager = PickupManager.instance;
        // The group pickup is used only once one has been selected; otherwise the manager's pickup
        // mode decides.
        if ((manager.groupedPickups || forceThisPickupToUseGroupPickup)
            && pickupGroup != null && pickupGroup.pickupSelectedForThisGroup != null)
        {
            _current = pickupGroup.pickupSelectedForThisGroup;
        }
        else
        {
            switch (manager.pickupMode)
            {
                case PickupMode.Fixed:
                    _current = _fixedItem;
                    break;
                case PickupMode.VisibleRandom:
                    // Visible random draws now and shows the result; hidden random leaves _current
                    // null and draws per vehicle in OnPickup.
                    _current = manager.GetPickup(0, _fixedItem);
                    break;
                case PickupMode.HiddenRandom:
                    _current = null;
                    break;
                case PickupMode.None:
                    _current = null;
                    break;
            }
        }

        UpdateDisplay();
    }

    void OnPickup(VehicleController vehicle)
    {
        // These guards return without touching the cooldown, so a refused vehicle does not use up
        // the point.
        if (!cooldownExpired)
        {
            return;
        }

        var manager = PickupManager.instance;
        if (!manager.HasPickupsAvailable())
        {
            return;
        }

        if (!vehicle.isAlive)
        {
            return;
        }

        if (vehicle.hasPickup)
        {
            return;
        }

        IPickup pickup = _current;
        if (manager.pickupMode == PickupMode.HiddenRandom)
        {
            // In hidden random mode the pickup is drawn for this vehicle at the moment of
            // collection.
            pickup = manager.GetPickup(vehicle, _fixedItem);
        }

        if (pickup == null)
        {
            Debug.LogWarning("Could not find a pickup to give to the player.");
            return;
        }

        if (!pickup.CanEquip(vehicle))
        {
            return;
        }

        // The stored pickup is a template: each vehicle gets its own instance, destroyed again if
        // Equip refuses.
        var pickupInstantiated = (IPickup)Instantiate(pickup);
        if (!pickupInstantiated.Equip(vehicle))
        {
            Destroy(pickupInstantiated.gameObject);
        }

        // Runs whether or not Equip succeeded; the group is given the template pickup, not the
        // instance.
        if (pickupGroup != null)
        {
            pickupGroup.OnPickupCollected(this, pickup);
        }

        // e.g. a cooldown of 10 collected at time 30 makes the point ready again after time 40.
        _cooldownExpireTime = Time.time + cooldown;
        UpdateDisplay();

        if (useOnce)
        {
            // A one-use point unregisters from the level manager before it destroys itself.
            GameEventSingleton<LevelManager>.instance.RemovePickupPoint(this);

            Destroy(gameObject);
        }
    }

    void OnDrawGizmos()
    {
        if (!debug) return;

        var c = GetComponent<Collider>();
        if (!c) return;

        // Sphere is magenta with no manager, grey while cooling down, green when ready; a
        // translucent magenta box marks a point without a fixed item.
        Gizmos.color = !UnitySingleton<PickupManager>.exists ? Color.magenta : (!cooldownExpired ? Color.gray : Color.green);
        Gizmos.DrawSphere(c.bounds.center, 1f);

        if (!_fixedItem)
        {
            Gizmos.color = new Color(1f, 0f, 1f, 0.75f);
            Gizmos.DrawCube(c.bounds.center, c.bounds.size);
        }
    }
}
