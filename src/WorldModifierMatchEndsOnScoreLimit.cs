/*
 * Ends the match as soon as any enabled player's score reaches scoreLimit.
 */
using UnityEngine;

[System.Serializable]
public class WorldModifierMatchEndsOnScoreLimit : WorldModifierMatchEndsCondition
{
    public int scoreLimit; // Player must reach a score of this value to end the match

    public override void OnRoundStart(PlayerObj ball)
    {
        base.OnRoundStart(null);
    }

    public override bool CheckForMatchEnd()
    {
        // Returns at the first player at or above the limit; with no enabled players the match
        // does not end here.
        for (int i = 0; i < GameController.instance.playersEnabled.Length; i ++) {
            if (GameController.instance.playersEnabled[i].score >= scoreLimit) {
                return true;
            }
        }
        return false;
    }

    public override void ApplyValue(float value)
    {
        // The cast truncates, so a slider value of 19.9 gives a limit of 19.
        scoreLimit = (int)value;
    }

    public override float GetValue()
    {
        return scoreLimit;
    }
}
