// Builds the GameModifierTable: groups, categories and rows, each row holding its options (the first
// option is the row's default). An option keeps its class's own field defaults; where a class has
// none and the game cannot run on zero, the value is the one the code implies (the default of the
// field the option writes to, 1 for scales and speeds) or the smallest that lets a match run.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class ModifierTable
{
	/// <summary>
	/// A build cursor shared by the helpers: Group sets group, Category sets category and
	/// changable, and Row, Preset and Slider build into the current ones. So a Group call must come
	/// before its Categories, and a Category before its rows; table stays set after Build, and
	/// Mutators, Modes and Options read it later.
	/// </summary>
	static GameObject table, group, category;
	static GameModifierRow.Changable changable;

	public static GameModifierTable Build(GameObject root)
	{
		// The table root is stored first: Group builds under it, and Options searches it for rows
		// by name.
		table = root;
		GameModifierTable t = Make.Add<GameModifierTable>(root);
		t.randomIcon = Make.Sprite();

		Group("World");

		// The track is built when its scene loads, so its rows are set at the menu.
		Category("Track", GameModifierRow.Changable.AtMenuOnly);
		// Each option sets sceneName; Canvases.Track finds a track's design by matching this
		// value.
		Row("Track Design", Opt<WorldModifierTrackDesign>("Track", m => m.sceneName = Scenes.Track), Opt<WorldModifierTrackDesign>("Arena", m => m.sceneName = Scenes.Arena));
		// Worked through: options Normal (1), 1.5 and 2, with Normal the default, on a slider from
		// 0.5 to 3 in steps of 0.25.
		Slider<WorldModifierTrackSize>("Track Size", 0.5f, 3, 0.25f, "Normal", 1, 1.5f, 2);
		// TrackGenerator's own width before a row sets it.
		Slider(Row("Track Width", Values<WorldModifierTrackWidth>("Normal", 20, 30, 40).Append(Opt<WorldModifierTrackWidth>("Variable", m => { m.width = 20; m.isVariable = true; })).ToArray()), 10, 60, 5);
		Slider<WorldModifierTrackHeight>("Track Height", 0, 0.25f, 0.05f, "Flat", 0, 0.1f, 0.25f);
		// One option per surface type, named by Words; the Ice option gets a grip of 0.5 and every
		// other type 1.
		Slider(Row("Track Surface", Each<WorldModifierTrackSurface, WorldModifierTrackSurface.Type>((m, e) => { m.type = e; m.grip = e == WorldModifierTrackSurface.Type.Ice ? 0.5f : 1; })), 0, 2, 0.1f);
		Slider<WorldModifierTrackStartingGrids>("Starting Grids", 1, 4, 1, "One", 1, 2, 3);
		Slider<WorldModifierTrackWeapons>("Weapons", 0, 5, 1, "None", 0, 1, 2);
		Slider<WorldModifierTrackSpeedBoostPads>("Speed Boost Pads", 0, 5, 1, "None", 0, 1, 2);
		Slider<WorldModifierTrackSlowDownPads>("Slow Down Pads", 0, 5, 1, "None", 0, 1, 2);
		Slider<WorldModifierTrackSlippyPads>("Slippy Pads", 0, 5, 1, "None", 0, 1, 2);
		Slider<WorldModifierTrackGrippyPads>("Grippy Pads", 0, 5, 1, "None", 0, 1, 2);
		Slider<WorldModifierTrackWigglyPads>("Wiggly Pads", 0, 5, 1, "None", 0, 1, 2);
		Slider<WorldModifierTrackScorePads>("Score Pads", 0, 5, 1, "None", 0, 1, 2);
		// Off comes first, so clearAfterRound is false by default.
		Row("Clear Mode", Switch<WorldModifierTrackClearMode>((m, on) => m.clearAfterRound = on));
		// Numbers names the first option Normal (5) and the others 10 and 20.
		Row("Clear Delay", Numbers<WorldModifierTrackClearDelay>("Normal", (m, v) => m.delay = v, 5, 10, 20));
		Row("Clear Effect", Each<WorldModifierTrackClearEffect, CleanEffect>((m, e) => m.effect = e));

		Category("Walls", GameModifierRow.Changable.AtMenuOnly);
		Walls<WorldModifierTrackWallsLeft>("Left Walls");
		Walls<WorldModifierTrackWallsRight>("Right Walls");
		// None keeps the class's own values; Middle sets a 50 percent likelihood, and Random adds
		// random placement to it.
		Slider(Row("Middle Walls", Opt<WorldModifierTrackWallsMiddle>("None"), Opt<WorldModifierTrackWallsMiddle>("Middle", m => m.likelihoodPercent = 50),
			Opt<WorldModifierTrackWallsMiddle>("Random", m => { m.likelihoodPercent = 50; m.placement = WorldModifierTrackWallsMiddle.Placement.Random; })), 0, 100, 5);
		Row("Wall Shape", Each<WorldModifierTrackWallsShape, WorldModifierTrackWallsShape.WallShape>((m, e) => m.wallShape = e));
		Slider<WorldModifierTrackWallsHeight>("Wall Height", 0.5f, 10, 0.5f, "Normal", 2, 4, 6);
		Row("Wall Effect", Each<WorldModifierTrackWallsEffect, WorldModifierTrackWallsEffect.Type>((m, e) => m.type = e));
		Row("Wall Gaps", Each<WorldModifierTrackWallsGapEffect, WorldModifierTrackWallsGapEffect.Type>((m, e) => m.type = e));
		Slider<WorldModifierTrackWallsDamage>("Wall Damage", 0, 100, 5, "None", 0, 10, 25);

		Category("Obstacles", GameModifierRow.Changable.AtMenuOnly);
		Slider<WorldModifierTrackObstaclesRamps>("Ramps", 0, 20, 1, "None", 0, 5, 10);
		Slider<WorldModifierTrackObstaclesMines>("Mines", 0, 20, 1, "None", 0, 5, 10);
		Slider<WorldModifierTrackObstaclesBollards>("Bollards", 0, 20, 1, "None", 0, 5, 10);
		Slider<WorldModifierTrackObstaclesSpikes>("Spikes", 0, 20, 1, "None", 0, 5, 10);
		Slider<WorldModifierTrackObstaclesSpinner>("Spinners", 0, 20, 1, "None", 0, 5, 10);

		Category("Arena", GameModifierRow.Changable.AtMenuOnly);
		Row("Arena Base", Each<WorldModifierArenaBase, ArenaController.BaseType>((m, e) => m.type = e));
		Row("Arena Obstacles", Each<WorldModifierArenaObstacles, ArenaController.ObstacleType>((m, e) => m.type = e));

		// Pickup points are placed with the track; the mode and grouping are read each round.
		Category("Pickups", GameModifierRow.Changable.AtMenuOnly);
		Row("Pickup Mode", Each<WorldModifierPowerupMode, PickupMode>((m, e) => m.mode = e));
		Slider<WorldModifierPowerupNumber>("Pickups Per Point", 0, 5, 1, "None", 0, 1, 2);
		// The option truncates the size to whole numbers.
		Slider<WorldModifierPowerupSize>("Pickup Size", 1, 5, 1, "Normal", 1, 2, 3);
		Slider<WorldModifierPickupPointCooldown>("Pickup Cooldown", 0, 30, 1, "None", 0, 5, 10);
		Row("Pickup Grouping", Switch<WorldModifierPowerupGrouping>((m, on) => m.groupedPickups = on));

		// Coins can change between rounds, unlike the track categories above.
		Category("Coins", GameModifierRow.Changable.BetweenRounds);
		Slider<WorldModifierCoinCount>("Coin Count", 0, 50, 1, "None", 0, 10, 20);
		Slider<WorldModifierCoinRespawn>("Coin Respawns", 0, 10, 1, "None", 0, 1, 3);
		Row("Coin Collection", Each<WorldModifierCoinCollection, Peltatia.CoinManager.CollectionMode>((m, e) => m.mode = e));
		// Equal keeps the class's own spread; Halving sets eight entries, each half the one
		// before, from 1 down to 0.0078125.
		Row("Coin Scoring", Opt<WorldModifierCoinScoring>("Equal"), Opt<WorldModifierCoinScoring>("Halving", m => m.spread = new float[] { 1, 0.5f, 0.25f, 0.125f, 0.0625f, 0.03125f, 0.015625f, 0.0078125f }));

		Category("Skyjunk", GameModifierRow.Changable.InRound);
		Row("Skyjunk", Each<WorldModifierSkyjunkType, WorldModifierSkyjunkType.Type>((m, e) => m.type = e));
		// The first option is named 5 and carries 5, so the default sits above the 1 and 2 that
		// follow.
		Slider<WorldModifierSkyjunkFrequency>("Skyjunk Frequency", 0.5f, 10, 0.5f, "5", 5, 1, 2);
		// The first option, named Clear Delay, carries -1, below the slider's minimum of 0.
		Slider<WorldModifierSkyjunkDisappear>("Skyjunk Disappear", 0, 60, 5, "Clear Delay", -1, 10, 30);

		Category("Spawning", GameModifierRow.Changable.BetweenRounds);
		Row("Spawn Arrangement", Each<WorldModifierSpawnArrangement, SpawnArrangement>((m, e) => m.arrangement = e));
		Row("Spawn Order", Each<WorldModifierSpawnOrder, SpawnOrder>((m, e) => m.order = e));
		// The grid spacing divides the road by at least four.
		Slider<WorldModifierSpawnCountInRow>("Spawn Count In Row", 1, 8, 1, "Four", 4, 6, 8);
		Slider<WorldModifierSpawnStaggerAmount>("Spawn Stagger", 0, 10, 0.5f, "None", 0, 2, 5);
		Row("Respawn Type", Each<WorldModifierRespawnType, RespawnType>((m, e) => m.type = e));
		// A proportion of top speed is a slider; the other types hold their own speed.
		Slider(Row("Respawn Speed", Values<WorldModifierRespawnInitialSpeed>("Standing", 0, 0.5f, 1)
			.Concat(Each<WorldModifierRespawnInitialSpeed, WorldModifierRespawnInitialSpeed.Type>((m, e) => m.type = e).Skip(1)).ToArray()), 0, 1, 0.05f);

		Category("Round End", GameModifierRow.Changable.BetweenRounds);
		Slider<WorldModifierRoundEndsOnLapLimit>("Lap Limit", 1, 20, 1, "Three", 3, 5, 10);
		Slider<WorldModifierRoundEndsOnTimeLimit>("Time Limit", 10, 300, 10, "Thirty Seconds", 30, 60, 120);
		// Below zero no coin count ends the round.
		Slider<WorldModifierRoundEndsOnCoinsRemaining>("Coins Remaining", 0, 50, 1, "Off", -1, 0, 5);
		Slider<WorldModifierRoundEndsOnPlayersRemaining>("Players Remaining", 0, 3, 1, "None", 0, 1, 2);
		// First Finisher (0), 10 and 30 come from Values; All Must Finish is appended as a fourth
		// option.
		Slider(Row("Round End Conditions", Values<WorldModifierRoundEndConditions>("First Finisher", 0, 10, 30)
			.Append(Opt<WorldModifierRoundEndConditions>("All Must Finish", m => m.allPlayersMustCompleteLaps = true)).ToArray()), 0, 60, 5);
		Row("Finished Car Action", Each<WorldModifierRoundEndsCarAction, WorldModifierRoundEndsCarAction.Action>((m, e) => m.action = e));
		// The base round ender holds no value to slide.
		Row("Round Ender", Opt<WorldModifierRoundEnder>("Default"));

		Category("Match End", GameModifierRow.Changable.BetweenRounds);
		Slider<WorldModifierMatchEndsOnRoundLimit>("Round Limit", 1, 20, 1, "Three", 3, 5, 10);
		Slider<WorldModifierMatchEndsOnScoreLimit>("Score Limit", 1, 100, 1, "Ten", 10, 20, 50);
		Row("Match End Requirements", Opt<WorldModifierMatchEndFurtherRequirements>("None"), Opt<WorldModifierMatchEndFurtherRequirements>("Break Ties", m => m.breakTies = true),
			Opt<WorldModifierMatchEndFurtherRequirements>("Leader Wins Round", m => m.leaderWinsRound = true),
			Opt<WorldModifierMatchEndFurtherRequirements>("Both", m => { m.breakTies = true; m.leaderWinsRound = true; }));
		Row("Negative Score", Switch<WorldModifierAllowNegativeScore>((m, on) => m.allowNegativeScore = on));

		Category("Scoring", GameModifierRow.Changable.BetweenRounds);
		// Each ranking's first statistic is the one a live overlay shows.
		Row("Round Ranking",
			Ranking("Race", false, Rank("lapsCompletedTime", true), Rank("laps")),
			Ranking("Knockout", false, Rank("timeEliminatedAt"), Rank("health"), Rank("laps")),
			Ranking("Kills", true, Rank("kills"), Rank("deaths", true)),
			Ranking("Best Lap", true, Rank("bestLap", true)),
			Ranking("Coins", true, Rank("coinPoints"), Rank("coinsCollected")));
		// Placing points for one to four players; CalculateSpread reads one per rank.
		Row("Score Spread", Spread("Standard", new int[] { 1 }, new int[] { 1, 0 }, new int[] { 2, 1, 0 }, new int[] { 3, 2, 1, 0 }),
			Spread("Winner Takes All", new int[] { 1 }, new int[] { 1, 0 }, new int[] { 1, 0, 0 }, new int[] { 1, 0, 0, 0 }));
		// None (0), 1 and 2, then Not Sunk appended; the slider runs from 0 to 5 in whole steps.
		Slider(Row("Completion Points", Values<WorldModifierPointsForCompletion>("None", 0, 1, 2)
			.Append(Opt<WorldModifierPointsForCompletion>("Not Sunk", m => m.pointsForNotSunk = true)).ToArray()), 0, 5, 1);

		Category("Game", GameModifierRow.Changable.InRound);
		// Time.timeScale is set to this value each round.
		Slider<WorldModifierSpeed>("Game Speed", 0.25f, 2, 0.05f, "Normal", 1, 1.5f, 2);
		// On is first and so the default; Off keeps the class's own value of on.
		Row("Collisions", Opt<WorldModifierCollisions>("On", m => m.on = true), Opt<WorldModifierCollisions>("Off"));
		Row("Explosions Hit Owner", Each<WorldModifierExplosionIgnoreMode, IgnoreMode>((m, e) => m.ownerIgnoreMode = e));
		Row("Duplicate Colours", Switch<WorldModifierAllowDuplicateColours>((m, on) => m.allowed = on));
		Slider<WorldModifierDeathLine>("Death Line", 0, 200, 10, "Off", 0, 50, 100);

		// The camera is placed at the round's start.
		Category("Camera", GameModifierRow.Changable.BetweenRounds);
		// CameraController has no case for Overhead.
		GameModifierRow camera = Row("Camera", Each<WorldModifierCameraType, GameCamera.Type>((m, e) => m.type = e, e => e != GameCamera.Type.Overhead));
		// One camera preset per camera option, named by the option's term and selecting only that
		// option; Canvases.Style allows every preset of this category for each game style.
		foreach (WorldModifierCameraType option in camera.GetComponents<WorldModifierCameraType>())
		{
			Preset(option.info.name.name, option);
		}

		Category("Voting", GameModifierRow.Changable.BetweenRounds);
		Row("Voting", Each<WorldModifierVotingMode, VotingCanvas.VoteMode>((m, e) => m.votingMode = e));
		Slider<WorldModifierVotingChoiceCount>("Vote Choices", 1, 5, 1, "3", 3, 2, 4);
		Slider<WorldModifierVotingCountdown>("Vote Countdown", 0, 60, 5, "None", 0, 10, 20);
		Slider<WorldModifierVotingRefreshCount>("Vote Refreshes", 0, 5, 1, "None", 0, 1, 2);
		Row("Vote Can Cancel", Switch<WorldModifierVotingCanCancel>((m, on) => m.canCancel = on));
		Row("Vote Can Change", Switch<WorldModifierVotingCanChangeVote>((m, on) => m.canChangeVote = on));
		Row("Vote Force Choice", Switch<WorldModifierVotingForceChoice>((m, on) => m.forceChoice = on));
		Row("Vote Is Additive", Switch<WorldModifierVotingIsAdditive>((m, on) => m.isAdditive = on));
		Row("Vote Tie Break", Each<WorldModifierVotingTieBreakMode, VotingCanvas.TieBreakMode>((m, e) => m.mode = e));
		Row("Vote Before First Round", Switch<WorldModifierVotingVoteBeforeFirstRound>((m, on) => m.voteBeforeFirstRound = on));

		Group("Players");

		// The car's rows are applied at each round start and again when changed mid-round.
		Category("Handling", GameModifierRow.Changable.InRound);
		// The VehicleController's own defaults.
		Slider<PlayerModifierAcceleration>("Acceleration", 1, 30, 1, "Normal", 10, 15, 20);
		// Top Speed uses the same range and options as Acceleration: 1 to 30, with Normal at 10.
		Slider<PlayerModifierTopSpeed>("Top Speed", 1, 30, 1, "Normal", 10, 15, 20);
		Slider<PlayerModifierGrip>("Grip", 0.1f, 1, 0.05f, "Normal", 0.95f, 0.5f);
		Slider<PlayerModifierSteeringSpeed>("Steering Speed", 1, 30, 0.5f, "Normal", 12.34f, 20);
		Row("Steering Direction", Each<PlayerModifierSteeringDirection, PlayerModifierSteeringDirection.Direction>((m, e) => m.direction = e));
		Row("Steering Lock", Each<PlayerModifierSteeringLock, PlayerModifierSteeringLock.SteeringLock>((m, e) => m.steeringLock = e));
		Row("Steering Type", Each<PlayerModifierSteeringType, PlayerModifierSteeringType.SteeringType>((m, e) => m.steeringType = e));
		Row("Reverse Controls", Switch<PlayerModifierReverseControls>((m, on) => m.on = on));
		Row("Constant Acceleration", Each<PlayerModifierConstantAcceleration, PlayerModifierConstantAcceleration.ConstantAcceleration>((m, e) => m.constantAcceleration = e));
		Slider<PlayerModifierGravityScale>("Gravity", 0.25f, 3, 0.25f, "Normal", 1, 1.5f, 2);

		Category("Car", GameModifierRow.Changable.InRound);
		Slider(Row("Health", Values<PlayerModifierHealth>("Normal", 100, 200)
			.Append(Opt<PlayerModifierHealth>("Invincible", m => { m.health = 100; m.isInvincible = true; })).ToArray()), 10, 500, 10);
		// Below zero the health drains.
		Slider<PlayerModifierHealthRegeneration>("Regeneration", -10, 10, 1, "None", 0, 2, 5);
		Slider<PlayerModifierSize>("Size", 0.25f, 3, 0.25f, "Normal", 1, 1.5f, 2);
		Slider<PlayerModifierWheelSize>("Wheel Size", 0.5f, 3, 0.25f, "Normal", 1, 1.5f, 2);
		Slider<PlayerModifierClearance>("Clearance", 0, 2, 0.1f, "None", 0, 0.5f, 1);
		// VariableBounce's and CollisionBooster's own defaults.
		Slider<PlayerModifierBounce>("Bounce", 0, 10, 0.5f, "Normal", 2, 4, 8);
		Slider<PlayerModifierCollisionBoost>("Collision Boost", 0, 5, 0.5f, "Normal", 1, 2, 3);
		Slider<PlayerModifierCollisionDamage>("Collision Damage", 0, 5, 0.5f, "Normal", 1, 2, 3);
		Slider<PlayerModifierSpawnDirection>("Spawn Direction", 0, 360, 15, "Forward", 0, 90, 180);

		Category("Look", GameModifierRow.Changable.InRound);
		// PlayerChosen adds its Player Chosen option after the body types, so it comes last in the
		// row.
		PlayerChosen(Row("Car Body", Each<PlayerModifierCarBody, PlayerModifierCarBody.Type>((m, e) => m.type = e)));
		PlayerChosen(Row("Car Colour", Each<PlayerModifierCarColourFilled, PlayerModifierCarColourFilled.Type>((m, e) => { m.type = e; m.colourMultiplier = 1; })));
		Row("Hat", Each<PlayerModifierHat, Hat.Type>((m, e) => m.hat = e));
		// All three horn options take a clip from Make.Clip; Random also sets randomPerPress.
		Row("Horn", Opt<PlayerModifierHorn>("Horn", m => m.clip = Make.Clip("Horn")), Opt<PlayerModifierHorn>("Low Horn", m => m.clip = Make.Clip("Low Horn")),
			Opt<PlayerModifierHorn>("Random", m => { m.clip = Make.Clip("Horn"); m.randomPerPress = true; }));

		Category("Computer Players", GameModifierRow.Changable.InRound);
		// One row mixes two option classes; On, the generic AI, is first and so the default.
		Row("AI Friends", Opt<PlayerModifierAIGeneric>("On"), Opt<PlayerModifierAINone>("Off"));
		// The options' own defaults first.
		Slider<PlayerModifierAIAggression>("AI Aggression", 0, 1, 0.05f, "Normal", 0.25f, 0.5f, 1);
		Slider<PlayerModifierAICollisionAvoidance>("AI Collision Avoidance", 0, 1, 0.05f, "Normal", 0.5f, 1);
		Slider<PlayerModifierAICornerCutting>("AI Corner Cutting", 0, 1, 0.05f, "Normal", 0.5f, 1);
		Slider<PlayerModifierAIDrafting>("AI Drafting", 0, 1, 0.05f, "Normal", 0.25f, 0.5f, 1);
		Slider<PlayerModifierAIImpatience>("AI Impatience", 0, 60, 5, "Normal", 15, 30, 60);
		Slider<PlayerModifierAILookAhead>("AI Look Ahead", 0, 100, 5, "Normal", 30, 45, 60);
		Slider<PlayerModifierAISpeedHandycap>("AI Speed Handicap", 0.5f, 2, 0.05f, "None", 1, 1.25f, 1.5f);

		Category("Drafting", GameModifierRow.Changable.InRound);
		Row("Drafting", Each<PlayerModifierDraftingType, PlayerModifierDraftingType.Type>((m, e) => m.type = e));
		// DraftingController's own defaults.
		Slider<PlayerModifierDraftingBoost>("Drafting Boost", 0, 2, 0.1f, "Normal", 0.5f, 1);
		Slider<PlayerModifierDraftingDistance>("Drafting Distance", 0, 50, 5, "Normal", 15, 30);

		Category("Catch Up", GameModifierRow.Changable.InRound);
		Slider<PlayerModifierCatchUpBoost>("Catch Up Boost", 0, 2, 0.1f, "None", 0, 0.5f, 1);
		Slider<PlayerModifierCatchUpDistance>("Catch Up Distance", 0, 200, 10, "None", 0, 50, 100);

		// Read at each death.
		Category("Respawning", GameModifierRow.Changable.InRound);
		// Respawns tops out at 99, the value the game modes set.
		Slider<PlayerModifierRespawnCount>("Respawns", 0, 99, 1, "None", 0, 3, 99);
		Slider<PlayerModifierRespawnDelay>("Respawn Delay", 0, 10, 0.5f, "None", 0, 2, 5);
		Slider<PlayerModifierRespawnGhostingDuration>("Respawn Ghosting", 0, 10, 0.5f, "None", 0, 2, 5);

		// The points are counted over a round.
		Category("Points", GameModifierRow.Changable.BetweenRounds);
		// Each points row runs from -5 to 10, with options None (0), 1 and 3.
		Points<PlayerModifierRespawnPoints>("Respawn Points");
		Points<PlayerModifierKillPoints>("Kill Points");
		Points<PlayerModifierBestLapPoints>("Best Lap Points");
		Points<PlayerModifierLeadWholeRacePoints>("Lead Whole Race Points");
		Points<PlayerModifierPointsForFinishing>("Finishing Points");
		Points<PlayerModifierAirTimePoints>("Air Time Points");
		Points<PlayerModifierTimeDrivingBackwardsPoints>("Driving Backwards Points");
		Points<PlayerModifierTimeInLastTrackPosition>("Time In Last Points");
		Points<PlayerModifierTimeInLeadPoints>("Time In Lead Points");
		Points<PlayerModifierScorePadPoints>("Score Pad Points");
		Points<PlayerModifierCoinPoints>("Coin Points");

		Category("Powerups", GameModifierRow.Changable.InRound);
		// The first button has no powerup; the others match the first (the tutorial skips both).
		PowerupRow("Square Powerup", PowerUpAssignment.Square, Opt<PlayerModifierPowerupNone>("None"));
		// Circle and Triangle default to Match Square, while Square itself has only None;
		// Canvases.Tutorials finds these rows by their button assignment.
		PowerupRow("Circle Powerup", PowerUpAssignment.Circle, Opt<PlayerModifierPowerupMatchPowerup1>("Match Square"), Opt<PlayerModifierPowerupNone>("None"));
		PowerupRow("Triangle Powerup", PowerUpAssignment.Triangle, Opt<PlayerModifierPowerupMatchPowerup1>("Match Square"), Opt<PlayerModifierPowerupNone>("None"));
		Slider<PlayerModifierPowerupCooldown>("Powerup Cooldown", 0, 10, 1, "None", 0, 2, 5);
		// Here the option named Normal carries 0.
		Slider<PlayerModifierPowerupStrength>("Powerup Strength", 0, 5, 1, "Normal", 0, 1, 2);
		Slider<PlayerModifierPowerupUsesPerRound>("Powerup Uses", 0, 10, 1, "None", 0, 1, 3);
		PlayerChosen(Row("Favourite Pickup", Opt<PlayerModifierFavouritePowerup>("None")));
		// Kept so that the loop below can add one option per pickup likelihood row after None.
		GameModifierRow pickupOverride = Row("Pickup Override", Opt<PlayerModifierPowerupOverride>("None"));

		Category("Pickup Likelihood", GameModifierRow.Changable.InRound);
		Likelihood<PlayerModifierPowerupLikelihoodAddPoints>("Add Points");
		Likelihood<PlayerModifierPowerupLikelihoodAddTrailer>("Add Trailer");
		Likelihood<PlayerModifierPowerupLikelihoodBomb>("Bomb");
		Likelihood<PlayerModifierPowerupLikelihoodBrickWall>("Brick Wall");
		Likelihood<PlayerModifierPowerupLikelihoodCowCatcher>("Cow Catcher");
		Likelihood<PlayerModifierPowerupLikelihoodDropTrailer>("Drop Trailer");
		Likelihood<PlayerModifierPowerupLikelihoodFavourite>("Favourite");
		Likelihood<PlayerModifierPowerupLikelihoodFlash>("Flash");
		Likelihood<PlayerModifierPowerupLikelihoodGun>("Gun");
		Likelihood<PlayerModifierPowerupLikelihoodHomingMissile>("Homing Missile");
		Likelihood<PlayerModifierPowerupLikelihoodLaser>("Laser");
		Likelihood<PlayerModifierPowerupLikelihoodLosePoints>("Lose Points");
		Likelihood<PlayerModifierPowerupLikelihoodMine>("Mine");
		Likelihood<PlayerModifierPowerupLikelihoodNothing>("Nothing");
		Likelihood<PlayerModifierPowerupLikelihoodPlasmaBalls>("Plasma Balls");
		Likelihood<PlayerModifierPowerupLikelihoodRepairKit>("Repair Kit");
		Likelihood<PlayerModifierPowerupLikelihoodRockets>("Rockets");
		Likelihood<PlayerModifierPowerupLikelihoodShield>("Shield");
		Likelihood<PlayerModifierPowerupLikelihoodShocker>("Shocker");
		Likelihood<PlayerModifierPowerupLikelihoodShockwave>("Shockwave");
		Likelihood<PlayerModifierPowerupLikelihoodSpeedBoost>("Speed Boost");
		Likelihood<PlayerModifierPowerupLikelihoodTailgun>("Tailgun");
		// The override forces one pickup: an option per pickup's likelihood.
		foreach (PlayerModifierPowerupLikelihood likelihood in category.GetComponentsInChildren<PlayerModifierPowerupLikelihood>())
		{
			// likelihood.name is the GameObject name, which Row set to the row name, so each
			// override option is named like its row, e.g. Add Points. Each option is added
			// straight to the override row's object after None, which stays the default, and each
			// lambda keeps its own likelihood because a foreach variable is fresh on each
			// iteration.
			Opt<PlayerModifierPowerupOverride>(likelihood.name, m => m.powerup = likelihood)(pickupOverride.gameObject);
		}

		Category("Trailers", GameModifierRow.Changable.InRound);
		Slider<PlayerModifierTrailerCount>("Trailers", 0, 10, 1, "None", 0, 1, 3);
		// The count is clamped to the max.
		Slider<PlayerModifierTrailerMaxCount>("Max Trailers", 0, 10, 1, "None", 0, 5, 10);
		// One option per trailer type, with Random Each appended after them.
		Row("Trailer Model", Each<PlayerModifierTrailerModel, PlayerModifierTrailerModel.Type>((m, e) => m.type = e).Append(Opt<PlayerModifierTrailerModel>("Random Each", m => m.randomForEach = true)).ToArray());
		// On keeps the class's own unlink value; Off sets it to false.
		Row("Trailer Unlink", Opt<PlayerModifierTrailerUnlink>("On"), Opt<PlayerModifierTrailerUnlink>("Off", m => m.unlink = false));
		Slider<PlayerModifierTrailerWeight>("Trailer Weight", 0.25f, 5, 0.25f, "Normal", 1, 2, 3);

		Category("Tron Mode", GameModifierRow.Changable.BetweenRounds);
		// The setter is inverted: the On option sets off to false, and Off sets it to true.
		Row("Tron Objects", Switch<PlayerModifierTronModeObjectType>((m, on) => m.off = !on));
		Slider<PlayerModifierTronModeCount>("Tron Count", 0, 20, 1, "None", 0, 5, 10);
		Slider<PlayerModifierTronModeSpacing>("Tron Spacing", 0, 10, 0.5f, "None", 0, 2, 5);
		Slider<PlayerModifierTronModeTime>("Tron Time", 0, 30, 1, "None", 0, 5, 10);
		Row("Tron Clear Between Rounds", Switch<PlayerModifierTronModeClearBetweenRounds>((m, on) => m.clear = on));

		Category("Speed Mode", GameModifierRow.Changable.InRound);
		// A speed threshold of 0 never triggers; the other types hold no threshold.
		Slider(Row("Speed Mode", Values<PlayerModifierSpeedModeThreshold>("Off", 0, 5, 10)
			.Concat(Each<PlayerModifierSpeedModeThreshold, PlayerModifierSpeedModeThreshold.Type>((m, e) => m.type = e).Skip(1)).ToArray()), 0, 30, 1);
		Slider<PlayerModifierSpeedModeDamage>("Speed Mode Damage", 0, 50, 1, "None", 0, 5, 10);
		Slider<PlayerModifierSpeedModeFrequency>("Speed Mode Frequency", 0, 5, 0.25f, "None", 0, 1, 2);

		Category("Afterdeath", GameModifierRow.Changable.InRound);
		Row("Afterdeath Ability", Each<PlayerModifierAfterdeathAbility, AfterdeathController.AfterdeathAbility>((m, e) => m.ability = e));
		// AfterdeathController's own defaults.
		Slider<PlayerModifierAfterdeathChargeSpeed>("Afterdeath Charge Speed", 0.25f, 5, 0.25f, "Normal", 1, 2, 3);
		// Only two options here: Normal (5) and 10.
		Slider<PlayerModifierAfterdeathCooldown>("Afterdeath Cooldown", 0, 30, 1, "Normal", 5, 10);
		Row("Afterdeath On Match Point", Switch<PlayerModifierAfterdeathEnabledOnMatchPoint>((m, on) => m.isEnabled = on));

		Category("Player Camera", GameModifierRow.Changable.InRound);
		Slider<PlayerModifierCameraOffset>("Camera Offset", -10, 20, 1, "Normal", 0, 5, 10);
		// Normal carries 1, above the 0.5 that follows.
		Slider<PlayerModifierCameraRigidity>("Camera Rigidity", 0, 1, 0.05f, "Normal", 1, 0.5f);

		return t;
	}

	static void Group(string name)
	{
		// Every later Category goes under this group until the next Group call.
		group = Make.Child(table, name);
		GameModifierGroup g = Make.Add<GameModifierGroup>(group);
		g.title = Make.Term(name);
		g.icon = Make.Sprite();
	}

	/// <summary>A category whose rows can be changed up to the given stage.</summary>
	static void Category(string name, GameModifierRow.Changable changableAt = GameModifierRow.Changable.AtMenuOnly)
	{
		// Sets the cursor: rows built after this go under this category and take its changable
		// stage.
		category = Make.Child(group, name);
		changable = changableAt;
		GameModifierCategory c = Make.Add<GameModifierCategory>(category);
		c.changableAt = changableAt;
		c.Name = Make.Term(name);
		c.categoryDescription = Make.Term(name);
		c.icon = Make.Sprite();
		// An empty Presets child that Preset and Mutator find by name.
		Make.Child(category, "Presets");
	}

	/// <summary>A category preset that selects the given options.</summary>
	static CategoryPreset Preset(string name, params GameModifier[] options)
	{
		// Presets go under the current category's Presets child; Transform.Find returns null if
		// that child is missing, and the call would then throw.
		CategoryPreset p = Make.Add<CategoryPreset>(Make.Child(category.transform.Find("Presets").gameObject, name));
		p.Name = Make.Term(name);
		p.icon = Make.Sprite();
		foreach (GameModifier option in options)
		{
			// One setting per option, in the order given; with no options, as for Normal, the
			// preset selects nothing.
			p.modifiersSettings.Add(new CategoryPreset.Setting { modifier = new CategoryPreset.Setting.ModifierWrapper { modifier = option } });
		}
		return p;
	}

	/// <summary>
	/// The mutators, or each player's handicaps: category presets that set a row or two, in a group
	/// whose mutators are chosen one at a time and a group whose mutators are chosen freely.
	/// </summary>
	public static void Mutators(GameMutators mutators, bool handicaps)
	{
		// Handicaps and mutators build their presets into the same table categories; Canvases.Data
		// calls the plain set first, so Players/Car, for instance, ends with Normal, Big Cars,
		// Tough Cars, Tough and Big.
		mutators.isHandicapGroups = handicaps;
		if (handicaps)
		{
			// The option names must match the names the rows were built with: Top Speed has 15
			// among Normal, 15 and 20.
			MutatorGroup(mutators, "Speed", true, Mutator("Players/Handling", "Faster", "Top Speed", "15"), Mutator("Players/Handling", "Quicker", "Acceleration", "15"));
			MutatorGroup(mutators, "Build", false, Mutator("Players/Car", "Tough", "Health", "200"), Mutator("Players/Car", "Big", "Size", "1.5"));
		}
		else
		{
			MutatorGroup(mutators, "Pace", true, Mutator("World/Game", "Fast Forward", "Game Speed", "1.5"), Mutator("Players/Handling", "Slippery", "Grip", "0.5"));
			MutatorGroup(mutators, "Cars", false, Mutator("Players/Car", "Big Cars", "Size", "2", "Wheel Size", "2"), Mutator("Players/Car", "Tough Cars", "Health", "200"));
		}
	}

	static void MutatorGroup(GameMutators mutators, string name, bool exclusive, params CategoryPreset[] presets)
	{
		GameMutatorGroup g = Make.Add<GameMutatorGroup>(Make.Child(mutators.gameObject, name));
		g.Name = Make.Term(name);
		g.isMutuallyExclusive = exclusive;
		g.mutators.AddRange(presets);
	}

	/// <summary>
	/// A preset of the category at the path, after a first "Normal" preset that leaves its rows on
	/// their defaults (the category's default preset, which a removed mutator goes back to).
	/// </summary>
	static CategoryPreset Mutator(string categoryPath, string name, params string[] rowsAndOptions)
	{
		// This moves the shared category cursor, which stays on the last mutator's category
		// afterwards.
		category = table.transform.Find(categoryPath).gameObject;
		// Normal is added only while the category has no presets, so it comes first once and is
		// not repeated for later mutators of the same category; a category that already has
		// presets, such as World/Camera, gets none.
		if (category.transform.Find("Presets").childCount == 0)
		{
			Preset("Normal");
		}
		return Preset(name, Options(rowsAndOptions));
	}

	/// <summary>Each style's game modes, held by GamePresets; the first is the style's default.</summary>
	public static void Modes(GamePresets presets, GameStyles styles)
	{
		// Each Mode call takes row and option name pairs, e.g. Round Ranking set to Knockout and
		// Players Remaining set to 1.
		Modes(styles.eliminationStyle, Mode(presets, "Elimination", "Round Ranking", "Knockout", "Players Remaining", "1"));
		// Race and Endurance share the Race ranking, the respawns and the time limit; Endurance
		// adds a lap limit of 10.
		Modes(styles.raceStyle, Mode(presets, "Race", "Round Ranking", "Race", "Respawns", "99", "Time Limit", "120"),
			Mode(presets, "Endurance", "Round Ranking", "Race", "Respawns", "99", "Time Limit", "120", "Lap Limit", "10"));
		Modes(styles.timeTrialStyle, Mode(presets, "Time Trial", "Round Ranking", "Best Lap", "Collisions", "Off", "Respawns", "99", "Time Limit", "60", "Best Lap Points", "3"));
		Modes(styles.battleStyle, Mode(presets, "Battle", "Round Ranking", "Kills", "Kill Points", "1", "Respawns", "99", "Time Limit", "60"));
	}

	static void Modes(GameStyle style, params GamePreset[] modes)
	{
		// modes[0] throws on an empty list; every call above passes at least one mode.
		style.defaultPreset = modes[0];
		style.allowedGameModes = modes;
	}

	static GamePreset Mode(GamePresets presets, string name, params string[] rowsAndOptions)
	{
		// Each mode gets its own child under GamePresets, named after the mode.
		GamePreset p = Make.Add<GamePreset>(Make.Child(presets.gameObject, name));
		p.name = Make.Term(name);
		p.thumb = Make.Sprite();
		// The tracks the default mode allows.
		p.trackTypesAllowed = presets.defaultPreset.trackTypesAllowed;
		foreach (GameModifier option in Options(rowsAndOptions))
		{
			p.modifiersSettings.Add(new GamePreset.Setting { modifier = new GamePreset.Setting.ModifierWrapper { modifier = option } });
		}
		return p;
	}

	/// <summary>The options named by row and option name pairs.</summary>
	static GameModifier[] Options(string[] rowsAndOptions)
	{
		// Integer division pairs the strings; worked through, four strings give two options, and
		// an odd last string is ignored.
		GameModifier[] options = new GameModifier[rowsAndOptions.Length / 2];
		for (int i = 0; i < options.Length; i++)
		{
			// Rows are matched by GameObject name across the whole table, inactive ones included;
			// First throws InvalidOperationException if none matches, and the first of two
			// same-named rows wins.
			GameModifierRow row = table.GetComponentsInChildren<GameModifierRow>(true).First(r => r.name == rowsAndOptions[2 * i]);
			// Options are matched by the name of their term, which for number options is the value
			// text, e.g. 1 or 1.5.
			options[i] = row.GetComponents<GameModifier>().First(m => m.info.name.name == rowsAndOptions[2 * i + 1]);
		}
		return options;
	}

	static GameModifierRow Row(string name, params Action<GameObject>[] options)
	{
		return Row<GameModifierRow>(name, options);
	}

	static R Row<R>(string name, params Action<GameObject>[] options) where R : GameModifierRow
	{
		// The row is a child of the current category and takes its changable stage.
		GameObject g = Make.Child(category, name);
		R row = Make.Add<R>(g);
		row.Name = Make.Term(name);
		row.changable = changable;
		row.image = Make.Sprite();
		// Options are added as components on the row's object, in the order given.
		foreach (Action<GameObject> add in options)
		{
			add(g);
		}
		GameModifier first = g.GetComponent<GameModifier>();
		// The first GameModifier on the object is marked default; a row built with no options
		// would throw here.
		first.info.isDefault = true;
		// Rows whose first option is a PlayerModifier class use per-player settings, e.g.
		// Acceleration but not Game Speed.
		row.usesPerPlayerSettings = first.GetType().Name.StartsWith("PlayerModifier");
		return row;
	}

	static void PowerupRow(string name, PowerUpAssignment button, params Action<GameObject>[] options)
	{
		// A PlayerModifierRowPowerup row that also records which button it serves.
		Row<PlayerModifierRowPowerup>(name, options).buttonAssignment = button;
	}

	/// <summary>Off, Normal (the default) and Only.</summary>
	static void Likelihood<T>(string name) where T : PlayerModifierPowerupLikelihood
	{
		// Row marks Off, the first option, as default, and the next lines move that to Normal; the
		// slider runs from 0 to 3 in steps of 0.1.
		GameModifierRow row = Slider(Row(name, Opt<PlayerModifierPowerupLikelhoodOff>("Off"), Opt<T>("Normal", m => m.likelihoodFraction = 1), Opt<PlayerModifierPowerupLikelhoodOnly>("Only")), 0, 3, 0.1f);
		GameModifier[] options = row.GetComponents<GameModifier>();
		options[0].info.isDefault = false;
		options[1].info.isDefault = true;
	}

	static void Walls<T>(string name) where T : WorldModifierTrackWalls
	{
		// None keeps the class's values, Random sets 50 percent and Predefined sets the predefined
		// type; the slider runs from 0 to 100 in steps of 5.
		Slider(Row(name, Opt<T>("None"), Opt<T>("Random", m => m.likelihoodPercent = 50), Opt<T>("Predefined", m => m.type = WorldModifierTrackWalls.Type.Predefined)), 0, 100, 5);
	}

	static void Points<T>(string name) where T : GameModifierSlidable
	{
		Slider<T>(name, -5, 10, 1, "None", 0, 1, 3);
	}

	/// <summary>A ranking by the given statistics in order; overlay shows the first live.</summary>
	static Action<GameObject> Ranking(string name, bool overlay, params WorldModifierRoundRanking.RankingAccessor[] stats)
	{
		return Opt<WorldModifierRoundRanking>(name, m =>
		{
			// The statistics are appended in the order given, so the first one ranks ahead of
			// those after it.
			m.rankingPriorityList.AddRange(stats);
			// The overlay flag turns the ranking's scoreboard on or off.
			m.scoreboard.enabled = overlay;
		});
	}

	static WorldModifierRoundRanking.RankingAccessor Rank(string statistic, bool lessFirst = false)
	{
		// Worked through: Rank("kills") keys PlayerStatistics.kills and ranks greater first;
		// Rank("deaths", true) ranks fewer deaths first.
		return new WorldModifierRoundRanking.RankingAccessor
		{
			statisticToRank = (DescriptorKey)("PlayerStatistics." + statistic),
			statComparator = lessFirst ? WorldModifierRoundRanking.RankingAccessor.ComparisonOperator.LessThan : WorldModifierRoundRanking.RankingAccessor.ComparisonOperator.GreaterThan,
		};
	}

	/// <summary>Points per rank for one to four players.</summary>
	static Action<GameObject> Spread(string name, params int[][] perPlayerCount)
	{
		return Opt<WorldModifierScoreSpread>(name, m =>
		{
			// Worked through: Standard's last array, 3, 2, 1, 0, is the one stored as
			// pointsPerRank, and all four arrays go into pointsPerRankPerPlayerCount in order.
			m.pointsPerRank = perPlayerCount[perPlayerCount.Length - 1];
			m.pointsPerRankPerPlayerCount = Array.ConvertAll(perPlayerCount, v => new WorldModifierScoreSpread.PointsPerRank { values = v });
		});
	}

	/// <summary>
	/// Lets each player choose the row's option in the vehicle panel: a "Player Chosen" option is the
	/// default, and the first option is used until a player chooses.
	/// </summary>
	static void PlayerChosen(GameModifierRow row)
	{
		// The option is built and added at once, after the row's others, so Row does not mark it
		// default; playerChosenIsDefaultOption flags it instead.
		Opt<GameModifierChosenByPlayers>("Player Chosen")(row.gameObject);
		row.canBePlayerChosen = true;
		row.playerChosenIsDefaultOption = true;
	}

	static Action<GameObject> Opt<T>(string name, Action<T> set = null) where T : GameModifier
	{
		// Nothing is built until the returned action runs on a row's object; set then runs after
		// the name and icon are given.
		return g =>
		{
			T m = Make.Add<T>(g);
			m.info.name = Make.Term(name);
			m.info.icon = Make.Sprite();
			if (set != null)
			{
				set(m);
			}
		};
	}

	/// <summary>One option per value of the enum (those the filter keeps), named after the value.</summary>
	static Action<GameObject>[] Each<T, E>(Action<T, E> set, Func<E, bool> keep = null) where T : GameModifier where E : struct, Enum
	{
		// A null filter keeps every value. Callers that put slider values before Each(...).Skip(1)
		// drop the first enum value's option, whose place those values take.
		return ((E[])Enum.GetValues(typeof(E))).Where(e => keep == null || keep(e)).Select(e => Opt<T>(Words(e.ToString()), m => set(m, e))).ToArray();
	}

	/// <summary>Off and On.</summary>
	static Action<GameObject>[] Switch<T>(Action<T, bool> set) where T : GameModifier
	{
		// Off comes first and so becomes the default.
		return new Action<GameObject>[] { Opt<T>("Off", m => set(m, false)), Opt<T>("On", m => set(m, true)) };
	}

	/// <summary>One option per number, the first named first and the others by their value.</summary>
	static Action<GameObject>[] Numbers<T>(string first, Action<T, float> set, params float[] values) where T : GameModifier
	{
		// Values are named with the invariant culture, so 1.5 is always 1.5 and never 1,5, and
		// Options finds it by that text on any machine.
		return values.Select((v, i) => Opt<T>(i == 0 ? first : v.ToString(CultureInfo.InvariantCulture), m => set(m, v))).ToArray();
	}

	static Action<GameObject>[] Values<T>(string first, params float[] values) where T : GameModifierSlidable
	{
		// Each option applies its value through ApplyValue when it is built.
		return Numbers<T>(first, (m, v) => m.ApplyValue(v), values);
	}

	/// <summary>A slider row over min to max in steps, with an option per value.</summary>
	static GameModifierRow Slider<T>(string name, float min, float max, float step, string first, params float[] values) where T : GameModifierSlidable
	{
		// The first value is the default; e.g. Points gives None (0), 1 and 3.
		return Slider(Row(name, Values<T>(first, values)), min, max, step);
	}

	static GameModifierRow Slider(GameModifierRow row, float min, float max, float step)
	{
		// Returns the same row, so calls can wrap Row directly, as Likelihood does.
		row.isSlider = true;
		row.minSliderValue = min;
		row.maxSliderValue = max;
		row.sliderIntervalSize = step;
		return row;
	}

	/// <summary>"MuscleCar" as "Muscle Car".</summary>
	static string Words(string name)
	{
		// Only a lowercase letter followed by a capital gets a space, so a run of capitals stays
		// whole.
		return System.Text.RegularExpressions.Regex.Replace(name, "(?<=[a-z])(?=[A-Z])", " ");
	}
}
