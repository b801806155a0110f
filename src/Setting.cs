/// <summary>
/// Keys for stored settings, covering audio volumes, language, player count, AI, Twitch options,
/// display, graphics toggles and unlocks.
/// </summary>
public enum Setting
{
	MasterVolume,
	MusicVolume,
	SfxVolume,
	ControllerSoundsVolume,
	Language,
	EightPlayer,
	AiEnabled,
	TwitchEnabled, 
	TwitchUsername,
	TwitchDisplayLocation,
	TwitchVoteType,
	TwitchDisplayChat,
	TwitchVotesRequired,
	Resolution,
	FullScreen,
	MouseIsLastPlayer,
	ScreenSpaceReflection,
	Bloom,
	SpreadAcrossMultipleDisplays,
	UnlockEverything
};
