/*
 * Builds and animates an end-of-round scoreboard: one table row per enabled player under
 * `playerParent`, a header row and an optional buttons row, all sized and ordered by hand once an
 * initial layout pass has placed them. `Create` must run first, because it fills the per-player
 * arrays that every later coroutine indexes by player index. `ShowRoundScores`,
 * `PlaceRoundScoresInRows` and `ApplyMatchConditions` then animate the rows entering, place medals
 * and bonus or penalty stamps, count the shown totals through `scoreDisp`, `roundScoreDisp` and
 * `targetScoreDisp`, and slide rows into their new ranks. While the skip button is held, every
 * coroutine jumps to its end state. `Update` grows the table width, drives blur and the status-bar
 * buttons, and only takes input after `animationOver` is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

/// <summary>
/// Singleton scoreboard controller; `Awake` stores the live object in the static `instance`, which
/// the bonus loops also use to start stamp coroutines.
/// </summary>
public class GenerateScoreboard : IListenToMainGameEvents
{
    public LocalizedTerm holdToSkipText;
    public LocalizedTerm nextRoundText;
    public LocalizedTerm endMatchText;
    public LocalizedTerm roundScoresText;
    public LocalizedTerm matchScoresText;
    public LocalizedTerm quitMatch;
    /// <summary>
    /// Text and image that `GameTips.instance.LoadTip` fills at the end of `Create`.
    /// </summary>
    public Text tipsText;
    public Image tipsImage;
    /// <summary>
    /// Row prefab used both for player rows and, with its avatar and place texts stripped, for the
    /// header row.
    /// </summary>
    public GameObject playerPrefab;
    /// <summary>
    /// Cell prefab for player values; `headerPrefab` replaces it when a cell is built for the
    /// header.
    /// </summary>
    public GameObject statPrefab;
    public GameObject headerPrefab;
    public GameObject stampTextPrefab;
    /// <summary>
    /// Stamp prefabs; `BonusStamp` picks the positive one when the amount is above zero and the
    /// negative one otherwise.
    /// </summary>
    public GameObject positiveMedalPrefab;
    public GameObject negativeMedalPrefab;
    public GameObject placeMedalPrefab;
    /// <summary>
    /// Prefab for the winner-must-win, tiebreak and match-point stamps placed beside a match score.
    /// </summary>
    public GameObject conditionStamp;
    public LocalizedTerm winnerMustWinText;
    public LocalizedTerm matchPointText;
    public LocalizedTerm tiebreakText;

    public LocalizedTerm statsText;
    public LocalizedTerm changeSettingsText;
    public LocalizedTerm toggleScoreboardText;
    public LocalizedTerm replayLevelText;

    /// <summary>
    /// Base table width in canvas units. `SetWidth` offsets each horizontal layout group by the
    /// difference from it, and `Update` eases the width toward `targetWidth` from here.
    /// </summary>
    private const float DEFAULT_WIDTH = 1520f;
    /// <summary>
    /// Indexed by finishing rank in `PlaceStamp`, so it needs at least three sprites, for ranks 0
    /// to 2.
    /// </summary>
    public Sprite[] rankMedalSprites;
    public PointTypeSprite[] pointsSprites;
    /// <summary>
    /// Lookup built in `Awake` from `pointsSprites`; `Dictionary.Add` throws if two entries share a
    /// `PointsType`.
    /// </summary>
    Dictionary<PointsType, PointTypeSprite.PointsSpritePair> pointsSpritesDict;
    /// <summary>
    /// Coin denominations shown when a coin bonus total is split into 1000, 100 and 10 stamps; the
    /// `badCoin` sprites play the same role for coin penalties.
    /// </summary>
    public Sprite coin10;
    public Sprite coin100;
    public Sprite coin1000;
    public Sprite badCoin10;
    public Sprite badCoin100;
    public Sprite badCoin1000;

    /// <summary>
    /// Parent of the header, the player rows and `buttonsRow`. `Create` reads slot positions from
    /// its children by sibling index, so the order of these children matters.
    /// </summary>
    public RectTransform playerParent;
    public RectTransform background;
    /// <summary>
    /// Kept across rebuilds: `Awake` destroys every other child of `playerParent` but skips this
    /// one.
    /// </summary>
    public RectTransform buttonsRow;

    [HideInInspector]
    public CanvasZoomer zoomer;
    [HideInInspector]
    public Canvas canvas;

    /// <summary>
    /// Tint given to the header row in place of a player colour.
    /// </summary>
    public Color headerBackgroundColor;

    /// <summary>
    /// Row transforms indexed by position in `GameController.instance.playersEnabled`, not by rank.
    /// </summary>
    private RectTransform[] players;
    /// <summary>
    /// Row slot positions in rank order: entry 0 is the top slot under the header. Captured once in
    /// `Create` after the layout pass.
    /// </summary>
    private Vector3[] positions;

    private RectTransform header;
    /// <summary>
    /// Each of these arrays is sized to the player count in `Create` and indexed by player index.
    /// </summary>
    private Text[] roundScores;
    private Text[] matchScores;
    private Text[] matchScoresDuplicated;
    private Text[] medalPositions;
    /// <summary>
    /// Every cell `Text` in a player's row, in column order: stat cells, then the medal, round
    /// score and match score cells.
    /// </summary>
    private List<Text>[] cells;
    private List<Text> headerCellList;
    private Text[] places;
    private Text[] ordinals;
    private ParticleSystem[] particles;
    /// <summary>
    /// The star stream for each row; `Create` reparents it under the match score text, and it emits
    /// while that score is counting.
    /// </summary>
    private ParticleSystem[] scoreParticleSystem;
    /// <summary>
    /// Place medal for ranks 0 to 2 only; it stays null for lower ranks.
    /// </summary>
    private Transform[] medals;
    /// <summary>
    /// Every bonus or penalty stamp created for a player this round, so `DisplayNewRanks` can pull
    /// them back off the always-on-top canvas.
    /// </summary>
    private List<Transform>[] stamps;

    /// <summary>
    /// Seconds, in real time, that `DisplayNewRanksCoroutine` takes to slide rows to their new
    /// slots.
    /// </summary>
    public float swapDuration = 1f;
    /// <summary>
    /// `swapY` eases the vertical move; `swapX` scales a sideways sway that grows with the vertical
    /// distance travelled.
    /// </summary>
    public AnimationCurve swapY;
    public AnimationCurve swapX;

    [System.Serializable]
    public class StatListItem
    {
        public string statName;
    }

    /// <summary>
    /// Cleared in `GenerateStatsObjs`; the column headings come from the ranker stats instead.
    /// </summary>
    private List<StatListItem> statsObjs = new List<StatListItem>();

    /// <summary>
    /// Created by `SetButtons` each time it rebuilds the status bar, so these references change
    /// whenever it runs.
    /// </summary>
    private StatusBarButton buttonSkip;
    private StatusBarButton buttonQuit;
    private StatusBarButton buttonSettings;
    private StatusBarButton buttonReplay;

    /// <summary>
    /// False until `SetButtons` has created the skip button. Every animation checks this each frame
    /// to jump straight to its final state.
    /// </summary>
    private bool SkipIsPressed
    {
        get
        {
            if (buttonSkip == null)
                return false;
            return buttonSkip.IsPressed;
        }
    }

    /// <summary>
    /// Registers the singleton, builds the sprite lookup, clears leftover rows from the scene,
    /// hides the canvas and resets the per-player sound flags.
    /// </summary>
    void Awake()
    {
        instance = this;

        allSpriteRenderers = new List<SpriteRenderer>();

        pointsSpritesDict = new Dictionary<PointsType, PointTypeSprite.PointsSpritePair>();
        for (int i = 0; i < pointsSprites.Length; i++)
            pointsSpritesDict.Add(pointsSprites[i].type, pointsSprites[i].sprites);

        int childCount = playerParent.childCount;
        // Walks from the last child down so that each index still refers to a child not yet
        // visited.
        for (int i = childCount - 1; i >= 0; i--)
        {
            Transform child = playerParent.GetChild(i);
            if (child == buttonsRow)
                continue;
            Destroy(child.gameObject);
        }

        canvas = GetComponent<Canvas>();
        zoomer = GetComponent<CanvasZoomer>();
        // The zoomer is initialised here because `Create` and `Hide` open and close through it
        // later.
        zoomer.Init();

        // The scoreboard starts hidden; `Update` only shows it again through the toggle action.
        canvas.enabled = false;

        // One flag per player index; `BonusStamp` sets a player's flag after its first stamp sound
        // so later stamps stay silent until `ShowRoundScores` resets the array.
        PlayedPenalty = new bool[8];
    }

    /// <summary>
    /// Zeroes the hold progress of the quit, settings and replay buttons. `Update` calls this on
    /// every frame the buttons shouldn't act, so a hold can't build up in the background.
    /// </summary>
    private void ResetHolds()
    {
        if (buttonSettings)
            buttonSettings.holdValue = 0;
        if (buttonReplay)
            buttonReplay.holdValue = 0;
        if (buttonQuit)
            buttonQuit.holdValue = 0;
    }

    /// <summary>
    /// Runs a fixed order of gates: skip input, game state, width easing, animation state,
    /// scoreboard toggle, visibility, and only then the menu buttons.
    /// </summary>
    void Update()
    {
        // Holding skip at any time ends the animation phase and marks this round's bonuses as
        // skipped, which silences the medal and stamp sounds.
        if (SkipIsPressed)
        {
            animationOver = true;
            SkippedBonuses = true;
        }

        // Outside the round-scores state none of the logic below runs, and held buttons are reset.
        if (GameController.instance.state != GameController.State.RoundScores)
        {
            ResetHolds();
            return;
        }

        if (canvas.enabled || !animationOver)
            GameController.instance.Blur = true;

        // Eases width only upward at 500 units per real second, snapping to the target on
        // overshoot. Example: 1520 to 1770 takes about 0.5 s. `ApplyMatchConditions` waits on this
        // loop.
        if (!Mathf.Approximately(w, targetWidth))
        {
            float lerpSpeed = 500f;
            w += lerpSpeed * Time.unscaledDeltaTime;
            SetWidth(w);
            if (w > targetWidth)
            {
                SetWidth(targetWidth);
            }
        }

        // While animations are still running, the toggle and menu buttons are ignored.
        if (!animationOver)
        {
            ResetHolds();
            return;
        }

        // Toggling the scoreboard flips canvas visibility, blur and every tracked sprite renderer
        // together. It then rebuilds the status bar with the last skip label, which `SetButtons`
        // reduces to the toggle alone when the canvas is hidden.
        if (Platform.MenuActionSet.ToggleScoreboard.WasPressed)
        {
            canvas.enabled = !canvas.enabled;
            GameController.instance.Blur = canvas.enabled;
            for (int i = 0; i < allSpriteRenderers.Count; i++)
            {
                allSpriteRenderers[i].enabled = canvas.enabled;
            }

            SetButtons(lastSkipTerm, false);
        }

        // With the scoreboard hidden, the menu buttons below stay inert.
        if (!canvas.enabled)
        {
            ResetHolds();
            return;
        }

        if (buttonSettings && buttonSettings.WasPressed)
        {
            // Set before opening options so the game counts down when play resumes from the
            // mid-game menu.
            GameController.instance.startCountdownOnResume = true;
            GameController.instance.GoToOptionsMidGame(GameModifierRow.Changable.BetweenRounds);
        }

        if (buttonQuit && buttonQuit.WasPressed)
            GameController.instance.QuitMatch();
        if (buttonReplay && buttonReplay.WasPressed)
            GameController.instance.ReplayLevel();
    }

    /// <summary>
    /// Clones each match score text onto the always-on-top canvas so the counting number draws
    /// above rows, medals and stamps; `LateUpdate` keeps each clone matched to its source.
    /// </summary>
    private void DuplicateMatchScoresText()
    {
        matchScoresDuplicated = new Text[matchScores.Length];
        for (int i = 0; i < matchScores.Length; i++)
        {
            GameObject go = Instantiate(matchScores[i].gameObject);
            matchScoresDuplicated[i] = go.GetComponentInChildren<Text>();
            // The clone comes from `Instantiate` with no parent, so attaching it here is what puts
            // it into the UI.
            UIUtils.AddToAlwaysOnTopCanvas(matchScoresDuplicated[i].transform);
        }
    }

    /// <summary>
    /// Destroys the clones but keeps the array. Unity's null check on destroyed objects makes
    /// `LateUpdate` skip the stale entries.
    /// </summary>
    private void DestroyDuplicateMatchScoresText()
    {
        if (matchScoresDuplicated != null)
        {
            for (int i = 0; i < matchScoresDuplicated.Length; i++)
            {
                if (matchScoresDuplicated[i] != null)
                {
                    Destroy(matchScoresDuplicated[i].gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Copies position, scale and text from each real match score to its clone every frame while
    /// clones exist.
    /// </summary>
    void LateUpdate()
    {
        if (matchScoresDuplicated != null)
        {
            for (int i = 0; i < matchScoresDuplicated.Length; i++)
            {
                if (matchScoresDuplicated[i] != null && matchScores[i] != null)
                {
                    matchScoresDuplicated[i].transform.position = matchScores[i].transform.position;
                    matchScoresDuplicated[i].transform.localScale = matchScores[i].transform.localScale;
                    matchScoresDuplicated[i].text = matchScores[i].text;
                    continue;
                }
            }
        }
    }

    /// <summary>
    /// Coroutine that rebuilds the table. It makes a fresh vertical layout, builds header and rows
    /// in player-index order, and orders siblings by total score rank. Next it waits a frame so the
    /// layout can place them, then records the slot positions, removes the layout components and
    /// pins every row at its rank slot with a fixed height. It finishes with the skip-only status
    /// bar.
    /// </summary>
    public IEnumerator Create(bool instant = false)
    {
        animationOver = false;

        // Recreated on every build; `PlaceScoresInRows` reads its selected modifier to decide
        // whether totals may go below zero.
        negativeScoreRow = new TypedGameModifierRow<WorldModifierAllowNegativeScore>();

        vGroup = playerParent.gameObject.GetComponent<VerticalLayoutGroup>();
        if (vGroup != null)
        {
            // `DestroyImmediate` clears the old group at once so `AddComponent` can add a new one
            // on the same object in the same frame.
            DestroyImmediate(vGroup);
        }
        vGroup = playerParent.gameObject.AddComponent<VerticalLayoutGroup>();
        vGroup.spacing = verticalSpacing;
        vGroup.childAlignment = TextAnchor.MiddleCenter;
        vGroup.childForceExpandHeight = false;
        vGroup.childForceExpandWidth = true;

        if (hGroups == null)
            hGroups = new List<HorizontalLayoutGroup>();
        hGroups.Clear();

        allSpriteRenderers.Clear();

        if (buttonSkip)
            buttonSkip.SetTitle(holdToSkipText);

        if (buttonSettings)
            buttonSettings.Visible = GameController.instance.state == GameController.State.RoundScores;

        // Opens the canvas through the zoomer; `instant` is passed straight through.
        zoomer.Open(instant);

        // Drops the previous round's rows and header before new ones are built.
        if (players != null)
            for (int i = 0; i < players.Length; i++)
                Destroy(players[i].gameObject);

        if (header != null)
            Destroy(header.gameObject);

        // Must run before `CreateHeader` and `CreatePlayer`, because both size their stat columns
        // from `headings`.
        GenerateStatsObjs();

        header = CreateHeader();
        // The header's horizontal group goes into `hGroups` first; each row's group follows, in
        // player-index order.
        hGroups.Add(header.GetComponentInChildren<HorizontalLayoutGroup>());

        int numPlayers = GameController.instance.playersEnabled.Length;

        players = new RectTransform[numPlayers];
        medalPositions = new Text[numPlayers];
        roundScores    = new Text[numPlayers];
        matchScores    = new Text[numPlayers];
        places         = new Text[numPlayers];
        ordinals       = new Text[numPlayers];
        particles      = new ParticleSystem[numPlayers];
        scoreParticleSystem = new ParticleSystem[numPlayers];

        medals         = new Transform[numPlayers];
        stamps         = new List<Transform>[numPlayers];
        cells          = new List<Text>[numPlayers];
        scoreDisp      = new int[numPlayers];
        roundScoreDisp = new int[numPlayers];
        // `scoreDisp` and `targetScoreDisp` start at each player's current score in
        // `CreatePlayerStats`, so the first count only animates the round's change.
        targetScoreDisp = new int[numPlayers];

        for (int i = 0; i < numPlayers; i++)
        {
            cells[i] = new List<Text>();
            // Copied into a local before it is passed to `CreatePlayer`.
            int index = i;

            players[i] = CreatePlayer(index);
            places[i] = players[i].Find("Place").GetComponent<Text>();
            ordinals[i] = players[i].Find("Ordinal Indicator").GetComponent<Text>();
            stamps[i] = new List<Transform>();

            hGroups.Add(players[i].GetComponentInChildren<HorizontalLayoutGroup>());
        }

        CheckCells();

        int[] indices = ScoreController.instance.GetTotalScoreRanks();

        // `indices[i]` is the player at total-score rank i. Walking from last rank to first and
        // moving each row to the front leaves rank 0 first. Example: indices {2,0,1} gives sibling
        // order 2, 0, 1.
        for (int i = indices.Length - 1; i >= 0; i--)
        {
            players[indices[i]].SetAsFirstSibling();
        }

        // The header goes in front of all rows so it sits in the top slot.
        header.SetAsFirstSibling();

        if (buttonsRow)
        {
            buttonsRow.SetAsLastSibling();
            // The buttons row is hidden when all eight player slots are in use.
            buttonsRow.gameObject.SetActive(players.Length < 8);
        }

        // Waits for the vertical layout to position the children before their positions are read.
        yield return new WaitForEndOfFrame();

        {
            positions = new Vector3[numPlayers];
            var headerPos = header.transform.localPosition;
            var buttonsPos = buttonsRow ? buttonsRow.transform.localPosition : Vector3.zero;

            // Counts the rows by leaving out the header and the buttons row; `i + 1` skips the
            // header, so `positions[i]` is the slot for rank i. Rows are scaled to zero here so
            // `RowEnterCoroutine` can grow them in.
            for (int i = 0; i < playerParent.childCount - (buttonsRow ? 2 : 1); i++)
            {
                positions[i] = playerParent.GetChild(i + 1).localPosition;
                players[i].transform.localScale = Vector2.zero;
                var layout = players[i].GetComponent<LayoutElement>();
                float prefHeight = layout.preferredHeight;   // cache height from here
                // Removing the layout element stops it from driving the row's size once manual
                // positioning starts.
                DestroyImmediate(players[i].GetComponent<LayoutElement>());

                // The star stream now follows the match score text at a tenth of its scale, so
                // emission appears at the number while it counts.
                scoreParticleSystem[i].transform.SetParent(matchScores[i].transform, true);
                scoreParticleSystem[i].transform.localPosition = Vector3.zero;
                scoreParticleSystem[i].transform.localScale = Vector3.one * 0.1f;

            }

            yield return new WaitForEndOfFrame();

            // `Destroy` only takes effect at the end of the frame, which is why another frame
            // passes before positions are set by hand.
            Destroy(vGroup);

            yield return new WaitForEndOfFrame();

            // Puts the header and buttons back at the positions the layout gave them, now that
            // nothing drives them.
            header.transform.localPosition = headerPos;
            if (buttonsRow)
                buttonsRow.transform.localPosition = buttonsPos;

            (header.transform as RectTransform).sizeDelta = new Vector2((header.transform as RectTransform).sizeDelta.x, 96);
            if (buttonsRow)
                (buttonsRow.transform as RectTransform).sizeDelta = new Vector2((buttonsRow.transform as RectTransform).sizeDelta.x, 64);

            for (int i = 0; i < players.Length; i++)
            {
                // Moves the row of the player at rank i into slot i.
                players[indices[i]].transform.localPosition = positions[i];
                Vector2 sizeDelta = players[indices[i]].sizeDelta;
                sizeDelta.y = 96;
                players[indices[i]].sizeDelta = sizeDelta;
            }

            GameTips.instance.LoadTip(tipsText, tipsImage);

            // The width is applied and the target matches it, so `Update` has no easing to do
            // until something raises `targetWidth`.
            SetWidth(DEFAULT_WIDTH);
            targetWidth = DEFAULT_WIDTH;


            // `inSkipMenu` true builds only the hold-to-skip action.
            SetButtons(holdToSkipText, true);

            // Moving the buttons row to the front draws it first, under the rows. Later code also
            // raises rows with `SetAsLastSibling` so they draw on top.
            if (buttonsRow)
                buttonsRow.SetAsFirstSibling();
        }
    }

    /// <summary>
    /// Fills `headings` from the ranker's stats, leaving out the last one; the header and each row
    /// build one stat column per entry.
    /// </summary>
    private void GenerateStatsObjs()
    {
        statsObjs.Clear();

        headings = new string[ScoreController.instance.ranker.rankingStats().Count - 1];
        for (int i = 0; i < ScoreController.instance.ranker.rankingStats().Count - 1; i++)
        {
            headings[i] = ScoreController.instance.ranker.rankingStats()[i].GetHeading();
        }
    }

    /// <summary>
    /// Closes the scoreboard through the zoomer without its sound, then waits one frame.
    /// </summary>
    public IEnumerator Hide()
    {
        zoomer.Close(false, playSound: false);
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Turns a player-row prefab into the header. It removes the avatar and the place texts and
    /// adds one heading cell per stat. Three fixed cells follow, over the medal, round-score and
    /// match-score columns, which keeps the header's columns lined up with `CreatePlayerStats`.
    /// </summary>
    private RectTransform CreateHeader()
    {
        headerCellList = new List<Text>();

        GameObject go = Instantiate(playerPrefab);
        RectTransform rt = go.GetComponent<RectTransform>();
        rt.SetParent(playerParent, false);

        Image image = go.GetComponent<Image>();
        image.color = headerBackgroundColor;

        AvatarImage image2 = go.GetComponentInChildren<AvatarImage>();
        Destroy(image2.gameObject);

        // Only the `Text` components are destroyed; the `Place` and `Ordinal Indicator` objects
        // stay in the row.
        Destroy(rt.Find("Place").GetComponent<Text>());
        Destroy(rt.Find("Ordinal Indicator").GetComponent<Text>());

        RectTransform stats = rt.Find("Stats") as RectTransform;

        for (int i = 0; i < headings.Length; i++)
        {
            headerCellList.Add(CreateStatValue(-1, i, stats, true));
        }
        headerCellList.Add(CreateStatHardCodeStatValue(string.Empty, stats, true));
        // Each space in the localized label becomes a line break and the text is upper-cased, so a
        // two-word label fills two lines of the narrow column.
        headerCellList.Add(CreateStatHardCodeStatValue(roundScoresText.ToString().Replace(" ", "\n").ToUpper(), stats, true));
        headerCellList.Add(CreateStatHardCodeStatValue(matchScoresText.ToString().Replace(" ", "\n").ToUpper(), stats, true));

        return rt;
    }

    /// <summary>
    /// Builds one player's row. The background and explosion colours come from the player's number,
    /// while the avatar, particle arrays and stat cells use the player's index in `playersEnabled`.
    /// </summary>
    private RectTransform CreatePlayer(int playerIndex)
    {
        PlayerObj player = GameController.instance.playersEnabled[playerIndex];
        int playerNumber = player.playerNumber;

        GameObject go = Instantiate(playerPrefab);
        RectTransform rt = go.GetComponent<RectTransform>();
        rt.SetParent(playerParent, false);

        Image image = go.GetComponent<Image>();
        Color colour = Globals.instance.playerColours[playerNumber];
        image.color = colour;

        AvatarImage avatar = go.GetComponentInChildren<AvatarImage>();
        avatar.SetUserIndex(playerIndex);

        ParticleSystem ps = rt.Find("ScoreboardStarExplosion").gameObject.GetComponentInChildren<ParticleSystem>();
        ps.startColor = Globals.instance.playerColours[playerNumber];
        // Played by `RowEnterCoroutine` a quarter of a second after the row finishes entering.
        particles[playerIndex] = ps;

        ps = rt.Find("StarStream").gameObject.GetComponentInChildren<ParticleSystem>();
        scoreParticleSystem[playerIndex] = ps;

        CreatePlayerStats(rt.Find("Stats") as RectTransform, playerIndex);

        return rt;
    }


    /// <summary>
    /// Adds the player's cells in header column order: one per stat heading, then the medal cell,
    /// the round score and the match score.
    /// </summary>
    private void CreatePlayerStats(RectTransform parent, int playerIndex)
    {
        PlayerObj player = GameController.instance.playersEnabled[playerIndex];
        int playerNumber = player.playerNumber;

        for (int i = 0; i < headings.Length; i++)
        {
            cells[playerIndex].Add(CreateStatValue(playerIndex, i, parent));
        }

        medalPositions[playerIndex] = CreateStatHardCodeStatValue(string.Empty, parent);
        roundScores[playerIndex] = CreateStatHardCodeStatValue(string.Empty, parent);
        // The match score starts at the player's score from before this round is added.
        matchScores[playerIndex] = CreateStatHardCodeStatValue(player.score, parent);

        scoreDisp[playerIndex] = player.score;
        targetScoreDisp[playerIndex] = player.score;

        cells[playerIndex].Add(medalPositions[playerIndex]);

        cells[playerIndex].Add(roundScores[playerIndex]);
        cells[playerIndex].Add(matchScores[playerIndex]);

        // The round-score cell starts fully transparent; `AnimateRoundText` fades it in.
        Color col = roundScores[playerIndex].color;
        col.a = 0f;
        roundScores[playerIndex].color = col;
    }

    /// <summary>
    /// Builds one stat cell. For the header it shows the upper-cased heading, with spaces turned
    /// into line breaks only when the language is English. For a player it shows the ranker stat
    /// formatted for that player index.
    /// </summary>
    private Text CreateStatValue(int playerIndex, int statNumber, RectTransform parent, bool header = false)
    {
        GameObject go = Instantiate(header ? headerPrefab : statPrefab);

        RectTransform rt = go.GetComponent<RectTransform>();
        rt.SetParent(parent, false);

        Text text = go.GetComponentInChildren<Text>();
        var rankerStats = ScoreController.instance.ranker.rankingStats();
        if (header)
        {
            text.text = rankerStats[statNumber].GetHeading().ToUpper();
            if (Localization.instance.CurrentLanguage == Language.English)
                text.text = text.text.Replace(" ", "\n");
        }
        else
        {
            PlayerObj player = GameController.instance.playersEnabled[playerIndex];
            int playerNumber = player.playerNumber;
            text.text = rankerStats[statNumber].Formatted(playerIndex);
        }

        return text;
    }

    /// <summary>
    /// Converts the number to text and builds the same plain cell as the string overload.
    /// </summary>
    private Text CreateStatHardCodeStatValue(int value, RectTransform parent, bool header = false)
    {
        return CreateStatHardCodeStatValue(value.ToString(), parent, header);
    }

    /// <summary>
    /// Builds a cell with fixed text rather than a ranker stat; it is used for the blank, round and
    /// match columns.
    /// </summary>
    private Text CreateStatHardCodeStatValue(string value, RectTransform parent, bool header = false)
    {
        GameObject go = Instantiate(header ? headerPrefab : statPrefab);

        RectTransform rt = go.GetComponent<RectTransform>();
        rt.SetParent(parent, false);

        Text text = go.GetComponentInChildren<Text>();
        text.text = value;

        return text;
    }

    /// <summary>
    /// Resets the per-round flags for skipping and stamp sounds, then brings the rows in.
    /// </summary>
    public IEnumerator ShowRoundScores()
    {
        yield return new WaitForSeconds(0.1f);

        SkippedBonuses = false;
        PlayedPenalty = new bool[8];

        yield return StartCoroutine(DisplayRoundRankings());
    }

    /// <summary>
    /// Brings rows in ordered by total score rank. Each row waits for the one before it unless skip
    /// is held, in which case the rest start at once.
    /// </summary>
    public IEnumerator DisplayRoundRankings()
    {
        int[] playerAtTotalScoreRank = ScoreController.instance.GetTotalScoreRanks();
        for (int i = 0; i < playerAtTotalScoreRank.Length; i++)
        {
            int playerIndex = playerAtTotalScoreRank[i];

            PlayerObj player = GameController.instance.playersEnabled[playerIndex];
            int playerNumber = player.playerNumber;

            if (playerIndex >= players.Length || playerIndex < 0)
                continue;

            // update scores
            RectTransform row = players[playerIndex];
            row.gameObject.SetActive(true);

            if (SkipIsPressed)
                StartCoroutine(RowEnterCoroutine(playerIndex));
            else
                yield return StartCoroutine(RowEnterCoroutine(playerIndex));
        }

    }

    /// <summary>
    /// Main round animation. Place medals or rank numbers go down from last rank to first, and
    /// round scores slide in. Totals count up and rows re-sort. Each bonus type then stamps in
    /// waves, totals count and re-sort again, and each penalty type stamps in waves.
    /// </summary>
    public IEnumerator PlaceRoundScoresInRows()
    {
        // Four 0.1 s steps instead of one wait, so holding skip partway cuts the rest short.
        for (int i = 0; i < 4; i++)
        {
            if (!SkipIsPressed)
                yield return new WaitForSeconds(0.1f);
        }

        // Walks from last rank to first so first place gets its medal last.
        for (int i = ScoreController.instance.playerIndexAtRank.Length - 1; i >= 0; i--)
        {
            int rank = i;

            int playerIndex = ScoreController.instance.playerIndexAtRank[rank];

            PlayerObj player = GameController.instance.playersEnabled[playerIndex];

            int playerNumber = player.playerNumber;
            // Sets the round-score cell to the points from finishing position, which later bonuses
            // and penalties add onto.
            yield return StartCoroutine(PlaceStamp(playerIndex, rank, player.pointsLastRound));
        }

        for (int i = 0; i < players.Length; i++)
        {
            // All round-score texts animate at the same time, without waiting.
            StartCoroutine(AnimateRoundText(i));
        }

        for (int i = 0; i < 4; i++)
        {
            if (!SkipIsPressed)
                yield return new WaitForSeconds(0.1f);
        }

        // add the round score to the disaply score
        for (int i = 0; i < players.Length; i++)
        {
            int rs = roundScoreDisp[i];
            // Example: score 10 and 3 round points give a target of 13; the count below animates
            // 10 to 13.
            targetScoreDisp[i] = GameController.instance.playersEnabled[i].score + rs;
        }
        yield return StartCoroutine(PlaceScoresInRows());

        yield return StartCoroutine(UpdateTotalScoresAndShowPositions());

        // do positive bonuses first
        PointsType[] bonusTypes = (PointsType[])System.Enum.GetValues(typeof(PointsType));
        for (int i = 0; i < bonusTypes.Length; i++)
        {
            bool appliedBonusForThisType = false;

            // generate coins if you have enough
            for (int p = 0; p < players.Length; p++)
            {
                PlayerObj player = GameController.instance.playersEnabled[p];
                if (player.bonusLastRound.ContainsKey(bonusTypes[i]))
                {

                    List<Points> bonuses = player.bonusLastRound[bonusTypes[i]];
                    int totalValue = 0;
                    for (int pn = 0; pn < bonuses.Count; pn++)
                    {
                        totalValue += bonuses[pn].amount;
                    }

                    int thousands = 0;
                    int hundreds = 0;
                    int tens = 0;
                    int leftover = bonuses.Count;
                    // Coin bonuses are replaced in the player's own list by denomination stamps.
                    // Example: a total of 1234 becomes one 1000, two 100, three 10 and four 1
                    // stamps, ten in all. Other types keep one stamp per entry.
                    if (bonusTypes[i] == PointsType.Coin)
                    {

                        thousands = totalValue / 1000;
                        hundreds = (totalValue % 1000) / 100;
                        tens = (totalValue % 100) / 10;
                        leftover = totalValue % 10;

                        bonuses.Clear();

                        for (int a = 0; a < thousands; a++)
                        {
                            bonuses.Add(new Points() { amount = 1000, type = PointsType.Coin, overrideSprite = coin1000 });
                        }
                        for (int a = 0; a < hundreds; a++)
                        {
                            bonuses.Add(new Points() { amount = 100, type = PointsType.Coin, overrideSprite = coin100 });
                        }
                        for (int a = 0; a < tens; a++)
                        {
                            bonuses.Add(new Points() { amount = 10, type = PointsType.Coin, overrideSprite = coin10 });
                        }
                        for (int a = 0; a < leftover; a++)
                        {
                            bonuses.Add(new Points() { amount = 1, type = PointsType.Coin });
                        }
                    }
                }
            }


            // The longest list decides how many waves this type needs.
            int maxBonuses = 0;
            for (int p = 0; p < players.Length; p++)
            {
                PlayerObj player = GameController.instance.playersEnabled[p];
                if (player.bonusLastRound.ContainsKey(bonusTypes[i]))
                {
                    List<Points> bonuses = player.bonusLastRound[bonusTypes[i]];
                    maxBonuses = Mathf.Max(bonuses.Count, maxBonuses);
                }
            }

            // Wave e stamps each player's e-th entry together, with 0.1 s between waves unless
            // skip is held.
            for (int e = 0; e < maxBonuses; e++)
            {

                for (int p = 0; p < players.Length; p++)
                {
                    PlayerObj player = GameController.instance.playersEnabled[p];
                    if (player.bonusLastRound.ContainsKey(bonusTypes[i]))
                    {

                        List<Points> bonuses = player.bonusLastRound[bonusTypes[i]];
                        if (e < bonuses.Count)
                        {
                            Points bonus = bonuses[e];

                            StartCoroutine(instance.BonusStamp(p, bonus, bonuses.Count > 1));

                            // A zero amount adds no points, and the stamp coroutine exits early
                            // for it.
                            if (bonus.amount != 0)
                            {
                                SetRoundScoreValue(p, roundScoreDisp[p] + bonus.amount);
                                appliedBonusForThisType = true;
                            }
                        }
                    }
                }

                if (!SkipIsPressed)
                    yield return new WaitForSeconds(0.1f);
            }

            // wait a while
            if (appliedBonusForThisType)
            {
                // Pauses 0.3 s after a type that added points, measured in unscaled time and cut
                // short by skip.
                float waitTime = 0.3f;
                float startTime = Time.unscaledTime;

                while ((Time.unscaledTime - startTime) <= waitTime)
                {
                    if (SkipIsPressed)
                        break;
                    yield return new WaitForEndOfFrame();
                }
            }
        }

        // add the round score to the display score
        for (int i = 0; i < players.Length; i++)
        {
            int rs = roundScoreDisp[i];
            // Adds the bonuses on top of the first count. Example: 13 shown with round points
            // raised from 3 to 5 gives a target of 15, so only 13 to 15 animates.
            targetScoreDisp[i] = GameController.instance.playersEnabled[i].score + rs;
        }
        yield return StartCoroutine(PlaceScoresInRows());

        yield return StartCoroutine(UpdateTotalScoresAndShowPositions());

        // do penalties
        PointsType[] penaltyTypes = (PointsType[])System.Enum.GetValues(typeof(PointsType));
        // Penalties follow the same wave scheme, split into negative denominations for coins.
        for (int i = 0; i < penaltyTypes.Length; i++)
        {
            bool appliedPeanltyForThisType = false;

            // generate coins if you have enough
            for (int p = 0; p < players.Length; p++)
            {
                PlayerObj player = GameController.instance.playersEnabled[p];
                if (player.penaltiesLastRound.ContainsKey(penaltyTypes[i]))
                {

                    List<Points> penalties = player.penaltiesLastRound[penaltyTypes[i]];
                    int totalValue = 0;
                    for (int pn = 0; pn < penalties.Count; pn++)
                    {
                        // Sums absolute values so negative entries add up before splitting.
                        // Example: -5 and -20 give 25, which becomes two -10 stamps and five -1
                        // stamps.
                        totalValue += Mathf.Abs(penalties[pn].amount);
                    }

                    int thousands = 0;
                    int hundreds = 0;
                    int tens = 0;
                    int leftover = penalties.Count;
                    if (penaltyTypes[i] == PointsType.Coin)
                    {

                        thousands = totalValue / 1000;
                        hundreds = (totalValue % 1000) / 100;
                        tens = (totalValue % 100) / 10;
                        leftover = totalValue % 10;

                        penalties.Clear();

                        for (int a = 0; a < thousands; a++)
                        {
                            penalties.Add(new Points() { amount = -1000, type = PointsType.Coin, overrideSprite = badCoin1000 });
                        }
                        for (int a = 0; a < hundreds; a++)
                        {
                            penalties.Add(new Points() { amount = -100, type = PointsType.Coin, overrideSprite = badCoin100 });
                        }
                        for (int a = 0; a < tens; a++)
                        {
                            penalties.Add(new Points() { amount = -10, type = PointsType.Coin, overrideSprite = badCoin10 });
                        }
                        for (int a = 0; a < leftover; a++)
                        {
                            penalties.Add(new Points() { amount = -1, type = PointsType.Coin });
                        }
                    }
                }
            }


            int maxPenalties = 0;
            for (int p = 0; p < players.Length; p++)
            {
                PlayerObj player = GameController.instance.playersEnabled[p];
                if (player.penaltiesLastRound.ContainsKey(penaltyTypes[i]))
                {
                    List<Points> penalties = player.penaltiesLastRound[penaltyTypes[i]];
                    maxPenalties = Mathf.Max(penalties.Count, maxPenalties);
                }
            }

            for (int e = 0; e < maxPenalties; e++)
            {
                for (int p = 0; p < players.Length; p++)
                {
                    PlayerObj player = GameController.instance.playersEnabled[p];
                    if (player.penaltiesLastRound.ContainsKey(penaltyTypes[i]))
                    {
                        List<Points> penalties = player.penaltiesLastRound[penaltyTypes[i]];
                        if (e < penalties.Count)
                        {
                            Points penalty = penalties[e];

                            StartCoroutine(instance.BonusStamp(p, penalty, penalties.Count > 1));
                            // Unlike bonuses, every penalty entry is added and marks the type as
                            // applied, even one of zero.
                            SetRoundScoreValue(p, roundScoreDisp[p] + penalty.amount);
                            appliedPeanltyForThisType = true;
                        }
                    }
                }

                if (!SkipIsPressed)
                    yield return new WaitForSeconds(0.1f);
            }

            // wait a while
            if (appliedPeanltyForThisType)
            {
                // Penalties pause slightly longer than bonuses, 0.5 s.
                float waitTime = 0.5f;
                float startTime = Time.unscaledTime;

                while ((Time.unscaledTime - startTime) <= waitTime)
                {
                    if (SkipIsPressed)
                        break;
                    yield return new WaitForEndOfFrame();
                }
            }
        }

        for (int i = 0; i < players.Length; i++)
        {
            // Leaves each target at score plus final round points; this method runs no further
            // count.
            targetScoreDisp[i] = GameController.instance.playersEnabled[i].score + roundScoreDisp[i];
        }
    }

    /// <summary>
    /// Ranks players by displayed total with an in-place exchange sort, highest first. Each row's
    /// destination is the slot for its new rank, and the rows then animate there.
    /// </summary>
    public IEnumerator DisplayNewRanks()
    {
        int[] tempIndices = new int[GameController.instance.numPlayers];

        for (int i = 0; i < tempIndices.Length; i++)
        {
            tempIndices[i] = i;
        }

        for (int i = 0; i < tempIndices.Length; i++)
        {
            for (int j = i + 1; j < tempIndices.Length; j++)
            {
                if (this.scoreDisp[tempIndices[i]] < this.scoreDisp[tempIndices[j]])
                {
                    int tInt = tempIndices[i];
                    tempIndices[i] = tempIndices[j];
                    tempIndices[j] = tInt;
                }
            }
        }

        // Both arrays are indexed by player index; `newPositions` holds the slot that player's new
        // rank maps to.
        Vector3[] newPositions = new Vector3[GameController.instance.numPlayers];
        Vector3[] oldPositions = new Vector3[GameController.instance.numPlayers];

        for (int i = 0; i < GameController.instance.numPlayers; i++)
        {
            int rank = i;
            int playerIndex = tempIndices[rank];

            PlayerObj player = GameController.instance.playersEnabled[playerIndex];

            int playerNumber = player.playerNumber;
            if (playerIndex >= players.Length || playerIndex < 0)
                continue;

            // update scores
            RectTransform row = players[playerIndex];

            oldPositions[playerIndex] = row.transform.localPosition;
            newPositions[playerIndex] = positions[i];
            // Rows are inserted at sibling index 1 in rank order, so the top-ranked row ends up
            // last among them and draws above lower rows while they cross.
            row.SetSiblingIndex(1);


            // Medals and stamps come off the always-on-top canvas so they travel with their rows.
            UIUtils.RemoveFromAlwaysOnTopCanvas(medals[playerIndex]);
            for (int s = 0; s < stamps[playerIndex].Count; s++)
            {
                UIUtils.RemoveFromAlwaysOnTopCanvas(stamps[playerIndex][s]);
            }
        }

        yield return StartCoroutine(DisplayNewRanksCoroutine(newPositions, oldPositions));
    }

    /// <summary>
    /// Moves every row from old to new position in real time over `swapDuration`. Vertical motion
    /// follows `swapY`; sideways sway is `swapX(t)` times a quarter of the vertical distance.
    /// Example: a row moving 200 units sways up to 50 times the curve's peak. Holding skip applies
    /// t = 1 and stops.
    /// </summary>
    private IEnumerator DisplayNewRanksCoroutine(Vector3[] newPositions, Vector3[] oldPositions)
    {
        float startTime = Time.realtimeSinceStartup;
        float t = 0;
        do
        {
            t = Mathf.Min(1f, (Time.realtimeSinceStartup - startTime) / swapDuration);

            if (SkipIsPressed)
                t = 1f;

            for (int i = 0; i < newPositions.Length; i++)
            {
                RectTransform row = players[i];
                row.localPosition = new Vector2(newPositions[i].x + swapX.Evaluate(t) * (newPositions[i].y - oldPositions[i].y) * 0.25f, Mathf.Lerp(oldPositions[i].y, newPositions[i].y, swapY.Evaluate(t)));
            }

            if (SkipIsPressed)
                break;

            yield return new WaitForEndOfFrame();
        } while (t < 1f);
    }


    /// <summary>
    /// Counts each shown total toward its target on a 0.3 s tick, with a step that starts at 1000
    /// and divides by ten whenever the remaining gap is smaller. A tick in which no player moves
    /// without reaching its target ends the loop, and the closing pass writes every target.
    /// Example: 0 to 1234 shows 1000; if the next tick only shrinks the step, the loop ends and
    /// 1234 is written.
    /// </summary>
    public IEnumerator PlaceScoresInRows()
    {
        bool matchDisplay = true;

        bool allScoresUpToDate = false;

        DuplicateMatchScoresText();

        bool[] goingUp = new bool[scoreDisp.Length];

        for (int i = 0; i < scoreDisp.Length; i++)
        {
            // Direction is fixed once from the starting values; the star stream runs only for
            // players whose score changes.
            goingUp[i] = scoreDisp[i] < targetScoreDisp[i];
            if (scoreDisp[i] != targetScoreDisp[i])
                StartScoreParticleSystem(i);
        }


        int[] incrs = new int[scoreDisp.Length];
        for (int i = 0; i < incrs.Length; i++)
            incrs[i] = 1000;

        while (!allScoresUpToDate)
        {
            allScoresUpToDate = true;

            for (int i = 0; i < scoreDisp.Length; i++)
            {
                int t = targetScoreDisp[i];
                // When negative totals are not allowed, the target is clamped to zero before the
                // gap is measured.
                if (t < 0 && !negativeScoreRow.selected.allowNegativeScore)
                    t = 0;
                int diff = Mathf.Abs(t - scoreDisp[i]);

                int incr = incrs[i];

                if ((diff / incr) > 0)
                {
                    scoreDisp[i] += goingUp[i] ? incr : -incr;

                    // Reaching or passing the target snaps to it and stops that player's
                    // particles.
                    if ((goingUp[i] && (scoreDisp[i] >= t)) || (!goingUp[i] && scoreDisp[i] <= t))
                    {
                        allScoresUpToDate &= matchDisplay;
                        StopScoreParticleSystem(i);
                        scoreDisp[i] = t;
                    }
                    else
                    {
                        allScoresUpToDate = false;
                    }

                    if (scoreDisp[i] < 0 && !negativeScoreRow.selected.allowNegativeScore)
                    {
                        allScoresUpToDate &= matchDisplay;
                        scoreDisp[i] = 0;
                        StopScoreParticleSystem(i);
                    }

                    matchScores[i].text = string.Empty + scoreDisp[i];
                }
                else
                {
                    if(incrs[i] > 1)
                     incrs[i] /= 10;
                }
            }

            if (SkipIsPressed)
                break;

            yield return new WaitForSeconds(0.3f);
        }

        // Always ends with every display equal to its target, clamped at zero unless negatives are
        // allowed, so skipping or ending the loop early still shows final scores.
        for (int i = 0; i < players.Length; i++)
        {
            scoreDisp[i] = targetScoreDisp[i];
            if(scoreDisp[i] < 0 && !negativeScoreRow.selected.allowNegativeScore)
                 scoreDisp[i] = 0;
            matchScores[i].text = string.Empty + scoreDisp[i];
            StopScoreParticleSystem(i);

        }

        DestroyDuplicateMatchScoresText();
    }

    /// <summary>
    /// Toggles emission only; particles already emitted play out.
    /// </summary>
    void StartScoreParticleSystem(int player)
    {
        scoreParticleSystem[player].EnableEmission(true);
    }

    void StopScoreParticleSystem(int player)
    {
        scoreParticleSystem[player].EnableEmission(false);
    }

    /// <summary>
    /// Wraps the reordering so both count passes in `PlaceRoundScoresInRows` can wait on it.
    /// </summary>
    public IEnumerator UpdateTotalScoresAndShowPositions()
    {
        yield return StartCoroutine(DisplayNewRanks());
    }


    /// <summary>
    /// Decides whether the match ends and shows why with stamps. The table widens to 1770 when
    /// stamps need room, then `Update`'s easing is awaited. Players the further requirements single
    /// out get winner-must-win or tiebreak stamps. Everyone else on match point gets a match-point
    /// stamp.
    /// </summary>
    public IEnumerator ApplyMatchConditions()
    {
        matchEndFurtherRequirementsRow = new TypedGameModifierRow<WorldModifierMatchEndFurtherRequirements>();

        WorldModifierMatchEndFurtherRequirements matchReqs = matchEndFurtherRequirementsRow.selected;

        // check if someone has won
        // has to be done this way so the winner pool is updated correctly
        bool matchOver = false;

        foreach (var modifier in GameController.instance.matchEndsConditionRows)
        {
            if (modifier.GetSelectedModifier<WorldModifierMatchEndsCondition>().CheckForMatchEnd())
                matchOver = true;
        }

        int playersOnMatchPoint = 0;
        for (int i = 0; i < players.Length; i++)
        {
            int playerNumber = GameController.instance.playersEnabled[i].playerNumber;
            // Match point is checked by player number, not by index.
            if (ScoreController.instance.IsPlayerOnMatchPoint(playerNumber))
                playersOnMatchPoint++;
        }

        if (matchOver)
        {
            // Further requirements can cancel the match end; `matchOver` then falls through into
            // the branch below as well.
            matchOver = matchEndFurtherRequirementsRow.selected.CheckMatchEndFurtherRequirementsMet();

            // widen it a lot if they are on match point
            if (!matchOver && matchReqs.affectedPlayers.Count > 0)
            {
                targetWidth = 1770;
            }

            // Relies on `Update` raising `w`; holding skip sets the width directly instead of
            // waiting.
            while (!Mathf.Approximately(w, targetWidth))
            {
                if (SkipIsPressed)
                {
                    SetWidth(targetWidth);
                }

                if (!SkipIsPressed)
                    yield return new WaitForEndOfFrame();
            }

            // A single affected player under the leader-wins rule gets the winner-must-win stamp.
            if (matchReqs.leaderWinsRound  && matchReqs.affectedPlayers.Count == 1)
            {
                for (int i = 0; i < matchReqs.affectedPlayers.Count; i++)
                {
                    int playerIndex = PlayerObj.NumberToIndex(matchReqs.affectedPlayers[i]);
                    StartCoroutine(MatchConditionStamp(playerIndex, true));
                }
            }

            // Several affected players under the tie-break rule each get a tiebreak stamp.
            if ((matchReqs.breakTies && matchReqs.affectedPlayers.Count > 1))
            {
                for (int i = 0; i < matchReqs.affectedPlayers.Count; i++)
                {
                    int playerIndex = PlayerObj.NumberToIndex(matchReqs.affectedPlayers[i]);
                    StartCoroutine(MatchConditionStamp(playerIndex, false));
                }
            }
        }
        if (!matchOver)
        {
            // widen it a lot if they are on match point
            if (playersOnMatchPoint > 0)
            {
                targetWidth = 1770f;
            }

            while (!Mathf.Approximately(w, targetWidth))
            {
                if (SkipIsPressed)
                {
                    SetWidth(targetWidth);
                }

                if (!SkipIsPressed)
                    yield return new WaitForEndOfFrame();
            }

            for (int i = 0; i < players.Length; i++)
            {
                int playerIndex = i;
                int playerNumber = PlayerObj.IndexToNumber(playerIndex);

                bool ignore = false;
                // Players already stamped by the further requirements are left out of the
                // match-point stamps.
                for (int a = 0; a < matchReqs.affectedPlayers.Count; a++)
                {
                    if (playerNumber == matchReqs.affectedPlayers[a])
                    {
                        ignore = true;
                        break;
                    }
                }

                if (!ignore && ScoreController.instance.IsPlayerOnMatchPoint(playerNumber))
                    StartCoroutine(MatchConditionStamp(playerIndex, false, true));
            }

            // show underdog for each spot below 3rd
            if (playersOnMatchPoint >= 3)
            {
                ScoreController.instance.CalculateRanks();
                for (int i = 3; i < players.Length; i++)
                {
                    ScoreController.instance.GetPlayerAtRank(i).trophyTrackingStatsThisSession.isUnderdog = true;
                }
            }
        }

        if (!SkipIsPressed)
            yield return new WaitForSeconds(0.1f);
    }

    /// <summary>
    /// Scales a row in along `enterCurve`, whose last key time is the duration, using unscaled
    /// time. The row always ends at full scale, and its explosion plays 0.25 s later unless skip is
    /// held.
    /// </summary>
    private IEnumerator RowEnterCoroutine(int playerIndex)
    {
        RectTransform row = players[playerIndex];

        float length = enterCurve.keys[enterCurve.keys.Length - 1].time;
        float t = 0f;

        while (t < length)
        {
            if (SkipIsPressed)
                row.transform.localScale = Vector2.one;
            else
                row.transform.localScale = enterCurve.Evaluate(t) * Vector2.one;

            t += Time.unscaledDeltaTime;

            if (SkipIsPressed)
                break;

            yield return new WaitForEndOfFrame();
        }

        row.transform.localScale = Vector2.one;

        if (!SkipIsPressed)
            StartCoroutine(PlayRowParticlesAfter(0.25f, particles[playerIndex]));
    }

    /// <summary>
    /// Delays a particle burst by the given seconds, in scaled time.
    /// </summary>
    private IEnumerator PlayRowParticlesAfter(float seconds, ParticleSystem p)
    {
        yield return new WaitForSeconds(seconds);
        p.Play();
    }

    /// <summary>
    /// The top three ranks get a medal sprite that grows in over the medal cell on the
    /// always-on-top canvas, with a rising-to-falling pitch by rank: 1.4, 1.3, 1.2. Lower ranks
    /// show their rank number as text instead. Either way it then sets the round score and holds
    /// about 0.4 s.
    /// </summary>
    private IEnumerator PlaceStamp(int playerIndex, int rank, int score)
    {
        if (rank < 3)
        {
            // The last sibling draws above the other rows, so the medal isn't covered by them.
            players[playerIndex].SetAsLastSibling();

            GameObject go = Instantiate(placeMedalPrefab) as GameObject;
            Transform medal = go.GetComponent<Transform>();
            medal.SetParent(medalPositions[playerIndex].rectTransform);
            medal.localPosition = Vector2.zero;
            medals[playerIndex] = medal;

            Image medalRenderer = go.GetComponentInChildren<Image>();
            medalRenderer.sprite = rankMedalSprites[rank];

            if (!SkipIsPressed)
                yield return new WaitForEndOfFrame();

            UIUtils.AddToAlwaysOnTopCanvas(medal);

            float length = enterCurveBadge.keys[enterCurveBadge.keys.Length - 1].time;
            float t = 0;

            while (t < length)
            {
                // The badge curve plays at half speed; scale is twice the curve value and alpha is
                // `t / length`.
                t += Time.unscaledDeltaTime * 0.5f;

                if (SkipIsPressed)
                    t = 1f;

                float a = (enterCurveBadge.Evaluate(t)) * 2f;
                medal.localScale = Vector2.one * a;
                medalRenderer.color = new Color(medalRenderer.color.r, medalRenderer.color.g, medalRenderer.color.b, t / length);

                if (SkipIsPressed)
                    break;

                yield return new WaitForEndOfFrame();
            }

            if (!SkippedBonuses)
            {
                float soundPitch = 1.4f - (rank / 10f);
                AudioUtils.Play(AudioManager.instance.controllerPositiveClips, pitch: soundPitch);
            }

            UIUtils.AddToAlwaysOnTopCanvas(medal);
            if (!SkipIsPressed)
            {
                ParticleSystem p = medal.GetComponentInChildren<ParticleSystem>();
                // The burst is detached to the scene root with unit scale, so it plays on free of
                // the medal's scale.
                p.transform.SetParent(null, true);
                p.transform.localScale = Vector3.one;
                p.Play();
            }
        }
        else
        {
            // Ranks are zero-based, so rank 3 shows as 4.
            medalPositions[playerIndex].text = (rank + 1).ToString();
        }

        SetRoundScoreValue(playerIndex, score);

        for (int i = 0; i < 4; i++)
        {
            if (!SkipIsPressed)
                yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Slides the round-score text from the medal cell to its own spot over a quarter second while
    /// fading it in.
    /// </summary>
    private IEnumerator AnimateRoundText(int player)
    {
        Vector3 targetPos = roundScores[player].rectTransform.localPosition;

        float t = 0f;
        while (t < 1f)
        {
            t += Time.unscaledDeltaTime * 4;

            if (SkipIsPressed)
                t = 1f;

            roundScores[player].rectTransform.localPosition = Vector2.Lerp(medalPositions[player].rectTransform.localPosition, targetPos, t);

            Color color = roundScores[player].color;
            color.a = t;
            roundScores[player].color = color;

            if (SkipIsPressed)
                break;

            yield return new WaitForEndOfFrame();
        }

        roundScores[player].rectTransform.localPosition = targetPos;
    }

    /// <summary>
    /// Positive values get a plus sign; zero shows as 0 and negatives keep their minus sign. The
    /// value is also stored because bonuses and penalties add onto it.
    /// </summary>
    void SetRoundScoreValue(int player, int score)
    {
        roundScores[player].text = (score <= 0 ? string.Empty : "+") + score;
        roundScoreDisp[player] = score;
    }


    /// <summary>
    /// Picks a sound: coin clip for coins, otherwise positive or negative by sign. The sound plays
    /// only for a player's first stamp this round and only if bonuses weren't skipped. Sprite
    /// priority is the override, then the type's pair, then `Generic`. `Generic` must exist in
    /// `pointsSprites` or the lookup throws.
    /// </summary>
    private IEnumerator BonusStamp(int playerIndex, Points bonus, bool randomOffset = true)
    {

        AudioClip clip = AudioManager.instance.controllerPositiveClips[0];
        if (bonus.type == PointsType.Coin)
        {
            clip = AudioManager.instance.coinPositiveClips[1];
        }
        else if (bonus.amount > 0)
            clip = AudioManager.instance.controllerPositiveClips[0];
        else
            clip = AudioManager.instance.controllerNegativeClips[0];

        if (!SkippedBonuses && PlayedPenalty[playerIndex] == false)
        {
            AudioManager.instance.Play(clip, 0.8f, 1.5f);
            PlayedPenalty[playerIndex] = true;
        }

        Sprite sprite = null;
        if (bonus.overrideSprite != null)
        {
            sprite = bonus.overrideSprite;
        }
        else if (pointsSpritesDict.ContainsKey(bonus.type))
        {
            PointTypeSprite.PointsSpritePair pointSprite = pointsSpritesDict[bonus.type];
            sprite = pointSprite.Get(bonus.amount > 0);
        }
        else
        {
            sprite = pointsSpritesDict[PointsType.Generic].Get(bonus.amount > 0);
        }
        // Yielding the nested enumerator makes Unity run it in place as part of this coroutine.
        yield return BonusStamp(playerIndex, bonus.amount > 0, sprite, bonus.amount, randomOffset);
    }

    /// <summary>
    /// Places one stamp 125 units right of the medal cell with up to 5 degrees of tilt. It is
    /// jittered within a radius of 20 only when the player has several of that type. It then grows
    /// in over half-speed badge time. Zero amounts make no stamp unless `allowZeroValue` is set.
    /// </summary>
    private IEnumerator BonusStamp(int playerIndex, bool bonus, Sprite sprite, int amount, bool randomOffset = true, bool allowZeroValue = false)
    {
        if (amount == 0 && !allowZeroValue)
            yield break;

        players[playerIndex].SetAsLastSibling();

        GameObject go = Instantiate(bonus ? positiveMedalPrefab : negativeMedalPrefab) as GameObject;
        Transform medal = go.GetComponent<Transform>();
        medal.SetParent(medalPositions[playerIndex].rectTransform);
        medal.localPosition = Vector2.right * 125f;
        if (randomOffset)
            medal.localPosition += (Vector3)Random.insideUnitCircle * 20;
        medal.localRotation = Quaternion.AngleAxis(Random.Range(-5f, 5f), Vector3.forward);

        Image medalRenderer = go.GetComponentInChildren<Image>();
        medalRenderer.sprite = sprite;

        // Tracked before the animation so `DisplayNewRanks` can find it even while it is still
        // growing.
        stamps[playerIndex].Add(medal);

        if (!SkipIsPressed)
        {
            yield return new WaitForEndOfFrame();
            UIUtils.AddToAlwaysOnTopCanvas(medal);
        }

        float length = enterCurveBadge.keys[enterCurveBadge.keys.Length - 1].time;
        float t = 0;

        while (t < length)
        {
            // Stops if the stamp was destroyed while animating.
            if (medal == null)
                yield break;

            t += Time.unscaledDeltaTime * 0.5f;

            if (SkipIsPressed)
                t = 1f;

            // Maps the curve into a smaller scale. Example: curve 0 gives 0.25 and curve 1 gives
            // 0.75.
            float a = (enterCurveBadge.Evaluate(t) + 0.25f) * 0.5f + 0.125f;
            medal.localScale = Vector2.one * a;
            medalRenderer.color = new Color(medalRenderer.color.r, medalRenderer.color.g, medalRenderer.color.b, t / length);

            if (SkipIsPressed)
                break;

            yield return new WaitForEndOfFrame();
        }


        if (!SkipIsPressed && medal != null)
        {
            UIUtils.AddToAlwaysOnTopCanvas(medal);
            ParticleSystem ps = medal.GetComponentInChildren<ParticleSystem>();
            ps.transform.SetParent(null, true);
            ps.transform.localScale = Vector3.one;
            ps.Play();
        }
    }

    /// <summary>
    /// Places a text stamp 200 units right of the match score and scales it in with the badge curve
    /// plus 0.5. Its text is the winner-must-win term, else match point, else tiebreak.
    /// </summary>
    private IEnumerator MatchConditionStamp(int player, bool winnerMustWin = false, bool matchPoint = false)
    {
        players[player].SetAsLastSibling();

        GameObject go = Instantiate(conditionStamp) as GameObject;

        string txt = string.Empty;
        if (winnerMustWin)
            txt = winnerMustWinText;
        else if (matchPoint)
            txt = matchPointText;
        else
            txt = tiebreakText;


        // The count argument below limits the replacement to the first space only. Example: a
        // three-word term breaks after its first word.
        Regex regex = new Regex(Regex.Escape(" "));

        txt = regex.Replace(txt, "\n", 1).ToUpper();


        go.GetComponentInChildren<Text>().text = txt;

        Transform medal = go.GetComponent<Transform>();
        medal.SetParent(matchScores[player].rectTransform);
        medal.localPosition = Vector2.right * 200;

        float length = enterCurveBadge.keys[enterCurveBadge.keys.Length - 1].time;
        float t = 0;

        while (t < length)
        {
            t += Time.unscaledDeltaTime * 0.5f;

            if (SkipIsPressed)
                t = 1f;

            float a = (enterCurveBadge.Evaluate(t)) + 0.5f;
            medal.localScale = Vector2.one * a;

            if (SkipIsPressed)
                break;

            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Ends the animation phase. The skip button becomes next round or end match depending on
    /// whether the match is over, and the full button set is rebuilt.
    /// </summary>
    public void SkipIsOver()
    {
        bool end = GameController.instance.IsMatchOver();


        if (buttonSkip)
            buttonSkip.SetTitle(!end ? nextRoundText : endMatchText);
        SetButtons(!end ? nextRoundText : endMatchText, false);
        animationOver = true;
    }

    /// <summary>
    /// Sets alpha on every cell in one row, skipping cells that were destroyed.
    /// </summary>
    private void SetRowAlpha(float a, int row)
    {
        List<Text> texts = cells[row];
        for (int i = 0; i < texts.Count; i++)
        {
            if (texts[i] == null)
                continue;
            Color col = texts[i].color;
            col.a = a;
            texts[i].color = col;
        }
    }

    /// <summary>
    /// Applies the same alpha to the place number and its suffix.
    /// </summary>
    private void SetPlaceAlpha(float a, int row)
    {
        Color col = places[row].color;
        col.a = a;
        places[row].color = col;
        col = ordinals[row].color;
        col.a = a;
        ordinals[row].color = col;
    }

    /// <summary>
    /// Writes the place and an English suffix: st, nd and rd for 1 to 3, th for every other place.
    /// </summary>
    private void SetOrdinal(int place, int row)
    {
        places[row].text = string.Empty + place;
        string ord = "th";
        switch (place)
        {
            default:
                ord = "th";
                break;
            case 1:
                ord = "st";
                break;
            case 2:
                ord = "nd";
                break;
            case 3:
                ord = "rd";
                break;
        }
        ordinals[row].text = string.Empty + ord;
    }

    /// <summary>
    /// Runs `RemoveDeathColumn` only when every enabled player is alive.
    /// </summary>
    void CheckCells()
    {
        if (GameController.instance.AliveCount() == GameController.instance.playersEnabled.Length)
        {
            // Kill death column; it's redundant info
            RemoveDeathColumn();
        }
    }

    void RemoveDeathColumn()
    {
    }

    /// <summary>
    /// False from `Create` until skip is held or `SkipIsOver` runs; while false, `Update` ignores
    /// the toggle and menu buttons.
    /// </summary>
    public bool animationOver = false;

    /// <summary>
    /// Gap between rows given to the vertical layout in `Create`.
    /// </summary>
    private float verticalSpacing = 10;

    [HideInInspector]
    public bool SkippedBonuses = false;
    [HideInInspector]
    public bool[] PlayedPenalty;

    /// <summary>
    /// Overwritten by `GenerateStatsObjs` before any header or row reads it.
    /// </summary>
    string[] headings = new string[]
    {
        "test 1",
        "test 2",
    };

    /// <summary>
    /// Records the applied width in `w`, resizes the rows, header and buttons row, and shifts each
    /// horizontal group's right edge by `DEFAULT_WIDTH - width`. Example: width 1770 sets
    /// offsetMax.x to -250.
    /// </summary>
    void SetWidth(float width = DEFAULT_WIDTH)
    {
        w = width;

        for (int i = 0; i < players.Length; i++)
        {
            RectTransform row = players[i];
            SetWidth(row, width);
        }

        SetWidth(header, width);
        if (buttonsRow)
            SetWidth(buttonsRow, width);


        for (int i = 0; i < hGroups.Count; i++)
        {
            RectTransform iLayout = hGroups[i].transform as RectTransform;

            iLayout.offsetMax = new Vector2(DEFAULT_WIDTH - width, iLayout.offsetMax.y);
        }
    }

    /// <summary>
    /// Resizes along the current anchors, so the row keeps its pivot placement.
    /// </summary>
    void SetWidth(RectTransform row, float width)
    {
        row.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
    }
    /// <summary>
    /// The width currently applied by `SetWidth`; `Update` and `ApplyMatchConditions` compare it
    /// with `targetWidth`.
    /// </summary>
    public float w = DEFAULT_WIDTH;
    public float targetWidth = DEFAULT_WIDTH;

    /// <summary>
    /// Kept so the scoreboard toggle can rebuild the status bar with the same skip label.
    /// </summary>
    LocalizedTerm lastSkipTerm;

    public TypedGameModifierRow<WorldModifierAllowNegativeScore> negativeScoreRow;
    [HideInInspector]
    private TypedGameModifierRow<WorldModifierMatchEndFurtherRequirements> matchEndFurtherRequirementsRow;
    private TypedGameModifierRow<WorldModifierPointsForCompletion> didntSinkRow;

    public static GenerateScoreboard instance;

    /// <summary>
    /// For both curves, the time of the last key sets the animation length.
    /// </summary>
    public AnimationCurve enterCurve;
    public AnimationCurve enterCurveBadge;

    private List<SpriteRenderer> allSpriteRenderers;

    /// <summary>
    /// Total currently shown in each match score cell, stepped by `PlaceScoresInRows`.
    /// </summary>
    private int[] scoreDisp;
    /// <summary>
    /// Round points currently shown per player, raised by each bonus and lowered by each penalty.
    /// </summary>
    private int[] roundScoreDisp;
    /// <summary>
    /// Total each count heads for: the player's score plus `roundScoreDisp`.
    /// </summary>
    private int[] targetScoreDisp;

    /// <summary>
    /// Exists only during `Create`'s layout pass; it is destroyed once the positions are captured.
    /// </summary>
    private VerticalLayoutGroup vGroup;

    private List<HorizontalLayoutGroup> hGroups;

    public RectTransform table;

    /// <summary>
    /// When the scoreboard is visible, clears the status bar and adds the skip action. Outside the
    /// skip phase it also adds quit, settings (only once `XMBRow.instance.hasWarned` is set),
    /// replay and the scoreboard toggle. When hidden, the bar holds just the toggle.
    /// </summary>
    public void SetButtons(LocalizedTerm skipTerm, bool inSkipMenu)
    {
        if (canvas.enabled)
        {
            lastSkipTerm = skipTerm;
            StatusBar.instance.Clear();
            buttonSkip = StatusBar.instance.CreateAction(new ActionButton(Platform.MenuActionSet.Select, skipTerm, inSkipMenu));
            if (!inSkipMenu)
            {
                buttonQuit = StatusBar.instance.CreateAction(new ActionButton(Platform.MenuActionSet.Quit, quitMatch, true));
                if (XMBRow.instance.hasWarned)
                    buttonSettings = StatusBar.instance.CreateAction(new ActionButton(Platform.MenuActionSet.Customise, changeSettingsText, true));
                buttonReplay = StatusBar.instance.CreateAction(new ActionButton(Platform.MenuActionSet.Restart, replayLevelText, true));
                StatusBar.instance.CreateAction(new ActionButton(Platform.MenuActionSet.ToggleScoreboard, toggleScoreboardText));
            }
        }
        else
        {
            StatusBar.instance.SetActions(new ActionButton(Platform.MenuActionSet.ToggleScoreboard, toggleScoreboardText));
        }
    }
}
