using System;

/// <summary>
/// Names a statistic in StatisticManager: the property key ("PlayerStatistics.kills") or a fixed
/// key such as "playernumber". Keys compare by their text, so one made from the same string finds
/// the same descriptor.
/// </summary>
[Serializable]
public struct DescriptorKey : IEquatable<DescriptorKey>
{
	public string key;

	public DescriptorKey(string key)
	{
		this.key = key;
	}

	public static explicit operator DescriptorKey(string key)
	{
		return new DescriptorKey(key);
	}

	public static explicit operator string(DescriptorKey descriptorKey)
	{
		return descriptorKey.key;
	}

	public bool Equals(DescriptorKey other)
	{
		return string.Equals(key, other.key, StringComparison.Ordinal);
	}

	public override bool Equals(object obj)
	{
		return obj is DescriptorKey other && Equals(other);
	}

	public override int GetHashCode()
	{
		return key == null ? 0 : StringComparer.Ordinal.GetHashCode(key);
	}

	public static bool operator ==(DescriptorKey a, DescriptorKey b)
	{
		return a.Equals(b);
	}

	public static bool operator !=(DescriptorKey a, DescriptorKey b)
	{
		return !a.Equals(b);
	}

	public override string ToString()
	{
		return key;
	}
}
