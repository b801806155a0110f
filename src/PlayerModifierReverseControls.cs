/*
 * Holds an on/off flag. Nothing here applies it to the controls.
 */
using UnityEngine;

public class PlayerModifierReverseControls : GameModifier
{
    public bool on;
}
