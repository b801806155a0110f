/*
 * Holds global feature flags and a clock that can run at a different rate from Unity's.
 * InitTimeKeeping sets a checkpoint, AdjustTimeScale folds the time since that checkpoint into
 * timePassed and moves it, and adjustedTimeSinceLevelLoad adds the unfolded remainder divided by
 * the selected world speed. WaitForAdjustedSeconds lets coroutines wait on that clock.
 */
using UnityEngine;

public static class Globals
{
	public static GlobalsSingleton instance;

	public static bool isFullVersion = false;
	public static bool tryToRestoreSettings = false;
	public static bool enableLocalisation = true;
	public static bool useMouseInLastPlayerSlot = true;
	public static bool enablePhoneControllers = false;
	public static bool showTutorialScreenOnlyOnce = false;
	public static bool showSummaryOnCustomGameScreen = false;
	public static bool enableBallTracking = true;
	public static bool showSceneLoadingText = false;
	public static bool showTrophiesUI = false;
	public static bool enableOnlineLeaderboardForTrials = true;
	public static bool twitchEnabled = false;
	public static bool useFakeNamesAndPictures = false;
	public static bool showHiddenModifiers = false;
	public static bool notifcationsEnabled = false;
	public static bool avoidTrialVersion = false;
	public static int minQuickGamesRequiredToUnlockGameModes = 5;
	public static bool endRoundIfOnlyAILeft = true;
	public static bool companionAppEnabled = true;
	public static bool enableSaving = true;
	public static bool showWarnings = true;
	public static bool showTutorials = true;
	public static bool showAiPictures = true;
	public static int fixedBackgroundIndex = -1;
	public static bool showGolfInCountdown = true;
	public static bool showSecondsLeftOnCountdown = true;
	public static bool allowScreenShake = true;
	public static bool enableVideos = true;
	public static bool fpsCounter = false;
	public static bool debugTrophies = false;
	
	public static bool fakeChatRestriction = true;
	
	// Timekeeping to allow global time dilation
	private static TypedGameModifierRow<WorldModifierSpeed> worldSpeedRow = null;
	public static float startingTime;
	public static float timePassed;
	
	/// <summary>
	/// Resets the accumulated time and sets the checkpoint; call this before reading the adjusted
	/// clock.
	/// </summary>
	public static void InitTimeKeeping()
	{
		timePassed = 0;
		startingTime = Time.timeSinceLevelLoad;
	}
	
	public static void AdjustTimeScale()
	{
		// We won't execute this function during a pause, as real time will pass under pausing
		if (UnityEngine.Time.timeScale == 0)
		{
			return;
		}
		
		// Example: 0.5 level seconds since the checkpoint at a timeScale of 0.5 gives a diff of
		// 1.0.
		float diff = (Time.timeSinceLevelLoad - startingTime) / Time.timeScale; // e.g. extra small at 0.1
		
		timePassed += diff;
		// Moving the checkpoint keeps this interval from being counted twice.
		startingTime = Time.timeSinceLevelLoad;
	}
	
	public static float adjustedTimeSinceLevelLoad
	{
		get
		{
			if (worldSpeedRow == null)
			{
				worldSpeedRow = new TypedGameModifierRow<WorldModifierSpeed>();
			}
			
			// Example: timePassed 10, with 1 second since the checkpoint and a speed of 2, gives
			// 10.5.
			return timePassed + ((Time.timeSinceLevelLoad - startingTime) / worldSpeedRow.selected.speed);
		}
	}
	
	/// <summary>
	/// Scales the full viewport by the canvas zoom ratio and re-centres it, so a ratio of 0.8 spans
	/// 0.1 to 0.9 on each axis.
	/// </summary>
	public static Rect GetCameraRect()
	{
		var rect = new Rect(0, 0, 1f, 1f);
		rect.size *= CanvasZoomer.Ratio(true);
		rect.center = new Vector2(0.5f, 0.5f);
		
		return rect;
	}
}

public sealed class WaitForAdjustedSeconds : CustomYieldInstruction
{
	readonly float _endTime;

	public WaitForAdjustedSeconds(float seconds)
	{
		_endTime = Globals.adjustedTimeSinceLevelLoad + seconds;
	}

	public override bool keepWaiting
	{
		// Unity polls this each frame until the adjusted clock reaches the deadline fixed at
		// construction.
		get { return _endTime > Globals.adjustedTimeSinceLevelLoad; }
	}
}
