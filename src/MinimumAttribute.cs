using System;
using UnityEngine;


/// <summary>
/// Sets an input value to be outside a minimum.
/// 
/// NOTE: This will only work on fields;
///       for lists and arrays you must use the MinimumItemAttribute.
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
public class MinimumAttribute : PropertyAttribute
{
    /* --------- Public Fields ------- */
    public float floatMin;
    public int intMin;

    public MinimumAttribute()
    {
        floatMin = 0;
        intMin = 0;
    }

    public MinimumAttribute(float minimum)
    {
        this.floatMin = minimum;
        // intMin is rounded to the nearest integer, e.g. 2.6 becomes 3, while floatMin keeps the
        // exact value.
        this.intMin = Mathf.RoundToInt(minimum);
    }

    public MinimumAttribute(int minimum)
    {
        this.floatMin = minimum;
        this.intMin = minimum;
    }
}
