/*
 * Groups the GameModifier components on one GameObject into a single setting row. It tracks which
 * modifier and which random mode is selected for each slot: one shared slot, or four when
 * usesPerPlayerSettings is set. Init must run first: it builds the modifier list and the id
 * lookup, finds the default and player-chosen options, sizes the selected, selectedRandom and
 * wasPlayerChosenAtStart arrays and applies the defaults. The selection setters write those
 * arrays, cache each choice in GameModifierTable, can re-run the row at once when the menu is in
 * round, and broadcast the change when hosting online. The match and round calls re-roll random
 * slots and pass each event on to the modifier selected in each slot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class GameModifierRow : MonoBehaviour
{
	public bool debug;

	[AutoLocalizeFromGameObjectName]
	public LocalizedTerm Name;

	public bool excludeFromTwitchEntirely;
    public bool includeInCompanionApp = true;
	public Changable changableAt;

	//applies the row to individual players rather than all players, handy for individual settings
	public bool usesPerPlayerSettings;


	/// <summary>
	/// InitLookup fills this from GetComponents when it is null or empty. Its order sets the
	/// indices used by the ByIndex setters, GetSelectedModifierIndex and the higher/lower stepping.
	/// </summary>
	[NonSerialized, HideInInspector]
    public GameModifier[] modifiers; //added by rowObj at runtime

    [NonSerialized, HideInInspector]
	public XMBColumn column; //added by the minigameobj at runtime

	public bool lockedInDemo;


	[HideInInspector]
	public bool changedThisMatch; //so that I can quickly see which have been changed compared to the default settings


	public bool excludeFromRandom;
	/// <summary>
	/// The setters in this class pass modes through CheckForDeprecatedRandomMode, which maps the
	/// two per-player values to RandomPerMatch and RandomPerRound. RandomisePlayers only ever
	/// matches those two.
	/// </summary>
	public enum RandomMode
	{
		NotRandom,
		RandomPerMatch,
		RandomPerRound,
		RandomPerPlayerPerMatch, // keeping around so I can still save presets in editor that use it!
        RandomPerPlayerPerRound, // keeping around so I can still save presets in editor that use it!
	}

	public RandomMode defaultRandomMode;
	public float chanceOfBeingChosenForRandomInRandomPreset = 1; //so then then at the point of the randmiser being called, you can set the chance for how often this should occur


	public enum Changable
	{
		AtMenuOnly,
		BetweenRounds,
		InRound,
	}

	public Changable changable;
	public bool canBePlayerChosen;
	public bool playerChosenIsDefaultOption;
	[HideInInspector]
	public GameModifier chosenByPlayerOption;

	public bool isLevelRow;

	/// <summary>
	/// One flag per slot, true when that slot holds the GameModifierChosenByPlayers option. When
	/// canBePlayerChosen is set, SetSelectionToDefault leaves flagged slots untouched.
	/// </summary>
	public bool[] wasPlayerChosenAtStart;

	public GameModifierRow[] prerequisites;


	[HideInInspector]
	public bool hasBeenRun;


	[HideInInspector]
	public GameModifier defaultModifier;


	/// <summary>
	/// Set by InitLookup when playerChosenIsDefaultOption is on. It holds the modifier first marked
	/// as default, whose isDefault flag is then cleared so the player-chosen option becomes the
	/// default instead.
	/// </summary>
	[HideInInspector]
	public GameModifier defaultToUseWhenPlayerChosenIsIgnored;

    [RecurseAutoLocalize]
    public ModifierVideoAndImage.Data info;
	public string numberFormat = "{0:0.0}";
    public Sprite image;


    /// <summary>
    /// Joins the parent name and this GameObject's name with no separator, e.g. parent "Rules" and
    /// row "Lives" give "RulesLives".
    /// </summary>
    public string id {
        get {
            return transform.parent.name + name;
        }
    }

    public string _GoName
    {
        get
        {
            return name;
        }
    } //for auto-scripted settings

    /// <summary>
    /// The demo lock wins. Otherwise the row is locked only if every non-slidable modifier is
    /// locked, so a row holding only slidable modifiers reports locked.
    /// </summary>
    public bool Locked
    {
        get
        {
            if (lockedInDemo)
                return true;

            bool locked = true;
            for (int i = 0; i < modifiers.Length; i++)
            {
                if (modifiers[i] is GameModifierSlidable)
                    continue;

                if (!modifiers[i].Locked)
                {
                    locked = false;
                    break;
                }
            }
            return locked;
        }
    }

    public bool randomIsTheSameAcrossPlayers;


	public GameModifier[] selected; //what they will have selected at the start of the round. changed when selected in the menu

	public RandomMode[] selectedRandom; //given as an array for multiplayer purposes

    public bool isSlider;
    public float minSliderValue;
    public float maxSliderValue;
    public float sliderIntervalSize;
    public bool sliderFlipped;
    public string sliderText;

    public GameModifierSlidable slidableModifierType; //if this holds a value, it'll be able to pick the correct slide type rather than defaulting to the first one it finds
    public string[] alternativeNames; //for Slide Select and maybe more in future




    [HideInInspector]
	public GameModifierCategory category;

	/// <summary>
	/// Reads the per-slot flag. On a shared row the array has length 1, so any playerIndex above 0
	/// throws IndexOutOfRangeException.
	/// </summary>
	public bool IsSetToPlayerChosen(int playerIndex = 0)
	{
		return wasPlayerChosenAtStart[playerIndex];
	}
	/// <summary>
	/// playerIndex is ignored: every slot is switched to the player-chosen option, and the
	/// per-player flags are set by SetSelectionsToModifier.
	/// </summary>
	public void SetToChosenByPlayer(int playerIndex)
	{
		SetSelectionsToModifier(chosenByPlayerOption);
	}

	/// <summary>
	/// Order matters here. InitLookup can move the isDefault flag onto the player-chosen option
	/// before the default search below runs. The arrays must be sized before SetSelectionsToDefault
	/// writes into them.
	/// </summary>
	public virtual void Init()
    {
        InitLookup();

        for (int i = 0; i < modifiers.Length; i++)
		{
			modifiers[i].row = this;
			// The first default wins. Any later modifier also marked default is only logged.
			if(modifiers[i].info.isDefault && defaultModifier == null)
			{
				defaultModifier = modifiers[i];
			}
			else
			{
				if (modifiers[i].info.isDefault)
					Debug.LogError("Multiple default modifiers in row: " + name);
			}
		}
			
		if (defaultModifier == null)
			Debug.LogError("No default modifier in row: " + name);

		// Four slots for a per-player row, one for a shared row. All three arrays share this
		// length.
		selected = new GameModifier[usesPerPlayerSettings ? 4 : 1];
		selectedRandom = new RandomMode[selected.Length];

		wasPlayerChosenAtStart = new bool[selected.Length];
		SetSelectionsToDefault();
	}

    

    public void Clear()
    {
        defaultModifier = null;
    }

    /// <summary>
    /// Runs from Init and from every GetSetting call. The modifier list and the lookup are built
    /// only once, but the player-chosen pass runs again on each call while canBePlayerChosen is
    /// set.
    /// </summary>
    protected virtual void InitLookup()
    {
        if (modifiers == null || modifiers.Length == 0)
        {
            modifiers = GetComponents<GameModifier>();
        }

        //looking through our modifiers until we find the one that allows a user to pick it
        if (canBePlayerChosen)
        {
            for (int i = 0; i < modifiers.Length; i++)
            {
                if (modifiers[i] is GameModifierChosenByPlayers)
                {
                    // If several GameModifierChosenByPlayers components exist, the last one found
                    // is kept.
                    chosenByPlayerOption = modifiers[i];
                }
                //since we are checking through the list anyway, we can use this loop to hold onto the default modifier for when the player choice is ignored
                if (modifiers[i].info.isDefault && playerChosenIsDefaultOption && !(modifiers[i] is GameModifierChosenByPlayers))
                {
                    // Clearing the flag keeps Init's default search from choosing this modifier,
                    // so the player-chosen option is left as the only default.
                    modifiers[i].info.isDefault = false;
                    defaultToUseWhenPlayerChosenIsIgnored = modifiers[i]; //a fallback to hold onto so we can easily detect when a player choice is not being used if it matches this fallback
                }
            }

            if (chosenByPlayerOption == null)
            {
                Debug.LogError("row " + name + " is set as being allowed to be chosen by players, but doesnt contain a GameModifierChosenByPlayer");
            }
            else
            {
                //so that if we search for gamemodiferrows with default settings, we find this one
                chosenByPlayerOption.info.isDefault = playerChosenIsDefaultOption;
            }
        }


        // Keys are modifier ids. Null entries are logged and skipped, and on a duplicate id the
        // first modifier is kept and the later one is logged.
        if (settingLookup == null)
        {
            settingLookup = new Dictionary<string, GameModifier>();
            for (int i = 0; i < modifiers.Length; i++)
            {
                //troubleshooting:
                if (modifiers[i] == null)
				{
                    Debug.LogError("Missing modifier? " + _GoName, gameObject);
				}
				else
				{
					if(settingLookup.ContainsKey(modifiers[i].id))
						Debug.LogError("Key Already Exists for: " + modifiers[i].id, modifiers[i]);
					else
						settingLookup.Add(modifiers[i].id, modifiers[i]);
				}

			}
        }
    }



    /// <summary>
    /// After the per-slot defaults, a default random mode is written to every slot. This includes
    /// slots that SetSelectionToDefault skipped because they were player-chosen.
    /// </summary>
    public void SetSelectionsToDefault(Changable menuMode = Changable.AtMenuOnly)
	{
		for (int i = 0; i < selected.Length; i++)
		{
			SetSelectionToDefault(i, menuMode);
		}

		if(defaultRandomMode != RandomMode.NotRandom)
		{
			SetSelectionsToRandomMode(defaultRandomMode, menuMode);
        }
	}


	/// <summary>
	/// Setting the modifier resets the random mode to NotRandom, so the default random mode must be
	/// applied after it.
	/// </summary>
	public void SetSelectionToDefault(int player, Changable menuMode = Changable.AtMenuOnly)
	{
		//if the current mode is in Player chosen mode, and the player set it that way, skip setting it to the default
		if (canBePlayerChosen && IsSetToPlayerChosen(player))
            return;

		SetSelectionToModifier(player, defaultModifier, menuMode);

		if(defaultRandomMode != RandomMode.NotRandom)
		{
			SetSelectionToRandom(player, defaultRandomMode, menuMode);
		}
	}

	/// <summary>
	/// Every slot gets the same modifier, has its random mode cleared, is cached and is broadcast.
	/// The immediate apply runs once, after the loop.
	/// </summary>
	public void SetSelectionsToModifier(GameModifier gm, Changable menuMode = Changable.AtMenuOnly)
	{
		for (int i = 0; i < selected.Length; i++)
		{
			selected[i] = gm;
			selectedRandom[i] = RandomMode.NotRandom;
            wasPlayerChosenAtStart[i] = gm is GameModifierChosenByPlayers;
			GameModifierTable.instance.SetCachedPerPlayerOption(this, i, gm);

            UpdateRowOnMultiplayer(gm, i);
        }
        ApplyImmediatelyIfNeeded(menuMode, -1);
    }

	/// <summary>
	/// Only the random mode changes. The selected modifiers stay as they are until RandomisePlayers
	/// rolls them.
	/// </summary>
	public void SetSelectionsToRandomMode(RandomMode mode, Changable menuMode = Changable.AtMenuOnly)
	{
		mode = CheckForDeprecatedRandomMode(mode);
		for (int i = 0; i < selected.Length; i++)
		{
			selectedRandom[i] = mode;

        }
        ApplyImmediatelyIfNeeded(menuMode, -1);
    }

	/// <summary>
	/// A negative player index is ignored. Here the apply step runs before the multiplayer
	/// broadcast.
	/// </summary>
	public void SetSelectionToModifier(int player, GameModifier gm, Changable menuMode = Changable.AtMenuOnly)
	{
        if (player < 0)
            return;
		selected[player] = gm;
		selectedRandom[player] = RandomMode.NotRandom;
		wasPlayerChosenAtStart[player] = gm is GameModifierChosenByPlayers;
		GameModifierTable.instance.SetCachedPerPlayerOption(this, player, gm);

        ApplyImmediatelyIfNeeded(menuMode, player);

        UpdateRowOnMultiplayer(gm, player);
    }

	public void SetSelectionToRandom(int player, RandomMode mode, Changable menuMode = Changable.AtMenuOnly)
	{
        if (player < 0)
            return;
        mode = CheckForDeprecatedRandomMode(mode);

		selectedRandom[player] = mode;

        ApplyImmediatelyIfNeeded(menuMode, player);
    }

	private RandomMode CheckForDeprecatedRandomMode(RandomMode mode)
	{
		if(mode == RandomMode.RandomPerPlayerPerMatch)
			mode = RandomMode.RandomPerMatch;
		else if(mode == RandomMode.RandomPerPlayerPerRound)
			mode = RandomMode.RandomPerRound;

		return mode;
	}


	/// <summary>
	/// Whenever an XMBRow instance exists, its status replaces the menuMode argument. In round,
	/// hasBeenRun is cleared so OnRoundStart is not skipped; that call also re-rolls per-round
	/// random slots before OnChangeMidRound runs.
	/// </summary>
	private void ApplyImmediatelyIfNeeded(Changable menuMode, int player)
	{
        if (XMBRow.instance != null)
        {
            menuMode = XMBRow.instance.currentChangableStatus;
        }

        if (menuMode == Changable.InRound)
		{
			hasBeenRun = false;
			OnRoundStart(null, false);
			OnChangeMidRound();
		}

		if(menuMode == Changable.BetweenRounds || menuMode == Changable.InRound)
		{
			changedThisMatch = true;
		}
	}

	private void SetSelectionsToRandom()
	{
		GameModifier gm = GetRandom();
		for (int i = 0; i < selected.Length; i++)
		{
			selected[i] = gm;
		}
	}

	private void SetSelectionsToRandomPerPlayer()
	{
		for (int i = 0; i < selected.Length; i++)
		{
			selected[i] = GetRandom();
		}
	}

	public void SetSelectionsToModifierByIndex(int index, Changable menuMode = Changable.AtMenuOnly)
	{
		SetSelectionsToModifier(modifiers[index], menuMode);
    }

	public void SetSelectionToModifierByIndex(int player, int index, Changable menuMode = Changable.AtMenuOnly)
	{
		SetSelectionToModifier(player, modifiers[index], menuMode);
    }

    /// <summary>
    /// Returns 0 when the selection is not in modifiers, e.g. when it is null. This cannot be told
    /// apart from the first modifier.
    /// </summary>
    public int GetSelectedModifierIndex(int forPlayer = 0)
	{
		GameModifier sel = selected[forPlayer];
		for (int i = 0; i < modifiers.Length; i++)
		{
			if(modifiers[i] == sel)
			{
				return i;
			}
		}
		return 0;
	}

	/// <summary>
	/// One shared roll is made up front even if nothing uses it. A slot is re-rolled only when its
	/// mode matches the phase: with match=true and round=false, a RandomPerRound slot keeps its
	/// selection.
	/// </summary>
	public void RandomisePlayers(bool match, bool round)
	{
		GameModifier randomModifier = GetRandom();
		for (int i = 0; i < selected.Length; i++)
		{
			if ((match && selectedRandom[i] == RandomMode.RandomPerMatch) || (round && selectedRandom[i] == RandomMode.RandomPerRound))
			{
				if (randomIsTheSameAcrossPlayers)
					selected[i] = randomModifier;
				else
				selected[i] = GetRandom();
			}
		}
	}

	/// <summary>
	/// Rows excluded from random return the default without rolling. Otherwise up to 100 draws are
	/// tried. If none is both allowed and unlocked, the last draw is returned anyway.
	/// </summary>
	public GameModifier GetRandom()
	{
		if (excludeFromRandom)
			return defaultModifier;

		GameModifier gm = null;
		int tries = 0;

		do
		{
			gm = modifiers[UnityEngine.Random.Range(0, modifiers.Length)];

			if (!gm.info.excludeFromRandom && !gm.Locked)
				break;

			tries++;

		} while (tries < 100);

		return gm;
	}
	public RandomMode GetSelectedRandomMode(int index = 0)
	{
		return selectedRandom[index];
	}

    public T GetSelectedModifier<T>(int index = 0) where T : GameModifier
	{
		GameModifier modifier = selected[index];
		if (modifier is T)
			return (T)modifier;
		else
			return null;
	}

	//used by the randomiser but since randomiser calls this...it has to be here
	public T GetFallbackOptionIfPlayerChosenIsStillSelected<T>(int index = 0) where T : GameModifier
	{
		// Reads the per-slot option cached by the selection setters. A null result, or one that is
		// not a T, is replaced by the stored fallback.
		var result = GameModifierTable.instance.GetCachedPerPlayerOption(this, index);
		if (result == null) //was reset midgame
		{
			result = defaultToUseWhenPlayerChosenIsIgnored;
		}
		if ( !(result is T) )
		{
			Debug.LogError("Cast error" + result.info.name + result.row.name);
			result =  defaultToUseWhenPlayerChosenIsIgnored; //fallback, but still complains
		}
		return (T)result;
	}



    /// <summary>
    /// Defaults are validated before per-match random slots are rolled. Each slot then gets a
    /// player object only on per-player rows, and null otherwise.
    /// </summary>
    public void OnMatchStart()
	{
		CheckDefaultModifiers();
		RandomisePlayers(true, false);
		for (int i = 0; i < selected.Length; i++)
		{
			selected[i].OnMatchStart(usesPerPlayerSettings ? GameController.instance.playerObjs[i] : null);
		}
	}

	

	void Start()
	{
		CheckDefaultModifiers();
	}

	/// <summary>
	/// On failure it logs, pauses the editor with Debug.Break and asks an attached native debugger
	/// to break.
	/// </summary>
	public void CheckDefaultModifiers()
	{
		if (!ValidateDefaults())
		{
			
			Debug.LogError("============= FATAL ERROR =============");
			Debug.LogError("No defaults found for modifier '"+ this.name+"'", this);
			Debug.LogError("============= ^^^^^^^^^^ =============");

			Debug.Break();
			Debug.DebugBreak();
		}
	}

	/// <summary>
	/// True as soon as any modifier reports IsDefault. An empty modifier list gives false.
	/// </summary>
	public bool ValidateDefaults()
	{
		for (int i = 0; i < modifiers.Length; i++)
		{
			if (modifiers[i].IsDefault)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// hasBeenRun makes this run once per round unless forceRun is set. Prerequisites go first
	/// through their own guarded calls, then per-round random slots are rolled, then each slot's
	/// modifier is notified.
	/// </summary>
	public void OnRoundStart(PlayerObj forPlayer = null, bool forceRun = false)
	{
		//must use the forceRun flag for special occaisson and not use it otherwise since other modifiers may hook into those functions
		if(!forceRun)
		{
			if (hasBeenRun)
				return;

			hasBeenRun = true;
		}

		for (int i = 0; i < prerequisites.Length; i++)
		{
			prerequisites[i].OnRoundStart(); //force it to run all prerequisites
		}

		RandomisePlayers(false, true);


        for (int i = 0; i < selected.Length; i++)
        {
			// With forPlayer set, only the slot whose index equals that player's number is
			// notified.
			if (forPlayer != null && forPlayer.playerNumber != i)
				continue; //so that we can optionally fire the event only for a specific player then these events will not fire for other players!

			if (usesPerPlayerSettings && GameController.instance.playerObjs[i] == null)
				continue;

			// On a shared row the single slot checks playerObjs[0], so the row only fires when
			// that player is enabled.
			if (!GameController.instance.playerObjs[i].playerIsEnabled)
				continue;

            selected[i].OnRoundStart(usesPerPlayerSettings ? GameController.instance.playerObjs[i] : null);
        }
	}


	/// <summary>
	/// Unlike OnRoundStart, there is no enabled or null filter here. Every slot's modifier is
	/// called.
	/// </summary>
	public void OnRoundEnd()
	{
		for (int i = 0; i < selected.Length; i++)
		{
            selected[i].OnRoundEnd(usesPerPlayerSettings ? GameController.instance.playerObjs[i] : null);

        }
	}

	public void OnMatchEnd()
	{
		for (int i = 0; i < selected.Length; i++)
		{
            selected[i].OnMatchEnd(usesPerPlayerSettings ? GameController.instance.playerObjs[i] : null);

        }
	}

	public void OnReturnToMainMenu()
	{
		for (int i = 0; i < selected.Length; i++)
		{
			selected[i].OnReturnToMainMenu(usesPerPlayerSettings ? GameController.instance.playerObjs[i] : null);
		}
	}

	/// <summary>
	/// Uses the same null and enabled filtering as OnRoundStart, but has no hasBeenRun guard.
	/// </summary>
	public void OnChangeMidRound()
	{
        for (int i = 0; i < selected.Length; i++)
		{

			if (usesPerPlayerSettings && GameController.instance.playerObjs[i] == null)
				continue;
			if (!GameController.instance.playerObjs[i].playerIsEnabled)
				continue;
            selected[i].OnChangeMidRound(usesPerPlayerSettings ? GameController.instance.playerObjs[i] : null);
		}
	}

    /// <summary>
    /// Built lazily by InitLookup and never rebuilt afterwards.
    /// </summary>
    private Dictionary<string, GameModifier> settingLookup;
    /// <summary>
    /// Builds the lookup if needed. An unknown id logs a warning and returns null.
    /// </summary>
    public GameModifier GetSetting(string id)
    {
        InitLookup();

        if (settingLookup.ContainsKey(id))
            return settingLookup[id];

        Debug.LogWarning("Couldnt find setting: " + id, this);
        return null;
    }

    /// <summary>
    /// Hook that returns the value unchanged. Subclasses can override it to change the displayed
    /// number.
    /// </summary>
    public virtual float ModifyDisplayValue(float input)
    {
        return input;
    }
    public virtual string ModifyDisplayStringValue(string input)
    {
        return input;
    }


    /// <summary>
    /// With no type set, it returns the first slidable modifier that is included and usable in the
    /// menus. A non-slidable modifier is logged, pauses the editor and is skipped. With a type set,
    /// only an exact runtime type match counts, so subclasses do not match. It returns null when
    /// nothing fits.
    /// </summary>
    public virtual GameModifierSlidable GetSlidableModifier()
    {
        if (slidableModifierType == null)
        {
            for (int i = 0; i < modifiers.Length; i++)
            {
                GameModifierSlidable gmn = modifiers[i] as GameModifierSlidable;
                if (gmn == null)
                {
                    Debug.LogError("GameModifier was marked as a slider but it is not of a slideable type! Modifier in question: " + modifiers[i].name, modifiers[i]);
                    Debug.Break();
                    continue;
                }
                if (gmn.IsIncludedInSlider() && gmn.CanBeUsedAsTheSlidableVersionCopyInTheMenus())
                    return gmn;
            }
        }
        else
        {
            Type t = slidableModifierType.GetType();
            for (int i = 0; i < modifiers.Length; i++)
            {
                if (modifiers[i].GetType().Equals(t))
                {
                    return modifiers[i] as GameModifierSlidable;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Only an online host with a column broadcasts. The message is the normalised category, row
    /// and modifier names followed by the slot, e.g. "&lt;category&gt; &lt;row&gt; &lt;modifier&gt;
    /// 2".
    /// </summary>
    public virtual void UpdateRowOnMultiplayer(GameModifier modifier, int player = 0)
    {
        if (column == null) //happens when editing without a column for instance
            return;
        if (!Online.isOnline)
            return;
        if (!MyNetworkManager.instance.isHost)
            return;

        string rowIndentifier = MessageInterpreter.instance.normaliseWord(column.categoryPresetColumn.categoryObj.name) + " " + MessageInterpreter.instance.normaliseWord(name) + " ";
        string message = rowIndentifier + MessageInterpreter.instance.normaliseWord(modifier.info.name) + " " + (player);
        MessageInterpreter.instance.SendMessageToOthers(message, false);
    }

    /// <summary>
    /// Lowest and highest simply mean first and last in the modifiers order. The cast throws if
    /// that modifier is not a T.
    /// </summary>
    public virtual T GetLowestModifier<T>() where T : GameModifier
    {
        return (T)modifiers[0];
    }

    public virtual T GetHighestModifier<T>() where T : GameModifier
    {
        return (T)modifiers[modifiers.Length - 1];
    }

    /// <summary>
    /// If not random, the index moves down by one. Example: with 3 modifiers and index 0, the
    /// result -1 wraps to 2 or stays at 0. A selection that is not found gives -2, clamped to -1,
    /// and is treated the same way. In any random mode it jumps to the lowest.
    /// </summary>
    public virtual T GetNextLowestModifier<T>(int player, bool wrapAround = false) where T : GameModifier
    {
        int targetIndex = -1;

        RandomMode randomMode = GetSelectedRandomMode(player);
        if (randomMode == RandomMode.NotRandom)
        {
            targetIndex = Mathf.Clamp(GetIndexOfModifier(selected[player]) - 1, -1, modifiers.Length - 1);
            if (targetIndex == -1)
            {
                if (!wrapAround)
                    targetIndex = GetIndexOfModifier(GetLowestModifier<T>());
                else
                    targetIndex = modifiers.Length - 1;
            }
        }
        else
        {
            targetIndex = GetIndexOfModifier(GetLowestModifier<T>());
        }

        return (T)modifiers[targetIndex];
    }
    /// <summary>
    /// Example: with 3 modifiers, index 2 steps to 3, which equals Length, so it wraps to 0 or
    /// stays at 2. A selection that is not found gives -1 + 1, i.e. the first modifier. In any
    /// random mode it jumps to the highest.
    /// </summary>
    public virtual T GetNextHighestModifier<T>(int player, bool wrapAround = false) where T : GameModifier
    {
        int targetIndex = -1;

        RandomMode randomMode = GetSelectedRandomMode(player);
        if (randomMode == RandomMode.NotRandom)
        {
            targetIndex = Mathf.Clamp(GetIndexOfModifier(selected[player]) + 1, 0, modifiers.Length);
            if (targetIndex == modifiers.Length)
            {
                if (!wrapAround)
                    targetIndex = GetIndexOfModifier(GetHighestModifier<T>());
                else
                    targetIndex = 0;
            }
        }
        else
        {
            targetIndex = GetIndexOfModifier(GetHighestModifier<T>());
        }

        return (T)modifiers[targetIndex];
    }

    /// <summary>
    /// Compares references and returns -1 when the modifier is absent.
    /// </summary>
    public int GetIndexOfModifier(GameModifier modifier)
    {
        for (int i = 0; i < modifiers.Length; i++)
        {
            if (modifiers[i] == modifier)
                return i;
        }
        return -1;
    }

    /// <summary>
    /// Goes through SetSelectionToModifier, so stepping also clears the slot's random mode.
    /// </summary>
    public void SetSelectionToHigher(int player, Changable menuMode = Changable.AtMenuOnly, bool wrapAround = false)
    {
        GameModifier gm = GetNextHighestModifier<GameModifier>(player, wrapAround);
        SetSelectionToModifier(player, gm, menuMode);
    }
    public void SetSelectionToLower(int player, Changable menuMode = Changable.AtMenuOnly, bool wrapAround = false)
    {
        GameModifier gm = GetNextLowestModifier<GameModifier>(player, wrapAround);
        SetSelectionToModifier(player, gm, menuMode);
    }

    /// <summary>
    /// Each slot steps from its own selection, so slots that differ stay apart.
    /// </summary>
    public void SetSelectionsToHigher(Changable menuMode = Changable.AtMenuOnly, bool wrapAround = false)
    {
        for (int i = 0; i < selected.Length; i++)
        {
            SetSelectionToHigher(i, menuMode, wrapAround);
        }
    }
    public void SetSelectionsToLower(Changable menuMode = Changable.AtMenuOnly, bool wrapAround = false)
    {
        for (int i = 0; i < selected.Length; i++)
        {
            SetSelectionToLower(i, menuMode, wrapAround);
        }
    }

    /// <summary>
    /// Reference comparison across every slot. An empty array counts as a match.
    /// </summary>
    public bool AllModifiersMatch<T>(T check) where T : GameModifier
    {
        for (int i = 0; i < selected.Length; i++)
        {
            if (selected[i] != check)
                return false;
        }
        return true;
    }

    public bool AllRandomModesMatch(RandomMode randomMode)
    {
        for (int i = 0; i < selectedRandom.Length; i++)
        {
            if (selectedRandom[i] != randomMode)
                return false;
        }
        return true;
    }

    public string GetCustomLocalIdentifier()
    {
        return string.Empty;
    }

    /// <summary>
    /// With a default random mode set, only the random modes are compared, since the modifiers get
    /// re-rolled anyway. Otherwise every slot must hold defaultModifier and NotRandom.
    /// </summary>
    public bool IsDefault()
    {
        if (defaultRandomMode != RandomMode.NotRandom)
        {
            return AllRandomModesMatch(defaultRandomMode);
        }
        else
        {
            return AllModifiersMatch(defaultModifier) && AllRandomModesMatch(defaultRandomMode);
        }
    }

    public bool IsUnchanged()
    {
        return !changedThisMatch;
    }

    /// <summary>
    /// A shared row always counts as the same. A per-player row counts only if every slot holds
    /// slot 0's modifier.
    /// </summary>
    public bool IsSameAcrossAllPlayers()
    {
        return !usesPerPlayerSettings || AllModifiersMatch<GameModifier>(selected[0]);
    }

    /// <summary>
    /// True as soon as any modifier has includeInCompanionApp set.
    /// </summary>
    public bool AnyChildrenInCompanionApp()
    {
        for (int i = 0; i < modifiers.Length; i++)
        {
            if (modifiers[i].includeInCompanionApp)
                return true;
        }
        return false;
    }
}
