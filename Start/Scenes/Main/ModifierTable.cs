// Builds the GameModifierTable: groups, categories and rows, each row holding its options (the first
// option is the row's default). An option keeps its class's own field defaults; where a class has
// none and the game cannot run on zero, the value is the one the code implies (the default of the
// field the option writes to, 1 for scales and speeds) or the smallest that lets a match run.
using System;
using UnityEngine;

public static class ModifierTable
{
	static GameObject table, group, category;

	public static GameModifierTable Build(GameObject root)
	{
		table = root;
		GameModifierTable t = Make.Add<GameModifierTable>(root);
		t.randomIcon = Make.Sprite();

		Group("World");

		Category("Track");
		Row("Track Design", Opt<WorldModifierTrackDesign>("Track", m => m.sceneName = Scenes.Track));
		Row("Track Size", Opt<WorldModifierTrackSize>("Normal", m => m.scale = 1));
		// TrackGenerator's own width before a row sets it.
		Row("Track Width", Opt<WorldModifierTrackWidth>("Normal", m => m.width = 20));
		Row("Track Height", Opt<WorldModifierTrackHeight>("Flat"));
		Row("Track Surface", Opt<WorldModifierTrackSurface>("Asphalt"));
		Row("Starting Grids", Opt<WorldModifierTrackStartingGrids>("One", m => m.locationsPerLap = 1));
		Row("Weapons", Opt<WorldModifierTrackWeapons>("None"));
		Row("Speed Boost Pads", Opt<WorldModifierTrackSpeedBoostPads>("None"));
		Row("Slow Down Pads", Opt<WorldModifierTrackSlowDownPads>("None"));
		Row("Slippy Pads", Opt<WorldModifierTrackSlippyPads>("None"));
		Row("Grippy Pads", Opt<WorldModifierTrackGrippyPads>("None"));
		Row("Wiggly Pads", Opt<WorldModifierTrackWigglyPads>("None"));
		Row("Score Pads", Opt<WorldModifierTrackScorePads>("None"));
		Row("Clear Mode", Opt<WorldModifierTrackClearMode>("Off"));
		Row("Clear Delay", Opt<WorldModifierTrackClearDelay>("None"));
		Row("Clear Effect", Opt<WorldModifierTrackClearEffect>("Vanish"));

		Category("Walls");
		Row("Left Walls", Opt<WorldModifierTrackWallsLeft>("None"));
		Row("Right Walls", Opt<WorldModifierTrackWallsRight>("None"));
		Row("Middle Walls", Opt<WorldModifierTrackWallsMiddle>("None"));
		Row("Wall Shape", Opt<WorldModifierTrackWallsShape>("Square"));
		Row("Wall Height", Opt<WorldModifierTrackWallsHeight>("Normal", m => m.height = 2));
		Row("Wall Effect", Opt<WorldModifierTrackWallsEffect>("Slippery"));
		Row("Wall Gaps", Opt<WorldModifierTrackWallsGapEffect>("Cliff"));
		Row("Wall Damage", Opt<WorldModifierTrackWallsDamage>("None"));

		Category("Obstacles");
		Row("Ramps", Opt<WorldModifierTrackObstaclesRamps>("None"));
		Row("Mines", Opt<WorldModifierTrackObstaclesMines>("None"));
		Row("Bollards", Opt<WorldModifierTrackObstaclesBollards>("None"));
		Row("Spikes", Opt<WorldModifierTrackObstaclesSpikes>("None"));
		Row("Spinners", Opt<WorldModifierTrackObstaclesSpinner>("None"));

		Category("Arena");
		Row("Arena Base", Opt<WorldModifierArenaBase>("Default"));
		Row("Arena Obstacles", Opt<WorldModifierArenaObstacles>("Default"));

		Category("Pickups");
		Row("Pickup Mode", Opt<WorldModifierPowerupMode>("Fixed"));
		Row("Pickups Per Point", Opt<WorldModifierPowerupNumber>("None"));
		Row("Pickup Size", Opt<WorldModifierPowerupSize>("Normal", m => m.size = 1));
		Row("Pickup Cooldown", Opt<WorldModifierPickupPointCooldown>("None"));
		Row("Pickup Grouping", Opt<WorldModifierPowerupGrouping>("Off"));

		Category("Coins");
		Row("Coin Count", Opt<WorldModifierCoinCount>("None"));
		Row("Coin Respawns", Opt<WorldModifierCoinRespawn>("None"));
		Row("Coin Collection", Opt<WorldModifierCoinCollection>("First"));
		Row("Coin Scoring", Opt<WorldModifierCoinScoring>("Equal"));

		Category("Skyjunk");
		Row("Skyjunk", Opt<WorldModifierSkyjunkType>("None"));
		Row("Skyjunk Frequency", Opt<WorldModifierSkyjunkFrequency>("None"));
		Row("Skyjunk Disappear", Opt<WorldModifierSkyjunkDisappear>("Never"));

		Category("Spawning");
		Row("Spawn Arrangement", Opt<WorldModifierSpawnArrangement>("Single File"));
		Row("Spawn Order", Opt<WorldModifierSpawnOrder>("Ranked"));
		// The grid spacing divides the road by at least four.
		Row("Spawn Count In Row", Opt<WorldModifierSpawnCountInRow>("Four", m => m.countInEachRow = 4));
		Row("Spawn Stagger", Opt<WorldModifierSpawnStaggerAmount>("None"));
		Row("Respawn Type", Opt<WorldModifierRespawnType>("Next To Leader"));
		Row("Respawn Speed", Opt<WorldModifierRespawnInitialSpeed>("Standing"));

		Category("Round End");
		Row("Lap Limit", Opt<WorldModifierRoundEndsOnLapLimit>("Three", m => m.lapLimit = 3));
		Row("Time Limit", Opt<WorldModifierRoundEndsOnTimeLimit>("Thirty Seconds", m => m.timeLimit = 30));
		Row("Coins Remaining", Opt<WorldModifierRoundEndsOnCoinsRemaining>("Off", m => m.coinsNeeded = -1));
		Row("Players Remaining", Opt<WorldModifierRoundEndsOnPlayersRemaining>("None"));
		Row("Round End Conditions", Opt<WorldModifierRoundEndConditions>("First Finisher"));
		Row("Finished Car Action", Opt<WorldModifierRoundEndsCarAction>("Continue Driving"));
		Row("Round Ender", Opt<WorldModifierRoundEnder>("Default"));

		Category("Match End");
		Row("Round Limit", Opt<WorldModifierMatchEndsOnRoundLimit>("Three", m => m.roundLimit = 3));
		Row("Score Limit", Opt<WorldModifierMatchEndsOnScoreLimit>("Ten", m => m.scoreLimit = 10));
		Row("Match End Requirements", Opt<WorldModifierMatchEndFurtherRequirements>("None"));
		Row("Negative Score", Opt<WorldModifierAllowNegativeScore>("Off"));

		Category("Scoring");
		Row("Round Ranking", Opt<WorldModifierRoundRanking>("Race", m =>
		{
			m.rankingPriorityList.Add(new WorldModifierRoundRanking.RankingAccessor { statisticToRank = (DescriptorKey)"PlayerStatistics.totalCheckpoints" });
			m.rankingPriorityList.Add(new WorldModifierRoundRanking.RankingAccessor { statisticToRank = (DescriptorKey)"PlayerStatistics.distanceTraveled" });
		}));
		// Placing points for one to four players; CalculateSpread reads one per rank.
		Row("Score Spread", Opt<WorldModifierScoreSpread>("Standard", m =>
		{
			m.pointsPerRank = new int[] { 3, 2, 1, 0 };
			m.pointsPerRankPerPlayerCount = new WorldModifierScoreSpread.PointsPerRank[]
			{
				new WorldModifierScoreSpread.PointsPerRank { values = new int[] { 1 } },
				new WorldModifierScoreSpread.PointsPerRank { values = new int[] { 1, 0 } },
				new WorldModifierScoreSpread.PointsPerRank { values = new int[] { 2, 1, 0 } },
				new WorldModifierScoreSpread.PointsPerRank { values = new int[] { 3, 2, 1, 0 } },
			};
		}));
		Row("Completion Points", Opt<WorldModifierPointsForCompletion>("None"));

		Category("Game");
		// Time.timeScale is set to this value each round.
		Row("Game Speed", Opt<WorldModifierSpeed>("Normal", m => m.speed = 1));
		Row("Collisions", Opt<WorldModifierCollisions>("On", m => m.on = true));
		Row("Explosions Hit Owner", Opt<WorldModifierExplosionIgnoreMode>("Yes"));
		Row("Duplicate Colours", Opt<WorldModifierAllowDuplicateColours>("Off"));
		Row("Death Line", Opt<WorldModifierDeathLine>("Off"));

		Category("Camera");
		GameModifierRow camera = Row("Camera", Opt<WorldModifierCameraType>("Tracking", m => m.type = GameCamera.Type.Tracking));
		Preset("Tracking", camera.GetComponent<WorldModifierCameraType>());

		Category("Voting");
		Row("Voting", Opt<WorldModifierVotingMode>("Off"));
		Row("Vote Choices", Opt<WorldModifierVotingChoiceCount>("None"));
		Row("Vote Countdown", Opt<WorldModifierVotingCountdown>("None"));
		Row("Vote Refreshes", Opt<WorldModifierVotingRefreshCount>("None"));
		Row("Vote Can Cancel", Opt<WorldModifierVotingCanCancel>("Off"));
		Row("Vote Can Change", Opt<WorldModifierVotingCanChangeVote>("Off"));
		Row("Vote Force Choice", Opt<WorldModifierVotingForceChoice>("Off"));
		Row("Vote Is Additive", Opt<WorldModifierVotingIsAdditive>("Off"));
		Row("Vote Tie Break", Opt<WorldModifierVotingTieBreakMode>("First"));
		Row("Vote Before First Round", Opt<WorldModifierVotingVoteBeforeFirstRound>("Off"));

		Group("Players");

		Category("Handling");
		// The VehicleController's own defaults.
		Row("Acceleration", Opt<PlayerModifierAcceleration>("Normal", m => m.acceleration = 10));
		Row("Top Speed", Opt<PlayerModifierTopSpeed>("Normal", m => m.topSpeed = 10));
		Row("Grip", Opt<PlayerModifierGrip>("Normal", m => m.grip = 0.95f));
		Row("Steering Speed", Opt<PlayerModifierSteeringSpeed>("Normal", m => m.steeringSpeed = 12.34f));
		Row("Steering Direction", Opt<PlayerModifierSteeringDirection>("Both"));
		Row("Steering Lock", Opt<PlayerModifierSteeringLock>("Off"));
		Row("Steering Type", Opt<PlayerModifierSteeringType>("Front"));
		Row("Reverse Controls", Opt<PlayerModifierReverseControls>("Off"));
		Row("Constant Acceleration", Opt<PlayerModifierConstantAcceleration>("Off"));
		Row("Gravity", Opt<PlayerModifierGravityScale>("Normal", m => m.scale = 1));

		Category("Car");
		Row("Health", Opt<PlayerModifierHealth>("Normal", m => m.health = 100));
		Row("Regeneration", Opt<PlayerModifierHealthRegeneration>("None"));
		Row("Size", Opt<PlayerModifierSize>("Normal", m => m.size = 1));
		Row("Wheel Size", Opt<PlayerModifierWheelSize>("Normal", m => m.size = 1));
		Row("Clearance", Opt<PlayerModifierClearance>("None"));
		// VariableBounce's and CollisionBooster's own defaults.
		Row("Bounce", Opt<PlayerModifierBounce>("Normal", m => m.bounce = 2));
		Row("Collision Boost", Opt<PlayerModifierCollisionBoost>("Normal", m => m.boost = 1));
		Row("Collision Damage", Opt<PlayerModifierCollisionDamage>("Normal", m => m.damageMultiplier = 1));
		Row("Spawn Direction", Opt<PlayerModifierSpawnDirection>("Forward"));

		Category("Look");
		Row("Car Body", Opt<PlayerModifierCarBody>("Muscle Car"));
		Row("Car Colour", Opt<PlayerModifierCarColourFilled>("Auto", m => m.colourMultiplier = 1));
		Row("Hat", Opt<PlayerModifierHat>("Police Siren"));
		Row("Horn", Opt<PlayerModifierHorn>("Horn"));

		Category("Computer Players");
		Row("AI Friends", Opt<PlayerModifierAIGeneric>("On"), Opt<PlayerModifierAINone>("Off"));
		Row("AI Aggression", Opt<PlayerModifierAIAggression>("Normal"));
		Row("AI Collision Avoidance", Opt<PlayerModifierAICollisionAvoidance>("Normal"));
		Row("AI Corner Cutting", Opt<PlayerModifierAICornerCutting>("Normal"));
		Row("AI Drafting", Opt<PlayerModifierAIDrafting>("Normal"));
		Row("AI Impatience", Opt<PlayerModifierAIImpatience>("Normal"));
		Row("AI Look Ahead", Opt<PlayerModifierAILookAhead>("Normal"));
		Row("AI Speed Handicap", Opt<PlayerModifierAISpeedHandycap>("None"));

		Category("Drafting");
		Row("Drafting", Opt<PlayerModifierDraftingType>("Off"));
		// DraftingController's own defaults.
		Row("Drafting Boost", Opt<PlayerModifierDraftingBoost>("Normal", m => m.boost = 0.5f));
		Row("Drafting Distance", Opt<PlayerModifierDraftingDistance>("Normal", m => m.distance = 15));

		Category("Catch Up");
		Row("Catch Up Boost", Opt<PlayerModifierCatchUpBoost>("None"));
		Row("Catch Up Distance", Opt<PlayerModifierCatchUpDistance>("None"));

		Category("Respawning");
		Row("Respawns", Opt<PlayerModifierRespawnCount>("None"));
		Row("Respawn Delay", Opt<PlayerModifierRespawnDelay>("None"));
		Row("Respawn Ghosting", Opt<PlayerModifierRespawnGhostingDuration>("None"));

		Category("Points");
		Row("Respawn Points", Opt<PlayerModifierRespawnPoints>("None"));
		Row("Kill Points", Opt<PlayerModifierKillPoints>("None"));
		Row("Best Lap Points", Opt<PlayerModifierBestLapPoints>("None"));
		Row("Lead Whole Race Points", Opt<PlayerModifierLeadWholeRacePoints>("None"));
		Row("Finishing Points", Opt<PlayerModifierPointsForFinishing>("None"));
		Row("Air Time Points", Opt<PlayerModifierAirTimePoints>("None"));
		Row("Driving Backwards Points", Opt<PlayerModifierTimeDrivingBackwardsPoints>("None"));
		Row("Time In Last Points", Opt<PlayerModifierTimeInLastTrackPosition>("None"));
		Row("Time In Lead Points", Opt<PlayerModifierTimeInLeadPoints>("None"));
		Row("Score Pad Points", Opt<PlayerModifierScorePadPoints>("None"));
		Row("Coin Points", Opt<PlayerModifierCoinPoints>("None"));

		Category("Powerups");
		// The first button has no powerup; the others match the first (the tutorial skips both).
		PowerupRow("Square Powerup", PowerUpAssignment.Square, Opt<PlayerModifierPowerupNone>("None"));
		PowerupRow("Circle Powerup", PowerUpAssignment.Circle, Opt<PlayerModifierPowerupMatchPowerup1>("Match Square"));
		PowerupRow("Triangle Powerup", PowerUpAssignment.Triangle, Opt<PlayerModifierPowerupMatchPowerup1>("Match Square"));
		Row("Powerup Cooldown", Opt<PlayerModifierPowerupCooldown>("None"));
		Row("Powerup Strength", Opt<PlayerModifierPowerupStrength>("Normal"));
		Row("Powerup Uses", Opt<PlayerModifierPowerupUsesPerRound>("None"));
		Row("Favourite Pickup", Opt<PlayerModifierFavouritePowerup>("None"));
		Row("Pickup Override", Opt<PlayerModifierPowerupOverride>("None"));

		Category("Pickup Likelihood");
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

		Category("Trailers");
		Row("Trailers", Opt<PlayerModifierTrailerCount>("None"));
		Row("Max Trailers", Opt<PlayerModifierTrailerMaxCount>("None"));
		Row("Trailer Model", Opt<PlayerModifierTrailerModel>("Boat"));
		Row("Trailer Unlink", Opt<PlayerModifierTrailerUnlink>("On"));
		Row("Trailer Weight", Opt<PlayerModifierTrailerWeight>("Normal", m => m.weight = 1));

		Category("Tron Mode");
		Row("Tron Objects", Opt<PlayerModifierTronModeObjectType>("Off", m => m.off = true));
		Row("Tron Count", Opt<PlayerModifierTronModeCount>("None"));
		Row("Tron Spacing", Opt<PlayerModifierTronModeSpacing>("None"));
		Row("Tron Time", Opt<PlayerModifierTronModeTime>("None"));
		Row("Tron Clear Between Rounds", Opt<PlayerModifierTronModeClearBetweenRounds>("Off"));

		Category("Speed Mode");
		Row("Speed Mode", Opt<PlayerModifierSpeedModeThreshold>("Off"));
		Row("Speed Mode Damage", Opt<PlayerModifierSpeedModeDamage>("None"));
		Row("Speed Mode Frequency", Opt<PlayerModifierSpeedModeFrequency>("None"));

		Category("Afterdeath");
		Row("Afterdeath Ability", Opt<PlayerModifierAfterdeathAbility>("None"));
		// AfterdeathController's own defaults.
		Row("Afterdeath Charge Speed", Opt<PlayerModifierAfterdeathChargeSpeed>("Normal", m => m.chargeSpeed = 1));
		Row("Afterdeath Cooldown", Opt<PlayerModifierAfterdeathCooldown>("Normal", m => m.cooldownTime = 5));
		Row("Afterdeath On Match Point", Opt<PlayerModifierAfterdeathEnabledOnMatchPoint>("Off"));

		Category("Player Camera");
		Row("Camera Offset", Opt<PlayerModifierCameraOffset>("Normal"));
		Row("Camera Rigidity", Opt<PlayerModifierCameraRigidity>("Normal"));

		return t;
	}

	static void Group(string name)
	{
		group = Make.Child(table, name);
		GameModifierGroup g = Make.Add<GameModifierGroup>(group);
		g.title = Make.Term(name);
		g.icon = Make.Sprite();
	}

	static void Category(string name)
	{
		category = Make.Child(group, name);
		GameModifierCategory c = Make.Add<GameModifierCategory>(category);
		c.Name = Make.Term(name);
		c.categoryDescription = Make.Term(name);
		c.icon = Make.Sprite();
		Make.Child(category, "Presets");
	}

	/// <summary>A category preset that selects the given option.</summary>
	static void Preset(string name, GameModifier option)
	{
		CategoryPreset p = Make.Add<CategoryPreset>(Make.Child(category.transform.Find("Presets").gameObject, name));
		p.Name = Make.Term(name);
		p.icon = Make.Sprite();
		p.modifiersSettings.Add(new CategoryPreset.Setting { modifier = new CategoryPreset.Setting.ModifierWrapper { modifier = option } });
	}

	static GameModifierRow Row(string name, params Action<GameObject>[] options)
	{
		return Row<GameModifierRow>(name, options);
	}

	static R Row<R>(string name, params Action<GameObject>[] options) where R : GameModifierRow
	{
		GameObject g = Make.Child(category, name);
		R row = Make.Add<R>(g);
		row.Name = Make.Term(name);
		row.image = Make.Sprite();
		foreach (Action<GameObject> add in options)
		{
			add(g);
		}
		GameModifier first = g.GetComponent<GameModifier>();
		first.info.isDefault = true;
		row.usesPerPlayerSettings = first.GetType().Name.StartsWith("PlayerModifier");
		return row;
	}

	static void PowerupRow(string name, PowerUpAssignment button, Action<GameObject> option)
	{
		Row<PlayerModifierRowPowerup>(name, option).buttonAssignment = button;
	}

	static void Likelihood<T>(string name) where T : PlayerModifierPowerupLikelihood
	{
		Row(name, Opt<PlayerModifierPowerupLikelhoodOff>("Off"), Opt<T>("Normal", m => m.likelihoodFraction = 1), Opt<PlayerModifierPowerupLikelhoodOnly>("Only"));
	}

	static Action<GameObject> Opt<T>(string name, Action<T> set = null) where T : GameModifier
	{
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
}
