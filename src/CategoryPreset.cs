/*
 * Category presets are named bundles of modifier choices for one category; applying one writes
 * selections into that category's rows for one player slot or for all of them. The owning category
 * calls Init, which links the preset back to it, and Apply, the chosen-by-players checks and
 * ContainsModifier all read category.modifiers and category.currentPreset through that link. Apply
 * first runs the inheritsFrom chain, so a parent's choices are laid down before this preset's own
 * settings overwrite them. It then resets and optionally randomizes rows and refreshes the row and
 * category columns. Setting and its ModifierWrapper hold each listed choice and turn the
 * GameModifier reference into row and setting ids for saving, then back again on loading.
 */
using UnityEngine;
using FullSerializer;
using System.Xml.Serialization;
using UnityStandardAssets.ImageEffects;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine.UI;

public class CategoryPreset : MonoBehaviour
{
    [AutoLocalizeFromGameObjectName]
    public LocalizedTerm Name;
    public CategoryPreset inheritsFrom;
    [HideInInspector]
    public bool isCustom;
    [HideInInspector]
    public bool isDefault;
    [HideInInspector]
    public bool isRandom;
    [HideInInspector]
    public GameModifierCategory category;
    public bool locked;
    public bool hidden;
    public bool includeInCompanionApp = true;
    public GameModifierRow.RandomMode usesRandomModeForAllThatArentExcluded;
    public Sprite icon;
    [RecurseAutoLocalize]
    public ModifierVideoAndImage.Data info;
    public List<Setting> modifiersSettings;
    public string[] alternativeNames;
    
    /// <summary>
    /// id is the GameObject name, so presets with the same object name share an id: the category's
    /// lookup keeps only one of them, and AddCustomPreset replaces an existing preset by this name.
    /// </summary>
    public string id { get { return name; } }
    public string _GoName { get { return Name; }}

    /// <summary>
    /// A preset counts as locked if any listed modifier is locked (its lockedInDemo is set outside
    /// the full version), if its own locked flag is set, or if it is custom and the game is not the
    /// full version; settings whose modifier link is null are skipped.
    /// </summary>
    public bool Locked
    {
        get
        {
            if (modifiersSettings != null)
            {
                for (int i = 0; i < modifiersSettings.Count; i++)
                {
                    if (modifiersSettings[i].modifier.modifier != null)
                    {
                        if (modifiersSettings[i].modifier.modifier.Locked == true)
                        {
                            return true;
                        }
                    }
                }
            }

            return (locked || (isCustom && Globals.isFullVersion == false));
        }
    }

    /// <summary>
    /// Mirrors Locked: one hidden listed modifier (info.hidden while hidden modifiers are not
    /// shown) hides the whole preset, as do the hidden flag and being custom while
    /// showHiddenModifiers is false.
    /// </summary>
    public bool Hidden
    {
        get
        {
            if (modifiersSettings != null)
            {
                for (int i = 0; i < modifiersSettings.Count; i++)
                {
                    if (modifiersSettings[i].modifier.modifier != null)
                    {
                        if (modifiersSettings[i].modifier.modifier.Hidden == true)
                        {
                            return true;
                        }
                    }
                }
            }

            return (hidden || (isCustom && Globals.showHiddenModifiers == false));
        }
    }

    /// <summary>
    /// Only settings in NotRandom mode are checked, and one locked modifier among them sets the
    /// serialized locked flag; Init never clears the flag, so it stays set across later Init calls.
    /// </summary>
    public void Init(GameModifierCategory category)
    {
        this.category = category;
        foreach (Setting setting in modifiersSettings)
        {
            if (setting.randomMode == GameModifierRow.RandomMode.NotRandom)
                if (setting.modifier.modifier == null)
                {
                    // A null link is only logged; the setting stays in the list, and Apply and the
                    // other loops skip it.
                    Debug.LogWarning("Modifier link null in game mode " + this);
                }
                else
                    if (setting.modifier.modifier.Locked == true)
                    {
                        locked = true;
                    }
        }
    }

    /// <summary>
    /// Applies the preset once per slot in category.currentPreset, which has four slots when any
    /// row uses per-player settings and one otherwise. Each per-slot Apply walks inheritsFrom
    /// again, so with a parent the parent chain runs here for all slots and then once more inside
    /// every Apply.
    /// </summary>
    public void ApplyToWorldOrAllPlayers(GameModifierRow.Changable changeMode = GameModifierRow.Changable.AtMenuOnly, bool applyDefaultFirst = true)
    {
        if (inheritsFrom != null)
        {
            inheritsFrom.ApplyToWorldOrAllPlayers(changeMode, applyDefaultFirst);
        }

        for (int i = 0; i < category.currentPreset.Length; i++)
        {
            int player = i;
            GameModifierRow.Changable forceChangePerPlayer = changeMode;
            Apply(player, false, forceChangePerPlayer, applyDefaultFirst);
        }
    }

    /// <summary>
    /// player indexes category.currentPreset, so it must be below that array's length; for a
    /// category with no per-player rows only 0 is valid. Rows without per-player settings are
    /// written only for player 0, which makes slot 0 the shared value for them.
    /// </summary>
    public void Apply(int player = 0, bool setDirectly = false, GameModifierRow.Changable changeMode = GameModifierRow.Changable.AtMenuOnly, bool applyDefaultFirst = true)
    {
        if (inheritsFrom != null)
        {
            // applyDefaultFirst is passed on, so the parent resets rows to default only when the
            // caller asks for it, before this preset writes over them.
            inheritsFrom.Apply(player, setDirectly, changeMode, applyDefaultFirst);
        }

        // When this runs as the parent of another preset, these slots briefly hold the parent; the
        // child's own Apply overwrites them with itself after this call returns.
        category.currentPreset[player] = this;
        category.column.current[player] = this;

        foreach (GameModifierRow row in category.modifiers)
        {
            if (row.usesPerPlayerSettings || player == 0)
            {
                // Resetting to default first makes rows this preset does not name end at their
                // default instead of keeping the previous preset's value.
                if (applyDefaultFirst)
                {
                    row.SetSelectionToDefault(player, GameModifierRow.Changable.AtMenuOnly);
                }

                // For a random preset, each non-excluded row is randomized with probability
                // chanceOfBeingChosenForRandomInRandomPreset; with a chance of 0.25, Random.value
                // lands below it about a quarter of the time.
                if (usesRandomModeForAllThatArentExcluded != GameModifierRow.RandomMode.NotRandom &&
                   !row.excludeFromRandom && Random.value < row.chanceOfBeingChosenForRandomInRandomPreset)
                {
                    row.SetSelectionToRandom(player, usesRandomModeForAllThatArentExcluded, changeMode);
                }
            }
        }

        // Explicit settings run after the default and random pass, so for the rows they name they
        // win over both.
        if (modifiersSettings != null)
        {
            foreach (Setting setting in modifiersSettings)
            {
                if (setting.modifier.modifier == null)
                {
                    continue;
                }

                if (setting.modifier.modifier.row == null)
                {
                    continue;
                }
                if (setting.modifier.modifier.row.usesPerPlayerSettings || player == 0)
                {
                    // The listed modifier is selected first, and the setting's randomMode is then
                    // handed to the same row.
                    setting.modifier.modifier.row.SetSelectionToModifier(player, setting.modifier.modifier, changeMode);
                    setting.modifier.modifier.row.SetSelectionToRandom(player, setting.randomMode, changeMode);
                }
            }
        }
        

        // Every row column is refreshed, including rows this preset does not list, because the
        // default and random pass may have changed them.
        foreach (GameModifierRow row in category.modifiers)
        {
            row.column.Refresh();
        }

        if (setDirectly == false)
        {
            category.column.Refresh();
        }
    }

    /// <summary>
    /// Returns true when the current game preset lists this exact preset, or when its loose
    /// settings touch this category; with no current game preset the result is false.
    /// </summary>
    public bool IsInCurrentGameMode()
    {
        if (GamePreset.currentPreset != null)
        {
            for (int i = 0; i < GamePreset.currentPreset.presets.Length; i++)
            {
                CategoryPreset preset = GamePreset.currentPreset.presets[i].preset.preset;
                if (preset == this)
                {
                    return true;
                }
            }

            // Also counts as current when the game preset's loose settings touch any row in this
            // category; entries whose modifier or row is null are skipped.
            for (int i = 0; i < GamePreset.currentPreset.modifiersSettings.Count; i++)
            {
                GameModifier modifier = GamePreset.currentPreset.modifiersSettings[i].modifier.modifier;
                if (modifier != null && modifier.row != null && modifier.row.category == category)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Checks whether this preset brings in a chosen-by-players modifier, either as a listed
    /// setting or as the default of a row it leaves unlisted, which Apply's default pass would
    /// select.
    /// </summary>
    public bool ContainsChosenByPlayers()
    {

        //Check  explicitly listed settings (e.g. if We means chosen by player, that is chosen)
        if (modifiersSettings != null)
        {
            for (int i = 0; i < modifiersSettings.Count; i++)
            {
                if (modifiersSettings[i].modifier != null &&
                   modifiersSettings[i].modifier.modifier != null &&
                   modifiersSettings[i].modifier.modifier as GameModifierChosenByPlayers)
                {
                    Debug.Log("preset " + this + "contains chosen by players");
                    return true;
                }
            }
        }

        //Check defaults ("preset name chosen by polayers", which define "chosen by players from lb" as Wus default, so nothing change)
        for (int i = 0; i < category.modifiers.Length; i++)
        {
            // ContainsModifier rules out rows this preset lists, because for those the listed
            // setting decides the selection, not the row default.
            if (ContainsModifier(category.modifiers[i]) == false && 
                category.modifiers[i].defaultModifier as GameModifierChosenByPlayers)
            {
                Debug.Log("preset " + this + "contains chosen by players " + category.modifiers[i].Name + " (found via default)");
                return true;
            }
        }

        Debug.Log("preset " + this + " does not contain chosen by players");
        return false;
        
    }

    /// <summary>
    /// Sets the per-player wasPlayerChosenAtStart flag on the same two kinds of rows
    /// ContainsChosenByPlayers looks for. Listed rows are checked against the array length, but
    /// default rows are indexed directly, so player must be in range for them.
    /// </summary>
    public void HandleChosenByPlayersRows(int player)
    {
        //Check  explicitly listed settings (e.g. if We means chosen by player, that is chosen)
        if (modifiersSettings != null)
        {
            for (int i = 0; i < modifiersSettings.Count; i++)
            {
                if (modifiersSettings[i].modifier != null &&
                   modifiersSettings[i].modifier.modifier != null &&
                   modifiersSettings[i].modifier.modifier as GameModifierChosenByPlayers)
                {
                    GameModifier modifier = modifiersSettings[i].modifier.modifier;
                    if (modifier.row != null && player < modifier.row.wasPlayerChosenAtStart.Length)
                    {
                        Debug.Log("preset " + this + " set wasPlayerChosebAtStart = true for " + player);
                        modifier.row.wasPlayerChosenAtStart[player] = true;
                    }
                }
            }
        }

        //Check defaults ("preset name chosen by polayers", which define "chosen by players from lb" as Wus default, so nothing change)
        for (int i = 0; i < category.modifiers.Length; i++)
        {
            if (ContainsModifier(category.modifiers[i]) == false &&
                category.modifiers[i].defaultModifier as GameModifierChosenByPlayers)
            {
                Debug.Log("preset " + this + " set wasPlayerChosenAtStart = true (default row) for " + player);
                category.modifiers[i].wasPlayerChosenAtStart[player] = true;
            }
        }

        return;
    }

    /// <summary>
    /// Matches by row rather than by modifier, so any listed setting for a row counts, whichever of
    /// that row's options it picks.
    /// </summary>
    private bool ContainsModifier(GameModifierRow row)
    {
        if (modifiersSettings != null)
        {
            for (int i = 0; i < modifiersSettings.Count; i++)
            {
                if (modifiersSettings[i].modifier != null &&
                    modifiersSettings[i].modifier.modifier != null)
                {
                    GameModifier modifier = modifiersSettings[i].modifier.modifier;

                    if (modifier.row == row)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// One explicit choice inside a preset: the modifier to select and the random mode then handed
    /// to its row.
    /// </summary>
    [System.Serializable]
    public class Setting
    {
        public ModifierWrapper modifier;
        public GameModifierRow.RandomMode randomMode;

        public void Save()
        {
            modifier.Save();
        }

        public void Load()
        {
            modifier.Load();
        }

        [System.Serializable]
        public class ModifierWrapper
        {
            /// <summary>
            /// The live reference is excluded from all three serializers, so only rowID and
            /// settingID are stored, and Load must run after deserializing to rebuild the
            /// reference.
            /// </summary>
            [fsIgnore]
            [XmlIgnore]
            [JsonIgnore]
            public GameModifier modifier;
            public string rowID;
            public string settingID;

            /// <summary>
            /// Save needs modifier and its row to be set; settingID becomes the modifier's id,
            /// which is its info name.
            /// </summary>
            public void Save()
            {
                rowID = modifier.row.id;
                settingID = modifier.id;
            }

            public void Load()
            {
                // Ids are resolved through GameModifierTable.instance, so that table must be set
                // up before presets are loaded.
                modifier = GameModifierTable.instance.GetModifierRow(rowID).GetSetting(settingID);
            }
        }
    }
}
