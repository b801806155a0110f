/*
 * Holds the display settings for one statistic plus delegates that read and write it on a
 * PlayerStatistics as VType values. SetActions must run before GetValue, SetValue, Compare or
 * Format, because until then the delegates are null and calling them throws. Format chooses text
 * by value type. It puts fallback strings in place of hidden zero or infinite values and drops the
 * unit in those cases.
 */
using System;
using UnityEngine;

/// <summary>
/// Used to hold the name, formatting and retrieval metadata for a single statistic
/// </summary>
[Serializable]
public class StatDescriptor
{
	public StatDescriptor()
	{
		setter = null;
		getter = null;
		_key = string.Empty;
	}

	string _key;
	public string key { get { return _key; } }

	Action<PlayerStatistics, VType> setter;
	Func<PlayerStatistics, VType> getter;

	public LocalizedTerm name;
	public string unit;
	
	/// <summary>
	/// Integer and float values at or above this count as infinite when hideInfinity is on.
	/// </summary>
	public float infinityValue = Mathf.Infinity;

	public bool hideZero = false;
	public bool hideInfinity = true;
	public bool hideUnitWithInvalid = true;
	public int decimalPlaces = 0;
	public string invalidString = "-";
	public string infinityString = "Infinity";
	public string zeroStringTerm;
	public string trueString = "True";
	public string falseString = "False";

	public void SetValue(PlayerStatistics player, VType value)
	{
		setter(player, value);
	}
	public VType GetValue(PlayerStatistics player)
	{
		return getter(player);
	}
	public void SetActions(string key, Action<PlayerStatistics, VType> setter, Func<PlayerStatistics, VType> getter)
	{
		this._key = key;
		this.setter = setter;
		this.getter = getter;
	}

	public int Compare(PlayerStatistics comparitor, PlayerStatistics comparee)
	{
		// The result takes the sign of the VType CompareTo of the two values.
		return GetValue(comparitor).CompareTo(GetValue(comparee));
	}

	public string Format(PlayerStatistics player)
	{
		VType value = GetValue(player);

		string ret = string.Empty;
		bool unitlessOverwrite = false;

		switch(value.type)
		{
			case (VType.ValueType.Boolean):
				ret = value.boolValue ? trueString : falseString;
				break;
			case (VType.ValueType.Integer):
				if (hideZero && value.intValue == 0)
				{
					// A set zeroStringTerm overrides invalidString with localized text.
					ret = string.IsNullOrEmpty(zeroStringTerm) ? invalidString : (string)Localization.GetTermObject(zeroStringTerm);
					unitlessOverwrite = hideUnitWithInvalid;
				}
				else if (hideInfinity && (value.intValue >= infinityValue || value.intValue == int.MaxValue))
				{
					ret = infinityString;
					unitlessOverwrite = hideUnitWithInvalid;
				}
				else
				{
					ret = value.intValue.ToString();
				}
				break;
			case (VType.ValueType.Float):
				// Infinite values land here rather than in the next branch, so an infinite
				// timeEliminatedAt shows the "Scoreboard/Alive" text.
				if (hideZero && value.floatValue == 0 || hideInfinity && (value.floatValue == float.MaxValue || value.floatValue == Mathf.Infinity || value.floatValue == float.NegativeInfinity))
				{
					ret = string.IsNullOrEmpty(zeroStringTerm) ? invalidString : (string)Localization.GetTermObject(zeroStringTerm);
					unitlessOverwrite = hideUnitWithInvalid;
				}
				else if (hideInfinity && (value.floatValue >= infinityValue || value.floatValue == float.MaxValue || value.floatValue == Mathf.Infinity || value.floatValue == float.NegativeInfinity))
				{
					// Only finite values at or above infinityValue reach this branch, such as a
					// health of 1000000 shown as "∞".
					ret = infinityString;
					unitlessOverwrite = hideUnitWithInvalid;
				}
				else
				{
					if (decimalPlaces == 0)
					{
						// Rounds up, so 12.1 becomes "13".
						ret = Mathf.CeilToInt(value.floatValue).ToString();
					}
					else
					{
						// The "n" format adds the current culture's group separators, so 1234.5
						// with one decimal place becomes "1,234.5" in en-US.
						ret = value.floatValue.ToString("n" + decimalPlaces);
					}
				}
				break;
		}

		// For example, a best lap of 12.5 with two decimal places and unit "s" becomes "12.50s".
		return ret + (unitlessOverwrite ? string.Empty : unit);

	}
}
