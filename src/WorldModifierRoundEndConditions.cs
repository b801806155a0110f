/*
 * Slider modifier for round-end settings; timeAfter is truncated to a whole number and left out of
 * the slider when all players must complete their laps.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

[System.Serializable]
public class WorldModifierRoundEndConditions : GameModifierSlidable
{
    public bool allPlayersMustCompleteLaps = false;
    public int timeAfter;

    public override void ApplyValue(float value)
    {
        timeAfter = (int)value;
    }

    public override float GetValue()
    {
        return timeAfter;
    }

    public override bool IsIncludedInSlider()
    {
        return !allPlayersMustCompleteLaps;
    }
}
