/*
 * Slider modifier for a powerup count; the cast truncates, so 3.9 gives 3.
 */
using UnityEngine;

[System.Serializable]
public class WorldModifierPowerupNumber : GameModifierSlidable
{
    public int count;

    public override void ApplyValue(float value)
    {
        count = (int)value;
    }

    public override float GetValue()
    {
        return count;
    }
}
