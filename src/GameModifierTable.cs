/*
 * Builds a registry of the modifier rows, categories and groups found under this object, indexes
 * rows and categories by id, and relays match and round lifecycle events to every row. Awake must
 * run before any lookup, because the arrays and the lookup dictionaries are only filled there. The
 * query methods check whether rows still hold default or unchanged selections. A per-row cache
 * keeps up to four per-player choices for rows that players may pick themselves.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class GameModifierTable : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the preset Load methods reach the row and category lookups through this field.
    /// </summary>
    public static GameModifierTable instance;

    [HideInInspector]public GameModifierRow[] rows;
    [HideInInspector]public GameModifierCategory[] categories;
    [HideInInspector]public GameModifierGroup[] groups;

    [HideInInspector]
    public bool editorMode;

    public GameObject uiCategoryPrefab;
    public GameObject uiGroupPrefab;
    public GameObject uiButtonPrefab;
    public Transform uiRoot;

    public UnityEngine.UI.ScrollRect scrollRect;

    public Sprite randomIcon;
    
    [HideInInspector]public UnityEngine.UI.Selectable currentlySelectedModifier;
    [HideInInspector]public UnityEngine.UI.Selectable lastHighlighted;
    [HideInInspector]public UnityEngine.UI.Selectable first;

    Dictionary<string, GameModifierCategory> categoryLookup;
    Dictionary<string, GameModifierRow> rowLookup;

    /// <summary>
    /// Holds per-player choices for player-choosable rows: one four-slot array per row, created on
    /// the first write in SetCachedPerPlayerOption.
    /// </summary>
    Dictionary<GameModifierRow, GameModifier[]> cachedPerPlayerOptions = new Dictionary<GameModifierRow, GameModifier[]>();

    /// <summary>
    /// Order matters here. Both lookups are filled before any Init runs, and categories initialise
    /// before rows. Dictionary.Add throws if two categories or two rows share an id, so ids must be
    /// unique under this object. This method also assigns GameController.instance from the scene,
    /// so code run after this Awake can use it.
    /// </summary>
    public void Awake()
    {
        GameController.instance = FindObjectOfType<GameController>();
        instance = this;
        rows = GetComponentsInChildren<GameModifierRow>();
        categories = GetComponentsInChildren<GameModifierCategory>();
        groups = GetComponentsInChildren<GameModifierGroup>();

        categoryLookup = new Dictionary<string, GameModifierCategory>();
        for (var i = 0; i < categories.Length; i++)
            categoryLookup.Add(categories[i].id, categories[i]);

        rowLookup = new Dictionary<string, GameModifierRow>();
        for (var i = 0; i < rows.Length; i++)
            rowLookup.Add(rows[i].id, rows[i]);

        for (var i = 0; i < categories.Length; i++)
            categories[i].Init();
        for (var i = 0; i < rows.Length; i++)
            rows[i].Init();
    }

    public void Clear()
    {
        for (var i = 0; i < categories.Length; i++)
            categories[i].Clear();
        for (var i = 0; i < rows.Length; i++)
            rows[i].Clear();
    }

    /// <summary>
    /// Finds one loaded, active object of type T and returns the row it belongs to. If none exists,
    /// it logs an error, pauses the editor with Debug.Break and returns null, so callers must
    /// handle null.
    /// </summary>
    public GameModifierRow FindRowContaining<T> () where T : GameModifier
    {
        T o = FindObjectOfType<T> ();
        if (o == null)
        {
            Debug.LogError("Missing Row! Could not find the row for type " + typeof(T).FullName);
            Debug.Break();
            return null;
        }
        return o.row;
    }
    /// <summary>
    /// Collects the distinct rows that hold any object of type T, in the order first met; the local
    /// list shadows the rows field. When nothing is found it returns an empty array without
    /// logging.
    /// </summary>
    public GameModifierRow[] FindRowsContaining<T>() where T : GameModifier
    {
        T[] o = FindObjectsOfType<T>();
        List<GameModifierRow> rows = new List<GameModifierRow>(o.Length);
        for (int i = 0; i < o.Length; i++)
            if (!rows.Contains(o[i].row))
                rows.Add(o[i].row);
        return rows.ToArray();
    }

    void Start()
    {
    }

    /// <summary>
    /// All flags are cleared in a first pass, so no row's OnMatchStart runs while another row still
    /// carries changedThisMatch from the previous match.
    /// </summary>
    public void OnMatchStart()
    {
        for (int i = 0; i < rows.Length; i++)
            rows[i].changedThisMatch = false;
        for (int i = 0; i < rows.Length; i++)
            rows[i].OnMatchStart();
    }
    public void OnRoundStart()
    {
        for (int i = 0; i < rows.Length; i++)
            rows[i].hasBeenRun = false;
        for (int i = 0; i < rows.Length; i++)
            rows[i].OnRoundStart(null);
    }
    /// <summary>
    /// Like OnRoundStart, except that only rows whose changable value is at least changeMode,
    /// compared by the enum's underlying order, run again. Every row's hasBeenRun is still cleared.
    /// </summary>
    public void OnRoundResume(GameModifierRow.Changable changeMode)
    {
        for (int i = 0; i < rows.Length; i++)
            rows[i].hasBeenRun = false;
        for (int i = 0; i < rows.Length; i++)
            if (rows[i].changable >= changeMode)
                rows[i].OnRoundStart(null);
    }
    public void OnRoundEnd()
    {
        for (int i = 0; i < rows.Length; i++)
            rows[i].OnRoundEnd();
    }
    /// <summary>
    /// The player-choice pass runs only after every row has handled the match end, and it finishes
    /// by refreshing the per-player vehicle displays.
    /// </summary>
    public void OnMatchEnd()
    {
        for (int i = 0; i < rows.Length; i++)
            rows[i].OnMatchEnd();
        ResetOptionsBackToChosenByPlayersIfNecessary();
    }
    public void OnReturnToMainMenu()
    {
        for (int i = 0; i < rows.Length; i++)
            rows[i].OnReturnToMainMenu();
        ResetOptionsBackToChosenByPlayersIfNecessary();
    }
    /// <summary>
    /// Returns null and logs a warning for an unknown id instead of throwing.
    /// </summary>
    public GameModifierCategory GetCategory(string id)
    {
        if (categoryLookup.ContainsKey(id)) return categoryLookup[id];

        Debug.LogWarning("Couldn't find category id " + id);
        return null;
    }
    public GameModifierRow GetModifierRow(string id)
    {
        if (rowLookup.ContainsKey(id)) return rowLookup[id];

        Debug.LogWarning("Couldn't find row id " + id);
        return null;
    }
    /// <summary>
    /// True when every given row reports unchanged; with no rows it returns true.
    /// </summary>
    public bool IsUnchanged (params GameModifierRow[] rows)
    {
        for (int i = 0; i < rows.Length; i++)
        {
            GameModifierRow row = rows[i];
            if (!row.IsUnchanged())
                return false;
        }
        return true;
    }
    public bool IsDefaultAndUnchanged (params GameModifierRow[] rows)
    {
        for (int i = 0; i < rows.Length; i++)
        {
            GameModifierRow row = rows[i];
            if (!row.IsDefault() || !row.IsUnchanged())
                return false;
        }
        return true;
    }
    /// <summary>
    /// Each row goes through the params overload as a one-element array, and the loop stops at the
    /// first row that is not default or has changed.
    /// </summary>
    public bool AllRowsDefaultAndUnchanged ()
    {
        for (int i = 0; i < rows.Length; i++)
            if (!IsDefaultAndUnchanged(rows[i]))
                return false;
        return true;
    }
    public bool AllRowsUnchanged ()
    {
        for (int i = 0; i < rows.Length; i++)
            if (!IsUnchanged(rows[i]))
                return false;
        return true;
    }
    /// <summary>
    /// Same check, but rows listed in exceptRows are skipped, matched by reference. With rows A, B,
    /// C and exceptRows {B}, only A and C must be default and unchanged.
    /// </summary>
    public bool AllRowsDefaultAndUnchangedExcept (params GameModifierRow[] exceptRows)
    {
        for (int i = 0; i < rows.Length; i++)
        {
            bool found = false;
            for (int j = 0; j < exceptRows.Length; j++)
                if (exceptRows[j] == rows[i])
                {
                    found = true;
                    break;
                }

            if (!found)
                if (!IsDefaultAndUnchanged(rows[i]))
                    return false;
        }
        return true;
    }

    public void CacheAllSetByPlayersOptions()
    {
        for (int j = 0; j < rows.Length; j++)
        {
            GameModifierRow row = rows[j];

            if (row.canBePlayerChosen)
            {
                for (int i = 0; i < row.selected.Length; i++)
                {
                }
            }
        }
    }
    public void ResetOptionsBackToChosenByPlayersIfNecessary()
    {
        for (int j = 0; j < rows.Length; j++)
        {
            GameModifierRow row = rows[j];

            if (row.canBePlayerChosen)
            {
                for (int i = 0; i < row.selected.Length; i++)
                {
                    if (row.wasPlayerChosenAtStart[i])
                    {
                    }
                }
            }
        }
        PerPlayerVehicleSetting.RefreshAllDisplays();
    }
    /// <summary>
    /// For player-choosable rows, each slot that still holds the row's chosenByPlayerOption gets
    /// the row's fallback option as a menu-only change and is marked in wasPlayerChosenAtStart. A
    /// row with no defaultToUseWhenPlayerChosenIsIgnored only logs an error and keeps
    /// chosenByPlayerOption in that slot.
    /// </summary>
    public void SetAllOptionsThatCanBeSetByPlayersWhichHaveNotActuallyBeenSetByPlayers ()
    {
        for (int j = 0; j < rows.Length; j++)
        {
            GameModifierRow row = rows[j];

            if (row.canBePlayerChosen)
            {
                for (int i = 0; i < row.selected.Length; i++)
                {
                    if (row.selected[i] == row.chosenByPlayerOption)
                    {
                        if (row.defaultToUseWhenPlayerChosenIsIgnored == null)
                            Debug.LogError("row " + row.name + " didn't have an option set by players, and doesn't have a default to fall back to, check the row's default modifier setting");
                        else
                        {
                            GameModifier gm = row.GetFallbackOptionIfPlayerChosenIsStillSelected<GameModifier>(i);
                            row.SetSelectionToModifier(i, gm, GameModifierRow.Changable.AtMenuOnly);
                            row.wasPlayerChosenAtStart[i] = true;
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Returns null when the row is not player-choosable, has no cache yet, or playerNumber is not
    /// below the array length. For example, player 4 on a four-slot array gets null.
    /// </summary>
    public GameModifier GetCachedPerPlayerOption (GameModifierRow row, int playerNumber)
    {
        if (!row.canBePlayerChosen) return null;
        if (cachedPerPlayerOptions.ContainsKey(row))
        {
            GameModifier[] gmList = cachedPerPlayerOptions[row];
            if (gmList == null) return null;
            if (playerNumber < gmList.Length) return gmList[playerNumber];
        }
        return null;
    }
    /// <summary>
    /// Writes are ignored for rows that players cannot choose. The array has four slots, so players
    /// 0 to 3 are stored and higher numbers are dropped silently.
    /// </summary>
    public void SetCachedPerPlayerOption(GameModifierRow row, int playerNumber, GameModifier cacheValue)
    {
        if (!row.canBePlayerChosen) return;
        if (cacheValue == row.chosenByPlayerOption) return; // Cancel out memory if setting to self

        if (!cachedPerPlayerOptions.ContainsKey(row))
            cachedPerPlayerOptions.Add(row, new GameModifier[4]);

        // Passing chosenByPlayerOption returns before this point, so any value cached earlier for
        // that slot stays.
        GameModifier[] gmList = cachedPerPlayerOptions[row];
        if (gmList == null) return;
        if (playerNumber < gmList.Length) gmList[playerNumber] = cacheValue;
    }
}
