/*
 * Slider modifier that gives each player a whole number of respawns at the start of each round.
 */
using UnityEngine;

[System.Serializable]
public class PlayerModifierRespawnCount : GameModifierSlidable
{
    public int respawnsPerRound;

    public override void OnRoundStart(PlayerObj player)
    {
        base.OnRoundStart(null);
        player.respawnsRemaining = respawnsPerRound;
    }

    public override void ApplyValue(float value)
    {
        // The cast truncates, so a slider value of 2.7 gives 2 respawns.
        respawnsPerRound = (int)value;
    }

    public override float GetValue()
    {
        return respawnsPerRound;
    }
}
