using UnityEngine;

/// <summary>
/// Trophy names, descriptions and required values, indexed by Constants.Trophies, plus the modes
/// and tracks that some trophies ask for. Awards a trophy once per save and passes it on to the
/// platform.
/// </summary>
public class TrophyDetails : UnitySingleton<TrophyDetails>
{
	[Tooltip("One entry per Constants.Trophies value, in enum order. A required value of -1 means the trophy has no progress.")]
	public TrophyDetail[] trophyDetails;

	public GamePreset bestLapTimePreset;
	public GamePreset speedLimitModePreset;
	public GamePreset supersprintInspiredPreset;
	public GamePreset kartRacingPreset;

	public WorldModifierTrackDesign figure8TrackModifier;
	public WorldModifierTrackDesign bendsTrackModifier;

	/// <summary>
	/// Awards the trophy when value reaches its required value. Trophies without a required value
	/// (-1) or without an entry are only awarded through AwardTrophy.
	/// </summary>
	public void CheckAwardTrophy(int value, Constants.Trophies trophy, PlayerObj player)
	{
		int index = (int)trophy;
		if (trophyDetails == null || index >= trophyDetails.Length)
		{
			return;
		}

		int required = trophyDetails[index].requiredValue;
		if (required >= 0 && value >= required)
		{
			AwardTrophy(trophy, player);
		}
	}

	/// <summary>
	/// Awards the trophy to a player who can earn trophies (a human for the whole round), once.
	/// </summary>
	public void AwardTrophy(Constants.Trophies trophy, PlayerObj player)
	{
		if (player == null || !player.CanEarnTrophies())
		{
			return;
		}

		if (!MarkAwarded(player.trophyTrackingStats, trophy))
		{
			return;
		}

		if (player.User != null)
		{
			Platform.instance.AwardTrophy(player.User, trophy);
		}
	}

	/// <summary>
	/// Awards the trophy to a signed-in user, such as the master player, once per save.
	/// </summary>
	public void AwardTrophy(Constants.Trophies trophy, User user)
	{
		if (user == null)
		{
			return;
		}

		if (user.saveData != null && !MarkAwarded(user.saveData.trophyTracking, trophy))
		{
			return;
		}

		Platform.instance.AwardTrophy(user, trophy);
	}

	/// <summary>
	/// Records the trophy as awarded; false when it already was. A save written before the trophy
	/// existed has a shorter array and records nothing.
	/// </summary>
	static bool MarkAwarded(PlayerObj.TrophyTracking tracking, Constants.Trophies trophy)
	{
		int index = (int)trophy;
		if (tracking == null || tracking.awarded == null || index >= tracking.awarded.Length)
		{
			return true;
		}
		if (tracking.awarded[index])
		{
			return false;
		}
		tracking.awarded[index] = true;
		return true;
	}
}
