/*
 * Slider modifier that stores a speed-mode frequency, passed through the slider unchanged.
 */
using UnityEngine;

[System.Serializable]
public class PlayerModifierSpeedModeFrequency : GameModifierSlidable
{
    public float frequency = 0f;

    public override void ApplyValue(float value)
    {
        frequency = value;
    }

    public override float GetValue()
    {
        return frequency;
    }
}
