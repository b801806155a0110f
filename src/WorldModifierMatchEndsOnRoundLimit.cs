/*
 * Ends the match once the round counter reaches roundLimit.
 */
using UnityEngine;

[System.Serializable]
public class WorldModifierMatchEndsOnRoundLimit : WorldModifierMatchEndsCondition
{
    public int roundLimit;

    public override void OnRoundStart(PlayerObj ball)
    {
        base.OnRoundStart(null);
    }

    public override bool CheckForMatchEnd()
    {
        // With roundLimit 5 this is true from round 5 onward, and a limit of 0 or less is true at
        // once.
        return (GameController.instance.round >= roundLimit);
    }

    public override void ApplyValue(float value)
    {
        roundLimit = (int)value;
    }

    public override float GetValue()
    {
        return roundLimit;
    }
}
