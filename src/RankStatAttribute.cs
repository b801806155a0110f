/*
 * Marks a PlayerStatistics property as a ranked statistic and builds its StatDescriptor from the
 * constructor arguments. StatisticManager.BuildDescriptors reads the attribute, attaches the
 * getter and setter, and stores the descriptor under fixedkey when one is set, or else under the
 * property's type-qualified name.
 */
using System;
using UnityEngine;

/// <summary>
/// Place over a statistic property
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class RankStatAttribute : Attribute
{
	public StatDescriptor descriptor;
	public string fixedkey;

	public RankStatAttribute(string name, string unit = "", int decimalPlaces = 0, string fixedkey = null, bool hideZero = false, bool hideInifinity = true, string zeroString = "-", string trueString = "True", string falseString = "False", string infinityString = "∞", float infinityValue = Mathf.Infinity, string zeroStringTerm = "")
	{
		// If the term is missing, the error is logged but the descriptor is still built, with a
		// null name.
		LocalizedTerm term = Localization.GetTermObject("Stats/" + name, true);
		if (term == null)
		{
			Debug.LogError("Stat " + name + " did not have a localized term. Add one to the LocalizationTerms/Stats folder!");
		}
		// zeroString becomes invalidString, and hideUnitWithInvalid keeps its default of true.
		descriptor = new StatDescriptor()
		{
			name = term,
			unit = unit,
			hideInfinity = hideInifinity,
			hideZero = hideZero,
			invalidString = zeroString,
			trueString = trueString,
			falseString = falseString,
            decimalPlaces = decimalPlaces,
			infinityValue = infinityValue,
			infinityString = infinityString,
			zeroStringTerm = zeroStringTerm,
		};
		this.fixedkey = fixedkey;
	}

    /// <summary>
    /// A StatDescriptor argument can't appear in attribute syntax, so this overload can only be
    /// called with new.
    /// </summary>
    public RankStatAttribute(StatDescriptor descriptor, string fixedkey = null)
    {
        this.descriptor = descriptor;
        this.fixedkey = fixedkey;
    }
}
