/*
 * Damages or kills any IDamagable whose collider touches this object, through trigger or solid
 * collision callbacks. Each of the six callbacks checks its own bit in applyState, looks up the
 * IDamagable on the other collider or its parents, and passes it to OnVehicleStay, which filters
 * by game state and then applies the effect. Start resolves the collider and can hide the
 * renderer, and the gizmo methods draw the collider bounds.
 */
using UnityEngine;

/// <summary>
/// Allows for an area which will, when overlapped with an IDamagable
/// like the player, will perform an action like destruction or damage.
/// </summary>
[RequireComponent(typeof(Collider))]
public class KillZone : MonoBehaviour
{
  [System.Flags]
  public enum ApplyState
  {
      /// <summary>
      /// Bit values 1, 2 and 4 combine, so the default OnEnter | OnStay is 3.
      /// </summary>
      OnEnter = 1 << 0,
      OnStay = 1 << 1,
      OnExit = 1 << 2
  }

  [SerializeField]
  private new Collider collider;

  // Apply message stuff
  [Tooltip("Destroy the player instantly?")]
  public bool instantKill = true;
  [Tooltip("Should any renderer attached be disabled on Start?")]
  public bool hideRenderer = true;

  [Tooltip("How much damage is done on collision. If applyOnStay is enabled, it is delt per-second.")]
  public float damageRate = 100f;
  [Tooltip("When to apply the damage")]
  [EnumFlag(buttonMode = true)]
  public ApplyState applyState = ApplyState.OnEnter | ApplyState.OnStay;
  [Tooltip("Apply the damage during the round only?")]
  public bool applyRoundOnly = true;

  // Debugging
  [Range(0, 1f)]
  [SerializeField] private float debugTransparency = .5f;

  public DamageSource source = DamageSource.OffTrack;

  void Start()
  {
    if(collider == null)
    {
      // Searches this object and its parents, while the gizmo methods look only on this object
      // with GetComponent.
      collider = GetComponentInParent<Collider>();
    }

    if(hideRenderer)
    {
      Renderer renderer = GetComponentInParent<Renderer>();
      if(renderer)
      {
        renderer.enabled = false;
      }
    }
  }

  void OnTriggerStay(Collider other)
  {
    if((applyState & ApplyState.OnStay) == 0)
    {
      return;
    }

    IDamagable damagable = other.GetComponentInParent<IDamagable>();
    // Stay callbacks pass true so that damage scales by the physics step, unlike the one-shot
    // enter and exit hits.
    OnVehicleStay(damagable, true);
  }

  void OnTriggerEnter(Collider other)
  {
    if((applyState & ApplyState.OnEnter) == 0)
    {
      return;
    }

    IDamagable damagable = other.GetComponentInParent<IDamagable>();
    OnVehicleStay(damagable, false);
  }

  void OnTriggerExit(Collider other)
  {
    if((applyState & ApplyState.OnExit) == 0)
    {
      return;
    }

    IDamagable damagable = other.GetComponentInParent<IDamagable>();
    OnVehicleStay(damagable, false);
  }

  void OnCollisionStay(Collision collision)
  {
    if((applyState & ApplyState.OnStay) == 0)
    {
      return;
    }

    IDamagable damagable = collision.collider.GetComponentInParent<IDamagable>();
    OnVehicleStay(damagable, true);
  }

  void OnCollisionEnter(Collision collision)
  {
    if((applyState & ApplyState.OnEnter) == 0)
    {
      return;
    }

    IDamagable damagable = collision.collider.GetComponentInParent<IDamagable>();
    OnVehicleStay(damagable, false);
  }

  void OnCollisionExit(Collision collision)
  {
    if((applyState & ApplyState.OnExit) == 0)
    {
      return;
    }

    IDamagable damagable = collision.collider.GetComponentInParent<IDamagable>();
    OnVehicleStay(damagable, false);
  }

  /// <summary>
  /// Call this method to apply damage to detectables.
  /// </summary>
  /// <param name="damagable"></param>
  void OnVehicleStay(IDamagable damagable, bool persecond = false)
  {
    if(damagable == null)
    {
      return;
    }

    // Reads the shared GameController state, so that instance has to exist whenever applyRoundOnly
    // is set.
    if(applyRoundOnly && GameController.instance.state != GameController.State.Round)
    {
      return; // Don't allow damage while not in a round
    }

    // instantKill takes precedence, and damageRate is ignored while it is set.
    if(instantKill)
    {
      damagable.Kill(source);
    }
    else
    {
      // Per-step damage adds up to damageRate per second: with 100 and a 0.02 step, each call
      // deals 2. Enter and exit calls deal the full damageRate at once.
      damagable.Damage(damageRate * (persecond ? Time.fixedDeltaTime : 1), source);
    }
  }

  /// <summary>
  /// Draw outbounds of the kill zone
  /// </summary>
  void OnDrawGizmos()
  {
    // Gizmos are drawn in the editor before Start has run, so the collider is looked up and cached
    // here as well.
    if(!collider)
    {
      collider = GetComponent<Collider>();
      if(collider == null)
      {
        return;
      }
    }

    Gizmos.color = new Color(1, 0, 0, debugTransparency);
    Gizmos.DrawWireCube(collider.bounds.center, collider.bounds.size);
  }

  void OnDrawGizmosSelected()
  {
    if(!collider)
    {
      collider = GetComponent<Collider>();
      if(collider == null)
      {
        return;
      }
    }

    Gizmos.color = new Color(1, 0, 0, debugTransparency);
    Gizmos.DrawCube(collider.bounds.center, collider.bounds.size);
    Gizmos.color = Color.red;
    Gizmos.DrawWireCube(collider.bounds.center, collider.bounds.size);
  }
}
