/*
 * Keeps an ordered list of Stackable entries and folds them onto a base value with one mode to
 * give a single float. For example, base 1 with entries 2 and 0.5 under Multiplication gives 1.
 * Add, Remove, Clear and changes to an entry's value all raise OnModified with the affected entry
 * and a freshly collapsed total. An optional particle effect plays while the last collapsed value
 * differs from the base, or only while it exceeds the base when that flag is off. AddForSeconds
 * lets an entry expire after a delay through a coroutine run on GameController.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Profiling;

[Serializable]
public class Stacker
{
    public enum Mode { Replace, Addition, Multiplication, Max, Min }

    public delegate void OnStackerModifiedEvent(Stackable stackable, float value);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private OnStackerModifiedEvent onModified;
    public event OnStackerModifiedEvent OnModified { add { onModified += value; } remove { onModified -= value; } }

    public ParticleSystem effect;

    [SerializeField, Readonly]
    private float _lastCollapse;
    [SerializeField]
    private bool _showEffect;
    public Mode mode = Mode.Multiplication;

    [SerializeField]
    private float _base = 1.0f;
    public float baseValue { get { return _base; } set { _base = value; } }

    [SerializeField]
    private List<Stackable> _currentstack = new List<Stackable>();
    
    public bool showEffect { get { return _showEffect; } }
    public bool showEffectIfLessThanBaseValue = true;

    public Stacker()
    {

    }

    public Stacker(Mode mode, float baseValue)
    {
        this.mode = mode;
        this._base = baseValue;
    }

    public float Collapse()
    {
        // Folding starts from the base, so an empty list gives baseValue. Order matters for
        // Replace, where the last entry wins.
        Stackable state = new Stackable(null, baseValue, "[base]");

        for (int i = 0; i < _currentstack.Count; i++)
        {
            state.Collapse(_currentstack[i], mode);
        }

        // UpdateParticleSystem compares against this cached result, so the effect reflects the
        // most recent Collapse.
        _lastCollapse = state.value;

        UpdateParticleSystem();

        return _lastCollapse;
    }

    public float Clear()
    {
        _currentstack.Clear();
        float val = Collapse();

        if(onModified != null)
        {
            // A null entry tells listeners the whole stack was cleared rather than one entry
            // changed.
            onModified.Invoke(null, val);
        }

        return val;
    }

    /// <summary>
    /// Every conversion recomputes the fold and updates the effect, so repeated reads repeat that
    /// work.
    /// </summary>
    public static implicit operator float(Stacker stack)
    {
        return stack.Collapse();
    }

    public Stackable Add(float value, int index = -1)
    {
        return Add(value, string.Empty, index);
    }

    public Stackable Add(float value, string name, int index = -1)
    {
        Stackable stackable = new Stackable(this, value, name);
        if(index < 0)
        {
            _currentstack.Add(stackable);
        }else
        {
            // Out-of-range indexes are clamped: with three entries, index 10 appends at position
            // 3. Any negative index also appends.
            index = Mathf.Clamp(index, 0, _currentstack.Count);
            _currentstack.Insert(index, stackable);
        }

        // At this point _lastCollapse still holds the total from before this entry; Collapse below
        // refreshes it when a listener exists.
        UpdateParticleSystem();

        if (onModified != null)
        {
            onModified.Invoke(stackable, Collapse());
        }

        return stackable;
    }

    public void UpdateParticleSystem()
    {
        if (effect == null) return;

        if (showEffectIfLessThanBaseValue)
        {
            // Any difference from the base, above or below, shows the effect. Exact float equality
            // is used for the check.
            _showEffect = !_lastCollapse.Equals(baseValue);
        }
        else
        {
            _showEffect = (_lastCollapse > baseValue);
        }

        if (showEffect)
        {
            if (!effect.isPlaying)
            {
                effect.Play(true);
            }
        }else
        {
            if (effect.isPlaying)
            {
                // StopEmitting lets live particles finish instead of vanishing at once.
                effect.Stop(true, ParticleSystemStopBehavior.StopEmitting);
            }
        }
    }

    public void ClearParticleSystem()
    {
        if (effect == null) return;

        effect.Stop(true, ParticleSystemStopBehavior.StopEmitting);
    }

    public void AddForSeconds(float value, float duration, bool adjusted = false, int index = -1)
    {
        AddForSeconds(value, duration, string.Empty, adjusted, index);
    }

    public void AddForSeconds(float value, float duration, string name, bool adjusted = false, int index = -1)
    {
        // The coroutine runs on GameController.instance, so that instance must exist, and the
        // entry expires even if the caller is disabled.
        GameController.instance.StartCoroutine(AddEnumerateSeconds(value, duration, name, index, adjusted));
    }

    private IEnumerator AddEnumerateSeconds(float value, float duration, string name, int index, bool adjusted)
    {
        Stackable stack = Add(value, name, index);
        if(adjusted)
        {
            yield return new WaitForAdjustedSeconds(duration);
        }else
        {
            yield return new WaitForSeconds(duration);
        }
        
        // Removal is by reference, so only this entry goes even if others share its value.
        Remove(stack);
    }

    public bool Remove(Stackable item)
    {
        // Removing an absent item still notifies listeners, and the method returns false.
        bool removed = _currentstack.Remove(item);
        UpdateParticleSystem();

        if(onModified != null)
        {
            onModified.Invoke(item, Collapse());
        }

        return removed;
    }

    public void OnStackableChanged(Stackable stackable)
    {
        if (onModified != null)
        {
            onModified.Invoke(stackable, Collapse());
        }
    }
}
