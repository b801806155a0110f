/*
 * Stores a maximum trailer count truncated to an int. Its round-start hook only calls the base.
 */
using UnityEngine;

public class PlayerModifierTrailerMaxCount : GameModifierSlidable
{
    public int count;

    public override void OnRoundStart(PlayerObj player)
    {
        base.OnRoundStart(null);
    }

    public override void ApplyValue(float value)
    {
        count = (int)value;
    }

    public override float GetValue()
    {
        return count;
    }
}
