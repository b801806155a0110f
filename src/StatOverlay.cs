/*
 * Shows a per-round scoreboard on the attached Canvas, with one row per enabled player showing a
 * statistic formatted by the descriptor chosen for the round's ranking. Awake hides the canvas and
 * Start builds four hidden rows. OnRoundStart shows the canvas only when the scoreboard setting
 * allows it, and it loads the descriptor that the table needs. While the canvas is visible, Update
 * refreshes the row text, recomputes the ranks and eases each player's row toward its rank slot.
 * It also scales the labels of rows whose text has just changed.
 */
using UnityEngine;

using UnityEngine.UI;

[RequireComponent(typeof(Canvas))]
public class StatOverlay : IListenToMainGameEvents
{
    #region Serialized Data Members

    public GameObject statRowPrefab;
    [Tooltip("How large are the rows? Set to 0 for automatic sizing.")]
    public float rowScale;
    [Tooltip("How fast can the rows move?")]
    public float rowMovement = 10f;
    [Tooltip("Row Padding")]
    public float rowPadding = 5f;

    [Tooltip("How much to scale a object by when we emphasise it")]
    public float emphasisSpeed = 0.25f;
    /// <summary>
    /// The curve is sampled at 1 minus the remaining emphasis, so input 0 means the text just
    /// changed and input 1 means it has settled. The output becomes the label scale.
    /// </summary>
    public AnimationCurve emphasisCurve;

    #endregion

    #region Private Data Members

    [SerializeField] private Canvas _canvas;
    [SerializeField] private GameObject _panel;
    [SerializeField] private Text _header;
    /// <summary>
    /// Indexed by player index, not by rank. Each row keeps the same player for its lifetime.
    /// </summary>
    [SerializeField] private RankRow[] _rows;
    /// <summary>
    /// Target anchored position for each rank slot, with slot 0 at the top.
    /// </summary>
    [SerializeField] private Vector3[] _indexPositions;
    private StatDescriptor _descriptor;

    [SerializeField]
    private int[] playerIndexAtRank;

    TypedGameModifierRow<WorldModifierRoundRanking> ranking;
    #endregion
    #region Data structures
    [System.Serializable]
    private struct RankRow
    {
        public int playerIndex;

        public GameObject gameObject;
        public RectTransform rectTransform;
        public Text label;
        public Image image;
        public AvatarImage avatarImage;

        private bool _enabled;
        public float emphasis;

        public RankRow(int index, GameObject obj)
        {
            emphasis = 0f;
            playerIndex = index;
            
            gameObject = obj;
            _enabled = gameObject.activeSelf; 
            
            // GetComponentInChildren also checks the row object itself, so each field gets the
            // first match found on the row or in its children.
            rectTransform = obj.GetComponentInChildren<RectTransform>();
            label = obj.GetComponentInChildren<Text>();
            image = obj.GetComponentInChildren<Image>();
            avatarImage = obj.GetComponentInChildren<AvatarImage>();
            if(avatarImage)
                avatarImage.SetUserIndex(index);
        }

        public bool enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                gameObject.SetActive(value);
                _enabled = value;
            }
        }

        public string text
        {
            get
            {
                return this.label.text;
            }
            set
            {
                this.label.text = value;
            }
        }

        public Color color
        {
            get
            {
                return image.color;
            }
            set
            {
                image.color = value;
            }
        }

        public void UpdateAvatar()
        {
            if(avatarImage)
            {
                avatarImage.UpdateImage();
            }
        }

        public void SetEmphasis()
        {
            emphasis = 1f;
        }

        public float GetEmphasis(float decay)
        {
            // The decay is subtracted and the result clamped to 0..1. For example, 1 with a decay
            // of 0.01 gives 0.99, and once the value reaches 0 it stays there.
            emphasis = Mathf.Clamp(emphasis - decay, 0f, 1f);
            return emphasis;
        }
    }

    [System.Serializable]
    public struct Setting
    {
        public bool enabled;
        public bool emphasiseChanges;
    }
    #endregion

    #region Private Methods

    private void Awake()
    {
        _canvas = GetComponent<Canvas>();
        // The canvas stays hidden until OnRoundStart decides the scoreboard should show. Update
        // does nothing while it is hidden.
        _canvas.enabled = false;
    }

    private void Start()
    {
        ranking = new TypedGameModifierRow<WorldModifierRoundRanking>(0);
        GenerateTable();
    }

    private void Update()
    {
        if (!_canvas.enabled)
            return;

        UpdateTable();
        UpdateRanking();

        // i is the rank slot, and playerIndexAtRank[i] picks the row of the player who holds that
        // rank.
        for (int i = 0; i < GameController.instance.playersEnabled.Length; i++)
        {
            // copy RankRow struct from array
            int rank = playerIndexAtRank[i];
            // RankRow is a struct, so this is a copy, and the emphasis decay only persists through
            // the write-back at the end of the loop. Because each row becomes the first sibling in
            // rank order, the rank 0 row ends as the last sibling and is drawn over any rows it
            // overlaps while moving.
            RankRow color = _rows[rank];

            // move to top of hierarchy
            color.gameObject.transform.SetAsFirstSibling();

            // transition row position
            color.rectTransform.anchoredPosition = Vector2.Lerp(color.rectTransform.anchoredPosition, _indexPositions[i], rowMovement * Time.deltaTime);

            // update emphasis
            float emphasis = 1.0f - color.GetEmphasis(Time.deltaTime * emphasisSpeed);
            float scale = emphasisCurve.Evaluate(emphasis);

            // update label scale
            color.label.rectTransform.localScale = Vector3.one * scale;

            // ship back to array
            _rows[rank] = color;
        }
    }

    #endregion

    #region Event Listeners

    public override void OnRoundStart()
    {
        // The descriptor comes from the first entry of the ranking priority list, so that list
        // needs at least one entry.
        _canvas.enabled = ranking.selected.scoreboard.enabled;

        if (!_canvas.enabled)
            return;

        _descriptor = UnitySingleton<StatisticManager>.instance.GetDescriptor(ranking.selected.rankingPriorityList[0].statisticToRank);
        // Fills the rows and header now rather than waiting for the next Update.
        UpdateTable();
    }

    public override void OnRoundEnd()
    {
        _canvas.enabled = false;
    }

    public override void OnReturnToMainMenu()
    {
        base.OnReturnToMainMenu();
        _canvas.enabled = false;
    }

    #endregion

    #region Private Methods

    private void GenerateTable()
    {
        // The table always holds four rows. UpdateTable disables any rows beyond the enabled
        // player count.
        _rows = new RankRow[4];
        _indexPositions = new Vector3[4];
        playerIndexAtRank = new int[4];

        for (int i = 0; i < _rows.Length; i++)
        {
            // instantiate row
            GameObject rowObj = Instantiate(statRowPrefab, _panel.transform);

            // Automatic row height is taken from the first row only, before any slot position is
            // computed, so all four slots share it. Slots step downward: for example, rowScale 40
            // with rowPadding 5 gives y = 0, -45, -90 and -135.
            rowObj.name = "Stat Row No. " + i;

            // set local position
            rowObj.transform.localPosition = Vector3.zero;

            // initialise struct
            RankRow color = new RankRow(i, rowObj);

            // set scale of gameObject
            if (rowScale <= 0 && i == 0)
                rowScale = color.rectTransform.rect.height;

            // set index position
            _indexPositions[i] = new Vector2(0, -i * (rowScale + rowPadding));

            // setup rect transform
            color.rectTransform.offsetMin = Vector2.zero;
            color.rectTransform.offsetMax = new Vector2(0, rowScale);
            color.rectTransform.anchoredPosition = _indexPositions[i];

            // hide stats
            color.text = string.Empty;
            color.color = Color.black;

            // Rows start inactive, and UpdateTable turns on the ones that have a player.
            color.enabled = false;

            // assign color to table
            _rows[i] = color;
        }
    }

    public void UpdateRanking()
    {
        // CalcRanks refreshes the ranking's array, and the overlay keeps a reference to that
        // array, not a copy.
        ranking.selected.CalcRanks();
        playerIndexAtRank = ranking.selected.playerIndexAtRank;
    }

    private void UpdateTable()
    {
        // Needs _descriptor, which OnRoundStart sets before the canvas becomes visible.
        if (_header)
            _header.text = _descriptor.name.ToString().ToUpper();
        
        // if we have less active players: disable these lines
        for ( int i = 0; i < _rows.Length; i++)
        {
            // Row i is paired with enabled player i, and its avatar was given index i when the row
            // was created.
            bool enabled = i < GameController.instance.playersEnabled.Length;
            // Array elements are assigned in place here, so no write-back is needed.
            _rows[i].enabled = enabled;
            _rows[i].UpdateAvatar();
            

            if(enabled)
            {
                PlayerObj obj = GameController.instance.playersEnabled[i];
                _rows[i].color = obj.Color;

                // change stat text
                string lastText = _rows[i].text;
                _rows[i].text = _descriptor.Format(obj.statistics);
                // On the first fill, lastText is the empty string set in GenerateTable, so any
                // non-empty stat also triggers emphasis.
                if (ranking.selected.scoreboard.emphasiseChanges && !lastText.Equals(_rows[i].text))
                    _rows[i].SetEmphasis();
            }
        }
    }
    #endregion
}
