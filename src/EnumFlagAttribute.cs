/*
 * Holds display options for an enum flag field: a display name, read-only, and button mode.
 */
using System;
using UnityEngine;

/// <summary>
/// Enum flags as a mask attribute.
/// </summary>
public class EnumFlagAttribute : PropertyAttribute
{
    public string displayName = string.Empty;
    public bool isReadonly = false;
    public bool buttonMode = true;

    /// <summary>
    /// An argument-less [EnumFlag] binds here rather than the all-optional overload, keeping the
    /// field defaults.
    /// </summary>
    public EnumFlagAttribute()
    {
    }

    public EnumFlagAttribute( string name = "", bool isReadonly = false, bool isButtons = true ) {
        this.displayName = name;
        this.isReadonly = isReadonly;
        this.buttonMode = isButtons;
    }
}
