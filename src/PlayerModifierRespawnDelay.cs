/*
 * Slider modifier that only stores a respawn delay duration; its round-start hook just forwards to
 * the base with no player.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

[System.Serializable]
public class PlayerModifierRespawnDelay : GameModifierSlidable
{
    public float duration;

    public override void OnRoundStart(PlayerObj player)
    {
        base.OnRoundStart(null);
    }

    public override void ApplyValue(float value)
    {
        duration = value;
    }

    public override float GetValue()
    {
        return duration;
    }
}
