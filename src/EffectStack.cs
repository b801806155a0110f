/*
 * Holds a vehicle's per-stat modifier stacks and manages them across rounds. It also defines
 * EffectTracker, which lets one source add at most one modifier per EffectStack and remove it
 * later. Stacks are cleared on Start, at round end and on return to the menu. At round start, the
 * selected track surface's grip and handling are added when applyWorldModifiers is set. The
 * indexer and GetStacker map EffectStackType to a field and return null for Bounce_NYI.
 */
using System.Collections.Generic;
using UnityEngine;

public class EffectStack : IListenToMainGameEvents
{
    public Stacker speed = new Stacker();
    public Stacker acceleration = new Stacker();
    public Stacker grip = new Stacker();
    /// <summary>
    /// Handling is built with Max mode and 0, unlike the other stackers, which use the default
    /// constructor.
    /// </summary>
    public Stacker handling = new Stacker(Stacker.Mode.Max, 0);
    [System.Obsolete("Bounce not yet implemented")]
    public Stacker bounce = new Stacker();
    public Stacker score = new Stacker();

	[Tooltip("Applies world modifiers to the effect stack.")]
    public bool applyWorldModifiers = true;

    public Stacker this[EffectStackType type]
    {
        get => GetStacker(type);
    }

    void Start()
    {
        ClearAllEffects();
    }

	public override void OnRoundStart()
	{
		if (this.applyWorldModifiers)
			ApplyWorldModifiers();
	}

	public override void OnRoundEnd() => ClearAllEffects();

    public override void OnReturnToMainMenu() => ClearAllEffects();

    private void ApplyWorldModifiers()
    {
        var row = GameController.instance.trackSurfaceRow.selected;
        string name = row.type.ToString();
        this.grip.Add(row.grip, "Global Surface Grip - " + name);
        this.handling.Add(row.handling, "Global Surface Handling - " + name);
    }

    public void ClearAllEffects()
    {
        ClearEffect(EffectStackType.Acceleration);
        ClearEffect(EffectStackType.Grip);
        ClearEffect(EffectStackType.Speed);
        ClearEffect(EffectStackType.Handling);
        ClearEffect(EffectStackType.Bounce_NYI);
        ClearEffect(EffectStackType.Score);
    }

    void ClearEffect(EffectStackType type)
    {
        Stacker stack = GetStacker(type);
        // Bounce_NYI has no stacker, so clearing skips it.
        if (stack == null)
            return;

        stack.Clear();
        stack.ClearParticleSystem();
    }

    public Stacker GetStacker(EffectStackType type)
    {
        switch (type)
        {
            case EffectStackType.Speed:
                return speed;
            case EffectStackType.Acceleration:
                return acceleration;
            case EffectStackType.Grip:
                return grip;
            case EffectStackType.Bounce_NYI:
                break;
            case EffectStackType.Handling:
                return handling;
            case EffectStackType.Score:
                return score;
        }
        return null;
    }
}

public enum EffectStackType
{
    Speed, Acceleration, Grip, Bounce_NYI, Handling, Score
}


public class EffectTracker
{
    /// <summary>
    /// Defaults the dictionary capacity to 8.
    /// </summary>
    public EffectTracker(EffectStackType type) : this(type, 8) { }
    public EffectTracker(EffectStackType type, int capacity)
    {
        this._type = type;
        this._track = new Dictionary<EffectStack, Stackable>(capacity);
    }

    private Dictionary<EffectStack, Stackable> _track;
    private EffectStackType _type;
    public EffectStackType type
    {
        get => this._type;
    }

    /// <summary>
    /// A stack that is already tracked is ignored, so repeated calls for the same stack add the
    /// modifier only once.
    /// </summary>
    public void AddEffect(EffectStack stack, float amount)
    {
        if (this._track.ContainsKey(stack))
            return;

        // The Stackable handle is kept so that exactly this modifier can be removed later.
        Stackable stackable = stack[type].Add(amount);
        this._track.Add(stack, stackable);
    }

    public void RemoveEffect(EffectStack stack)
    {
        // Untracked stacks are ignored, so removing twice does nothing the second time.
        if (!this._track.TryGetValue(stack, out Stackable stackable))
            return;

        stack[type].Remove(stackable);
        this._track.Remove(stack);
    }

    public void RemoveEffects()
    {
        // Each tracked modifier is removed from its own stack before the map is emptied.
        foreach (var mapping in _track)
            mapping.Key[type].Remove(mapping.Value);

        _track.Clear();
    }

    public bool IsTracking(EffectStack stack) => _track.ContainsKey(stack);
}
