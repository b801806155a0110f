/// <summary>
///  Clients of LanguageManager subscribe to its LanguageManager.OnLanguageChange() event.  Classes that can handle language changes
///  implement this interface and therefore can register a callback with LanguageManager.
/// </summary>
public interface IListenToLanguageChange
{
	/// <summary>
	/// OnLanguageChange is the method defined for callbacks registered with LanguageManager.OnLanguageChange().
	/// </summary>
	void OnLanguageChange(Language newLanguage);
}
