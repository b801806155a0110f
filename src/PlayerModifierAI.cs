/*
 * Seven slider-driven AI tuning modifiers, each keeping one number that the slider reads through
 * GetValue and writes through ApplyValue. At round start each one copies its number into one field
 * of the given player's AI. The player passed in must therefore be non-null, and a new value takes
 * effect from the next round start.
 */
using UnityEngine;

public class PlayerModifierAIAggression : GameModifierSlidable
{
    public float weight = 0.25f;

    public override void OnRoundStart(PlayerObj player)
    {
        base.OnRoundStart(null);
        // Sets the base value of the aggression setting; the default 0.25 stays until a slider
        // calls ApplyValue.
        player.ai.aggression.baseValue = weight;
    }

    public override void ApplyValue(float value)
    {
        weight = value;
    }
    public override float GetValue()
    {
        return weight;
    }
}
public class PlayerModifierAICollisionAvoidance : GameModifierSlidable
{
    public float weight = 0.5f;

    public override void OnRoundStart(PlayerObj player)
    {
        base.OnRoundStart(null);
        player.ai.collisionAvoidance.baseValue = weight;
    }

    public override void ApplyValue(float value)
    {
        weight = value;
    }
    public override float GetValue()
    {
        return weight;
    }
}
public class PlayerModifierAICornerCutting : GameModifierSlidable
{
    public float weight = 0.5f;

    public override void OnRoundStart(PlayerObj player)
    {
        base.OnRoundStart(null);
        player.ai.cornerCutting.baseValue = weight;
    }

    public override void ApplyValue(float value)
    {
        weight = value;
    }
    public override float GetValue()
    {
        return weight;
    }
}
public class PlayerModifierAIDrafting : GameModifierSlidable
{
    public float weight = 0.25f;

    public override void OnRoundStart(PlayerObj player)
    {
        base.OnRoundStart(null);
        player.ai.drafting.baseValue = weight;
    }

    public override void ApplyValue(float value)
    {
        weight = value;
    }
    public override float GetValue()
    {
        return weight;
    }
}
public class PlayerModifierAIImpatience : GameModifierSlidable
{
    public float seconds = 15;

    public override void OnRoundStart(PlayerObj player)
    {
        base.OnRoundStart(null);
        // A new RandomValue is built from seconds every round, so a changed slider value takes
        // effect at the next round start.
        player.ai.straightImpatience = new VehicleInputAI.RandomValue(seconds);
    }

    public override void ApplyValue(float value)
    {
        seconds = value;
    }
    public override float GetValue()
    {
        return seconds;
    }
}
public class PlayerModifierAILookAhead : GameModifierSlidable
{
    public float distance = 30;

    public override void OnRoundStart(PlayerObj player)
    {
        base.OnRoundStart(null);
        // distance is written unchanged into the AI's track look-ahead.
        player.ai.trackLookAhead = distance;
    }

    public override void ApplyValue(float value)
    {
        distance = value;
    }
    public override float GetValue()
    {
        return distance;
    }
}
public class PlayerModifierAISpeedHandycap : GameModifierSlidable
{
    public float multiplier = 1f;

    public override void OnRoundStart(PlayerObj player)
    {
        base.OnRoundStart(null);
        // The multiplier is copied as it is, with no clamping.
        player.ai.speedHandycap = multiplier;
    }

    public override void ApplyValue(float value)
    {
        multiplier = value;
    }
    public override float GetValue()
    {
        return multiplier;
    }
}
