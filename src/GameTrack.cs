using UnityEngine;

/// <summary>
/// A track on the track screen: its menu entry and the track design it selects.
/// </summary>
public class GameTrack : MonoBehaviour
{
	/// <summary>
	/// The track chosen on the track screen; null until one is chosen.
	/// </summary>
	public static GameTrack currentTrack;

	public LocalizedTerm title;
	public LocalizedTerm menuDescription;
	public Sprite icon;
	public GameStyle.TrackType trackType = GameStyle.TrackType.Circuit;

	[Tooltip("Track design option selected by this track.")]
	public WorldModifierTrackDesign trackDesign;

	/// <summary>
	/// Display name: the title, or the GameObject name when the title has no text.
	/// </summary>
	public string Name
	{
		get
		{
			string text = title;
			return string.IsNullOrEmpty(text) ? gameObject.name : text;
		}
	}

	/// <summary>
	/// Selects this track's design for every player in the track design row.
	/// </summary>
	public void Apply()
	{
		if (trackDesign == null)
		{
			Debug.LogError("Track " + Name + " has no track design to apply.", this);
			return;
		}

		GameModifierRow row = GameModifierTable.instance.FindRowContaining<WorldModifierTrackDesign>();
		row.SetSelectionsToModifier(trackDesign);
	}
}
