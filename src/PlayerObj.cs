/*
 * Holds one player slot's vehicle, input, modifier rows, statistics and trophy tracking. Awake
 * gathers sibling and child components and builds the per-player modifier rows from the
 * inspector's playerNumber. Start, or the networking hooks, then call SetPlayerIDInGame, which
 * rebinds those rows and writes the object into GameController.instance.playerObjs. Match and
 * round event overrides reset the session trophy counters, and CheckEndOfRoundTrophies and
 * CheckEndOfMatchTrophies read those counters to award trophies through TrophyDetails. Persistent
 * trophy progress is cached lazily from the user's save data, and platform user or device events
 * drop that cache.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.Networking.NetworkSystem;
using Newtonsoft.Json;

public class PlayerObj : IListenToMainGameEventsNetworked
{
	/// <summary>
	/// Slot number used to index GameController.instance.playerObjs,
	/// Globals.instance.playerColours, hardCodedProfilePics and the platform device; playerIndex
	/// returns this same value.
	/// </summary>
	public int playerNumber;
	/// <summary>
	/// Cache for the User property; cleared at round start and on every platform user or device
	/// event so the next access queries the platform again.
	/// </summary>
	private User _user;
	/// <summary>
	/// The two AI flags are ORed by playerIsAI, so a forced AI stays AI even when this one is
	/// false.
	/// </summary>
	private bool _playerisai;
	private bool _forceai;
	[HideInInspector]
	public bool playerWasHumanAtStartOfRound;
	[HideInInspector]
	public bool playerWasHumanForEntireRound;

	// assembly
	public VehicleController vehicleController;
	public VehicleBodyController vehicleBodies;
	[HideInInspector]
	public Rigidbody rigidbody;
	public SplitScreenCamera splitScreenCamera;
	/// <summary>
	/// Reassigned from GameController's afterdeath canvas at every round start, even for inactive
	/// players.
	/// </summary>
	public AfterdeathController afterdeath;
	public HatController hats;
	public DraftingController draftingController;

	// controller?
	public VehicleInputAI ai;
	public CollisionBooster collisionBooster;
	public VariableBounce variableBounce;
	/// <summary>
	/// Kill points row; RecordKill shows its selected amount on the car canvas.
	/// </summary>
	public TypedGameModifierRow<PlayerModifierKillPoints> killPointsRow;
	public TypedGameModifierRow<PlayerModifierRespawnPoints> deathPointsRow;
	/// <summary>
	/// Read by CheckRespawnCountAndKillIfRequired for respawnsPerRound.
	/// </summary>
	public TypedGameModifierRow<PlayerModifierRespawnCount> reeteesAllowedRow;
	/// <summary>
	/// Its selected count is handed to the trailer spawner one frame after round start.
	/// </summary>
	public TypedGameModifierRow<PlayerModifierTrailerCount> trailerLength;

	/// <summary>
	/// Built in Awake from child PowerupControllers keyed by buttonAssignment; Dictionary.Add
	/// throws if two children share an assignment.
	/// </summary>
	public Dictionary<PowerUpAssignment, PowerupController> powerupController;
	private TypedGameModifierRow<PlayerModifierSize> sizeRow;
	/// <summary>
	/// World row built with player 0 and not rebound in SetPlayerIDInGame, unlike the per-player
	/// rows.
	/// </summary>
	private TypedGameModifierRow<WorldModifierSpeed> timeRow;
	// checkpoints
	public int nearestRailIndex;
	public int previousCheckpointIndex;
	/// <summary>
	/// Its current node index drives the track-edge lookup in Update during a round.
	/// </summary>
	public NodeTraversalTracker nodeIndexDistanceFromStartingPosition;
	/// <summary>
	/// Its maxJumpAllowed limits how far the nearest-node searches may move from the hint index.
	/// </summary>
	public NodeTraversalTracker nodeIndexDistanceFromStartingGridPosition;

	public ObjectClearerRadius clearNearbyObjects;
	/// <summary>
	/// stats.distanceTravelledBADNAME serves as the starting hint for every nearest rail node
	/// search.
	/// </summary>
	public Stats stats, matchStats, careerStats;

	/// <summary>
	/// Created in Awake; restored to round defaults at round start and match defaults at match
	/// start, and its kills, damageCaused, health and laps feed the trophy checks and
	/// TrackPositionComparer.
	/// </summary>
	public PlayerStatistics statistics;
	// should be in stats O.o
	public float lapStartTime;
	public List<float> currentLapSectorTimes = new List<float>(5);
	public float sectorStartTime;

	/// <summary>
	/// Match trophies read this: below 0 earns ChannelingNegativeEnergy, above 1000 on the default
	/// preset earns KeepOnSwimming.
	/// </summary>
	public int score;
	public int pointsLastRound;

	public AudioSource audioSource;

	[HideInInspector]
	public PowerupGaugeController powerupGaugeController; // is this only being used by powerup controller?

	/// <summary>
	/// Keeps isAliveOrRespawning true while above 0 even after the vehicle dies.
	/// </summary>
	public int respawnsRemaining;

	/// <summary>
	/// AddPoints files entries here by sign: positive amounts go to the bonus map, the rest to
	/// penalties.
	/// </summary>
	public Dictionary<PointsType, List<Points>> bonusLastRound = new Dictionary<PointsType, List<Points>>();
	public Dictionary<PointsType, List<Points>> penaltiesLastRound = new Dictionary<PointsType, List<Points>>();

	/// <summary>
	/// Filled with 0..3 at round start, then overwritten by ScoreController's ranking; entries are
	/// indexes into playersEnabled.
	/// </summary>
	private List<int> currentPlayerRankings = new List<int>(4);

	public ControlStyle controlStyle;
	private const float DEAD_ZONE = 0.05f;
	/// <summary>
	/// Message id the local client registers RegisterAsOnlinePlayer under to receive its assigned
	/// player number.
	/// </summary>
	private const short MSG_REQUEST_PLAYER_NUMBER = 1002;
	private TypedGameModifierRow<PlayerModifierAIFriend> aiFriendRow;
	/// <summary>
	/// Copied from aiFriendRow by SetAiType and tested by playerIsEnabled.
	/// </summary>
	private PlayerModifierAIFriend controlType;

	/// <summary>
	/// Moved up by playerNumber units in Start.
	/// </summary>
	public Renderer miniMapIndicator;

	public int playerIndex
	{
		get
		{
			return playerNumber;
		}
	}

	/// <summary>
	/// Maps a position in GameController.instance.playersEnabled to that player's number.
	/// </summary>
	public static int IndexToNumber(int index)
	{
		return GameController.instance.playersEnabled[index].playerNumber;
	}

	/// <summary>
	/// Looks up the slot by number and returns its playerIndex, which equals playerNumber, so a
	/// registered slot maps back to the same number.
	/// </summary>
	public static int NumberToIndex(int number)
	{
		return GameController.instance.playerObjs[number].playerIndex;
	}

	/// <summary>
	/// Lazily fetched from the platform; if GetUser returns null, _user stays null and the platform
	/// is asked again on the next access.
	/// </summary>
	public User User
	{
		get
		{
			return _user == null ? _user = Platform.instance.GetUser(playerIndex) : _user;
		}
	}

	/// <summary>
	/// Not cached; every access asks the platform for the device of this slot.
	/// </summary>
	public VirtualDevice Device
	{
		get
		{
			return Platform.instance.GetUserDevice(playerNumber);
		}
	}

	/// <summary>
	/// Slot 0 is human regardless of devices; other slots are human when their number is below
	/// deviceCount. With 2 devices, slots 0 and 1 are human and 2 and 3 are not; with 0 devices
	/// only slot 0 is.
	/// </summary>
	public bool playerIsHuman
	{
		get
		{
			return playerNumber == 0 || playerNumber < Platform.instance.deviceCount;
		}
	}

	public bool playerIsAI
	{
		get
		{
			return _playerisai || _forceai;
		}
		set
		{
			_playerisai = value;
			// Uses the combined getter, so clearing this flag leaves the AI input on while
			// forcePlayerIsAI is set.
			if (ai != null)
				ai.enabled = playerIsAI;
		}
	}

	public bool forcePlayerIsAI
	{
		get
		{
			return _forceai;
		}
		set
		{
			_forceai = value;
			if (ai != null)
				ai.enabled = playerIsAI;
		}
	}

	/// <summary>
	/// Counts human players ahead of this one in playersEnabled. With [human P0, AI P1, human P2],
	/// P2 gets 1. Non-humans get -1; if this object is not among the first numPlayers entries, the
	/// result is the total human count.
	/// </summary>
	public int playerHumanIndex
	{
		get
		{
			if (!playerIsHuman) return -1;
			int index = 0;
			for (int i = 0; i < GameController.instance.numPlayers; i++)
			{
				if (GameController.instance.playersEnabled[i] == this) return index;
				if (GameController.instance.playersEnabled[i].playerIsHuman) index++;
			}
			return index;
		}
	}

	public void DoActionOnCarCanvas(CarCanvas.Action action)
	{
		CarCanvas.DoAction(playerNumber, action);
	}

	public float Size
	{
		get
		{
			return sizeRow.selected.size;
		}
	}

	public Color Color
	{
		get
		{
			return Globals.instance.playerColours[playerNumber];
		}
	}

	[System.Obsolete("Use isAlive instead")]
	public bool IsDead
	{
		get
		{
			return !isAlive;
		}
	}

	/// <summary>
	/// False when the GameObject is destroyed or inactive, or when the vehicle reports itself dead.
	/// </summary>
	public bool isAlive
	{
		get
		{
			return gameObject != null && gameObject.activeSelf && vehicleController.isAlive;
		}
	}

	public bool isAliveOrRespawning
	{
		get
		{
			return isAlive || respawnsRemaining > 0;
		}
	}

	public Rigidbody Rigidbody
	{
		get
		{
			return rigidbody;
		}
	}

	public string GetPlayerName()
	{
		// Non-humans are named from the one-based slot, so slot 2 reads "AI Player 3"; a human
		// with no User gets "Player N+1" instead of the username.
		if (!playerIsHuman) return "AI Player " + (playerNumber + 1);
		return User != null ? User.username : "Player " + (playerNumber + 1);
	}

	/// <summary>
	/// Network handler for MSG_REQUEST_PLAYER_NUMBER: the integer payload becomes the player number
	/// before the menu slot is enabled.
	/// </summary>
	public void RegisterAsOnlinePlayer(NetworkMessage message)
	{
		IntegerMessage msg = message.ReadMessage<IntegerMessage>();
		SetPlayerIDInGame(msg.value);
		Debug.Log("recieved player number! " + playerNumber, gameObject);
		UnitySingleton<PlayerMenuControl>.instance.enablePlayer(playerNumber);
	}

	public void RegisterOnlinePlayerOnServer(int playerNumber)
	{
		SetPlayerIDInGame(playerNumber);
	}

	/// <summary>
	/// Only the local player's client connection registers the player-number handler.
	/// </summary>
	public override void OnStartLocalPlayer()
	{
		base.OnStartLocalPlayer();
		if (isLocalPlayer)
		{
			Debug.Log("local player! ", gameObject);
			NetworkManager.singleton.client.connection.RegisterHandler(MSG_REQUEST_PLAYER_NUMBER, RegisterAsOnlinePlayer);
		}
	}

	/// <summary>
	/// On the server a human slot takes the network manager's player count as its id; non-human
	/// slots keep their current number.
	/// </summary>
	public override void OnStartServer()
	{
		base.OnStartServer();
		if (playerIsHuman)
		{
			int id = MyNetworkManager.instance.players;
			Debug.Log("ball control says assign them the id: " + id, gameObject);
			SetPlayerIDInGame(id);
		}
		else
		{
			Debug.Log("remote guy hello? " + playerNumber, gameObject);
		}
	}

	/// <summary>
	/// Requires Awake to have created the player rows; the aiFriend, size, trailer, kill points and
	/// respawn points rows are retargeted to the new number, and the optional suffix is appended to
	/// the GameObject name.
	/// </summary>
	public void SetPlayerIDInGame(int newPlayerID, string after = "")
	{
		playerNumber = newPlayerID;
		aiFriendRow.player = playerNumber;
		sizeRow.player = playerNumber;
		trailerLength.player = playerNumber;
		killPointsRow.player = playerNumber;
		deathPointsRow.player = playerNumber;
		// A different object already in this slot is destroyed over the network before this one
		// takes its place; the same object re-registering is left alone.
		var lostAndOld = GameController.instance.playerObjs[playerNumber];
		if (lostAndOld != null && lostAndOld != this)
		{
			NetworkServer.Destroy(lostAndOld.gameObject);
		}
		name = "Ball " + (playerNumber + 1) + " " + after;
		GameController.instance.playerObjs[playerNumber] = this;
	}

	/// <summary>
	/// Caches components and creates modifier rows before any other object can call
	/// SetPlayerIDInGame.
	/// </summary>
	void Awake()
	{
		statistics = new PlayerStatistics(this);
		rigidbody = GetComponent<Rigidbody>();
		vehicleController = GetComponent<VehicleController>();
		collisionBooster = GetComponent<CollisionBooster>();
		variableBounce = GetComponent<VariableBounce>();
		ai = GetComponent<VehicleInputAI>();
		clearNearbyObjects = GetComponent<ObjectClearerRadius>();
		// These rows are created with the inspector's playerNumber; SetPlayerIDInGame later
		// updates these player rows to the final number.
		aiFriendRow = new TypedGameModifierRow<PlayerModifierAIFriend>(playerNumber);
		sizeRow = new TypedGameModifierRow<PlayerModifierSize>(playerNumber);
		trailerLength = new TypedGameModifierRow<PlayerModifierTrailerCount>(playerNumber);
		timeRow = new TypedGameModifierRow<WorldModifierSpeed>(0);
		killPointsRow = new TypedGameModifierRow<PlayerModifierKillPoints>(playerNumber);
		deathPointsRow = new TypedGameModifierRow<PlayerModifierRespawnPoints>(playerNumber);
		// Includes inactive-state children only as GetComponentsInChildren allows by default, so
		// only active powerup controllers are keyed.
		var powerups = GetComponentsInChildren<PowerupController>();
		powerupController = new Dictionary<PowerUpAssignment, PowerupController>();
		for (int i = 0; i < powerups.Length; i++)
		{
			powerupController.Add(powerups[i].buttonAssignment, powerups[i]);
		}
		if (hats)
		{
			hats.SetPlayer(this);
		}
		// Any user or device change clears the cached User and trophy tracking and reapplies the
		// colours, since the slot may now belong to someone else.
		Platform.UserEvent userEvents = (user) => {
			_user = null;
			_trophyTrackingStats = null;
			UpdateColors();
		};
		Platform.DeviceEvent deviceEvents = (device) => {
			_user = null;
			_trophyTrackingStats = null;
			UpdateColors();
		};
		Platform.instance.OnUserConnected += userEvents;
		Platform.instance.OnUserDisconnected += userEvents;
		Platform.instance.OnUserUpdated += userEvents;
		Platform.instance.OnDeviceDisconnected += deviceEvents;
		Platform.instance.OnDeviceConnected += deviceEvents;
		Platform.instance.OnDeviceUpdated += deviceEvents;
	}

	void Start()
	{
		if (!isLocalPlayer && MyNetworkManager.instance != null)
		{
			//don't touch network server list. just set the ID
			Debug.Log("dat really remote player? " + playerNumber, gameObject);
			SetPlayerIDInGame(playerNumber);
		}
		else
		{
			SetPlayerIDInGame(playerNumber);
		}
		// Offsets the indicator along its own up axis by the slot number: slot 0 stays put and
		// slot 3 sits 3 units higher, giving each slot a different height.
		miniMapIndicator.transform.position += miniMapIndicator.transform.up * playerNumber;
		UpdateColors();
	}

	/// <summary>
	/// A human slot currently driven by AI hands control back to the player when its device presses
	/// any button, but only during RoundIntro or Round.
	/// </summary>
	void Update()
	{
		if (playerIsAI && playerIsHuman)
		{
			if (Device && Device.AnyButtonWasPressed)
			{
				if (GameController.instance.state == GameController.State.Round || GameController.instance.state == GameController.State.RoundIntro)
				{
					Debug.Log("Player " + playerNumber + " has joined the game. Switching from AI to human");
					playerIsAI = false;
				}
			}
		}

		// Each round frame, the track edge point and normal nearest the current node go to the
		// vehicle body, with the teleport effect enabled only when the walls-gap modifier is
		// Teleport.
		if (GameController.instance.state == GameController.State.Round)
		{
			int index = nodeIndexDistanceFromStartingPosition.currentNodeIndexAsInt;
			Vector3 edgePoint;
			Vector3 edgeNormal;
			UnitySingleton<TrackGenerator>.instance.GetEdgePointAndNormal(index, transform.position, out edgePoint, out edgeNormal);
			vehicleController.bodies.current.SetTeleportEffectSettings(
				edgePoint,
				edgeNormal,
				UnitySingleton<TrackGenerator>.instance.trackWallsGapEffectRow.selected.type == WorldModifierTrackWallsGapEffect.Type.Teleport
			);
		}
	}

	/// <summary>
	/// Newest debug line first, capped at 15 by the debugString setter.
	/// </summary>
	private List<string> debugStrings = new List<string>(15);

	public string _debugString;
	/// <summary>
	/// Draws a 600 by 300 box per slot at y = 300 + 300 * playerNumber, so slot 0 sits at 300 and
	/// slot 1 at 600; nothing is drawn with no debug lines.
	/// </summary>
	public void OnGUI()
	{
		if (debugStrings.Count == 0)
		{
			return;
		}
		else
		{
			string str = "";
			for (int i = 0; i < debugStrings.Count; i++)
			{
				str += debugStrings[i] + "\n";
			}
			GUI.TextArea(new Rect(0, 300 + 300 * playerNumber, 600, 300), str);
		}
	}

	/// <summary>
	/// Searches the rail near the wrapped distance hint, moving at most maxJumpAllowed nodes from
	/// it.
	/// </summary>
	public int GetClosestTrackRailIndex()
	{
		Rail rail = GameEventSingleton<LevelManager>.instance.trackRail;
		return rail.GetNearestNodeIndex(transform.position, rail.WrapListIndex(stats.distanceTravelledBADNAME), nodeIndexDistanceFromStartingGridPosition.maxJumpAllowed);
	}

	public PositionRotation GetClosestTrackCentreAndDirection(bool wholeTrackSearch = false, int offset = 0)
	{
		PositionRotation trackPosition = new PositionRotation();
		Rail rail = GameEventSingleton<LevelManager>.instance.trackRail;
		// A whole-track search lifts the jump limit to int.MaxValue; the node offset is wrapped
		// afterwards so it can run past the rail's end.
		int currIndex = rail.GetNearestNodeIndex(transform.position, rail.WrapListIndex(stats.distanceTravelledBADNAME), !wholeTrackSearch ? nodeIndexDistanceFromStartingGridPosition.maxJumpAllowed : int.MaxValue);
		currIndex = rail.WrapListIndex(currIndex + offset);
		trackPosition = rail.GetPositionRotationAtIndex(currIndex);
		return trackPosition;
	}

	/// <summary>
	/// Samples the rail at a fractional index offset and shifts sideways across a fixed 12-unit
	/// half-width.
	/// </summary>
	public PositionRotation GetClosestTrackPositionAndDirection(float tOffset = 0f, float widthOffsetPercent = 0.5f)
	{
		PositionRotation trackPosition = new PositionRotation();
		Rail rail = GameEventSingleton<LevelManager>.instance.trackRail;
		int currIndex = rail.GetNearestNodeIndex(transform.position, rail.WrapListIndex(stats.distanceTravelledBADNAME), nodeIndexDistanceFromStartingGridPosition.maxJumpAllowed);
		trackPosition = rail.GetPositionRotationAtIndex(currIndex + tOffset);
		// Maps 0..1 to -1..1: 0.5 gives the centre line, 1 gives 12 units to the right and 0 gives
		// 12 units to the left.
		widthOffsetPercent = widthOffsetPercent * 2f - 1;
		trackPosition.position += trackPosition.rotation * Vector3.right * widthOffsetPercent * 12f;
		return trackPosition;
	}
	//
	// vb, vr, hats should all be renamed to renderers and then split out into separate control classes
	//
	public void UpdateColors()
	{
		if (Device) Device.SetColor(Color);
		if (hats)
		{
			// could probably put this outside :D
			hats.SetColor(Color);
		}
	}

	/// <summary>
	/// Resets per-round state; the afterdeath controller is fetched before the active check so
	/// disabled players still get one.
	/// </summary>
	public override void OnRoundStart()
	{
		base.OnRoundStart();
		_user = null;
		afterdeath = GameController.instance.afterdeathCanvas.GetController(this);
		if (!isActiveAndEnabled)
		{
			return;
		}
		currentPlayerRankings.Clear();
		for (int s = 0; s < 4; s++)
		{
			currentPlayerRankings.Add(s);
		}
		playerWasHumanAtStartOfRound = playerIsHuman;
		playerWasHumanForEntireRound = playerIsHuman;
		// The force flag is cleared first so the playerIsAI setter enables the AI input from the
		// fresh human state alone.
		forcePlayerIsAI = false;
		playerIsAI = !playerIsHuman;
		// onMatchPoint was set by the previous round's CheckEndOfRoundTrophies, so it records
		// whether this round began on match point and extends or breaks the streak.
		trophyTrackingStatsThisSession.onMatchPointLastRound = onMatchPoint;
		if (onMatchPoint)
		{
			trophyTrackingStatsThisSession.matchPointStreak++;
			trophyTrackingStatsThisSession.matchPointsThisMatch++;
		}
		else
		{
			trophyTrackingStatsThisSession.matchPointStreak = 0;
		}
		trophyTrackingStatsThisSession.pickupsUsedThisRound = 0;
		trophyTrackingStatsThisSession.lastCowCatcherAttacker = null;
		trophyTrackingStatsThisSession.killedHumansThisRound = 0;
		trophyTrackingStatsThisSession.killedAIsThisRound = 0;
		trophyTrackingStatsThisSession.killedByHumansThisRound = 0;
		trophyTrackingStatsThisSession.killedByAIsThisRound = 0;
		if (collisionBooster)
		{
			collisionBooster.RestCollision();
		}
		statistics.RestoreRoundDefaults();
		nearestRailIndex = 0;
		// Trailer count is applied after the end of the current frame.
		StartCoroutine(WaitAFrameAndPrepareTrailers());
		if (ai)
		{
			ai.ClearStacks();
		}
	}

	public override void OnCountdownEnd()
	{
		base.OnCountdownEnd();
	}

	/// <summary>
	/// Resets match-scoped trophy counters and picks a hat by slot: with 5 hat types, slot 6 gets
	/// type 1.
	/// </summary>
	public override void OnMatchStart()
	{
		base.OnMatchStart();
		statistics.RestoreMatchDefaults();
		onMatchPoint = false;
		trophyTrackingStatsThisSession.onMatchPointLastRound = false;
		trophyTrackingStatsThisSession.matchPointStreak = 0;
		trophyTrackingStatsThisSession.matchPointsThisMatch = 0;
		trophyTrackingStatsThisSession.isUnderdog = false;
		trophyTrackingStatsThisSession.deathLineDeathStreak = 0;
		trophyTrackingStatsThisSession.killedHumansThisMatch = 0;
		trophyTrackingStatsThisSession.killedAIsThisMatch = 0;
		trophyTrackingStatsThisSession.killedByHumansThisMatch = 0;
		trophyTrackingStatsThisSession.killedByAIsThisMatch = 0;
		trophyTrackingStatsThisSession.damageCausedThisMatch = 0;
		var type = playerNumber % System.Enum.GetNames(typeof(Hat.Type)).Length;
		hats.SetHat((Hat.Type)type, true);
	}

	public override void OnMatchEnd()
	{
		base.OnMatchEnd();
	}

	public override void OnRoundEnd()
	{
		base.OnRoundEnd();
	}

	/// <summary>
	/// Only reacts when the changed player is this one; the null default updates nothing.
	/// </summary>
	public override void OnColourChange(PlayerObj player = null)
	{
		if (player == this)
		{
			UpdateColors();
		}
	}

	/// <summary>
	/// Runs only for humans in games of at least two players, updating persistent and session
	/// trophy counters and awarding round trophies.
	/// </summary>
	public void CheckEndOfRoundTrophies(bool wonRound, PlayerObj roundWinner, PlayerObj round2nd)
	{
		if (!playerIsHuman)
		{
			return;
		}
		if (GameController.instance.numPlayers < 2)
		{
			return;
		}
		// Stored for the next OnRoundStart, which copies it into onMatchPointLastRound.
		onMatchPoint = OnMatchPoint();
		if (wonRound)
		{
			trophyTrackingStatsThisSession.roundWinsThisMatch++;
			trophyTrackingStatsThisSession.roundWinStreak++;
			AwardTrophy(Constants.Trophies.First);
		}
		else
		{
			trophyTrackingStatsThisSession.roundWinStreak = 0;
		}
		// onMatchPointLastRound was set at this round's start, so this checks winning a round that
		// began on match point without ending the match.
		if (trophyTrackingStatsThisSession.onMatchPointLastRound)
		{
			if (wonRound && !GameController.instance.IsMatchOver())
			{
				AwardTrophy(Constants.Trophies.IWasToldThereWouldBeMedals);
			}
		}
		if (!GameController.instance.IsMatchOver())
		{
			CheckAwardTrophy(Constants.Trophies.DontChoke, trophyTrackingStatsThisSession.matchPointStreak);
		}
		trophyTrackingStats.totalRoundsPlayed++;
		CheckAwardTrophy(Constants.Trophies.GoodTimes, trophyTrackingStats.totalRoundsPlayed);
		// Mode sets are keyed by preset name and AddIfNew skips repeats, so only distinct modes
		// raise the counts checked below.
		if (UnitySingleton<GameStyles>.instance.eliminationStyle.ContainsGamePreset(GamePreset.currentPreset))
		{
			trophyTrackingStats.eliminationModesPlayed.AddIfNew(GamePreset.currentPreset.name);
		}
		if (UnitySingleton<GameStyles>.instance.raceStyle.ContainsGamePreset(GamePreset.currentPreset))
		{
			trophyTrackingStats.raceModesPlayed.AddIfNew(GamePreset.currentPreset.name);
		}
		if (UnitySingleton<GameStyles>.instance.timeTrialStyle.ContainsGamePreset(GamePreset.currentPreset))
		{
			trophyTrackingStats.timeTrialModesPlayed.AddIfNew(GamePreset.currentPreset.name);
		}
		if (UnitySingleton<GameStyles>.instance.battleStyle.ContainsGamePreset(GamePreset.currentPreset))
		{
			trophyTrackingStats.battleModesPlayed.AddIfNew(GamePreset.currentPreset.name);
		}
		CheckAwardTrophy(Constants.Trophies.StayingAlive, trophyTrackingStats.eliminationModesPlayed.Count);
		CheckAwardTrophy(Constants.Trophies.Schweetz, trophyTrackingStats.raceModesPlayed.Count);
		CheckAwardTrophy(Constants.Trophies.TickTick, trophyTrackingStats.timeTrialModesPlayed.Count);
		CheckAwardTrophy(Constants.Trophies.MasterBlaster, trophyTrackingStats.battleModesPlayed.Count);
		CheckAwardTrophy(Constants.Trophies.MassMurder, statistics.kills);
		int n = GameController.instance.numPlayers;
		//don't actually need to get all scores. Could just loop once, track min and max player obj
		ScoreController.instance.GetTotalScoreRanksNonAlloc(currentPlayerRankings);
		PlayerObj first = GameController.instance.playersEnabled[currentPlayerRankings[0]];
		PlayerObj last = GameController.instance.playersEnabled[currentPlayerRankings[n - 1]];
		if (wonRound)
		{
			if (statistics.damageCaused == 0 && statistics.kills == 0)
			{
				AwardTrophy(Constants.Trophies.Pacifist);
			}
			if (trophyTrackingStatsThisSession.pickupsUsedThisRound == 0)
			{
				AwardTrophy(Constants.Trophies.Simplify);
			}
			// A negative dot means the last recorded velocity pointed against the vehicle's
			// forward; arena tracks are excluded.
			if (trophyTrackingStatsThisSession.drivingDirectionDot < 0 && GameTrack.currentTrack.trackType != GameStyle.TrackType.Arena)
			{
				AwardTrophy(Constants.Trophies.JustNeedToKnowWhereIveBeen);
			}
			if (trophyTrackingStatsThisSession.wasLastPlaceLastRound && first == this && GameController.instance.round > 1)
			{
				AwardTrophy(Constants.Trophies.ReversalOfFortune);
			}
			// Health strictly between 0 and 5; exactly 0 does not count.
			if (statistics.health > 0f && statistics.health < 5f)
			{
				AwardTrophy(Constants.Trophies.Unbreakable);
			}
		}
		foreach (var cat in MutatorsUI.CurrentMutators)
		{
			trophyTrackingStats.mutatorsUsed.AddIfNew(cat.id);
		}

		// The trophy entry at index 10 has its required value set to the full mutator count just
		// before the next check.
		UnitySingleton<TrophyDetails>.instance.trophyDetails[10].requiredValue = GameMutators.instance.MutatorsCount();
		CheckAwardTrophy(Constants.Trophies.BlinkyApproved, trophyTrackingStats.mutatorsUsed.Count);

		foreach (GameModifierRow row in GameModifierTable.instance.rows)
		{
			if (!row.IsDefault())
			{
				trophyTrackingStats.rowsUsedOnNonDefault.AddIfNew(row.id);
			}
		}
		// The trophy entry at index 11 requires as many distinct rows as the table holds.
		UnitySingleton<TrophyDetails>.instance.trophyDetails[11].requiredValue = GameModifierTable.instance.rows.Length;
		CheckAwardTrophy(Constants.Trophies.Thorough, trophyTrackingStats.rowsUsedOnNonDefault.Count);
		// Written last so the ReversalOfFortune check above still saw the previous round's
		// placing.
		trophyTrackingStatsThisSession.wasLastPlaceLastRound = last == this;
	}

	/// <summary>
	/// Runs only for humans in games of at least two players; updates the match win streak and
	/// awards match trophies.
	/// </summary>
	public void CheckEndOfMatchTrophies(bool wonMatch, PlayerObj matchWinner, PlayerObj match2nd)
	{
		if (!playerIsHuman)
		{
			return;
		}
		if (GameController.instance.numPlayers < 2)
		{
			return;
		}
		if (wonMatch)
		{
			trophyTrackingStatsThisSession.matchWinStreak++;
		}
		else
		{
			trophyTrackingStatsThisSession.matchWinStreak = 0;
		}
		CheckAwardTrophy(Constants.Trophies.OnARoll, trophyTrackingStatsThisSession.matchWinStreak);
		if (score < 0)
		{
			AwardTrophy(Constants.Trophies.ChannelingNegativeEnergy);
		}
		if (trophyTrackingStatsThisSession.roundWinsThisMatch == 0 && GameController.instance.scoreLimitRow.selected.scoreLimit >= 500)
		{
			AwardTrophy(Constants.Trophies.TryAcceleratingNextTime);
		}
		if (trophyTrackingStatsThisSession.matchPointsThisMatch >= 5 && !wonMatch)
		{
			AwardTrophy(Constants.Trophies.ChairBreaker);
		}
		if (wonMatch)
		{
			trophyTrackingStats.totalMatchesWon++;
			CheckAwardTrophy(Constants.Trophies.GreatTimes, trophyTrackingStats.totalMatchesWon);
			if (trophyTrackingStatsThisSession.damageCausedThisMatch == 0f && trophyTrackingStatsThisSession.killedHumansThisMatch == 0 && trophyTrackingStatsThisSession.killedAIsThisMatch == 0)
			{
				AwardTrophy(Constants.Trophies.Pacifist);
			}
			trophyTrackingStats.gameModesMatchWon.AddIfNew(GamePreset.currentPreset.name);
			// The all-rounder target is capped at 40: with 55 modes it needs 40 distinct wins,
			// with 30 it needs 30.
			int modeCountNeeded = Mathf.Min(40, UnitySingleton<GameStyles>.instance.TotalGameModes());
			UnitySingleton<TrophyDetails>.instance.trophyDetails[(int)Constants.Trophies.AllRounder].requiredValue = modeCountNeeded;
			CheckAwardTrophy(Constants.Trophies.AllRounder, trophyTrackingStats.gameModesMatchWon.Count);
			if (trophyTrackingStatsThisSession.isUnderdog)
			{
				AwardTrophy(Constants.Trophies.DoingABradbury);
			}
			if (score > 1000 && GamePreset.currentPreset == GameStyle.currentStyle.defaultPreset)
			{
				AwardTrophy(Constants.Trophies.KeepOnSwimming);
			}
			if (trophyTrackingStatsThisSession.pickupsUsedThisRound == 0)
			{
				AwardTrophy(Constants.Trophies.AMonksLife);
			}
			// Requires a won round in every round so far, no skipped rounds and a score limit of
			// exactly 500.
			if (GameController.instance.round == trophyTrackingStatsThisSession.roundWinsThisMatch && GameController.instance.roundsSkipped == 0 && GameController.instance.scoreLimitRow.selected.scoreLimit == 500)
			{
				AwardTrophy(Constants.Trophies.Unstoppable);
			}
			if (GamePreset.currentPreset == UnitySingleton<TrophyDetails>.instance.speedLimitModePreset)
			{
				AwardTrophy(Constants.Trophies.TheBusThatCouldntSlowDown);
			}
			if (GamePreset.currentPreset == UnitySingleton<TrophyDetails>.instance.supersprintInspiredPreset && GameController.instance.trackDesignRow.selected == UnitySingleton<TrophyDetails>.instance.bendsTrackModifier)
			{
				AwardTrophy(Constants.Trophies.UltraSprint);
			}
			if (GamePreset.currentPreset == UnitySingleton<TrophyDetails>.instance.kartRacingPreset)
			{
				AwardTrophy(Constants.Trophies.NoPlumbersNorMarsupials);
			}
			if (GameStyle.currentStyle == UnitySingleton<GameStyles>.instance.battleStyle)
			{
				// Only when every enabled player is human at match end.
				bool allHuman = true;
				foreach (PlayerObj p in GameController.instance.playersEnabled)
				{
					if (!p.playerIsHuman)
					{
						allHuman = false;
					}
				}
				if (allHuman)
				{
					AwardTrophy(Constants.Trophies.WhyRaceWhenYouCanShoot);
				}
			}
		}
		// Looks for the enabled player whose device is this device's neighbour; their finishing
		// place decides the paired trophies.
		if (Device != null && Device.neighbour != null)
		{
			foreach (PlayerObj player in GameController.instance.playersEnabled)
			{
				if (player.Device == Device.neighbour)
				{
					if (player == matchWinner)
					{
						AwardTrophy(Constants.Trophies.ReflectedGlory);
					}
					if (player == match2nd)
					{
						if (wonMatch)
						{
							AwardTrophy(Constants.Trophies.ThreeLeggedRace);
							// Both partners get ThreeLeggedRace when this player won and the
							// neighbour came second.
							player.AwardTrophy(Constants.Trophies.ThreeLeggedRace);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Updates both sides' kill counters by whether each is human at the moment of the kill.
	/// </summary>
	public void RecordKill(PlayerObj killed)
	{
		if (killed.playerIsHuman)
		{
			trophyTrackingStatsThisSession.killedHumansThisRound++;
			trophyTrackingStatsThisSession.killedHumansThisMatch++;
		}
		else
		{
			trophyTrackingStatsThisSession.killedAIsThisRound++;
			trophyTrackingStatsThisSession.killedAIsThisMatch++;
		}
		if (playerIsHuman)
		{
			killed.trophyTrackingStatsThisSession.killedByHumansThisRound++;
			killed.trophyTrackingStatsThisSession.killedByHumansThisMatch++;
		}
		else
		{
			killed.trophyTrackingStatsThisSession.killedByAIsThisRound++;
			killed.trophyTrackingStatsThisSession.killedByAIsThisMatch++;
		}
		statistics.kills++;
		DoActionOnCarCanvas((c) => c.DisplayPoints(killPointsRow.selected.amount));
		// Needs at least four players, at most one device and a human killer, with no AI kills
		// against this player and ten or more AI kills this match.
		if (GameController.instance.numPlayers >= 4 && (Platform.instance.deviceCount <= 1 && playerIsHuman))
		{
			if (trophyTrackingStatsThisSession.killedByAIsThisMatch == 0 && trophyTrackingStatsThisSession.killedAIsThisMatch >= 10)
			{
				AwardTrophy(Constants.Trophies.TheResistanceStartsNow);
			}
		}
	}

	/// <summary>
	/// Persistent trophy data; only JsonProperty members are serialized, and both arrays are sized
	/// to the trophy enum so (int)trophy indexes them.
	/// </summary>
	[System.Serializable]
	[JsonObject(MemberSerialization.OptIn)]
	public class TrophyTracking
	{
		[JsonProperty]
		public int totalRoundsPlayed = 0;
		[JsonProperty]
		public int totalMatchesWon = 0;
		[JsonProperty]
		public Set<string> pickupTypesUsed = new Set<string>(20);
		[JsonProperty]
		public Set<string> eliminationModesPlayed = new Set<string>(20);
		[JsonProperty]
		public Set<string> raceModesPlayed = new Set<string>(20);
		[JsonProperty]
		public Set<string> timeTrialModesPlayed = new Set<string>(20);
		[JsonProperty]
		public Set<string> battleModesPlayed = new Set<string>(20);
		[JsonProperty]
		public Set<string> gameModesMatchWon = new Set<string>(20);
		[JsonProperty]
		public Set<string> powerupsUsed = new Set<string>(20);
		[JsonProperty]
		public Set<string> mutatorsUsed = new Set<string>(100);
		[JsonProperty]
		public Set<string> rowsUsedOnNonDefault = new Set<string>(300);
		[JsonProperty]
		private int[] progress = new int[System.Enum.GetNames(typeof(Constants.Trophies)).Length];
		[JsonProperty]
		public bool[] awarded = new bool[System.Enum.GetNames(typeof(Constants.Trophies)).Length];
		/// <summary>
		/// Stores the latest value as progress, then lets TrophyDetails decide whether it meets the
		/// trophy's requirement.
		/// </summary>
		public void CheckAwardTrophy(Constants.Trophies trophy, int value, PlayerObj player)
		{
			progress[(int)trophy] = value;
			UnitySingleton<TrophyDetails>.instance.CheckAwardTrophy(value, trophy, player);
		}

		public bool GetTrophyAwarded(Constants.Trophies trophy, PlayerObj player)
		{
			return awarded[(int)trophy];
		}

		public float GetTrophyProgress(Constants.Trophies trophy, PlayerObj player)
		{
			return progress[(int)trophy];
		}
	}

	/// <summary>
	/// In-memory counters for the current session; round fields are reset at round start and match
	/// fields at match start.
	/// </summary>
	public class TrophyTrackingThisSession
	{
		public int roundWinStreak = 0;
		public int roundWinsThisMatch = 0;
		public int matchWinStreak = 0;
		public bool onMatchPointLastRound = false;
		public int matchPointStreak = 0;
		public int matchPointsThisMatch = 0;
		public bool isUnderdog = false;
		public int pickupsUsedThisRound = 0;
		public int deathLineDeathStreak = 0;
		public bool leaderLastFrame = false;
		public PlayerObj lastCowCatcherAttacker = null;
		public PlayerObj lastCollisionPlayer = null;
		public PlayerObj lastShockwavePlayer = null;
		/// <summary>
		/// Starts at -1 and only decreases, and only while the vehicle is grounded.
		/// </summary>
		public float timeSinceLastCollisionPlayer = -1;
		public float timeSinceLastShockwaveHit = -1;
		public float drivingDirectionDot = 0; // pos -> forwards. neg -> wrongways!
		public bool wasLastPlaceLastRound = false;
		public int killedHumansThisRound;
		public int killedAIsThisRound;
		public int killedByHumansThisRound;
		public int killedByAIsThisRound;
		public int killedHumansThisMatch;
		public int killedAIsThisMatch;
		public int killedByHumansThisMatch;
		public int killedByAIsThisMatch;
		public float damageCausedThisMatch;
	}

	/// <summary>
	/// With save data enabled, returns the User's own trophyTracking object, so updates land in the
	/// save; otherwise a fresh object is used and lost when the cache is cleared.
	/// </summary>
	public TrophyTracking trophyTrackingStats
	{
		get
		{
			if (_trophyTrackingStats == null)
			{
				if (User != null && User.saveDataEnabled)
				{
					if (User.saveData == null)
					{
						Debug.LogError("User save data is null for some reason: " + User);
						// A missing save is replaced with a new SaveData so tracking can continue.
						User.saveData = new SaveData();
					}
					_trophyTrackingStats = User.saveData.trophyTracking;
				}
				else
				{
					_trophyTrackingStats = new TrophyTracking();
				}
			}
			return _trophyTrackingStats;
		}
	}

	public TrophyTrackingThisSession trophyTrackingStatsThisSession = new TrophyTrackingThisSession();

	private TrophyTracking _trophyTrackingStats;

	public void CheckAwardTrophy(Constants.Trophies trophy, int value)
	{
		trophyTrackingStats.CheckAwardTrophy(trophy, value, this);
	}

	public void AwardTrophy(Constants.Trophies trophy)
	{
		UnitySingleton<TrophyDetails>.instance.AwardTrophy(trophy, this);
	}

	/// <summary>
	/// Defers trailer setup to the end of the frame via the coroutine started at round start.
	/// </summary>
	IEnumerator WaitAFrameAndPrepareTrailers()
	{
		yield return new WaitForEndOfFrame();
		PrepareTrailers();
	}

	private void PrepareTrailers()
	{
		vehicleController.trailerSpawner.SetCount(trailerLength.selected.count);
	}

	private bool onMatchPoint;

	public bool IsOnMatchPoint()
	{
		return onMatchPoint;
	}

	private int GetRespawnCount()
	{
		return 0;
	}

	[HideInInspector]
	public int reteeStreak;

	/// <summary>
	/// True once 1 plus the respawn count reaches respawnsPerRound; with GetRespawnCount returning
	/// 0, that is whenever respawnsPerRound is 1 or less.
	/// </summary>
	private bool CheckRespawnCountAndKillIfRequired()
	{
		int respawnsCurrent = 1 + GetRespawnCount();
		if (respawnsCurrent >= reeteesAllowedRow.selected.respawnsPerRound)
		{
			return true;
		}
		return false;
	}

	private Vector2 previousLocation;

	/// <summary>
	/// Until this runs controlType is null, and null is not PlayerModifierAINone, so AI slots count
	/// as enabled.
	/// </summary>
	public void SetAiType()
	{
		controlType = aiFriendRow.selected;
	}

	/// <summary>
	/// Enables the component and activates its GameObject.
	/// </summary>
	public void Register()
	{
		enabled = true;
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Clears the streak and stops all linear and angular motion when a rigidbody exists.
	/// </summary>
	public void Reset()
	{
		reteeStreak = 0;

		if (rigidbody != null)
		{
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
		}
	}

	/// <summary>
	/// Slots 4 and above are disabled outside eight-player mode; otherwise humans are enabled, and
	/// AI slots unless their AI type is PlayerModifierAINone.
	/// </summary>
	public bool playerIsEnabled
	{
		get
		{
			if (!Globals.instance.eightPlayerMode && playerNumber >= 4)
			{
				return false;
			}
			return playerIsHuman || !(controlType is PlayerModifierAINone);
		}
	}

	public void OnFixedUpdate()
	{
		// One non-human tick clears the whole-round flag.
		playerWasHumanForEntireRound &= playerIsHuman;
		if (GameController.instance.state == GameController.State.Round)
		{
			// Forward dot velocity: positive when moving forwards, negative when reversing, scaled
			// by speed.
			float d = Vector3.Dot(vehicleController.transform.forward, vehicleController.rigidbody.velocity);
			trophyTrackingStatsThisSession.drivingDirectionDot = d;
		}
		if (vehicleController.isGrounded)
		{
			trophyTrackingStatsThisSession.timeSinceLastCollisionPlayer -= Time.fixedDeltaTime;
			trophyTrackingStatsThisSession.timeSinceLastShockwaveHit -= Time.fixedDeltaTime;
		}
	}

	public bool IsInAfterDeathMode
	{
		get
		{
			return afterDeathControl != null;
		}
	}

	/// <summary>
	/// Passes this player's position in playersEnabled, not its number, to ScoreController.
	/// </summary>
	public bool OnMatchPoint()
	{
		return ScoreController.instance.IsPlayerOnMatchPoint(GameController.instance.GetPlayersEnabledIndex(playerNumber));
	}

	public GameObject afterDeathControlPrefab;
	public GameObject afterDeathControl;

	public string debugString
	{
		get
		{
			return _debugString;
		}
		// Ignores empty strings and a repeat of the newest line, inserts new lines at the front
		// and trims the list back to 15.
		set
		{
			_debugString = value;
			if (_debugString != string.Empty)
			{
				if (debugStrings.Count == 0 || debugStrings[0] != _debugString)
				{
					debugStrings.Insert(0, _debugString);
					if (debugStrings.Count > 15)
					{
						debugStrings.RemoveRange(15, debugStrings.Count - 15);
					}
				}
			}
		}
	}

	[System.Obsolete("Use Platform user data instead.")]
	public void LoadAvatarImage(RawImage imgTarget)
	{
		LoadAvatarImage(imgTarget, Color.white);
	}
	[System.Obsolete("Use Platform user data instead.")]
	public void LoadAvatarImage(RawImage imgTarget, Color aiMultiplyColor)
	{
		if (Globals.useFakeNamesAndPictures)
		{
			if (!Globals.showAiPictures || playerIsHuman)
			{
				imgTarget.texture = Globals.instance.hardCodedProfilePics[playerNumber];
				return;
			}
		}
		//load from player data
		if (playerIsHuman)
		{
			imgTarget.color = Color.white;
		}
		else
		{
			imgTarget.texture = aiFriendRow.selected.avatar;
			imgTarget.color = aiMultiplyColor;
		}
	}

	/// <summary>
	/// Only slots 0–3 that were human at round start and on every fixed tick since.
	/// </summary>
	public bool CanEarnTrophies()
	{
		return playerNumber < 4 && (playerWasHumanForEntireRound && playerWasHumanAtStartOfRound);
	}

	public void AddPoints(Points points)
	{
		// Zero and negative amounts both go to penalties here.
		var dict = points.amount > 0 ? bonusLastRound : penaltiesLastRound;
		if (dict.ContainsKey(points.type))
		{
			dict[points.type].Add(points);
		}
		else
		{
			dict.Add(points.type, new List<Points>() { points });
		}
	}

	/// <summary>
	/// The whole list is filed under the first entry's type and sign; a first amount of 0 skips it.
	/// A new type stores the caller's list itself, so later AddRange calls grow that same list.
	/// </summary>
	public void AddPoints(List<Points> points)
	{
		if (points.Count > 0)
		{
			if (points[0].amount == 0)
			{
				return;
			}

			var dict = points[0].amount > 0 ? bonusLastRound : penaltiesLastRound;
			if (dict.ContainsKey(points[0].type))
			{
				dict[points[0].type].AddRange(points);
			}
			else
			{
				dict.Add(points[0].type, points);
			}
		}
	}

	public void RandomizeCar()
	{
		vehicleBodies.RandomizeCar();
	}

	public static TrackPositionComparer CompareTrackPosition = new TrackPositionComparer();


	/// <summary>
	/// Orders non-null before null and enabled before disabled; disabled players sort by number,
	/// enabled by laps descending, so 3 laps sorts ahead of 2 and equal laps compare as 0.
	/// </summary>
	public class TrackPositionComparer : IComparer<PlayerObj>
	{
		public int Compare(PlayerObj a, PlayerObj b)
		{
			if (a != null && b == null)
			{
				return -1;
			}
			if (b != null && a == null)
			{
				return 1;
			}
			if (a == null && b == null)
			{
				return 0;
			}
			if (a.playerIsEnabled && !b.playerIsEnabled)
			{
				return -1;
			}
			if (b.playerIsEnabled && !a.playerIsEnabled)
			{
				return 1;
			}
			if (!a.playerIsEnabled && !b.playerIsEnabled)
			{
				return a.playerNumber.CompareTo(b.playerNumber);
			}
			return b.statistics.laps.CompareTo(a.statistics.laps);
		}
	}

	[System.Obsolete("Use the newer PlayerStatistics instead!")]
	[System.Serializable]
	public struct Stats
	{
		float _sunkTime;
		float _distanceToHole;
		float _sunkDistanceTravelled;
		public float previousMatchTime;
		public int sunkShots;
		public float totalSunkDistanceTravelled;
		public float totalSunkTimes;
		public int powerupsUsed;
		public int matchPowerupsUsed;
		public int distanceTravelledBADNAME;
		public int totalDistanceTravelled;
		public int checkpointsPassed;
		float _timeEliminatedAt;
		/// <summary>
		/// Seconds since GameController's round start on the adjusted level clock.
		/// </summary>
		public float roundTime
		{
			get
			{
				return Globals.adjustedTimeSinceLevelLoad - (GameController.instance.roundStartTime);
			}
		}

		public float matchTime
		{
			get
			{
				return previousMatchTime + roundTime;
			}
		}

		/// <summary>
		/// The setter stores an absolute time; the getter reports it relative to round start.
		/// </summary>
		public float sunkTime
		{
			get
			{
				return _sunkTime - (GameController.instance.roundStartTime);
			}
			set
			{
				_sunkTime = value;
			}
		}
		public float distanceToHole
		{
			get
			{
				// Rounded to one decimal: 12.34 reads as 12.3.
				return Mathf.RoundToInt(_distanceToHole * 10f) / 10f;
			}
			set
			{
				_distanceToHole = value;
			}
		}
		public float sunkDistanceTravelled
		{
			get
			{
				return Mathf.RoundToInt(_sunkDistanceTravelled * 10f) / 10f;
			}
			set
			{
				_sunkDistanceTravelled = value;
			}
		}
		public bool sunk
		{
			get
			{
				// int.MaxValue in sunkShots is the value that makes this false.
				return sunkShots != int.MaxValue;
			}
		}

		public int lapsCompletedThisRound
		{
			get
			{
				if (UnitySingleton<CheckpointManager>.instance && UnitySingleton<CheckpointManager>.instance.checkpointCount > 0)
				{
					// Integer division: 23 checkpoints passed on a 10-checkpoint track gives 2
					// laps; a missing manager or zero checkpoints gives 0.
					return Mathf.FloorToInt(checkpointsPassed / UnitySingleton<CheckpointManager>.instance.checkpointCount);
				}
				else
				{
					return 0;
				}
			}
		}
		public float timeElimintedAt
		{
			get
			{
				// Rounded to two decimals, while float.MaxValue is passed through unrounded.
				return _timeEliminatedAt != float.MaxValue ? Mathf.Round(_timeEliminatedAt * 100f) / 100f : float.MaxValue;
			}
			set
			{
				_timeEliminatedAt = value;
			}
		}
	}

	public enum ControlStyle
	{
		WholeController,
		LeftSide,
		RightSide
	}



	#region Network stuff


	void UNetVersion()
	{
	}

    /// <summary>
    /// Writes no sync vars itself, so the result is whatever the base serializer reports.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        bool wroteSyncVar = false;

        bool baseResult = base.OnSerialize(writer, forceAll);

        return wroteSyncVar | baseResult;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        base.OnDeserialize(reader, initialState);
    }
	#endregion
}
