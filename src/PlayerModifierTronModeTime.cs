/*
 * Slider modifier that stores a time value, passed through the slider unchanged.
 */
using UnityEngine;

[System.Serializable]
public class PlayerModifierTronModeTime : GameModifierSlidable
{
    public float time;

    public override void ApplyValue(float value)
    {
        time = value;
    }

    public override float GetValue()
    {
        return time;
    }
}
