/*
 * A game-mode preset placed in the scene: a set of per-row modifier settings and per-category
 * preset choices, plus a localized name, thumbnail, tips and allowed track types. The nested Save
 * and Load methods turn object references into row, setting, category and preset id strings for
 * serialization, then resolve them back through GameModifierTable.instance, so Load needs the
 * table to be awake. Apply resets menus and rows, layers any base preset, then applies category
 * presets before individual modifier settings, so modifier settings win where both touch a row.
 * Locked and Hidden come from the preset's own flags and from everything it references.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

using Newtonsoft.Json;

using UnityEngine;
using UnityEngine.UI;

public class GamePreset : MonoBehaviour
{
    public static GamePreset currentPreset;

    [AutoLocalizeFromGameObjectName]
    public LocalizedTerm name;

    public bool IsDefault;
    /// <summary>
    /// When this points to another preset, Apply forwards there and Init does nothing.
    /// </summary>
    public GamePreset linkToOtherPreset;
    /// <summary>
    /// Applied without a reset after this preset's own reset, so its values sit underneath this
    /// preset's settings.
    /// </summary>
    public GamePreset buildUponPreset;

    [HideInInspector]
    public bool isCustom;

    [System.NonSerialized, JsonIgnore, XmlIgnore]
    [HideInInspector]public SavePreset.SavedPreset savedPreset;

    /// <summary>
    /// Any value other than NotRandom makes the reset in Apply randomise rows not excluded from
    /// random, each with the row's own chance.
    /// </summary>
    public GameModifierRow.RandomMode usesRandomModeForAllThatArentExcluded;

    public Sprite thumb;

    [RecurseAutoLocalize]
    public ModifierVideoAndImage.Data info;

    public string _GoName { get { return gameObject.name; } }

    public string[] alternativeNames;

    /// <summary>
    /// A null GameObject gives an empty string. Custom presets and presets without a localized term
    /// use the GameObject name; the others use the localized text.
    /// </summary>
    public string Name { get { return gameObject == null ? string.Empty : (isCustom || name == null ? gameObject.name : (string)name); } }

    public TipAndImage[] tips;
    
    [EnumFlag]
    public GameStyle.TrackType trackTypesAllowed;

    [System.Serializable]
    public class Setting
    {
        [System.Serializable]
        public class ModifierWrapper
        {
                [JsonIgnore, FullSerializer.fsIgnore, XmlIgnore]
            public GameModifier modifier;
            
            [FullSerializer.fsIgnore, XmlIgnore, JsonIgnore]
            public ModifierColumn row;
            public string rowID;
            public string settingID;

            public bool useSliderValue;
            public float sliderValue;

            /// <summary>
            /// With no modifier, only rowID is written, taken from the column's row, and settingID
            /// keeps its old value. With a modifier, both ids are written, and the slider value is
            /// stored only when the row's column marks its first slider value as used.
            /// </summary>
            public void Save()
            {
                if (modifier == null)
                {
                    Debug.LogWarning("modifier was null, but that should be fine, it was probably rando?");
                    rowID = row.row.id;
                }
                else
                {
                    rowID = modifier.row.id;
                    settingID = modifier.id;
                    if (modifier is GameModifierSlidable)
                    {
                        GameModifierSlidable slidable = modifier as GameModifierSlidable;
                        if (slidable != null && slidable.row != null && slidable.row.column != null && (slidable.row.column as ModifierColumn).sliderValueUsed[0])
                        {
                            useSliderValue = true;
                            sliderValue = slidable.GetValue();
                        }
                    }
                }
            }

            /// <summary>
            /// A saved slider value or an empty settingID resolves only the column and leaves
            /// modifier as it was. Otherwise the exact setting is looked up in the row by id.
            /// </summary>
            public void Load()
            {
                if (!useSliderValue && !string.IsNullOrEmpty(settingID))
                    modifier = GameModifierTable.instance.GetModifierRow(rowID).GetSetting(settingID);
                else
                    row = GameModifierTable.instance.GetModifierRow(rowID).column as ModifierColumn;
            }
        }
        public ModifierWrapper modifier;
        public GameModifierRow.RandomMode randomMode;

        public bool usePerPlayerSettings;
        /// <summary>
        /// Apply cycles this over the four players, so a shorter array repeats: {true, false}
        /// selects the modifier for players 0 and 2.
        /// </summary>
        public bool[] perPlayer;
        public GameModifierRow.RandomMode[] perPlayerRandomMode;

        /// <summary>
        /// Apply copies this onto the row before setting its selections.
        /// </summary>
        public bool randomIsTheSameAcrossPlayers;

        public void Save ()
        {
            modifier.Save();
        }

        public void Load()
        {
            modifier.Load();
        }
    }

    [System.Serializable]
    public class CategoryPresetSetting
    {
        [System.Serializable]
        public class PresetWrapper
        {
                [JsonIgnore, FullSerializer.fsIgnore, XmlIgnore]
            public CategoryPreset preset;
            public string categoryID;
            public string presetID;
            public GameModifierRow.RandomMode randomMode;
            /// <summary>
            /// A null preset leaves every field as it was. A random preset saves its random mode
            /// and no preset id. A fixed preset keeps whatever randomMode already held, so its
            /// presetID is written only if that mode is NotRandom.
            /// </summary>
            public void Save()
            {
                if (preset == null) return;

                if (preset.isRandom) randomMode = preset.usesRandomModeForAllThatArentExcluded;
                categoryID = preset.category.id;
                if (randomMode == GameModifierRow.RandomMode.NotRandom)
                    presetID = preset.id;
            }
            /// <summary>
            /// NotRandom loads the named preset; any other mode asks the category for a random
            /// preset of that mode.
            /// </summary>
            public void Load()
            {
                if (randomMode == GameModifierRow.RandomMode.NotRandom)
                    preset = GameModifierTable.instance.GetCategory(categoryID).GetPreset(presetID);
                else
                    preset = GameModifierTable.instance.GetCategory(categoryID).GetRandomPreset(randomMode);
            }
        }
        public PresetWrapper preset;
        /// <summary>
        /// When true and presetsPerPlayer is non-empty, Apply uses the per-player list instead of
        /// preset.
        /// </summary>
        public bool orUsePerPlayerSettings;
        public PresetWrapper[] presetsPerPlayer;

        /// <summary>
        /// Null entries in presetsPerPlayer are skipped by both Save and Load.
        /// </summary>
        public void Save()
        {
            if (preset != null)
                preset.Save();

            if (presetsPerPlayer != null)
            {
                foreach (PresetWrapper pwPer in presetsPerPlayer)
                {
                    if (pwPer == null) continue;
                    pwPer.Save();
                }
            }
        }
        public void Load()
        {
            if (preset != null)
                preset.Load();

            if (presetsPerPlayer != null)
            {
                foreach (PresetWrapper pwPer in presetsPerPlayer)
                {
                    if (pwPer == null) continue;
                    pwPer.Load();
                }
            }
        }
    }

    public List<Setting> modifiersSettings;
    public CategoryPresetSetting[] presets;
    
    public bool locked;
    public bool hidden;
    /// <summary>
    /// True as soon as any referenced category preset, per-player preset or modifier is locked.
    /// Otherwise it falls back to the preset's own locked flag, or to being custom while
    /// Globals.isFullVersion is false.
    /// </summary>
    public bool Locked { get {
            if (presets != null)
            {
                for (int b = 0; b < presets.Length; b++)
                {
                    if (presets[b] != null && presets[b].preset != null && presets[b].preset.preset && presets[b].preset.preset.Locked)
                        return true;
                    if (presets[b].presetsPerPlayer != null)
                    {
                        for (int b2 = 0; b2 < presets[b].presetsPerPlayer.Length; b2++)
                        {
                            if (presets[b].presetsPerPlayer[b2].preset != null && presets[b].presetsPerPlayer[b2].preset.Locked)
                                return true;
                        }
                    }
                }
                for (int c = 0; c < modifiersSettings.Count; c++)
                {
                    if (modifiersSettings[c] != null && modifiersSettings[c].modifier != null && modifiersSettings[c].modifier.modifier && modifiersSettings[c].modifier.modifier.Locked)
                        return true;
                }
            }
            return locked || (isCustom && !Globals.isFullVersion); } }
    /// <summary>
    /// Walks the same references as Locked but checks Hidden, and for custom presets uses
    /// Globals.showHiddenModifiers.
    /// </summary>
    public bool Hidden { get {
            if (presets != null)
            {
                for (int b = 0; b < presets.Length; b++)
                {
                    if (presets[b] != null && presets[b].preset != null && presets[b].preset.preset && presets[b].preset.preset.Hidden)
                        return true;
                    if (presets[b].presetsPerPlayer != null)
                    {
                        for (int b2 = 0; b2 < presets[b].presetsPerPlayer.Length; b2++)
                        {
                            if (presets[b].presetsPerPlayer[b2].preset != null && presets[b].presetsPerPlayer[b2].preset.Hidden)
                                return true;
                        }
                    }
                }
                for (int c = 0; c < modifiersSettings.Count; c++)
                {
                    if (modifiersSettings[c] != null && modifiersSettings[c].modifier != null && modifiersSettings[c].modifier.modifier && modifiersSettings[c].modifier.modifier.Hidden)
                        return true;
                }
            }
            return hidden || (isCustom && !Globals.showHiddenModifiers); } }

    /// <summary>
    /// Sets locked when any fixed (NotRandom) setting points at a locked modifier; random settings
    /// are not checked. The method only ever sets locked and never clears it.
    /// </summary>
    public virtual void Init()
    {
        if (linkToOtherPreset != null) return;
        if (modifiersSettings != null)
            foreach (Setting s in modifiersSettings)
            {
                if (s.randomMode == GameModifierRow.RandomMode.NotRandom)
                {
                    if (s.modifier.modifier == null)
                    {
                        Debug.LogWarning("Modifier link null in game mode " + this);
                    }
                    else
                    {
                        if (s.modifier.modifier.Locked)
                            locked = true;
                    }
                }
            }
    }

    /// <summary>
    /// The same resetToDefaultFirst is passed on when forwarding to a linked preset. A preset
    /// linked to itself applies its own content.
    /// </summary>
    public void Apply (bool resetToDefaultFirst = true)
    {
        if (linkToOtherPreset != null && linkToOtherPreset != this)
        {
            linkToOtherPreset.Apply(resetToDefaultFirst);
            return;
        }

        // Every category column and every row goes back to default. Each row not excluded from
        // random is then randomised when Random.value falls below its chance; a chance of 0.25
        // randomises that row on about one apply in four.
        if (resetToDefaultFirst)
        {
            for (int i = 0; i < XMBRow.Instance.categoryColumns.Count; i++)
            {
                XMBRow.Instance.categoryColumns[i].ChangeToDefault();
            }

            foreach (GameModifierRow row in GameModifierTable.instance.rows)
            {
                row.SetSelectionsToDefault();
                if (usesRandomModeForAllThatArentExcluded != GameModifierRow.RandomMode.NotRandom && !row.excludeFromRandom && UnityEngine.Random.value < row.chanceOfBeingChosenForRandomInRandomPreset)
                    row.SetSelectionsToRandomMode(usesRandomModeForAllThatArentExcluded);
            }
        }

        // The base preset is applied with false so it does not undo the reset or randomisation
        // above. A preset that names itself as its base is ignored, which prevents endless
        // recursion.
        if (buildUponPreset != null && buildUponPreset != this)
            buildUponPreset.Apply(false);

        // Set on both the static field and GameController before the category presets run.
        currentPreset = this;
        GameController.instance.currentPreset = this;

        foreach (CategoryPresetSetting p in presets)
        {
            // Each of the four players takes presetsPerPlayer[i % length], so with two entries,
            // players 0 to 3 get entries 0, 1, 0, 1. A null entry leaves that player untouched.
            if (p.orUsePerPlayerSettings && p.presetsPerPlayer.Length > 0)
            {
                for (int i = 0; i < 4; i ++)
                {
                    int j = i % p.presetsPerPlayer.Length;
                    if (p.presetsPerPlayer[j].preset != null)
                        p.presetsPerPlayer[j].preset.Apply(i, false, GameModifierRow.Changable.AtMenuOnly, true);
                }
            }
            else
                p.preset.preset.ApplyToWorldOrAllPlayers(GameModifierRow.Changable.AtMenuOnly, true);
        }

        // Settings whose modifier, or whose modifier's row, is missing are skipped.
        foreach (Setting s in modifiersSettings)
        {
            if (s.modifier.modifier == null) continue;
            if (s.modifier.modifier.row == null) continue;
            
            s.modifier.modifier.row.randomIsTheSameAcrossPlayers = s.randomIsTheSameAcrossPlayers;
            if (s.usePerPlayerSettings && s.perPlayer.Length > 0)
            {
                // Per-player path: a true perPlayer entry selects the modifier for that player. A
                // non-empty perPlayerRandomMode then sets that player's random mode after it. Both
                // arrays are cycled by i % length.
                for (int i = 0; i < 4; i ++)
                {
                    int j = i % s.perPlayer.Length;
                    if (s.perPlayer[j])
                        s.modifier.modifier.row.SetSelectionToModifier(i, s.modifier.modifier, GameModifierRow.Changable.AtMenuOnly);

                    if (s.perPlayerRandomMode != null && s.perPlayerRandomMode.Length > 0)
                    {
                        j = i % s.perPlayerRandomMode.Length;
                        s.modifier.modifier.row.SetSelectionToRandom(i, s.perPlayerRandomMode[j], GameModifierRow.Changable.AtMenuOnly);
                    }
                }
            }
            else
            {
                // Whole-row path: the modifier is selected for all players, then the setting's
                // random mode is applied on top.
                s.modifier.modifier.row.SetSelectionsToModifier(s.modifier.modifier, GameModifierRow.Changable.AtMenuOnly);
                s.modifier.modifier.row.SetSelectionsToRandomMode(s.randomMode, GameModifierRow.Changable.AtMenuOnly);
            }
            // After each applied setting, the row's category preset column is switched to custom.
            s.modifier.modifier.row.column.categoryPresetColumn.ChangeToCustom();
        }
    }
    /// <summary>
    /// Always returns an empty string.
    /// </summary>
    public string GetCustomLocalIdentifier ()
    {
        return string.Empty;
    }
}
