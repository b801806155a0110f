/*
 * Marks a field, property, class or struct as read-only for display, with optional flags to hide
 * it in edit mode or allow edits in play mode; both default to false.
 */
using System;
using UnityEngine;

/// <summary>
/// This attribute marks an attribute as readonly.
/// </summary>
[AttributeUsage(AttributeTargets.Field
   | AttributeTargets.Class
   | AttributeTargets.Property
   | AttributeTargets.Struct,
    Inherited = true)]
public class ReadonlyAttribute : PropertyAttribute
{

    public bool hideInEditmode;
    public bool editableInPlaymode;
    
    public ReadonlyAttribute(bool hideInEditmode = false, bool editableInPlaymode = false)
    {
        this.hideInEditmode = hideInEditmode;
        this.editableInPlaymode = editableInPlaymode;
    }
}
