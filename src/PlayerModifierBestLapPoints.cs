/*
 * Gives a player one award of amount when they have a finite best lap and no other enabled player
 * has a strictly lower one.
 */
using System.Collections.Generic;

public class PlayerModifierBestLapPoints : PlayerModifierPoints
{
    protected override List<int> Calculate(PlayerObj player)
    {
        List<int> pointsArray = new List<int>();

        float bestLap = player.statistics.bestLap;

        // An infinite best lap yields an empty list.
        if (!float.IsInfinity(bestLap))
        {
            bool beatAllOtherPlayers = true;
            for (int i = 0; i < GameController.instance.playersEnabled.Length; i++)
            {
                PlayerObj otherPlayer = GameController.instance.playersEnabled[i];

                if (otherPlayer == player) continue;

                // The comparison is strictly less than, so players with equal best laps both
                // score.
                if (otherPlayer.statistics.bestLap < bestLap)
                    beatAllOtherPlayers = false;
            }

            if (beatAllOtherPlayers)
                pointsArray.Add(amount);
        }

        return pointsArray;
    }
}
