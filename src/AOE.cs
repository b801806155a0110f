/*
 * Applies a stat effect to each vehicle whose collider enters this trigger volume and keeps it
 * briefly after the vehicle leaves. An EffectTracker holds one modifier handle per EffectStack.
 * Entering adds the effect once per stack, and leaving removes it and adds a timed copy. Round
 * start removes every tracked effect. The editor gizmos draw the volume and force the collider
 * into trigger mode.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class AOE : IListenToMainGameEvents {

    private Collider _collider;

    [Tooltip("The type of effect")]
    public EffectStackType type;

    [Tooltip("The amount to effect the vehicle by")]
    public float amount;

    [Tooltip("Duration after the vehicle has left the AOE which the effect will still be applied")]
    public float exitDuration = 1.0f;

    private EffectTracker tracker;

    void Awake()
    {
        _collider = GetComponent<Collider>();
        // The tracker is bound to the type value present when Awake runs, so changing type
        // afterwards does not retarget it.
        this.tracker = new EffectTracker(type);
    }

    void OnTriggerEnter(Collider other)
    {
        EffectStack stack = other.GetComponentInParent<EffectStack>();
        if (!stack)
            return;

        this.tracker.AddEffect(stack, this.amount);        
    }

    void OnTriggerExit(Collider other)
    {
        EffectStack stack = other.GetComponentInParent<EffectStack>();
        if (!stack)
            return;

        tracker.RemoveEffect(stack);
        // Re-adds the same amount for exitDuration seconds, so with the default of 1 the effect
        // lasts one second past the exit.
        stack[type].AddForSeconds(amount, exitDuration);
    }

    public override void OnRoundStart()
    {
        this.tracker.RemoveEffects();        
    }

    void OnDrawGizmos()
    {
        // The first gizmo call after a reload only caches the collider and draws nothing; drawing
        // starts on the next call.
        if (!_collider)
        {
            _collider = GetComponent<Collider>();
            return;
        }

        _collider.isTrigger = true;
        Gizmos.color = new Color(0, 1, 0, 0.25f);
        Bounds bounds = _collider.bounds;
        Gizmos.DrawCube(bounds.center, _collider.bounds.size);
    }

    void OnDrawGizmosSelected()
    {
        if (!_collider)
        {
            _collider = GetComponent<Collider>();
            return;
        }

        Gizmos.color = new Color(0, 1, 0, 1);
        Bounds bounds = _collider.bounds;
        Gizmos.DrawWireCube(bounds.center, _collider.bounds.size);
    }
}
