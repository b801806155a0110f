/*
 * Runs an on-screen vote between randomly generated game-setting choices and then applies the
 * winners. Human players vote through Update, and chat viewers vote through ViewerVote. The
 * Display coroutine copies its settings from the voting rows, rebuilds the Items and shows the
 * canvas. It then waits for a countdown or for every human to confirm, picks winners with
 * GetVotedForItems, animates them and calls Item.Apply. The per-player arrays are created in
 * Display, and input is read only while acceptInput and visible are both set. A cancel or a
 * refresh fades everything out, and a refresh starts Display again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using InControl;

public class VotingCanvas : UnitySingleton<VotingCanvas>
{
	///// Public fields /////
	public bool  enabled { get { return voteMode != VoteMode.Off; } }
	public int   numberOfItems = 3;
	public bool  hasCountdown = true;
	public bool  additive     = true;
	public bool  enableHigherLowerOptions     = true;
	bool immediatelyFinishOnceAllHaveVoted = true;
	public bool voteBeforeFirstRound = true;
    public bool canCancel;
    /// <summary>
    /// Display overwrites this from refreshCountRow at each vote.
    /// </summary>
    public int allowedNumberOfRefreshes = 1;

    public bool pickAtRandomIfNoneVotedFor;

    public GameObject itemPrefab;
	public RectTransform itemParent;
    public LocalizedTerm refreshText;

    public Text txtDescription;
	public Text txtCountdown;

	public float displayTime = 2.0f;
	public float countdownLength = 5.0f;
	public string countdownFormat = "{0:0.0}";

	///// Rows /////
	private TypedGameModifierRow<WorldModifierVotingCanCancel> canCancelRow;
	/// <summary>
	/// Each row holds the selected world modifier for one voting setting. Display copies these
	/// selections over the matching public fields, so inspector values of those fields are replaced
	/// at every vote.
	/// </summary>
	private TypedGameModifierRow<WorldModifierVotingCanChangeVote> canChangeVoteRow;
	private TypedGameModifierRow<WorldModifierVotingChoiceCount> choiceCountRow;
	private TypedGameModifierRow<WorldModifierVotingCountdown> countdownRow;
	private TypedGameModifierRow<WorldModifierVotingForceChoice> forceChoiceRow;
	private TypedGameModifierRow<WorldModifierVotingMode> votingModeRow;
    private TypedGameModifierRow<WorldModifierVotingRefreshCount> refreshCountRow;
    private TypedGameModifierRow<WorldModifierVotingTieBreakMode> tieBreakModeRow;
	private TypedGameModifierRow<WorldModifierVotingVoteBeforeFirstRound> voteBeforefirstRoundRow;

	///// Memebers /////
    int numberOfRefreshes;

	/// <summary>
	/// GetVotedForItems gives its own rule to AnyThatGetAVote, Unanimous, PickForYourself and
	/// LeastPopular. Every other mode takes the items with the most votes, and only Majority then
	/// applies a tie break.
	/// </summary>
	public enum VoteMode {
		Off, 
		Majority,
		Unanimous,
		AnyThatGetAVote,
		PickForYourself,
		WinnerChoses,
		LoserChooses,
		RandomChooses,
		LeastPopular
	}

	public VoteMode voteMode;
   
    
    public GameObject cancelButton;
    public GameObject voteButton;
    public Text refreshButton;

    /// <summary>
    /// GetVotedForItems has no case for WinnersChoice or LosersChoice, so with those every tied
    /// item is returned.
    /// </summary>
    public enum TieBreakMode {
		FirstLeftRight,
        Random,
		ApplyBoth,
		FirstChosen,
		LastChosen,
		WinnersChoice,
		LosersChoice
	}
    public TieBreakMode tieBreakMode;

    /// <summary>
    /// Display forces canChangeVote to true whenever haveToPressXToVote is false.
    /// haveToPressXToVote is never set true in this class, so moving focus casts the vote by
    /// itself.
    /// </summary>
    bool canChangeVote = false;
    bool haveToPressXToVote = false;
    int humanPlayerCount;
	Canvas canvas;
	CanvasGroup group;

	/// <summary>
	/// These four arrays are indexed by a player's position among the human players, not by their
	/// slot in playersEnabled. votes holds an item index, or -1 for no vote yet.
	/// </summary>
	int[] focus;
	bool[] voted;
	bool[] confirmVoted;
	int[] votes;
	/// <summary>
	/// The item index each chat viewer voted for in the running vote.
	/// </summary>
	Dictionary<string, int> viewerVotes = new Dictionary<string, int>();

	/// <summary>
	/// Holds the winner count from before any forced random pick. SetAsSelected and LerpSelected
	/// enlarge a winner only when this is exactly 1.
	/// </summary>
	[HideInInspector]
	public int unqiueWinners;

	/// <summary>
	/// One choice in the vote. It is expected to set one of modifier, preset or higherLowerForRow,
	/// and every method checks them in that order, so the first one that is set decides.
	/// </summary>
	[System.Serializable]
	public class Item
	{
		public GameObject createdObject;
		public CanvasGroup group;
		public MultiplePlayerSelect voting;
		/// <summary>
		/// Counts both player votes and viewer votes, while votedForBy lists only player indices.
		/// </summary>
		public int votes;

		public List<int>       votedForBy = new List<int>();
		/// <summary>
		/// -1 means no vote yet. The first Vote sets the time and UnVote does not clear it; the
		/// FirstChosen tie break reads it, and LastChosen reads lastVotedTime.
		/// </summary>
		public float timeVoted = -1;

		///// What the item is /////
		public GameModifier modifier;
		public CategoryPreset preset;
		public GameModifierRow higherLowerForRow;
		public bool lower;

		public float lastVotedTime;

		/// <summary>
		/// The image falls back from the item's own icon to its row or category image, then to the
		/// shared noImage.
		/// </summary>
		public Sprite GetImage()
		{
			if(modifier != null)
			{
				Sprite img = modifier.info.icon;
				if (img == null) {
					img = modifier.row.image; 
				}
				if(img == null)
				{
					img = XMBRow.instance.noImage;
				}
				return img;
			}else if(preset != null)
			{
				Sprite img = preset.icon;
				if (img == null) {
					img = preset.category.icon; 
				}
				if(img == null)
				{
					img = XMBRow.instance.noImage;
				}
				return img;
			}else if(higherLowerForRow != null)
			{
				Sprite img = higherLowerForRow.image;
				if(img == null)
				{
					img = XMBRow.instance.noImage;
				}
				return img;
			}
			else
				return null;
		}

		public string GetName()
		{
			if(modifier != null)
			{
				return modifier.row.column.category + " " + modifier.row._GoName;
			}else if(preset != null)
			{
				return preset.category._GoName;
			}else if(higherLowerForRow != null)
			{
				return higherLowerForRow.column.category + " " + higherLowerForRow._GoName;
			}
			else
				return string.Empty;
		}

		public string GetDescription()
		{
			if(modifier != null)
			{
				return modifier.info.name;
			}else if(preset != null)
			{
				return preset._GoName;
			}else if(higherLowerForRow != null)
			{
				// Higher and lower items get only a verb with a trailing space, since the row name
				// appears in the title.
				return lower ? "Decrease " : "Increase ";
			}
			else
				return string.Empty;
		}

		public void Apply(int player)
		{
			// -1 applies the choice to the world or to all players; any other value applies it
			// only to that player's selection.
			if(player == -1)
			{
				if(modifier != null)
				{
					modifier.row.SetSelectionsToModifier(modifier, GameModifierRow.Changable.BetweenRounds);
				}else if(preset != null)
				{
					preset.ApplyToWorldOrAllPlayers(GameModifierRow.Changable.AtMenuOnly, true);
				}else if(higherLowerForRow != null)
				{
					if(lower)
						higherLowerForRow.SetSelectionsToLower(GameModifierRow.Changable.BetweenRounds, false);
					else
						higherLowerForRow.SetSelectionsToHigher(GameModifierRow.Changable.BetweenRounds, false);
				}
			}else{
				if(modifier != null)
				{
					modifier.row.SetSelectionToModifier(player, modifier, GameModifierRow.Changable.BetweenRounds);
				}else if(preset != null)
				{
					preset.Apply(player, false, GameModifierRow.Changable.AtMenuOnly, true);
				}else if(higherLowerForRow != null)
				{
					if(lower)
						higherLowerForRow.SetSelectionToLower(player,GameModifierRow.Changable.BetweenRounds, false);
					else
						higherLowerForRow.SetSelectionToHigher(player,GameModifierRow.Changable.BetweenRounds, false);
				}
			}
		}
        RectTransform r;
        public void SetAsSelected()
        {
            // Only a lone winner is moved. Reparenting to the grandparent keeps its world position
            // and takes it out of itemParent; the anchor and position changes then centre it.
            if(UnitySingleton<VotingCanvas>.instance.unqiueWinners == 1)
            {

                r = this.createdObject.transform as RectTransform;
                this.createdObject.transform.SetParent(this.createdObject.transform.parent.parent, true);

                r.anchorMin = Vector2.one * 0.5f;
                r.anchorMax = Vector2.one * 0.5f;
                r.anchoredPosition = Vector2.zero;
            }
        }

        Vector2 originalPosition;
		public void Unfocus(int player)
		{
			voting.SetPlayer(false,player);

		}

		public void Focus(int player)
		{
			voting.SetPlayer(true,player);
		}

		public void Vote(int player)
		{					
			if(timeVoted == -1)
				timeVoted = Time.realtimeSinceStartup;
			lastVotedTime = Time.realtimeSinceStartup;
			voting.FocusVotePlayer(true, player);
			votedForBy.Add(player);
			votes++;
		}

		public void UnVote(int player)
		{
			voting.FocusVotePlayer(false, player);
			// List.Remove drops a single occurrence, which matches the single Add made by Vote.
			votedForBy.Remove(player);
			votes--;
		}

		public void LerpSelected(bool selected, float t)
		{
			// Lerp clamps t, so the alpha reaches its target at t = 0.5. A selected item goes from
			// 0 to 1 and an unselected one from 1 to 0. Scale goes from 1 to 2 for a lone winner,
			// stays at 1 when there are several winners, and shrinks to 0 for a loser; at t = 0.25
			// a lone winner is at scale 1.25.
			this.group.alpha = Mathf.Lerp(selected ? 0 : 1, selected ? 1 : 0, t * 2);
			this.createdObject.transform.localScale = Vector2.one * Mathf.Lerp(1, selected ? UnitySingleton<VotingCanvas>.instance.unqiueWinners == 1 ? 2 : 1 : 0, t);
		}

		public bool Match(Item other)
		{
			// Any two modifiers from the same row count as duplicates, and so do two presets from
			// the same category. Items of different kinds never match, so a modifier and a
			// higher/lower item for the same row can both appear.
			if(this.modifier != null && other.modifier != null)
			{
				return other.modifier == this.modifier || other.modifier.row == this.modifier.row;
			}
			else if(this.preset != null && other.preset != null)
			{
				return other.preset == this.preset || other.preset.category == this.preset.category;
			}
			else if(this.higherLowerForRow != null && other.higherLowerForRow != null)
			{
				return other.higherLowerForRow == this.higherLowerForRow;
			}
			return false;
		}

		public bool SuitableForVoteMode(VoteMode mode)
		{
			// Only PickForYourself restricts the choice, to items that can be set per player,
			// because the winners are then applied to each voter separately.
			if(mode == VotingCanvas.VoteMode.PickForYourself)
			{
				if(this.modifier != null)
				{
					return this.modifier.row.usesPerPlayerSettings;
				}else if(this.preset != null)
				{
					return this.preset.category.canBeSetPerPlayer;
				}else if(this.higherLowerForRow != null)
				{
					return this.higherLowerForRow.usesPerPlayerSettings;
				}
				return false;
			}else{
				return true;
			}

		}

	}

	public List<Item> items;


	[HideInInspector]
	public bool visible = false;

	// Use this for initialization
	void Start () 
	{
		// The rows are created here, so Display depends on Start having run first.
		canvas = GetComponent<Canvas>();
		group = GetComponent<CanvasGroup>();
		canCancelRow = new TypedGameModifierRow<WorldModifierVotingCanCancel>();
		canChangeVoteRow = new TypedGameModifierRow<WorldModifierVotingCanChangeVote>();
		choiceCountRow = new TypedGameModifierRow<WorldModifierVotingChoiceCount>();
		countdownRow = new TypedGameModifierRow<WorldModifierVotingCountdown>();
		forceChoiceRow = new TypedGameModifierRow<WorldModifierVotingForceChoice>();
		votingModeRow = new TypedGameModifierRow<WorldModifierVotingMode>();
		refreshCountRow = new TypedGameModifierRow<WorldModifierVotingRefreshCount>();
		tieBreakModeRow = new TypedGameModifierRow<WorldModifierVotingTieBreakMode>();
		voteBeforefirstRoundRow = new TypedGameModifierRow<WorldModifierVotingVoteBeforeFirstRound>();
	}

	bool acceptInput = false;

	void Update()
	{
		if(!acceptInput || !visible)
			return;

		// i counts human players only, which turns a slot index x into the index used by the
		// per-player arrays.
		int i = 0;

		for(int x = 0; x < GameController.instance.playersEnabled.Length; x++)
		{
			PlayerObj player = GameController.instance.playersEnabled[x];
			if(!player.playerIsHuman)
				continue;

			// The keyboard is read only when slot 0 is human, and it then drives human index 0.
			if(x == 0)
			{
				if(UnitySingleton<Keyboard>.instance.left)
					Prev(i);
				if(UnitySingleton<Keyboard>.instance.right)
					Next(i);
				if(UnitySingleton<Keyboard>.instance.select)
				{
					Vote(i,true);
				}
			}

			var device = GameController.instance.playersEnabled [x].Device;
			if (device != null) {
				if (device.bindingsMenu.Left.WasPressed)
					Prev (i);
				if (device.bindingsMenu.Right.WasPressed)
					Next (i);
				// Select is read as held rather than WasPressed. While it is held, Vote runs every
				// frame, re-casting the same choice and refreshing lastVotedTime.
				if (device.bindingsMenu.Select) {
					Vote (i,true);
				}
			}

			i++;
		}
	}

	public IEnumerator Display(bool startOfGame = false, bool refresh = false)
	{        
        canCancel = canCancelRow.selected.canCancel;
        canChangeVote = canChangeVoteRow.selected.canChangeVote;
        pickAtRandomIfNoneVotedFor = forceChoiceRow.selected.forceChoice;
        voteBeforeFirstRound = voteBeforefirstRoundRow.selected.voteBeforeFirstRound;
        numberOfItems = choiceCountRow.selected.choiceCount;
        countdownLength = countdownRow.selected.countdown;
        voteMode = votingModeRow.selected.votingMode;
        allowedNumberOfRefreshes = refreshCountRow.selected.refreshCount;
        tieBreakMode = tieBreakModeRow.selected.mode;

        // A countdown of zero or less means the vote waits until every human confirms.
        hasCountdown = countdownLength > 0;
        if(!haveToPressXToVote)
            canChangeVote = true;

        humanPlayerCount = 0;
        for(int p = 0; p < GameController.instance.playersEnabled.Length; p++)
        {
            if(GameController.instance.playersEnabled[p].playerIsHuman)
                humanPlayerCount++;
        }

        // Both early exits come after the settings copy and the human count, so those fields are
        // updated even when no vote is shown.
        if(!this.voteBeforeFirstRound && startOfGame)
            yield break;

		if(!this.enabled)
			yield break;

        // A refresh keeps the already decremented counter; a new vote resets it to the allowed
        // count.
        if(!refresh)
            numberOfRefreshes = allowedNumberOfRefreshes;

        refreshButton.text = (string)refreshText + " (" + numberOfRefreshes + ")";

		if(numberOfRefreshes > 0)
        {
            UnitySingleton<StatusBar>.instance.SetActions(new ActionButton[] {
                new ActionButton(Platform.MenuActionSet.Advanced, refreshText) });        
        }else{
            UnitySingleton<StatusBar>.instance.Clear();
        }

        refreshButton.transform.parent.gameObject.SetActive((numberOfRefreshes > 0));
        cancelButton.SetActive(this.canCancel);
        voteButton.SetActive(haveToPressXToVote);

        // New arrays start with focus at item 0 and with no votes or confirmations.
        this.focus = new int[humanPlayerCount];
		this.voted = new bool[humanPlayerCount];
		this.confirmVoted = new bool[humanPlayerCount];
		this.votes = new int[humanPlayerCount];

		for(int v = 0; v < votes.Length; v++)
		{
			votes[v] = -1;
		}


		// The old item objects and the viewer votes are cleared before the new items are made, so
		// indices from the last vote cannot carry over.
		for(int i = 0; i < items.Count; i++)
		{
			Destroy(items[i].createdObject);
		}
		items.Clear();
		viewerVotes.Clear();
		GenerateItems();


		// Every focus starts at 0, so this unfocuses and then refocuses item 0. With press-to-vote
		// off, each human's vote is cast for item 0 at once, which needs at least one item.
		for(int j = 0; j < focus.Length; j++)
			SetFocus(j,0);

		Show();

		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		// Input is not read until two frames after the canvas is shown.
		acceptInput = true;

		if (hasCountdown) {
			txtCountdown.enabled = true;

			float countdown = countdownLength;

			while (countdown > 0) {
				SetCountdown (countdown);

				yield return new WaitForEndOfFrame ();

				// Unscaled time keeps the countdown running while the time scale is zero.
				countdown -= Time.unscaledDeltaTime;

				// With no human players the empty confirmVoted array counts as all voted, so the
				// countdown stops after one frame and the untimed loop never runs.
				if (AllPlayersVoted ())
					break;

                if(Cancelled() || Refreshed())
                {
                    // Cancel does the fade-out and, on a refresh, runs a nested Display; this run
                    // then ends without applying anything.
                    yield return StartCoroutine(Cancel(Refreshed()));
                    yield break;
                }
            }
            SetCountdown(0);
        } else {
			txtCountdown.enabled = false;

			while (!AllPlayersVoted())
            {
                yield return new WaitForEndOfFrame();

                if (Cancelled() || Refreshed())
                {
                    yield return StartCoroutine(Cancel(Refreshed()));
                    yield break;
                }
            }
		}
        
        acceptInput = false;

        voteButton.SetActive(false);
        cancelButton.SetActive(false);
        refreshButton.transform.parent.gameObject.SetActive(false);
        List<Item> votedUp = GetVotedForItems();
		// The count is taken before the forced pick. A randomly forced item therefore leaves
		// unqiueWinners at 0, which means it is not enlarged and no display wait follows.
		unqiueWinners = votedUp.Count;
        if(unqiueWinners == 0 && pickAtRandomIfNoneVotedFor)
        {
            List<Item> pickedUpByForce = new List<Item>();
            // Random.Range with int bounds excludes the upper bound, so any item index can be
            // picked.
            pickedUpByForce.Add(this.items[Random.Range(0,this.items.Count)]);
            votedUp = pickedUpByForce;

        }

        for(int i = 0; i < votedUp.Count; i++)
        {
            votedUp[i].SetAsSelected();
        }

		// The step grows each frame (dt, 2dt, 3dt ...). At 60 fps t passes 1 after about 11 frames
		// (66 × 0.0167 ≈ 1.1), which makes the fade speed up as it goes.
		float t = 0;
		int pow = 1;
		do{
			t += Time.deltaTime * pow;
			pow++;
			for(int i = 0; i < items.Count; i++)
			{
				items[i].LerpSelected(votedUp.Contains(items[i]), t);
			}
			this.group.alpha = 1 - t;
			yield return new WaitForEndOfFrame();
		}while(t <= 1);

		if(unqiueWinners > 0)
		{
			// The pause is displayTime for each winner; with the default of 2 seconds and 3
			// winners it lasts 6 seconds.
			yield return new WaitForSeconds(displayTime * unqiueWinners);
		}

		if(votedUp != null)
		{
			t = 0;
			// Starting pow at 0 and adding 2 gives steps of 0, 2dt, 4dt ..., so at 60 fps t passes
			// 1 on about the ninth frame (72 × 0.0167 ≈ 1.2).
			pow = 0;
			do
			{
				t += Time.deltaTime * pow;
				pow += 2;

				for(int i = 0; i < votedUp.Count; i++)
				{

					votedUp[i].group.alpha = Mathf.Lerp(1, 0, t);
				}
				yield return new WaitForEndOfFrame();
			}while(t <= 1);

			// In non-additive mode the presets go back to defaults before the winners are applied,
			// but only when there is at least one winner.
			if(!additive)
			{
				if(votedUp.Count > 0)
				{
					GamePresets.instance.ResetToDefault();
				}

			}

			for(int i = 0; i < votedUp.Count; i++)
			{
				// PickForYourself applies a winner only to the players who voted for it. Viewer
				// votes are not in votedForBy, so a winner with only viewer votes is applied to
				// nobody.
				if(voteMode == VoteMode.PickForYourself)
				{
					foreach(int p in votedUp[i].votedForBy)
					{
						votedUp[i].Apply(p);
					}
				}else{
					int p = -1;
					votedUp[i].Apply(p);
				}
			}

		}

		Hide();
	}

    IEnumerator Cancel(bool refresh = false)
    {
        // Cancel fades out every item as unselected and hides the canvas. On a refresh it uses up
        // one refresh and starts Display again with refresh set, so the settings are read again
        // but the counter is not reset.
        yield return new WaitForEndOfFrame();

        float t = 0;
        int pow = 1;
        do
        {
            t += Time.deltaTime * pow;
            pow++;
            for (int i = 0; i < items.Count; i++)
            {
                items[i].LerpSelected(false, t);
            }
            this.group.alpha = 1 - t;
            yield return new WaitForEndOfFrame();
        } while (t <= 1);
        Hide();
        if(refresh) {
            numberOfRefreshes--;
            yield return StartCoroutine(Display(false, true));
        }
    }

    bool Cancelled()
    {
        // WasPressed is true only on the frame the button goes down, so a press is noticed only on
        // that frame.
        return canCancel && Platform.MenuActionSet.Back.WasPressed;       
    }

    bool Refreshed()
    {
        return numberOfRefreshes > 0 && Platform.MenuActionSet.Advanced.WasPressed;
    }

	void Show()
	{
		this.canvas.enabled = true;
		visible = true;
		this.group.alpha = 1;
		// The blur turns on with Show and off with Hide.
		GameController.instance.Blur = true;
	}

	void Hide()
	{
		this.canvas.enabled = false;
		visible = false;
		this.acceptInput = false;
		GameController.instance.Blur = false;
	}


	void SetCountdown(float countdown)
	{
		txtCountdown.text = string.Format(countdownFormat, countdown);
	}

	void Next(int player)
	{
		if(player >= focus.Length)
			return;
		if (confirmVoted [player])
			return;
		// Focus wraps around: with 3 items, Next from index 2 goes to 0 and Prev from 0 goes to 2.
		// Both do nothing once the player has confirmed.
		if (focus [player] == this.items.Count - 1)
			SetFocus (player, 0);
		else
			SetFocus (player, focus [player] + 1);
	}

	void Prev(int player)
	{
		if(player >= focus.Length)
			return;

		if (confirmVoted [player])
			return;

		if (focus [player] == 0)
			SetFocus (player, this.items.Count - 1);
		else
			SetFocus (player, focus [player] - 1);
	}

	void SetFocus(int player, int vote)
	{
		// This guard drops input from an index that has no slot in the current arrays.
		if(player >= focus.Length)
			return;
		// Once the player has voted and votes are locked, focus stays where it is.
		if (voted [player] && !canChangeVote)
			return;
		// The item that had focus is taken from the old focus value before it is overwritten.
		Item v = this.items [focus [player]];
		v.Unfocus (player);

		focus [player] = vote;
		v = this.items [vote];
		v.Focus (player);

		if(!haveToPressXToVote)
			Vote(player, false);
	}

	void Vote(int player, bool confirmVote = false)
	{
		if (player >= focus.Length)
			return;

		// A change removes the player's previous vote before adding the new one; the range check
		// skips the -1 that marks no vote.
		if(!voted[player] || canChangeVote)
		{
			int previousVotedFor = votes[player];

			if(previousVotedFor >= 0 && previousVotedFor < items.Count)
				items [previousVotedFor].UnVote(player);
			
			int newVotedFor = focus[player];
			items [newVotedFor].Vote (player);

			voted [player] = true;
			votes [player] = newVotedFor;
		}

		// Confirmation is recorded even when the vote itself was not changed, and it is what
		// AllPlayersVoted checks.
		if(confirmVote)
			confirmVoted [player] = true;
	}

	/// <summary>
	/// Counts a chat viewer's vote for the item at index (from 0) in the running vote. A viewer
	/// holds one vote, which moves to a later choice only when votes can be changed.
	/// </summary>
	public bool ViewerVote(string viewer, int index)
	{
		// Returns false outside a running vote or for an index out of range. A viewer's vote
		// changes only the item's count, not votedForBy or the player arrays, so it does not count
		// toward AllPlayersVoted. Under Unanimous, two humans plus one viewer on the same item
		// make 3 votes, which does not equal 2, so that item is not chosen.
		if (!acceptInput || index < 0 || index >= items.Count)
			return false;
		int previous;
		if (viewerVotes.TryGetValue(viewer, out previous))
		{
			if (!canChangeVote)
				return false;
			// The dictionary is cleared when the items are made, so a previous index always refers
			// to an item in this vote. Voting again for the same item removes and re-adds the
			// vote, so the count stays the same and only lastVotedTime moves.
			items[previous].votes--;
		}
		viewerVotes[viewer] = index;
		Item item = items[index];
		if (item.timeVoted == -1)
			item.timeVoted = Time.realtimeSinceStartup;
		item.lastVotedTime = Time.realtimeSinceStartup;
		item.votes++;
		return true;
	}

	bool AllPlayersVoted()
	{
		for (int i = 0; i < confirmVoted.Length; i++) 
		{
			if (!confirmVoted [i]) {
				return false;
			}
		}
		return true;
	}

	public List<Item> GetVotedForItems()
	{
		List<Item> votedForItems = new List<Item> ();

		// Only items with at least one vote are considered, so under LeastPopular an item nobody
		// voted for cannot win.
		for(int i = 0; i < items.Count; i++)
		{
			if(items[i].votes > 0)
			{
				if(voteMode == VoteMode.AnyThatGetAVote)
				{
					votedForItems.Add(items[i]);
				}else if(voteMode == VoteMode.Unanimous)
				{
					if(items[i].votes == humanPlayerCount)
						votedForItems.Add(items[i]);
				}else if(voteMode == VoteMode.PickForYourself)
				{
					if(items[i].votes >= 1)
						votedForItems.Add(items[i]);
				}else if(voteMode == VoteMode.LeastPopular)
				{
					if(votedForItems.Count == 0 || items[i].votes < votedForItems[0].votes)
					{
						votedForItems.Clear();
						votedForItems.Add(items[i]);
					}else if(items[i].votes == votedForItems[0].votes)
					{
						votedForItems.Add(items[i]);
					}
				}else{
					// Keeps every item tied for the top count; with counts [2, 2, 1], items 0 and
					// 1 are kept.
					if(votedForItems.Count == 0 || items[i].votes > votedForItems[0].votes)
					{
						votedForItems.Clear();
						votedForItems.Add(items[i]);
					}else  if(votedForItems.Count > 0 && items[i].votes == votedForItems[0].votes)
					{
						votedForItems.Add(items[i]);
					}
				}
			}
		}

		// A tie break is applied only under Majority. With FirstLeftRight the [2, 2, 1] example
		// returns item 0.
		if(votedForItems.Count > 0 && voteMode == VoteMode.Majority)
		{
			switch(tieBreakMode)
			{
			case TieBreakMode.FirstLeftRight:
				return new List<Item>(){votedForItems[0]};
			case TieBreakMode.FirstChosen:
				{
					Item firstChosen = votedForItems[0];
					for(int i = 1; i < votedForItems.Count; i++)
					{
						// A strict comparison keeps the earlier index when two times are equal.
						if(votedForItems[i].timeVoted < firstChosen.timeVoted)
							firstChosen = votedForItems[i];
					}
					return new List<Item>(){firstChosen};
				}
			case TieBreakMode.LastChosen:
				{
					Item lastChose = votedForItems[0];
					for(int i = 1; i < votedForItems.Count; i++)
					{
						if(votedForItems[i].lastVotedTime > lastChose.lastVotedTime)
							lastChose = votedForItems[i];
					}
					return new List<Item>(){lastChose};
				}
			case TieBreakMode.Random:					
				return new List<Item>(){ votedForItems[Random.Range(0, votedForItems.Count)] };
			case TieBreakMode.ApplyBoth:
				return votedForItems;
			}
		}

		return votedForItems;
	}

	
	/// <summary>
	/// Each slot tries up to 100 times for an item that matches no earlier item and suits the mode.
	/// After 100 tries the last item generated is kept even if it fails those checks.
	/// </summary>
	void GenerateItems()
	{
		for(int i = 0; i < numberOfItems; i++)
		{
			Item item;
			bool match;
			bool wrongMode;

			// make sure we aren't over generating the same one.
			int catchCount = 0;
			do{
				match = false;
				wrongMode = false;
				item = GenerateRandomItem();
				for(int t = 0; t < i; t++)
				{
					Item g = items[t];
					match = match || g.Match(item);
				}
				wrongMode = !item.SuitableForVoteMode(voteMode);
				catchCount++;
			}while(catchCount < 100 && (match || wrongMode));

			SpawnItemObject(i, item);
			items.Add(item);
		}
	}


	void SpawnItemObject(int i, Item item)
	{
		RectTransform newObj = Instantiate(itemPrefab).GetComponent<RectTransform>();
		newObj.SetParent(itemParent, false);
		// The sibling index puts item i at position i, the same index that focus and ViewerVote
		// use.
		newObj.SetSiblingIndex(i);
		item.createdObject = newObj.gameObject;
		item.group = item.createdObject.GetComponent<CanvasGroup>();
		item.voting = item.createdObject.GetComponent<MultiplePlayerSelect>();
		item.voting.isCoin = true;
		item.voting.Init(true, humanPlayerCount);
		item.voting.normalSize = 1.2f;
		item.voting.focusSize = 1.2f;
		item.voting.allFocusSize = 1.2f;
		item.voting.Visible(true);
		// The prefab needs a CanvasGroup, a MultiplePlayerSelect and children named Image, Title
		// and Description.
		newObj.Find("Image").GetComponent<Image>().sprite = item.GetImage();
		newObj.Find("Title").GetComponent<Text>().text = item.GetName();
		newObj.Find("Description").GetComponent<Text>().text = item.GetDescription();
	}

	public GameModifierRow[] handpickedRowsToChooseFrom;
	public GameModifierRow[] rowsWhichAreAllowedToBeIncreaseDecrease;
	public GameModifier[] excludeOptions;

	Item GenerateRandomItem()
	{
		// Every handpicked row is equally likely to be chosen, whatever number of modifiers it
		// holds.
		int row = Random.Range(0, handpickedRowsToChooseFrom.Length);
		GameModifierRow fromRow = handpickedRowsToChooseFrom [row];

		return GenerateRandomItem (fromRow);
	}

	Item GenerateRandomItem(GameModifierRow fromRow)
	{
		bool allowIncDec = false;

		for(int i = 0; i < rowsWhichAreAllowedToBeIncreaseDecrease.Length; i++)
		{
			if (rowsWhichAreAllowedToBeIncreaseDecrease [i] == fromRow) {
				allowIncDec = true;
			}
		}

		// A row gives an increase/decrease item only if it is a slider, the option is enabled and
		// the row is listed as allowed.
		if(fromRow.isSlider && this.enableHigherLowerOptions && allowIncDec)
		{
			bool lower = false;
			GameModifierSlidable m = fromRow.GetSelectedModifier<GameModifierSlidable>();
			GameModifierSlidable low = fromRow.GetLowestModifier<GameModifierSlidable>();
			GameModifierSlidable high = fromRow.GetHighestModifier<GameModifierSlidable>();

			// At the lowest setting only an increase is offered and at the highest only a
			// decrease; in between there is a 40% chance of a decrease.
			if (m == low) {
				lower = false;
			} else if (m == high) {
				lower = true;
			} else {
				lower = Random.value < 0.4f;
			}

			Item item = new Item();
			item.lower = lower;
			item.higherLowerForRow = fromRow;
			return item;
		}else{
			// Up to 100 random picks skip excluded modifiers, and if all of them are excluded the
			// method returns null.
			for(int p = 0; p < 100; p++)
			{

				int index = Random.Range(0, fromRow.modifiers.Length);
				GameModifier mod = fromRow.modifiers[index];
				bool exclude = false;
				for(int i = 0; i < excludeOptions.Length; i++)
				{
					if(excludeOptions[i] == mod)
						exclude = true;
				}
				if(!exclude)
				{
					Item item = new Item();
					item.modifier = mod;
					return item;
				}
			}

		}
		return null;
	}
}
