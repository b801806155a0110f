/*
 * Base for modifiers that award points. Subclasses build a list of awards for one player, and the
 * parameterless Calculate gathers one list per enabled player in playersEnabled order. The slider
 * value is an integer point amount truncated from the float. awardPoints holds a default single
 * award of that amount once a round has started.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class PlayerModifierPoints : GameModifierSlidable
{
    public int amount;
    /// <summary>
    /// Stays null until the first OnRoundStart.
    /// </summary>
    protected System.Collections.Generic.List<int> awardPoints;

    protected abstract System.Collections.Generic.List<int> Calculate(PlayerObj player);
    /// <summary>
    /// Every null result from a subclass maps to this one shared empty list.
    /// </summary>
    protected System.Collections.Generic.List<int> noPoints = new System.Collections.Generic.List<int>();
    public System.Collections.Generic.List<int>[] Calculate()
    {
        System.Collections.Generic.List<int>[] returnArray = new System.Collections.Generic.List<int>[GameController.instance.playersEnabled.Length];
        for (int playerIndex = 0; playerIndex < returnArray.Length; playerIndex++)
            returnArray[playerIndex] = Calculate(GameController.instance.playersEnabled[playerIndex]) ?? noPoints;

        return returnArray;
    }

    public override void ApplyValue(float value)
    {
        // The cast truncates toward zero, so 2.9 becomes 2 and -1.5 becomes -1.
        amount = (int)value;
        // Before the first round start, a change updates only amount. After that, it also rebuilds
        // the single-entry list.
        if (awardPoints != null)
            awardPoints = new List<int>() { amount };
    }

    public override float GetValue()
    {
        return amount;
    }

    public override void OnRoundStart(PlayerObj player = null)
    {
        base.OnRoundStart(player);

        // Created once and kept on later rounds until the amount changes. It starts as a single
        // award of the amount at that time.
        if (awardPoints == null)
            awardPoints = new List<int>() { amount }; //Default value
    }
}
