/*
 * Gives the award points to a player who is alive when points are calculated, and no points
 * otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PlayerModifierPointsForFinishing : PlayerModifierPoints
{
    protected override List<int> Calculate(PlayerObj player)
    {
        return player.isAlive ? awardPoints : noPoints;
    }
}
