/*
 * Abstract base for match-end checks, with a slider value that does nothing and reads as 0 unless
 * a subclass overrides it.
 */
using UnityEngine;

[System.Serializable]
public abstract class WorldModifierMatchEndsCondition : GameModifierSlidable
{
    public abstract bool CheckForMatchEnd();

    public override void ApplyValue(float value)
    {
    }

    public override float GetValue()
    {
        return 0;
    }
}
