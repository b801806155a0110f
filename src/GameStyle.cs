using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One style of play shown on the style screen (knockout, race, time trial, battle): its menu
/// entry, the game modes and camera presets it allows, and the mode applied when it is chosen.
/// </summary>
public class GameStyle : MonoBehaviour
{
	[Flags]
	public enum Style
	{
		Knockout = 1 << 0,
		Race = 1 << 1,
		TimeTrial = 1 << 2,
		Battle = 1 << 3
	}

	[Flags]
	public enum TrackType
	{
		Circuit = 1 << 0,
		Arena = 1 << 1
	}

	/// <summary>
	/// The style chosen on the style screen; null until one is chosen.
	/// </summary>
	public static GameStyle currentStyle;

	public Style style;

	public LocalizedTerm menuText;
	public LocalizedTerm menuDescription;
	public Sprite menuImage;

	[Tooltip("Mode applied when this style is chosen.")]
	public GamePreset defaultPreset;
	[Tooltip("Modes listed for this style.")]
	public GamePreset[] allowedGameModes;
	[Tooltip("Camera presets that stay unlocked in this style.")]
	public List<CategoryPreset> cameraPresetsAllowed;

	/// <summary>
	/// Whether the mode belongs to this style, as its default or as one of its listed modes.
	/// </summary>
	public bool ContainsGamePreset(GamePreset preset)
	{
		if (preset == null)
		{
			return false;
		}
		return preset == defaultPreset || (allowedGameModes != null && Array.IndexOf(allowedGameModes, preset) >= 0);
	}
}
