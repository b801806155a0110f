
using UnityEngine;

/// <summary>
/// Pickup that stays in use for timeAlive seconds after its first use and then dequips itself.
/// </summary>
public abstract class IPickupTimed : IPickup
{
    bool _inuse;
    float timeStart;

    public float timeAlive = 1f;

    public bool inUse { get { return _inuse; } }

    public float timeRemaining
    {
        // Time left, clamped to the range 0 to timeAlive; timeAlive 1 and 0.25 s elapsed gives
        // 0.75.
        get { return Mathf.Clamp(timeAlive - (Time.time - timeStart), 0, timeAlive); }
    }

    public override void Use(UseState state)
    {
        //We'll only use the pickup if it's not already in use.
        if (inUse)
            return;

        base.Use(state);

        _inuse = true;
        timeStart = Time.time;

        //Since we are not triggering off colliders to dequip it we'll want to do so ourself.
        Invoke("Dequip", timeAlive);
    }

    protected override void OnDequip()
    {
        base.OnDequip();

        // Clearing the flag here lets the pickup be used again once dequipped.
        _inuse = false;
    }

    protected virtual void Update()
    {
        if (inUse)
        {
            // Fades the icon from 1 to 0 over timeAlive.
            SetIconAlpha(1f - ((Time.time - timeStart) / timeAlive));
        }
    }
}
