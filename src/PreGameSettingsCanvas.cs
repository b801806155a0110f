using UnityEngine;

/// <summary>
/// Settings screen shown before a game; the level list sets the track through its track row.
/// </summary>
public class PreGameSettingsCanvas : UnitySingleton<PreGameSettingsCanvas>
{
	[Tooltip("The track design row. Found in the modifier table when left empty.")]
	public GameModifierRow trackRow;

	void Start()
	{
		if (trackRow == null && GameModifierTable.instance != null)
		{
			trackRow = GameModifierTable.instance.FindRowContaining<WorldModifierTrackDesign>();
		}
	}
}
