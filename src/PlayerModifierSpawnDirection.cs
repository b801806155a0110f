/*
 * Stores an angle from the slider. Nothing here applies it.
 */
using UnityEngine;

public class PlayerModifierSpawnDirection : GameModifierSlidable
{
    public float angle;

    public override void ApplyValue(float value)
    {
        angle = value;
    }

    public override float GetValue()
    {
        return angle;
    }
}
