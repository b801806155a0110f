using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the four styles of play and the camera category whose presets each style restricts.
/// </summary>
public class GameStyles : UnitySingleton<GameStyles>
{
	public GameStyle eliminationStyle;
	public GameStyle raceStyle;
	public GameStyle timeTrialStyle;
	public GameStyle battleStyle;

	[Tooltip("Category of the camera presets that GameStyle.cameraPresetsAllowed limits.")]
	public GameModifierCategory cameraCategory;

	/// <summary>
	/// The assigned styles in menu order: knockout, race, time trial, battle.
	/// </summary>
	public IEnumerable<GameStyle> styles
	{
		get
		{
			foreach (GameStyle style in new GameStyle[] { eliminationStyle, raceStyle, timeTrialStyle, battleStyle })
			{
				if (style != null)
				{
					yield return style;
				}
			}
		}
	}

	/// <summary>
	/// Number of different game modes over all styles; a mode listed by two styles counts once.
	/// </summary>
	public int TotalGameModes()
	{
		HashSet<GamePreset> modes = new HashSet<GamePreset>();
		foreach (GameStyle style in styles)
		{
			if (style.allowedGameModes == null)
			{
				continue;
			}
			foreach (GamePreset mode in style.allowedGameModes)
			{
				if (mode != null)
				{
					modes.Add(mode);
				}
			}
		}
		return modes.Count;
	}
}
