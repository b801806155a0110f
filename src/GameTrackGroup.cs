using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tracks of one track type, listed on the track screen. Its tracks are the GameTrack
/// components below it.
/// </summary>
public class GameTrackGroup : MonoBehaviour
{
	/// <summary>
	/// The active groups in the loaded scenes, by track type.
	/// </summary>
	public static Dictionary<GameStyle.TrackType, GameTrackGroup> groups
	{
		get
		{
			Dictionary<GameStyle.TrackType, GameTrackGroup> found = new Dictionary<GameStyle.TrackType, GameTrackGroup>();
			foreach (GameTrackGroup group in FindObjectsOfType<GameTrackGroup>())
			{
				found[group.trackType] = group;
			}
			return found;
		}
	}

	public GameStyle.TrackType trackType = GameStyle.TrackType.Circuit;

	/// <summary>
	/// The tracks in hierarchy order, inactive ones included.
	/// </summary>
	public GameTrack[] tracks
	{
		get { return GetComponentsInChildren<GameTrack>(true); }
	}
}
