/*
 * Slider modifier that stores a scale value. Its round-start hook only calls the base and applies
 * nothing itself.
 */
using UnityEngine;

public class PlayerModifierGravityScale : GameModifierSlidable
{
    public override void OnRoundStart(PlayerObj player)
    {
        base.OnRoundStart(null);
    }
    public override void ApplyValue(float value)
    {
        scale = value;
    }

    public override float GetValue()
    {
        return scale;
    }

    public float scale;
}
