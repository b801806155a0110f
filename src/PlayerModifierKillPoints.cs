/*
 * Produces one award of amount per kill. For example, 3 kills give three entries, and zero kills
 * give an empty list.
 */
using System.Collections.Generic;

public class PlayerModifierKillPoints : PlayerModifierPoints
{
    protected override List<int> Calculate(PlayerObj player)
    {
        List<int> pointsArray = new List<int>();

        int kills = player.statistics.kills;

        for (int j = 0; j < kills; j++)
        {
            pointsArray.Add(amount);
        }

        return pointsArray;
    }
}
