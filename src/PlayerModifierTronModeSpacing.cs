/*
 * Slider modifier that stores a spacing value and is left out of the slider when isRandomEachTime
 * is set.
 */
using UnityEngine;

[System.Serializable]
public class PlayerModifierTronModeSpacing : GameModifierSlidable
{
    public float spacing;
    public bool isRandomEachTime = false;

    public override void ApplyValue(float value)
    {
        spacing = value;
    }

    public override float GetValue()
    {
        return spacing;
    }

    public override bool IsIncludedInSlider()
    {
        return !isRandomEachTime;
    }
}
