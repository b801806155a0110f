/*
 * A named float entry in a Stacker. Setting value through the property notifies the owning
 * stacker, so its listeners see the new collapsed total. Combine holds the rules for merging two
 * values by mode and is shared by the in-place Collapse and the non-mutating Stack.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Stackable
{
    [NonSerialized]
    private Stacker _owningstack;

    [SerializeField]
    private string _name;
    public string name { get { return _name; } set { _name = value; } }

    [SerializeField]
    private float _value;
    public float value { get { return _value; } set { ChangeValue(value); } }

    [SerializeField, Readonly]
    private int _hashcode;

    public Stackable() : this(null, 0f, string.Empty)
    {
    }

    public Stackable(Stacker stacker) : this(stacker, 0f, string.Empty)
    {
    }

    public Stackable(Stacker stacker, float value) : this(stacker, value, string.Empty)
    {
    }

    public Stackable(Stacker stacker, float value, string name)
    {
        this._owningstack = stacker;
        this._value = value;
        this._name = name;
        // The hash code is taken once at construction and kept in a serialized field.
        this._hashcode = GetHashCode();
    }

    public static implicit operator float(Stackable stackable)
    {
        return stackable.value;
    }

    public void Collapse(Stackable other, Stacker.Mode mode)
    {
        // Goes through the value property, so an entry with an owner notifies it; the base entry
        // built in Stacker.Collapse has no owner.
        value = Combine(value, other.value, mode);
    }

    public Stackable Stack(Stackable other, Stacker.Mode mode)
    {
        // The new entry's name joins both names with "<", giving "a<b" for entries named a and b.
        return new Stackable(_owningstack, Combine(_value, other.value, mode), this.name + "<" + other.name);
    }

    public static float Combine(float a, float b, Stacker.Mode mode)
    {
        switch (mode)
        {
            case Stacker.Mode.Replace: return b;
            case Stacker.Mode.Addition: return a+b;
            case Stacker.Mode.Multiplication: return a*b;
           case Stacker.Mode.Max: return Mathf.Max(a, b);
           case Stacker.Mode.Min: return Mathf.Min(a, b);
        }

        // Any unlisted mode falls back to b. Example: Combine(2, 3, Max) is 3, and Multiplication
        // gives 6.
        return b;
    }

    private void ChangeValue(float value)
    {
        this._value = value;

        if(_owningstack != null)
        {
            _owningstack.OnStackableChanged(this);
        }
    }
}
