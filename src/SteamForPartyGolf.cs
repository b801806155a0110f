/// <summary>
/// Empty singleton marked Obsolete; it adds no members to UnitySingleton.
/// </summary>
[System.Obsolete("This is now handled by the PlatformWindows")]
public class SteamForPartyGolf : UnitySingleton<SteamForPartyGolf>
{
}
