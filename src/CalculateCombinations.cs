using UnityEngine;

/// <summary>
/// Multiplies one count per modifier table row into a running total, then logs the total and its
/// digit count.
/// </summary>
public class CalculateCombinations : MonoBehaviour
{
    bool ignoreCustom = false;
    bool ignoreDemoMode = false;

    // Start is called before the first frame update
    void Start()
    {
        // Starts at 1, so an empty table logs 1.
        ScottGarland.BigInteger combinations = new ScottGarland.BigInteger(1);
        foreach(GameModifierRow row in GameModifierTable.instance.rows)
        {
            bool hasSlidableModifier = false;
            ScottGarland.BigInteger modifiers = new ScottGarland.BigInteger(row.modifiers.Length);
            ScottGarland.BigInteger modifiersWithoutSliders = 0;
            ScottGarland.BigInteger combinationsAdded = 0;

            if (ignoreCustom)
            {
                // reduce modifier count; it's already included in all our modifiers, but we want to exclude it from our random calculation
                modifiers--;
                modifiersWithoutSliders = modifiers; // since we know custom is the last element, we can just ignore it now and that indice will not be inherited
            }
            else
            {
                modifiersWithoutSliders = modifiers;
                // a different calculation is used if we have slidable modifiers
                foreach (GameModifier modifier in row.modifiers)
                {
                    if (modifier is GameModifierSlidable)
                    {
                        GameModifierSlidable slidable = modifier as GameModifierSlidable;
                        hasSlidableModifier = true;
                        modifiersWithoutSliders = modifiers; // exclude sliders so we can use combinations without sliders in our "possibleValues" multiplication
                        // Slider steps are the range divided by the interval, truncated to int,
                        // minus the modifier count; a 0 to 10 range with interval 0.5 and 3
                        // modifiers gives 20 - 3 = 17.
                        combinationsAdded =
                            new ScottGarland.BigInteger(
                                (int)((slidable.row.maxSliderValue - slidable.row.minSliderValue) /
                                      slidable.row.sliderIntervalSize)) - modifiersWithoutSliders; // subtract off sliders so we can use possible values later
                        modifiers += combinationsAdded; // add in the combinations from the slider so that we use possibleValues 
                        break;
                    }
                }
            }

            if (ignoreDemoMode)
            {
                //reduce the number of possible combinations by however many are demo'd out
                foreach (GameModifier modifier in row.modifiers)
                {
                    if (modifier.Locked)
                    {
                        modifiers--;
                    }
                }
            }

            if (!row.excludeFromRandom)
            {
                // Both counts grow by 4, so the slider and non-slider products include the same
                // four extra choices.
                modifiers += 4; // account for none, random, random (selected), random (excluded)
                modifiersWithoutSliders += 4; // see above, but if we don't remove this, our result will be inflated
            }

            if (row.usesPerPlayerSettings)
            {
                ScottGarland.BigInteger possibleValues = new ScottGarland.BigInteger(4);
                if (hasSlidableModifier)
                {
                    // Each non-slider choice takes one of 4 values; 3 modifiers plus 4 gives 4^7 =
                    // 16384, which is then multiplied by combinationsAdded.
                    combinations *= Pow(possibleValues, modifiersWithoutSliders);
                    combinations *= combinationsAdded;
                }
                else 
                {
                    combinations *= Pow(possibleValues, modifiers); 
                }
            }
            else
            {
                // we don't have to account for sliders, because if we're here, we know that our state is 
                // { X }
                combinations *= modifiers;
            }
        }

        Debug.Log(combinations);
        Debug.Log(combinations.ToString().Length + " digits");
    }

    /// <summary>
    /// Repeated multiplication; an exponent of zero or below returns 1.
    /// </summary>
    ScottGarland.BigInteger Pow(ScottGarland.BigInteger number, ScottGarland.BigInteger to)
    {
        ScottGarland.BigInteger value = new ScottGarland.BigInteger(1);
        for (ScottGarland.BigInteger i = 0; i < to; i++)
        {
            value *= number;
        }
        return value;
    }

    ScottGarland.BigInteger Factorial(ScottGarland.BigInteger number)
    {
        ScottGarland.BigInteger factorial = number;
        for (ScottGarland.BigInteger i = number - 1; i >= 1; i--)
        {
            factorial *= i;
        }
        return factorial;
    }
}
