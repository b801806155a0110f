/*
 * A property attribute for float fields, with an optional unit label that stays null under the
 * parameterless constructor.
 */
using UnityEngine;

public class PositiveFloatAttribute : PropertyAttribute
{
	public readonly string unit;

	public PositiveFloatAttribute()
	{
	}

	public PositiveFloatAttribute(string unit)
	{
		this.unit = unit;
	}
}
