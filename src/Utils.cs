using System;
using System.Globalization;

/// <summary>
/// Small text and time helpers.
/// </summary>
public static class Utils
{
	/// <summary>
	/// Capitalises the first letter of each word and lowers the rest; words written all in capitals
	/// stay as they are ("pg ten" gives "Pg Ten", "PG" stays "PG").
	/// </summary>
	public static string ToTitleCase(string text)
	{
		return CultureInfo.InvariantCulture.TextInfo.ToTitleCase(text);
	}

	/// <summary>
	/// Whole seconds since 1970-01-01 UTC. Local times are converted to UTC first.
	/// </summary>
	public static long ToUnixTimestamp(DateTime time)
	{
		return (long)(time.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
	}
}
