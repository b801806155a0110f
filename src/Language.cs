/// <summary>
/// Supported languages, with English as value zero and therefore the default.
/// </summary>
public enum Language
{
	English,
	French,
	German,
	Spanish,
	SpanishLatin,
	Italian,
	PortugueseBrazillian,
	Japanese
}
