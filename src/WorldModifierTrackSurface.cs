/*
 * A slidable game modifier whose slider value maps straight onto grip; ApplyValue writes grip and
 * GetValue returns it.
 */
#pragma warning disable 0649
using System;
using UnityEngine;

public class WorldModifierTrackSurface : GameModifierSlidable
{
    public Type type;
    [Minimum(0)]
    public float handling;
    [Minimum(0)]
    public float grip = 1;

    public override void ApplyValue(float value)
    {
        grip = value;
    }

    public override float GetValue()
    {
        return grip;
    }

    public enum Type
    {
        Asphalt,
        Ice,
    }
}
