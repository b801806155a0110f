/*
 * Scores one entry of amount for each of the player's deaths.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerModifierRespawnPoints : PlayerModifierPoints
{
    protected override List<int> Calculate(PlayerObj player)
    {
        List<int> scores = new List<int>();
        // A player with 3 deaths gets [amount, amount, amount], and no deaths gives an empty list.
        int length = player.statistics.deaths;
        for (int i = 0; i < length; i++) {
            scores.Add(amount);
        }

        return scores;
    }
}
