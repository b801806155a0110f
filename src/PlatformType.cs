/// <summary>
/// Target platforms the game distinguishes, with Windows as value zero.
/// </summary>
public enum PlatformType
{
	Windows,
	PlayStation4,
	Xbox,
	NintendoSwitch,
};
