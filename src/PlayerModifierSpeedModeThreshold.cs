/*
 * Slider modifier holding a speed threshold; the slider changes only speedThreshold, while type is
 * set separately.
 */
using UnityEngine;

[System.Serializable]
public class PlayerModifierSpeedModeThreshold : GameModifierSlidable
{
    public enum Type {SpeedDropsBelow, InLastPlace, InLastPlaceAtLapEnd}
    public Type type;
    public float speedThreshold = 0f;

    public override void ApplyValue(float value)
    {
        speedThreshold = value;
    }

    public override float GetValue()
    {
        return speedThreshold;
    }
}
