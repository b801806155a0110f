/*
 * Two slider-driven camera modifiers, each storing one float. Neither acts at round start, so each
 * value has an effect only where other code reads it.
 */
using UnityEngine;

public class PlayerModifierCameraOffset : GameModifierSlidable
{
    public float position;

    public override void ApplyValue(float value)
    {
        position = value;
    }

    public override float GetValue()
    {
        return position;
    }
}

public class PlayerModifierCameraRigidity : GameModifierSlidable
{
    public float lerpAmount = 1f;

    public override void ApplyValue(float value)
    {
        lerpAmount = value;
    }

    public override float GetValue()
    {
        return lerpAmount;
    }
}
