using System;
using Newtonsoft.Json;

/// <summary>
/// A statistic value: a bool, an int or a float, tagged with its type. Plain values convert to it
/// implicitly, and values compare by number (false below true).
/// </summary>
[Serializable]
[JsonConverter(typeof(Peltatia.JSON.VTypeConverter))]
public struct VType : IComparable<VType>
{
	public enum ValueType
	{
		Boolean,
		Integer,
		Floating,
		/// <summary>
		/// Another name for Floating.
		/// </summary>
		Float = Floating
	}

	public ValueType type;
	public bool boolValue;
	public int intValue;
	public float floatValue;

	/// <summary>
	/// Whether a property of this type can be held, i.e. bool, int or float.
	/// </summary>
	public static bool IsSupported(Type t)
	{
		return t == typeof(bool) || t == typeof(int) || t == typeof(float);
	}

	public static implicit operator VType(bool value)
	{
		return new VType { type = ValueType.Boolean, boolValue = value };
	}

	public static implicit operator VType(int value)
	{
		return new VType { type = ValueType.Integer, intValue = value };
	}

	public static implicit operator VType(float value)
	{
		return new VType { type = ValueType.Floating, floatValue = value };
	}

	/// <summary>
	/// The value as a number: true is 1 and false 0.
	/// </summary>
	double AsNumber
	{
		get
		{
			switch (type)
			{
				case ValueType.Boolean: return boolValue ? 1 : 0;
				case ValueType.Integer: return intValue;
				default: return floatValue;
			}
		}
	}

	public int CompareTo(VType other)
	{
		return AsNumber.CompareTo(other.AsNumber);
	}

	public override string ToString()
	{
		switch (type)
		{
			case ValueType.Boolean: return boolValue.ToString();
			case ValueType.Integer: return intValue.ToString();
			default: return floatValue.ToString();
		}
	}
}
