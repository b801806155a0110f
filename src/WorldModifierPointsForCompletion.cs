/*
 * Slider modifier for a completion penalty, left out of the slider when pointsForNotSunk is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldModifierPointsForCompletion : GameModifierSlidable
{
    public bool pointsForNotSunk;
    public int penalty;

    public override void ApplyValue(float value)
    {
        penalty = (int)value;
    }

    public override float GetValue()
    {
        return penalty;
    }

    public override bool IsIncludedInSlider()
    {
        return !pointsForNotSunk;
    }

    /// <summary>
    /// Builds one list per enabled player, in playersEnabled order, each holding only the penalty
    /// value; with a penalty of 3 and two players it returns [[3],[3]].
    /// </summary>
    public List<int>[] CalculatePenalty() {
        PlayerObj[] playerScoreOrder = GameController.instance.playersEnabled;
        List<int>[] penldy = new List<int>[playerScoreOrder.Length];

        for (int i = 0; i < playerScoreOrder.Length; i++) {
            penldy[i] = new List<int>();
            penldy[i].Add(penalty);
        }

        return penldy;
    }

}
