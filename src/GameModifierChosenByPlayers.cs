/*
 * Ignores applied slider values, always reports 1, and stays out of the slider.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameModifierChosenByPlayers : GameModifierSlidable
{
    public override void ApplyValue(float value)
    {
    }

    public override float GetValue()
    {
        return 1;
    }

    public override bool IsIncludedInSlider()
    {
        return false;
    }
}
