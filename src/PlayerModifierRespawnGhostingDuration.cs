/*
 * Slider modifier that stores a respawn ghosting duration, read and written through the slider
 * value unchanged.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

[System.Serializable]
public class PlayerModifierRespawnGhostingDuration : GameModifierSlidable
{
    public float duration;

    public override void ApplyValue(float value)
    {
        duration = value;
    }

    public override float GetValue()
    {
        return duration;
    }
}
