/*
 * Runs the whole match and round cycle of the game from the main menu. StartGame hands control to
 * StartGameRoutine, which rebuilds the enabled players, loads the chosen track and then runs
 * StartRound; Countdown then moves the state to Round, EndRound and ShowScores score it, and
 * StartNewRoundOrEndMatchIn waits for Select before NextRound or EndMatch. Pause, SkipRound,
 * QuitMatch and GoToOptionsMidGame interrupt this cycle from Update or the menus. The state field
 * and the private changeMode field are shared by all of these steps; changeMode decides whether
 * the next start is a new match, a new round or a resumed round. Listeners found in the loaded
 * scenes are gathered into one set, and SendToListeners delivers a callback to each one that is
 * still alive and active.
 */
using InControl;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Init sets the static instance only when none exists yet, and creates every modifier row that
/// FixedUpdate, StartGameRoutine and StartRound read, so Init must run before play begins; Start
/// separately caches the EventSystem.
/// </summary>
public class GameController : MonoBehaviour
{
    #region Events

    /// <summary>
    /// Assigned only by Init when it is still null; StartGame, CheckEndOfRoundTrophies and
    /// AliveCount read state through it rather than through this.
    /// </summary>
    public static GameController instance;
    /// <summary>
    /// Created lazily by InitializeListeners; being a set, repeated scans after each scene load do
    /// not add the same listener twice.
    /// </summary>
    public HashSet<MainGameEventsListener> listeningToMainEvents;

    /// <summary>
    /// A callback applied to one listener; SendToListeners invokes it once for each listener that
    /// passes its checks. Inside this class the name hides System.Action.
    /// </summary>
    public delegate void Action(MainGameEventsListener e);

    #endregion

    #region Game State Variables

    /// <summary>
    /// When set, Init switches the screen to 1280x720 fullscreen at 60 Hz.
    /// </summary>
    public bool enable720pMode;
    public GameObject mainMenuCanvas;
    public GameObject blackCanvas;
    public AfterdeathCanvas afterdeathCanvas;
    public Image nextRoundImage, mainMenuImage;
    EventSystem eventSystem;

    /// <summary>
    /// Pause rebuilds the status bar each time it opens and stores the new hold buttons here;
    /// Update polls quitButton and restartButton only while the state is PauseMenu. customiseButton
    /// is only created once XMBRow.instance.hasWarned is true.
    /// </summary>
    [SerializeField]
    StatusBarButton quitButton, restartButton, customiseButton;

    /// <summary>
    /// Rebuilt by StartGameRoutine from the playerObjs entries whose playerIsEnabled is set,
    /// keeping their order, so an index here is not a playerNumber; GetPlayersEnabledIndex maps
    /// between the two. Scoring, trophies and lap timing use only this subset.
    /// </summary>
    public PlayerObj[] playersEnabled;
    /// <summary>
    /// Created once in Update with four slots filled from playerObjs, then re-sorted every frame
    /// with PlayerObj.CompareTrackPosition, so TrackPositions holds the order computed in the last
    /// Update.
    /// </summary>
    PlayerObj[] trackPositionsArr;
    public PlayerMenuControl playerMenuControl;
    public PlayerObj[] playerObjs;

    /// <summary>
    /// Set true by SkipRound and QuitMatch; cleared when a round or match starts normally and by
    /// GoToOptionsMidGame.
    /// </summary>
    [HideInInspector]
    public bool roundWasCancelled;

    /// <summary>
    /// Set true only by QuitMatch, which ends the whole match; SkipRound clears it because only the
    /// round is dropped.
    /// </summary>
    [HideInInspector]
    public bool matchWasCancelled;

    #endregion

    #region GUI Variables

    public GUIStyle textStyle;

    public GUIStyle textStyleSmall, textStyleRightAligned, textStyleCenteredBig;

    #endregion

    #region Shared Gameplay Variables

    /// <summary>
    /// Incremented by StartGameRoutine each time a start is treated as a new match.
    /// </summary>
    public int matchesPlayed;

    public bool Blur
    {
        get
        {
            return false;
        }
        set
        {
        }
    }
    public int scoreLimit;
    /// <summary>
    /// Cleared at each countdown step; FixedUpdate plays the start beep for the current countdown
    /// value and sets it again, so each step beeps exactly once.
    /// </summary>
    public bool beepPlayed;
    /// <summary>
    /// Both are reset to zero on a new match. StartRound adds one to round for a normal start and
    /// one to roundsSkipped for a skipped start, so a skip never advances the round number shown in
    /// the countdown.
    /// </summary>
    public int round, roundsSkipped;
    /// <summary>
    /// Both hold Globals.adjustedTimeSinceLevelLoad values; Countdown sets roundStartTime at zero
    /// and sets it again one fixed step later, after the time keeping has been reset.
    /// </summary>
    public float countdownStartTime, roundStartTime;

    /// <summary>
    /// Init replaces each of these rows with a new row built with 0; their selected modifiers are
    /// read at match start (collisions), at round start (time limit, track design) and in
    /// FixedUpdate.
    /// </summary>
    public TypedGameModifierRow<WorldModifierCameraType> cameraTypeRow;
    public TypedGameModifierRow<WorldModifierCollisions> collisionsRow;
    public TypedGameModifierRow<PlayerModifierAIFriend> aiFriendRow;

    /// <summary>
    /// The selected modifiers of the time, lap and coin limit rows get FixedUpdateWorkAround called
    /// on every physics step.
    /// </summary>
    TypedGameModifierRow<WorldModifierRoundEndsOnTimeLimit> timeLimitRow;
    TypedGameModifierRow<WorldModifierRoundEndsOnLapLimit> lapLimitRow;
    TypedGameModifierRow<WorldModifierRoundEndsOnCoinsRemaining> coinLimitRow;

    public TypedGameModifierRow<WorldModifierTrackDesign> trackDesignRow;
    TypedGameModifierRow<WorldModifierTrackClearMode> trackClearModeRow;
    public TypedGameModifierRow<WorldModifierTrackSurface> trackSurfaceRow;
    public TypedGameModifierRow<WorldModifierExplosionIgnoreMode> explosionIgnoreModeRow;

    /// <summary>
    /// Copied from the selected time limit modifier at the start of each new round.
    /// </summary>
    [HideInInspector]
    public float timeLimit;

    [HideInInspector]
    public bool initialised;

    /// <summary>
    /// Start activates these objects only when the game is not online.
    /// </summary>
    public GameObject[] networkedObjects;

    public GamePreset currentPreset;

    /// <summary>
    /// Counts enabled players only, not every entry in playerObjs.
    /// </summary>
    public int numPlayers
    {
        get
        {
            return playersEnabled.Length;
        }
    }
    /// <summary>
    /// Linear search of playersEnabled by playerNumber; returns -1 when that player is not enabled.
    /// Example: with players 0 and 2 enabled, asking for 2 returns 1 and asking for 1 returns -1.
    /// </summary>
    public int GetPlayersEnabledIndex(int playersArrayIndex)
    {
        for (int i = 0; i < playersEnabled.Length; i++)
        {
            if (playersEnabled[i].playerNumber == playersArrayIndex)
            {
                return i;
            }
        }
        return -1;
    }
    /// <summary>
    /// Counts enabled players whose playerIsHuman flag is set; it does not include disabled
    /// players.
    /// </summary>
    public int humanPlayerCount
    {
        get
        {
            int count = 0;
            for (int i = 0; i < numPlayers; i++)
            {
                if (playersEnabled[i].playerIsHuman)
                {
                    count++;
                }
            }
            return count;
        }
    }
    #endregion

    #region State Control

    #region Variables

    /// <summary>
    /// Deactivated on resume, skip, quit and when going to the options mid-game.
    /// </summary>
    public RectTransform pauseMenu;

    /// <summary>
    /// Set when a pause or a trip to the options interrupts the RoundIntro countdown, or when a
    /// round starts paused; whichever path resumes play (Pause or StartRound) consumes it and goes
    /// back to RoundIntro instead of Round.
    /// </summary>
    public bool startCountdownOnResume;

    /// <summary>
    /// Pause saves the time scale here only when it is not already zero, so pausing from an already
    /// stopped clock does not store zero; resume, skip, quit and a resumed start restore it.
    /// </summary>
    [HideInInspector]
    public float oldTimeScale;

    /// <summary>
    /// The usual cycle is Menu, then RoundIntro from StartRound, Round when the countdown ends,
    /// RoundScores from EndRound, and back to RoundIntro for the next round; PauseMenu can
    /// interrupt RoundIntro or Round.
    /// </summary>
    public enum State { Unknown, Splash, TitleSafe, Menu, RoundIntro, Round, RoundScores, MatchScores, PauseMenu, InDialog}
    public State state = State.Menu;

    bool annoyingCheck;

    /// <summary>
    /// Holds 3, 2, 1 and 0 while the countdown runs and -1 otherwise; FixedUpdate passes it to
    /// PlayStartBeep.
    /// </summary>
    public int countdown = -1;

    /// <summary>
    /// GoToOptionsMidGame passes this on to ReturnToMainMenu.
    /// </summary>
    public bool cameFromCustomGameScreen;

    /// <summary>
    /// Snapshot taken in StartGame when Globals.tryToRestoreSettings is on; QuitMatch reapplies it
    /// through RestoreSettingsFromStartOfMatch.
    /// </summary>
    SavePreset.SavedPreset settingsAtStartOfRound;

    /// <summary>
    /// StartGame awards a trophy for each of the CompleteControl, FairnessThroughInequality,
    /// OptionsAllTheWayDown and Wheeeeeee flags that is set. StartGameRoutine then clears all five
    /// flags when a new match starts.
    /// </summary>
    public bool awardAFewTweaksTrophyOnStartGame,
                awardCompleteControlTrophyOnStartGame,
                awardFairnessThroughInequalityTrophyOnStartGame,
                awardOptionsAllTheWayDownTrophyOnStartGame,
                awardWheeeeeeeTrophyOnStartGame;

    /// <summary>
    /// AtMenuOnly means the next start is a new match, BetweenRounds means a new round in the same
    /// match, and any other value resumes the current round. ReturnToMainMenu sets it, and
    /// StartGameRoutine puts it back to AtMenuOnly once StartRound has finished.
    /// </summary>
    GameModifierRow.Changable changeMode = GameModifierRow.Changable.AtMenuOnly;
    #endregion

    #region Methods

    static bool doneCrash;

    /// <summary>
    /// True while StartRound is setting up a round; Update ignores the pause button during that
    /// time.
    /// </summary>
    bool justRestartedGame = false;

    /// <summary>
    /// When false, Update skips menu saving, pausing and pause menu input, but it still counts
    /// Select presses, sorts track positions and sets stick dead zones.
    /// </summary>
    public bool weAreInControl = true;

    /// <summary>
    /// Indexed by countdown number: DoCountdownObject animates the entry whose index matches and
    /// hides every other entry.
    /// </summary>
    public CountdownObject[] countdownObjects;

    /// <summary>
    /// The subscription made here and the one removed in OnDisable must stay paired, so a disabled
    /// controller does not receive level unloading calls.
    /// </summary>
    private void OnEnable()
    {
        registerSceneDelegates();
    }
    private void OnDisable()
    {
        unregisterSceneDelegates();
    }
    /// <summary>
    /// The cached EventSystem is switched off by StartGame and back on by ReturnToMainMenu, so menu
    /// UI input stays blocked during play.
    /// </summary>
    private void Start()
    {
        eventSystem = FindObjectOfType<EventSystem>();
        if (!Online.isOnline)
        {
            for (int i = 0; i < networkedObjects.Length; i++)
            {
                networkedObjects[i].SetActive(true);
            }
        }
    }
    /// <summary>
    /// Call once before play. It enables the local player and creates every modifier row, then
    /// hides all countdown objects.
    /// </summary>
    public void Init()
    {
        if (instance == null)
        {
            instance = this;
        }
        if (enable720pMode)
        {
            Screen.SetResolution(1280, 720, true, 60);
        }
        // Online with a multiplayerNumber other than -1 uses that number; otherwise player 0 is
        // used. Example: multiplayerNumber 2 enables player 2, offline enables player 0.
        int localPlayer = Online.instance != null && Online.instance.multiplayerNumber != -1 ? Online.instance.multiplayerNumber : 0;
        PlayerMenuControl.instance.enablePlayer(localPlayer);
        InitializeListeners();
        state = State.Menu;
        // IsMatchOver checks the selected condition in each of these rows.
        matchEndsConditionRows = GameModifierTable.instance.FindRowsContaining<WorldModifierMatchEndsCondition>();
        matchEndFurtherRequirementsRow = new TypedGameModifierRow<WorldModifierMatchEndFurtherRequirements>(0);
        scoreLimitRow = new TypedGameModifierRow<WorldModifierMatchEndsOnScoreLimit>(0);
        aiFriendRow = new TypedGameModifierRow<PlayerModifierAIFriend>(0);
        timeLimitRow = new TypedGameModifierRow<WorldModifierRoundEndsOnTimeLimit>(0);
        trackDesignRow = new TypedGameModifierRow<WorldModifierTrackDesign>(0);
        coinLimitRow = new TypedGameModifierRow<WorldModifierRoundEndsOnCoinsRemaining>(0);
        lapLimitRow = new TypedGameModifierRow<WorldModifierRoundEndsOnLapLimit>(0);
        trackClearModeRow = new TypedGameModifierRow<WorldModifierTrackClearMode>(0);
        explosionIgnoreModeRow = new TypedGameModifierRow<WorldModifierExplosionIgnoreMode>(0);
        trackSurfaceRow = new TypedGameModifierRow<WorldModifierTrackSurface>(0);
        cameraTypeRow = new TypedGameModifierRow<WorldModifierCameraType>(0);
        collisionsRow = new TypedGameModifierRow<WorldModifierCollisions>(0);
        DoCountdownObject(-1);
    }
    void registerSceneDelegates()
    {
        SceneLoader.instance.OnLevelUnloading += OnLevelUnloading;
    }
    void unregisterSceneDelegates()
    {
        SceneLoader.instance.OnLevelUnloading -= OnLevelUnloading;
    }
    void OnLevelUnloading(string sceneName)
    {
        GameEventExecutor.OnSceneUnloading(this);
    }
    void OnSceneUnloaded(Scene scene)
    {
        Debug.Log("Unloaded Scene: " + scene.name + ". Reinitializing listeners...");
        InitializeListeners();
    }
    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        Debug.Log("Loaded Scene: " + scene.name + ". Reinitializing listeners...");
        InitializeListeners();
    }
    /// <summary>
    /// Only adds objects and never removes any; destroyed or inactive listeners are filtered out
    /// later by SendToListeners. StartGameRoutine and StartRound call this after each track load so
    /// objects in the new scene are found.
    /// </summary>
    public void InitializeListeners()
    {
        if (listeningToMainEvents == null)
        {
            listeningToMainEvents = new HashSet<MainGameEventsListener>();
        }
        AddListeners(FindObjectsOfType<IListenToMainGameEvents>());
        AddListeners(FindObjectsOfType<IListenToMainGameEventsNetworked>());
    }
    void AddListeners(MainGameEventsListener[] listeners)
    {
        for (int i = 0; i < listeners.Length; i++)
        {
            listeningToMainEvents.Add(listeners[i]);
        }
    }
    public void DebugTimes()
    {
    }

    /// <summary>
    /// Counts frames for the once-per-second sample taken in FixedUpdate, and returns before any
    /// input handling while the credits are open.
    /// </summary>
    public void Update()
    {
        updateCount++;
        if (Credits.open)
        {
            return;
        }
        if (weAreInControl)
        {
            // In the menu, with the voting canvas hidden and the XMB row open, the preset is saved
            // whenever XMBRow.Save reports true; this is polled every frame.
            if (state == State.Menu && !VotingCanvas.instance.visible && XMBRow.instance.open)
            {
                if (XMBRow.Save())
                {
                    SavePreset.instance.Save();
                }
            }
            // Pause toggles in both directions, so the same button also resumes; it is ignored
            // while StartRound is still setting up and while the tutorial screen is open.
            if (!justRestartedGame && TutorialScreen.instance != null && !TutorialScreen.instance.open)
            {
                if (state == State.Round || state == State.RoundIntro || state == State.PauseMenu)
                {
                    if (Platform.MenuActionSet.Pause.WasPressed)
                    {
                        Debug.Log("Toggling Game Pause");
                        Pause();
                    }
                }
            }
            // Select also resumes. Only one of quit, skip, restart or photo mode can run per
            // frame, in that order of priority, and skip fires when the Skip button is released
            // while the quit hold is not partly held.
            if (state == State.PauseMenu)
            {
                if (Platform.MenuActionSet.Select.WasPressed)
                {
                    Pause();
                }
                if (quitButton.WasPressed)
                {
                    QuitMatch();
                }
                else if (Platform.MenuActionSet.Skip.WasReleased && !quitButton.IsPartiallyHeld)
                {
                    SkipRound();
                }
                else if (restartButton.WasPressed)
                {
                    RestartLevel();
                }
                else if (!PhotoModeCamera.instance.open && Platform.MenuActionSet.PhotoMode.WasPressed)
                {
                    PhotoModeCamera.instance.Open();
                }
            }
        }

        // Counts Select presses on the score screens; NextRound resets the count.
        if (state == State.RoundScores || state == State.MatchScores)
        {
            if (Platform.MenuActionSet.Select.WasPressed)
            {
                xButtonMashedCount++;
            }
        }

        if (trackPositionsArr == null)
        {
            trackPositionsArr = new PlayerObj[4];
            for (int j = 0; j < playerObjs.Length; j++)
            {
                trackPositionsArr[j] = playerObjs[j];
            }
        }
        // Re-sorts every frame, so the leader and last place follow the race order without any
        // extra calls.
        Array.Sort<PlayerObj>(trackPositionsArr, PlayerObj.CompareTrackPosition);

        // Stick dead zones are forced on for all eight directions of every device in the menu, and
        // turned off for every other state.
        bool dzState = state == State.Menu;
        foreach (var dev in InControl.InputManager.Devices)
        {
            dev.LeftStickLeft.forceDeadZone = dzState;
            dev.LeftStickRight.forceDeadZone = dzState;
            dev.LeftStickUp.forceDeadZone = dzState;
            dev.LeftStickDown.forceDeadZone = dzState;
            dev.RightStickLeft.forceDeadZone = dzState;
            dev.RightStickRight.forceDeadZone = dzState;
            dev.RightStickUp.forceDeadZone = dzState;
            dev.RightStickDown.forceDeadZone = dzState;
        }
    }
    /// <summary>
    /// First entry of the last sort, so it reflects the order computed in the most recent Update.
    /// </summary>
    public PlayerObj TrackPositionLeader
    {
        get
        {
            return TrackPositions[0];
        }
    }
    public PlayerObj[] TrackPositions
    {
        get
        {
            return trackPositionsArr;
        }
    }
    /// <summary>
    /// Walks the whole sorted array and keeps the last entry that is not null and still alive, so
    /// dead or empty slots at the end are passed over. Example: A alive, B alive, C dead, empty
    /// gives B; with nobody alive it returns null.
    /// </summary>
    public PlayerObj TrackPostionLast
    {
        get
        {
            PlayerObj lastPlayer = null;
            if (TrackPositions == null)
            {
                return null;
            }
            for (int i = 0; i < TrackPositions.Length; i++)
            {
                if (TrackPositions[i] == null)
                {
                    continue;
                }
                if (!TrackPositions[i].isAlive)
                {
                    continue;
                }
                lastPlayer = TrackPositions[i];
            }
            return lastPlayer;
        }
    }

    /// <summary>
    /// Pausing is only possible from Round or RoundIntro, and resuming only from PauseMenu; in
    /// other states only the online notice is sent. Online play forwards both pausing and resuming
    /// to the network manager first.
    /// </summary>
    public void Pause()
    {
        if (Online.isOnline)
        {
            MyNetworkManager.instance.Pause();
        }
        if (state == State.Round || state == State.RoundIntro)
        {
            Blur = true;

            // turn off rumble
            VirtualDevice.ClearAllRumble();

            //show status bar
            MenuActionSet actions = Platform.MenuActionSet;
            // Rebuilds the status bar with resume, skip, quit, an optional customise action and
            // restart; the hold buttons are stored so Update can poll them.
            StatusBar.instance.Clear();
            StatusBar.instance.CreateAction(new ActionButton(actions.Pause, StatusBar.instance.resume));
            StatusBar.instance.CreateAction(new ActionButton(actions.Skip));
            quitButton = StatusBar.instance.CreateAction(new ActionButton(actions.Quit, isHoldButton:true));
            if (XMBRow.instance.hasWarned)
            {
                customiseButton = StatusBar.instance.CreateAction(new ActionButton(actions.Customise, isHoldButton: true));
            }
            restartButton = StatusBar.instance.CreateAction(new ActionButton(actions.Restart, isHoldButton: true));

            // An already stopped clock, for example after WaitAFrameAndThenPause, is not saved, so
            // resuming does not restore a zero time scale.
            if (Time.timeScale != 0)
            {
                oldTimeScale = Time.timeScale;
            }
            Time.timeScale = 0;

            // The countdown was interrupted, so resuming must return to RoundIntro rather than
            // Round.
            if (state == State.RoundIntro)
            {
                startCountdownOnResume = true;
            }

            state = State.PauseMenu;
        }
        else if (state == State.PauseMenu)
        {
            Blur = false;

            if (startCountdownOnResume)
            {
                state = State.RoundIntro;
                startCountdownOnResume = false;
            }
            else
            {
                state = State.Round;
            }

            Time.timeScale = oldTimeScale;

            pauseMenu.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Ends the current round as cancelled and starts a new one at once as a skip. The state is set
    /// to Menu first because StartRound only starts a new round from Menu or RoundScores. With
    /// Slider held, time stays stopped, the pause menu stays up and the next round starts paused.
    /// </summary>
    public void SkipRound()
    {
        if (Online.isOnline)
        {
            MyNetworkManager.instance.SkipRound();
        }

        if (!Platform.MenuActionSet.Slider.IsPressed)
        {
            Time.timeScale = oldTimeScale;

            pauseMenu.gameObject.SetActive(false);
        }

        state = State.Menu;

        RoundEnder.Instance.countdownSeconds = 0;
        roundWasCancelled = true;
        matchWasCancelled = false;

        GameEventExecutor.OnRoundEnd(this);
        StartCoroutine(StartRound(Platform.MenuActionSet.Slider.IsPressed, true));
    }
    /// <summary>
    /// Settings are restored before anything else. ReturnToMainMenu with AtMenuOnly then fires
    /// OnMatchEnd, so the next StartGame begins a fresh match.
    /// </summary>
    public void QuitMatch()
    {
        RestoreSettingsFromStartOfMatch();
        if (Online.isOnline)
        {
            MyNetworkManager.instance.QuitMatch();
        }
        MenuSoundHooks.instance.EnterTitle();

        roundWasCancelled = true;
        matchWasCancelled = true;
        Time.timeScale = oldTimeScale;
        pauseMenu.gameObject.SetActive(false);

        ReturnToMainMenu(GameModifierRow.Changable.AtMenuOnly);
    }

    /// <summary>
    /// Does nothing until XMBRow.instance.hasWarned is true. The default InRound mode makes the
    /// next StartGame resume the current round. Going to the options during the countdown marks it
    /// for restart; ReturnToMainMenu then sets the state to Menu, so the running Countdown stops at
    /// its next check.
    /// </summary>
    public void GoToOptionsMidGame(GameModifierRow.Changable changeMode = GameModifierRow.Changable.InRound, bool doneWhileInCountdown = false)
    {
        if (!XMBRow.instance.hasWarned)
        {
            return;
        }

        if (doneWhileInCountdown)
        {
            startCountdownOnResume = true;
            CancelCountdown();
            Debug.Log("change settings in countdown");
        }
        roundWasCancelled = false;
        matchWasCancelled = false;

        pauseMenu.gameObject.SetActive(false);

        ReturnToMainMenu(changeMode, cameFromCustomGameScreen);
    }
    /// <summary>
    /// Does nothing without a snapshot, and any exception while applying it is swallowed.
    /// </summary>
    public void RestoreSettingsFromStartOfMatch()
    {
        if (Globals.tryToRestoreSettings)
        {
            try
            {
                if (settingsAtStartOfRound != null)
                {
                    GamePreset p = settingsAtStartOfRound.GenerateGamePreset(false);
                    p.Apply(true);
                }
            }
            catch { }
        }
    }
    /// <summary>
    /// Resets the options back to the ones chosen by players and caches them before the normal
    /// StartGame path runs.
    /// </summary>
    public void StartQuickGame()
    {
        GameModifierTable.instance.ResetOptionsBackToChosenByPlayersIfNecessary();
        GameModifierTable.instance.CacheAllSetByPlayersOptions();

        StartGame();
    }
    /// <summary>
    /// Disables UI input, awards any pending start trophies and snapshots the settings, then starts
    /// StartGameRoutine. The network manager is told only after that coroutine has been started.
    /// </summary>
    public void StartGame()
    {
        eventSystem.enabled = false;

        if (instance.awardCompleteControlTrophyOnStartGame)
        {
            TrophyDetails.instance.AwardTrophy(Constants.Trophies.CompleteControl, Platform.MasterPlayer);
        }
        if (instance.awardFairnessThroughInequalityTrophyOnStartGame)
        {
            TrophyDetails.instance.AwardTrophy(Constants.Trophies.FairnessThroughInequality, Platform.MasterPlayer);
        }
        if (instance.awardOptionsAllTheWayDownTrophyOnStartGame)
        {
            TrophyDetails.instance.AwardTrophy(Constants.Trophies.OptionsAllTheWayDown, Platform.MasterPlayer);
        }
        if (instance.awardWheeeeeeeTrophyOnStartGame)
        {
            TrophyDetails.instance.AwardTrophy(Constants.Trophies.Wheeeeeee, Platform.MasterPlayer);
        }

        
        if (Globals.tryToRestoreSettings)
        {
            try
            {
                settingsAtStartOfRound = SavePreset.SavedPreset.CreateFromCurrentSettings("Current Settings");
            }
            catch (Exception e)
            {
                Debug.LogError("excepiont saving current settings: " + e.GetType() + " " + e.Message + "\n" + e.StackTrace);
            }
        }
        

        // The snapshot above is taken before options the players left unset are filled in, so a
        // later restore brings back the menu settings as they were.
        GameModifierTable.instance.SetAllOptionsThatCanBeSetByPlayersWhichHaveNotActuallyBeenSetByPlayers();
        XMBRow.instance.CloseIfFakeOpened();

        MenuSoundHooks.instance.EnterGame();

        StartCoroutine(StartGameRoutine());
        if (Online.isOnline)
        {
            MyNetworkManager.instance.StartGame();
        }
    }
    /// <summary>
    /// The black canvas covers the screen while the scoreboard hides, the enabled players are
    /// rebuilt, the track loads and listeners are rescanned. A new match also resets players,
    /// removes DestroyOnMatchStart objects, fires OnMatchStart and shows the voting canvas before
    /// the first round starts.
    /// </summary>
    IEnumerator StartGameRoutine()
    {
        roundWasCancelled = false;
        matchWasCancelled = false;

        Blur = false;
        MainMenuCanvas.instance.HideCurrent();
        XMBRow.instance.gameObject.SetActive(false);
        XMBRow.instance.theSummaryCanvas.gameObject.SetActive(false);
        XMBRow.SetCameraToFullScreen();
        blackCanvas.SetActive(true);

        yield return StartCoroutine(GenerateScoreboard.instance.Hide());

        if (IsGoingToStartNewMatch())
        {
            matchesPlayed++;
            round = 0;
            roundsSkipped = 0;

            awardAFewTweaksTrophyOnStartGame = false;
            awardCompleteControlTrophyOnStartGame = false;
            awardFairnessThroughInequalityTrophyOnStartGame = false;
            awardOptionsAllTheWayDownTrophyOnStartGame = false;
            awardWheeeeeeeTrophyOnStartGame = false;

        }
        // A new match always counts as a new round, so this resets scores and win streaks only
        // when a new match starts.
        if (IsGoingToStartNewRound() && IsGoingToStartNewMatch())
        {
            for (int i = 0; i < playerObjs.Length; i++)
            {
                PlayerObj p = playerObjs[i];
                p.score = 0;
                p.trophyTrackingStatsThisSession.roundWinStreak = 0;
                p.trophyTrackingStatsThisSession.roundWinsThisMatch = 0;
            }
        }

        // Every player gets SetAiType, enabled or not; the count sizes the new playersEnabled
        // array.
        int count = 0;
        for (int i = 0; i < playerObjs.Length; i++)
        {
            playerObjs[i].SetAiType();
            if (playerObjs[i].playerIsEnabled)
            {
                count++;
            }
        }

        // With collisions off, vehicle bodies and wheels ignore each other in all three layer
        // pairings; with collisions on, all three pairings collide again.
        bool collisions = collisionsRow.selected.on;
        Physics.IgnoreLayerCollision((int)Constants.PhysicsLayers.VehicleBody, (int)Constants.PhysicsLayers.VehicleBody, !collisions);
        Physics.IgnoreLayerCollision((int)Constants.PhysicsLayers.VehicleWheels, (int)Constants.PhysicsLayers.VehicleWheels, !collisions);
        Physics.IgnoreLayerCollision((int)Constants.PhysicsLayers.VehicleBody, (int)Constants.PhysicsLayers.VehicleWheels, !collisions);

        int index = 0;
        PlayerObj[] newPlayersEnabled = new PlayerObj[count];
        for (int i = 0; i < playerObjs.Length; i++)
        {
            if (playerObjs[i].playerIsEnabled)
            {
                newPlayersEnabled[index++] = playerObjs[i];
            }
        }
        playersEnabled = newPlayersEnabled;

        // Waits for the track to load and then one more frame, so the rescan below finds objects
        // in the newly loaded scene.
        yield return trackDesignRow.selected.Load();
        yield return new WaitForEndOfFrame();
        InitializeListeners();
        GameEventExecutor.OnSceneLoaded(this);

        if (IsGoingToStartNewMatch())
        {
            ResetBall();

            DestroyMonobehaviours<DestroyOnMatchStart>();
            GameEventExecutor.OnMatchStart(this);
        }
        else
        {
            // A resumed round restores the saved time scale, but only when a non-zero value was
            // stored.
            if (oldTimeScale != 0)
            {
                Time.timeScale = oldTimeScale;
            }
        }
        blackCanvas.SetActive(false);

        if (IsGoingToStartNewMatch())
        {
            yield return StartCoroutine(VotingCanvas.instance.Display(true));
        }
        yield return StartCoroutine(StartRound());
        // Reset only after StartRound returns, so the round just started counts as part of the
        // current match until ReturnToMainMenu sets a new mode.
        changeMode = GameModifierRow.Changable.AtMenuOnly;

    }
    /// <summary>
    /// AtMenuOnly gives both a new match and a new round, BetweenRounds only a new round, and any
    /// other value neither, which means the current round is resumed.
    /// </summary>
    private bool IsGoingToStartNewMatch()
    {
        return changeMode == GameModifierRow.Changable.AtMenuOnly;
    }
    private bool IsGoingToStartNewRound()
    {
        return changeMode == GameModifierRow.Changable.BetweenRounds || IsGoingToStartNewMatch();
    }
    /// <summary>
    /// Re-enables UI input, returns to the main scene and stores the mode both on XMBRow and here.
    /// OnReturnToMainMenu always fires, and OnMatchEnd fires only for AtMenuOnly. Other modes open
    /// the customise page; in those modes rigidbodies are frozen so StartRound can resume or
    /// release them later.
    /// </summary>
    public void ReturnToMainMenu(GameModifierRow.Changable changeMode = GameModifierRow.Changable.AtMenuOnly, bool cameFromCustomGameScreen = false)
    {
        eventSystem.enabled = true;
        SceneLoader.instance.ActivateMain();

        VirtualDevice.ClearAllRumble();

        XMBRow.instance.currentChangableStatus = changeMode;
        this.changeMode = changeMode;

        GameEventExecutor.OnReturnToMainMenu(this);

        if (IsGoingToStartNewMatch())
        {
            GameEventExecutor.OnMatchEnd(this);


            StartCoroutine(GenerateScoreboard.instance.Hide());
        }
        blackCanvas.SetActive(true);




        state = State.Menu;

        if (changeMode != GameModifierRow.Changable.AtMenuOnly)
        {
            // Page index 2 is paired with the Customize state here, and customiseItem is selected
            // after the page is shown.
            MainMenuCanvas.instance.state = MainMenuCanvas.State.Customize;
            MainMenuCanvas.instance.current = 2;

        }

        MainMenuCanvas.instance.ShowCurrent();


        if (changeMode != GameModifierRow.Changable.AtMenuOnly)
        {
            MainMenuCanvas.instance.customiseItem.Select(MainMenuCanvas.instance);
        }

        // A new match copies playerIsHuman into the AI flag and both human-at-start flags for
        // every player.
        if (IsGoingToStartNewMatch())
        {
            foreach (PlayerObj p in playerObjs)
            {
                if (p.playerIsHuman)
                {
                    p.playerIsAI = false;
                    p.playerWasHumanAtStartOfRound = true;
                    p.playerWasHumanForEntireRound = true;
                }
                else
                {
                    p.playerIsAI = true;
                    p.playerWasHumanAtStartOfRound = false;
                    p.playerWasHumanForEntireRound = false;
                }
            }
            PlayerMenuControl.instance.UpdateDisplay();
        }
        else
        {

            RigidbodyFreezer.instance.Pause();
        }

        XMBRow.Instance.SetButtons();
        XMBRow.Instance.UpdateCurrentGroup();
        ManyScreensCanvas.ReturnToCurrentScreenIfOpened();

        AudioManager.instance.StartMenuMusic();
    }
    /// <summary>
    /// Resuming a round resumes the frozen rigidbodies and returns to RoundIntro or Round. A new
    /// round inside a match releases them and zeroes player velocities. Either new-round path
    /// continues only from Menu or RoundScores; from any other state it returns early.
    /// </summary>
    public IEnumerator StartRound(bool startPaused = false, bool skip = false)
    {
        if (trackDesignRow.selected.reloadPerRound)
        {
            yield return StartCoroutine(trackDesignRow.selected.Load());
            InitializeListeners();
            GameEventExecutor.OnSceneLoaded(this);
        }

        Blur = false;

        Globals.InitTimeKeeping();

        justRestartedGame = true;
        DoCountdownObject(-1);
        if (!IsGoingToStartNewRound())
        {
            RigidbodyFreezer.instance.Resume();
            
            if (startCountdownOnResume)
            {
                state = State.RoundIntro;
                startCountdownOnResume = false;
            }
            else
            {
                state = State.Round;
            }
        }
        else
        {
            if (!IsGoingToStartNewMatch())
            {
                RigidbodyFreezer.instance.ReleaseAll();
                foreach (PlayerObj p in playerObjs)
                {
                    p.rigidbody.velocity = Vector3.zero;
                    p.rigidbody.angularVelocity = Vector3.zero;
                }
            }

            roundWasCancelled = false;
            matchWasCancelled = false;
            if (state == State.Menu || state == State.RoundScores)
            {
                if (tieBreaker)
                {
                    tieBreaker = false;
                }

                state = State.RoundIntro;

                // A skip adds to roundsSkipped and clears every enabled player's win streak
                // instead of advancing the round. Example: round 3 skipped keeps round at 3 and
                // roundsSkipped goes from 0 to 1.
                if (skip)
                {
                    roundsSkipped++;
                    for (int i = 0; i < playersEnabled.Length; i++)
                    {
                        playersEnabled[i].trophyTrackingStatsThisSession.roundWinStreak = 0;
                    }
                }
                else
                {
                    round++;
                }
                ResetBall();
                XMBRow.instance.currentChangableStatus = GameModifierRow.Changable.InRound;
                GameEventExecutor.OnRoundStart(this);
                timeLimit = timeLimitRow.selected.timeLimit;
                // Scores are reset here only inside a match; StartGameRoutine already zeroed them
                // for a new match.
                if (!IsGoingToStartNewMatch())
                {
                    ScoreController.instance.Reset();
                }

                RailFollowingCamera camController = FindObjectOfType<RailFollowingCamera>();
                if (!camController)
                {
                    Debug.LogWarning("Cannot find the game controller!");
                }
                else
                {
                    camController.OnRoundStart();
                }

                // WaitAFrameAndThenPause enters PauseMenu after one frame and marks the countdown
                // to restart on resume.
                if (startPaused)
                {
                    StartCoroutine(WaitAFrameAndThenPause());
                }

                // Tutorials are awaited, so the countdown only begins after they close.
                if (Globals.showTutorials)
                {
                    yield return StartCoroutine(TutorialScreen.instance.Display());
                    if (PowerupTutorialScreen.instance != null)
                    {
                        yield return StartCoroutine(PowerupTutorialScreen.instance.Display());
                    }
                }

                StartCoroutine(Countdown());

                if (!startPaused)
                {
                    startCountdownOnResume = false;
                }
            }
            else
            {
                yield break;
            }
        }

        // After a frame every GameCamera gets OnRoundStart, then pausing is allowed again.
        yield return new WaitForEndOfFrame();
        GameCamera[] cameras = FindObjectsOfType<GameCamera>();
        foreach (GameCamera cam in cameras)
        {
            cam.OnRoundStart();
        }

        justRestartedGame = false;
    }
    /// <summary>
    /// Runs 3, 2 and 1 at 0.5 adjusted seconds each after a 0.1 second lead-in, so play starts
    /// about 1.6 adjusted seconds in. After each wait it holds while paused and stops if the state
    /// has left RoundIntro. At zero it enters Round, then one fixed step later resets time keeping,
    /// lap and sector starts, and 0.5 seconds after that it hides the countdown.
    /// </summary>
    IEnumerator Countdown()
    {
        CameraController.instance.GetCurrentCamera(null).OnRoundStartFudge();
        countdownStartTime = Globals.adjustedTimeSinceLevelLoad;
        yield return new WaitForAdjustedSeconds(0.1f);

        if (Globals.showSecondsLeftOnCountdown)
        {
            // Shows the localised round label followed by the round number, for example the label
            // then 3 for the third round.
            RoundEnder.Instance.countdownText.text = (string)roundText + " " + round;
        }
        else
        {
            RoundEnder.Instance.countdownText.text = string.Empty;
        }
        RoundEnder.Instance.countdownText.color = Color.white;
        countdown = 3;
        DoCountdownObject(3);
        beepPlayed = false;
        yield return new WaitForAdjustedSeconds(0.5f);
        while (state == State.PauseMenu)
        {
            yield return new WaitForEndOfFrame();
        }
        if (state != State.RoundIntro)
        {
            CancelCountdown();
            yield break;
        }               

        countdown = 2;
        DoCountdownObject(2);
        beepPlayed = false;
        yield return new WaitForAdjustedSeconds(0.5f);

        while (state == State.PauseMenu)
        {
            yield return new WaitForEndOfFrame();
        }
        if (state != State.RoundIntro)
        {
            CancelCountdown();
            yield break;
        }

        countdown = 1;
        DoCountdownObject(1);
        beepPlayed = false;
        yield return new WaitForAdjustedSeconds(0.5f);

        while (state == State.PauseMenu)
        {
            yield return new WaitForEndOfFrame();
        }
        if (state != State.RoundIntro)
        {
            CancelCountdown();
            yield break;
        }

        countdown = 0;
        DoCountdownObject(0);
        beepPlayed = false;
        state = State.Round;
        GameEventExecutor.OnCountdownEnd(this);

        roundStartTime = Globals.adjustedTimeSinceLevelLoad;

        // Waits one fixed step so roundStartTime and every player's lap and sector start use the
        // freshly reset time base.
        yield return new WaitForFixedUpdate();
        Globals.InitTimeKeeping();
        Globals.AdjustTimeScale();
        roundStartTime = Globals.adjustedTimeSinceLevelLoad;
        foreach (PlayerObj p in playersEnabled)
        {
            p.lapStartTime = roundStartTime;
            p.sectorStartTime = roundStartTime;
            p.currentLapSectorTimes.Clear();
        }
        yield return new WaitForAdjustedSeconds(0.5f);

        countdown = -1;
        RoundEnder.Instance.countdownText.text = string.Empty;
        DoCountdownObject(-1);
    }
    /// <summary>
    /// A zero is turned into -1 unless Globals.showGolfInCountdown is on, and -1 matches no index,
    /// so every object is hidden. Example: 2 animates countdownObjects[2] and hides the rest.
    /// </summary>
    void DoCountdownObject(int num)
    {
        if (num == 0 && !Globals.showGolfInCountdown)
        {
            num = -1;
        }

        for (int i = 0; i < countdownObjects.Length; i++)
        {
            if (i == num)
            {
                countdownObjects[i].Animate();
            }
            else
            {
                countdownObjects[i].Hide();
            }
        }
    }
    /// <summary>
    /// Only resets the number; the countdown objects are not hidden here.
    /// </summary>
    void CancelCountdown()
    {
        countdown = -1;
    }
    /// <summary>
    /// Sets the state, the resume flag and the time scale directly, without going through Pause.
    /// </summary>
    IEnumerator WaitAFrameAndThenPause()
    {
        yield return new WaitForEndOfFrame();
        state = State.PauseMenu;
        startCountdownOnResume = true;
        Time.timeScale = 0;
    }
    /// <summary>
    /// Only acts while in Round, so repeated end triggers score a round only once; OnRoundEnd fires
    /// after a fixed step.
    /// </summary>
    public IEnumerator EndRound()
    {
        yield return new WaitForEndOfFrame();

        if (state != State.Round)
        {
            yield break;
        }

        state = State.RoundScores;
        yield return new WaitForFixedUpdate();
        GameEventExecutor.OnRoundEnd(this);
        StartCoroutine(ShowScores());
    }
    /// <summary>
    /// Ranks are calculated before the round scores are shown, and new totals before they are
    /// placed; trophies are checked after the match conditions are applied, and match trophies only
    /// when IsMatchOver is true.
    /// </summary>
    IEnumerator ShowScores()
    {
        Blur = true;

        yield return StartCoroutine(GenerateScoreboard.instance.Create());
        ScoreController.instance.CalculateRanks();

        yield return StartCoroutine(GenerateScoreboard.instance.ShowRoundScores());
        yield return StartCoroutine(GenerateScoreboard.instance.PlaceRoundScoresInRows());

        ScoreController.instance.CalculateNewScores();
        yield return StartCoroutine(GenerateScoreboard.instance.PlaceScoresInRows());
        yield return StartCoroutine(GenerateScoreboard.instance.UpdateTotalScoresAndShowPositions());
        yield return StartCoroutine(GenerateScoreboard.instance.ApplyMatchConditions());

        GenerateScoreboard.instance.SkipIsOver();
        
        CheckEndOfRoundTrophies();
        if (IsMatchOver())
        {
            CheckEndOfMatchTrophies();
        }

        yield return StartCoroutine(StartNewRoundOrEndMatchIn());
    }

    /// <summary>
    /// True when at least one match-end condition row is satisfied and the further requirements row
    /// is also met. Example: two rows with only one satisfied and requirements met returns true;
    /// with no rows it returns false.
    /// </summary>
    public bool IsMatchOver()
    {
        bool satisfied = false;
        foreach (GameModifierRow r in matchEndsConditionRows)
        {
            WorldModifierMatchEndsCondition m = r.GetSelectedModifier<WorldModifierMatchEndsCondition>();
            
            bool thisTestSatisfied = m.CheckForMatchEnd();
            if (thisTestSatisfied)
            {
                satisfied = thisTestSatisfied;
            }
        }
        
        return satisfied && matchEndFurtherRequirementsRow.selected.CheckMatchEndFurtherRequirementsMet();
    }
    /// <summary>
    /// Cleared whenever a new round starts from Menu or RoundScores.
    /// </summary>
    [HideInInspector]
    public bool tieBreaker;
    public GamePreset defaultPreset,                      
                      davidsAndGoliath,
                      theMatrix,
                      superSpeed,
                      sumo1,
                      sumo2,
                      sumo3,
                      flappyBird,
                      spiderball;

    public WorldModifierRoundRanking leastShots;

    [HideInInspector]
    public GameModifierRow[] matchEndsConditionRows;
    [HideInInspector]
    TypedGameModifierRow<WorldModifierMatchEndFurtherRequirements> matchEndFurtherRequirementsRow;
    [HideInInspector]
    public TypedGameModifierRow<WorldModifierMatchEndsOnScoreLimit> scoreLimitRow;
    /// <summary>
    /// Statistics are updated once per finished round before waiting for input.
    /// </summary>
    IEnumerator StartNewRoundOrEndMatchIn()
    {
        bool matchOver = IsMatchOver();
        // Every round adds to roundCount, the match end to matchCount, and each round is pushed to
        // the global stats once, here, for players with a User.
        for (int i = 0; i < playersEnabled.Length; i++)
        {
            playersEnabled[i].statistics.roundCount += 1;
            if (matchOver)
                playersEnabled[i].statistics.matchCount += 1;
            if (playersEnabled[i].User != null)
            {
                playersEnabled[i].statistics.ApplyToGlobal(playersEnabled[i].User);
            }
        }



        if (state != State.Menu && state != State.PauseMenu)
        {
            // Waits for Select to be released and then pressed again, so a press held over from
            // the score screen does not advance at once. Reaching Menu, PauseMenu or RoundIntro,
            // for example through a skip from the pause menu, abandons the wait.
            while (Platform.MenuActionSet.Select.IsPressed)
            {
                if (state == State.Menu || state == State.PauseMenu || state == State.RoundIntro)
                {
                    yield break;
                }
                else
                {
                    yield return new WaitForEndOfFrame();
                }
            }
            while (!Platform.MenuActionSet.Select.IsPressed)
            {
                if (state == State.Menu || state == State.PauseMenu || state == State.RoundIntro)
                {
                    yield break;
                }
                else
                {
                    yield return new WaitForEndOfFrame();
                }
            }
            if (matchOver)
            {
                EndMatch();
            }
            else
            {
                StartCoroutine(NextRound());
            }
        }

        
    }
    int xButtonMashedCount = 0;
    /// <summary>
    /// The scoreboard is hidden and the vote shown before the next round starts.
    /// </summary>
    public IEnumerator NextRound()
    {
        if (Online.isOnline)
        {
            MyNetworkManager.instance.NextRound();
        }
        xButtonMashedCount = 0;
        yield return StartCoroutine(GenerateScoreboard.instance.Hide());
        yield return StartCoroutine(VotingCanvas.instance.Display());

        if (XMBRow.instance.currentChangableStatus != GameModifierRow.Changable.BetweenRounds) //checking in case options opened with skip
        {
            StartCoroutine(StartRound());
        }
    }
    /// <summary>
    /// Starts the end-of-match screen coroutine and returns without waiting for it.
    /// </summary>
    public void EndMatch()
    {
        if (Online.isOnline)
        {
            MyNetworkManager.instance.EndMatch();
        }
        Blur = true;

        AudioManager.instance.PlayVictoryMusic();
       

        StartCoroutine(EndMatchScreen.instance.Display());

        return;
    }
    /// <summary>
    /// Rank entries index playersEnabled; second stays null with a single player. Each of the three
    /// shared trophies needs at least four players who are all human, and the lap trophy also needs
    /// the matching preset and figure-8 track. Example: best laps 10, 11, 11.5 and 13 give 13, so
    /// it is not awarded.
    /// </summary>
    void CheckEndOfRoundTrophies()
    {
        int[] ranks = ScoreController.instance.ranker.playerIndexAtRank;
        PlayerObj leader = playersEnabled[ranks[0]];
        PlayerObj second = null;
        if (playersEnabled.Length > 1 && ranks.Length > 1)
        {
            second = playersEnabled[ranks[1]];

        }

        if (playersEnabled.Length >= 4)
        {
            bool allHuman = true;
            bool allAlive = true;
            bool allDidSomeKills = true;
            float slowestBestLap = 0;
            foreach (PlayerObj p in playersEnabled)
            {
                allAlive &= p.isAlive;
                allHuman &= p.playerIsHuman;
                allDidSomeKills &= p.statistics.kills > 0;
                // The trophy below needs every player's best lap under 12.
                slowestBestLap = Mathf.Max(p.statistics.bestLap, slowestBestLap);
            }

            if (allHuman && allAlive)
            {
                Platform.instance.AwardTrophyGlobally(Constants.Trophies.FriendsForever);
            }

            if (allHuman && allDidSomeKills)
            {
                Platform.instance.AwardTrophyGlobally(Constants.Trophies.EnemiesEternal);
            }

            if (allHuman && slowestBestLap < 12f &&
                GamePreset.currentPreset == TrophyDetails.instance.bestLapTimePreset &&
                instance.trackDesignRow.selected == TrophyDetails.instance.figure8TrackModifier)
            {
                Platform.instance.AwardTrophyGlobally(Constants.Trophies.FuriouslyFastFour);
            }
        }

        foreach (PlayerObj p in playersEnabled)
        {
            p.CheckEndOfRoundTrophies(p == leader, leader, second);
        }

    }
    /// <summary>
    /// Uses total score ranks. Every player checks their own trophies first. TakeThatSkynet then
    /// needs at least four players, no kills of humans by anyone, exactly two humans, and those two
    /// finishing first and second.
    /// </summary>
    void CheckEndOfMatchTrophies()
    {
        int[] ranks = ScoreController.instance.GetTotalScoreRanks();
        PlayerObj leader = playersEnabled[ranks[0]];
        PlayerObj second = null;
        if (playersEnabled.Length > 1 && ranks.Length > 1)
        {
            second = playersEnabled[ranks[1]];

        }

        foreach (PlayerObj p in playersEnabled)
        {
            p.CheckEndOfMatchTrophies(p == leader, leader, second);
        }

        if (playersEnabled.Length >= 4)
        {
            int humansPlayed = 0;
            bool humansNeverKilledHumansThisMatch = true;
            bool aiNeverKilledHumansThisMatch = true;
            foreach (PlayerObj p in playersEnabled)
            {
                if (p.playerIsHuman)
                {
                    humansPlayed++;
                    humansNeverKilledHumansThisMatch &= p.trophyTrackingStatsThisSession.killedHumansThisMatch == 0;
                }
                else
                {
                    aiNeverKilledHumansThisMatch &= p.trophyTrackingStatsThisSession.killedHumansThisMatch == 0;
                }
            }

            if (humansNeverKilledHumansThisMatch)
            {
                if (aiNeverKilledHumansThisMatch)
                {
                    if (leader.playerIsHuman && second.playerIsHuman && humansPlayed == 2)
                    {
                        Platform.instance.AwardTrophyGlobally(Constants.Trophies.TakeThatSkynet);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Waits the given adjusted seconds, then returns to the menu as a new match.
    /// </summary>
    IEnumerator ReturnToMenuIn(float seconds)
    {
        yield return new WaitForAdjustedSeconds(seconds);
        Blur = false;
        ReturnToMainMenu();
    }
    public Texture player1Texture;
    public Text countdownText;
    public LocalizedTerm roundText;
    public LocalizedTerm playerColourText;
    /// <summary>
    /// Together with the counters below, holds the per-second Update and FixedUpdate counts sampled
    /// in FixedUpdate.
    /// </summary>
    float nextOutputTime = 0;
    int fixedUpdateCount = 0, updateCount = 0, lastUpdateCount, lastFixedUpdateCount;
    public GUIStyle fpsStyle;

    /// <summary>
    /// The very first FixedUpdate call is skipped entirely.
    /// </summary>
    bool fixedUpdateFirst = true;
    /// <summary>
    /// Calls each active player's OnFixedUpdate from here, ticks the limit rows, samples frame
    /// counts once per second and plays the countdown beep.
    /// </summary>
    public void FixedUpdate()
    {
        if (fixedUpdateFirst)
        {
            fixedUpdateFirst = false;
            return;
        }

        for (int i = 0; i < playerObjs.Length; i++)
        {
            if (playerObjs[i] != null && playerObjs[i].gameObject.activeInHierarchy)
            {
                playerObjs[i].OnFixedUpdate();
            }
        }

        if (GameModifierTable.instance == null)
        {
            return;
        }

        lapLimitRow .selected.FixedUpdateWorkAround();
        timeLimitRow.selected.FixedUpdateWorkAround();
        coinLimitRow.selected.FixedUpdateWorkAround();

        fixedUpdateCount++;
        if (Time.realtimeSinceStartup >= nextOutputTime)
        {
            // Rounds up to the next whole second. Example: at 12.3 seconds the next sample is due
            // at 13, and the last second's counts are stored before the counters are zeroed.
            nextOutputTime = Mathf.Floor(Time.realtimeSinceStartup) + 1;
            lastFixedUpdateCount = fixedUpdateCount;
            lastUpdateCount = updateCount;
            fixedUpdateCount = 0;
            updateCount = 0;
        }

        if (state == GameController.State.RoundIntro || state == GameController.State.Round)
        {            
            if (!beepPlayed)
            {
                AudioManager.instance.PlayStartBeep(countdown);
                beepPlayed = true;
            }
        }

        if (state == State.Round)
        {
            if (Globals.adjustedTimeSinceLevelLoad - 240 > roundStartTime)
            {
                bool ready = true;
                for (int i = 0; i < playersEnabled.Length; i++)
                {
                    if (playersEnabled[i].stats.sunk)
                    {
                        ready = false;
                    }
                }
            }
        }
    }

    #endregion

    #endregion

    #region Game Control

    /// <summary>
    /// Registers every player, deactivates all of them, then reactivates and resets only the
    /// enabled ones, so disabled players leave the scene.
    /// </summary>
    public void ResetBall()
    {
        foreach (PlayerObj p in playerObjs)
        {
            p.Register();
        }
        for (int i = 0; i < playerObjs.Length; i++)
        {
            playerObjs[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < playersEnabled.Length; i++)
        {
            playersEnabled[i].gameObject.SetActive(true);
            playersEnabled[i].Reset();
        }
    }
    /// <summary>
    /// A null entry is removed first. Listeners that are destroyed, have no GameObject or are
    /// inactive are skipped. An exception is logged, Debug.Break pauses the editor, and the loop
    /// goes on to the next listener.
    /// </summary>
    public void SendToListeners(Action a)
    {
        listeningToMainEvents.Remove(null);

        foreach (MainGameEventsListener e in listeningToMainEvents)
        {
            // Equals(null) catches destroyed Unity objects held through an interface reference,
            // where == does not use Unity's null check.
            if (e == null || e.Equals(null))
            {
                continue;
            }
            GameObject o = e.GetGameObject();
            if (!o)
            {
                continue;
            }
            if (!o.activeInHierarchy)
            {
                continue;
            }
            try
            {
                a(e);
            }
            catch (System.Exception ex)
            {
                Debug.LogError("Main Game Event Failure: " + e.ToString(), o);
                Debug.LogException(ex);
                Debug.Break();
            }
        }
    }

    #endregion

    #region Utilities

    /// <summary>
    /// Compares squared distances to avoid square roots; on a tie the earlier player is kept, and
    /// with no other enabled player it returns null.
    /// </summary>
    public PlayerObj GetClosestBall(PlayerObj shooter)
    {
        PlayerObj closestPlayer = null;
        float closestDistance = float.PositiveInfinity;

        for (int i = 0; i < playersEnabled.Length; i++)
        {
            PlayerObj p = playersEnabled[i];

            if (p == shooter)
            {
                continue;
            }

            float d = (shooter.transform.position - p.transform.position).sqrMagnitude;
            if (d < closestDistance)
            {
                closestDistance = d;
                closestPlayer = p;
            }
        }

        return closestPlayer;
    }

    /// <summary>
    /// Shared buffer, so a single raycast reports at most 100 hits.
    /// </summary>
    private RaycastHit2D[] hits = new RaycastHit2D[100];
    /// <summary>
    /// Casts from the origin towards the target and returns the transform position of the first
    /// reported hit that belongs to the target, not the hit point; Vector2.zero is returned when
    /// the target is null or not hit.
    /// </summary>
    public Vector2 GetClosestPointOnOtherBall(Vector2 originPoint, PlayerObj target)
    {
        if (target == null)
        {
            return Vector2.zero;
        }

        int hitCount = Physics2D.RaycastNonAlloc(originPoint, (Vector2)target.transform.position - originPoint, hits);

        for (int i = 0; i < hitCount; i++)
        {
            RaycastHit2D hit = hits[i];
            if (hit.collider != null)
            {
                PlayerObj player = hit.collider.GetComponentInParent<PlayerObj>();
                if (player != null && player == target)
                {
                    return hit.transform.position;
                }
            }
        }

        return Vector2.zero;
    }

    /// <summary>
    /// Counts enabled players that are active and alive or respawning, reading them through the
    /// static instance.
    /// </summary>
    public int AliveCount()
    {
        int count = 0;
        for (int i = 0; i < instance.playersEnabled.Length; i++)
        {
            PlayerObj p = instance.playersEnabled[i];
            if (p != null && p.gameObject.activeSelf && p.vehicleController.isAliveOrRespawning)
            {
                count++;
            }
        }
        return count;
    }


    #endregion

    #region External State Controllers

    /// <summary>
    /// Restarting is handled as a skip, so it adds to roundsSkipped rather than to round.
    /// </summary>
    public void RestartLevel()
    {
        SkipRound();
    }

    /// <summary>
    /// Goes through the same scoreboard hide and voting steps as after a finished round.
    /// </summary>
    public void ReplayLevel()
    {
        StartCoroutine(NextRound());
    }

    /// <summary>
    /// Destroys the whole GameObject of each found component immediately; StartGameRoutine uses it
    /// with DestroyOnMatchStart at the start of each new match.
    /// </summary>
    void DestroyMonobehaviours<T>()
        where T : MonoBehaviour
    {
        T[] destroyable = FindObjectsOfType<T>();
        for (int i = 0; i < destroyable.Length; i++)
        {
            DestroyImmediate(destroyable[i].gameObject);
        }
    }

    #endregion

    #region Helpers

    /// <summary>
    /// True only when the player's virtual device exists, has a physical device, and that device's
    /// style is PlayStation4.
    /// </summary>
    [Obsolete("This function will be removed eventually")]
    public bool PS4OrXbox(int playerNumber = 0)
    {
        VirtualDevice device = Platform.instance.GetVirtualDevice(playerNumber);
        return device && device.physicalDevice != null && device.physicalDevice.DeviceStyle == InputDeviceStyle.PlayStation4;
    }

    #endregion
}
