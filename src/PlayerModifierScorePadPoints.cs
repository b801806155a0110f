/*
 * Scores one entry of amount for each pad point the player has collected.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerModifierScorePadPoints : PlayerModifierPoints
{
    protected override List<int> Calculate(PlayerObj player)
    {
        List<int> scores = new List<int>();
        // With 2 pad points the result is [amount, amount], and with none it is an empty list.
        int length = player.statistics.padPoints;
        for (int i = 0; i < length; i++) {
            scores.Add(amount);
        }

        return scores;
    }
}
