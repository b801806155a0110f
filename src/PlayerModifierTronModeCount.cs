/*
 * Slider modifier that stores a count and is left out of the slider when isRandomEachTime is set.
 */
using UnityEngine;

[System.Serializable]
public class PlayerModifierTronModeCount : GameModifierSlidable
{
    public float count;
    public bool isRandomEachTime = false;

    public override void ApplyValue(float value)
    {
        count = value;
    }

    public override float GetValue()
    {
        return count;
    }

    public override bool IsIncludedInSlider()
    {
        return !isRandomEachTime;
    }
}
