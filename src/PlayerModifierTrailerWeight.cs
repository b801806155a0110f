/*
 * Stores a trailer weight from the slider. Nothing here applies it.
 */
using UnityEngine;

public class PlayerModifierTrailerWeight : GameModifierSlidable
{
    public float weight;

    public override void ApplyValue(float value)
    {
        weight = value;
    }

    public override float GetValue()
    {
        return weight;
    }
}
