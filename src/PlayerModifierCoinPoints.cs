/*
 * Slider modifier that only stores an amount and applies nothing itself.
 */
using UnityEngine;

public class PlayerModifierCoinPoints : GameModifierSlidable
{
    public float amount;

    public override float GetValue()
    {
        return amount;
    }

    public override void ApplyValue(float value)
    {
        amount = value;
    }
}
