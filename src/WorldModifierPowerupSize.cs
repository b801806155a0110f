/*
 * Slider modifier for a powerup size; the value is truncated even though the field is a float, so
 * 2.7 becomes 2.
 */
using UnityEngine;

[System.Serializable]
public class WorldModifierPowerupSize : GameModifierSlidable
{
    public float size;

    public override void ApplyValue(float value)
    {
        size = (int)value;
    }

    public override float GetValue()
    {
        return size;
    }
}
