/*
 * Builds the description text for whichever menu item is focused, and picks a video-or-screenshot
 * for it from a modifier, its row, a category preset, or the default data. Set(XMBItem) gathers a
 * title, description and video from the item and falls back to defaultInfo.video when none is
 * found. The private Set then writes the description to outputText and starts a delayed coroutine
 * on GameController. Each coroutine run takes a new routineID, so a pending run ends early once a
 * newer one has started.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;
using System.IO;
using UnityEngine.Networking;

public class ModifierVideoAndImage : UnitySingleton<ModifierVideoAndImage>
{
    public UnityEngine.UI.Text outputText;

    /// <summary>
    /// Created in Start, so it is null for anything that runs before this object's first frame.
    /// </summary>
    public Dictionary<string, Texture> cache;

    [Serializable]
    public class Data
    {
        public LocalizedTerm description_Loc;
        
        public VideoOrScreenshot video;

        [Serializable]
        public class VideoOrScreenshot
        {
            public Path screenshot;
            public Path video;

            [Serializable]
            public class Path
            {
                public UnityEngine.Object obj;
                public string path;

                public override string ToString()
                {
                    return path;
                }

                /// <summary>
                /// Lets a Path be passed wherever a string is expected; a null Path throws here
                /// because ToString is called on it.
                /// </summary>
                public static implicit operator string(Path p)
                {
                    return p.ToString();
                }

                /// <summary>
                /// Counts a missing Path and a Path with a null or empty string the same way; the
                /// obj reference is not checked.
                /// </summary>
                public static bool IsNull(Path path)
                {
                    return path == null || string.IsNullOrEmpty(path.path);
                }
            }

            /// <summary>
            /// True only when both the screenshot and the video are missing, so one usable entry is
            /// enough.
            /// </summary>
            public bool IsNull()
            {
                return Path.IsNull(screenshot) && Path.IsNull(video);
            }

            /// <summary>
            /// Two nulls match and a single null does not; otherwise they match if they share the
            /// same screenshot Path instance or the same video Path instance. Path defines no
            /// equality, so == compares references, not the path strings.
            /// </summary>
            public static bool Same(VideoOrScreenshot one, VideoOrScreenshot two)
            {
                if (one == null && two == null)
                {
                    return true;
                }
                if (one == null && two != null)
                {
                    return false;
                }
                if (one != null && two == null)
                {
                    return false;
                }

                if (one.screenshot != null && one.screenshot == two.screenshot)
                {
                    return true;
                }
                if (one.video != null && one.video == two.video)
                {
                    return true;
                }

                return false;
            }
        }
    }
    /// <summary>
    /// Its video is the last fallback in Set(XMBItem) when no item, row or preset supplies media.
    /// </summary>
    public Data defaultInfo;
    static bool VideoIsNull(Data.VideoOrScreenshot video)
    {
        return video == null || video.IsNull();
    }
    /// <summary>
    /// Incremented by each SetIn call, so only the most recently started coroutine still holds a
    /// matching id after its wait.
    /// </summary>
    int routineID;
    // Start is called before the first frame update
    void Start()
    {
        cache = new Dictionary<string, Texture>();
    }
    
    /// <summary>
    /// Shows the go-deeper entry's text from XMBRow, with no video, so the default video is used.
    /// </summary>
    public void SetToGoDeeper()
    {
        Set(XMBRow.instance.goDeeper, XMBRow.instance.goDeeperMessage, null);
    }
    public void SetToGoUp()
    {
        Set(XMBRow.instance.goBack, XMBRow.instance.goBackMessage, null);
    }

    /// <summary>
    /// Title and description are built in layers: item-specific text first, then broader context is
    /// prepended. Example: a modifier named "Fast" with description "Speeds up" in a row described
    /// "Movement" ends as "Movement\n\nFAST\nSpeeds up".
    /// </summary>
    public void Set(XMBColumn.XMBItem item)
    {
        string title = null;
        string description = null;
        ModifierVideoAndImage.Data.VideoOrScreenshot video = null;

        if (item is ModifierColumn.XMBModifierItem)
        {
            GameModifier mod = (item as ModifierColumn.XMBModifierItem).modifier;
            GameModifierRow row = (item as ModifierColumn.XMBModifierItem).row;
            // With no modifier, the item is a custom or random entry. The random modes replace
            // both the "CUSTOM" title and the description, and NotRandom keeps "CUSTOM" with no
            // description.
            if (!mod)
            {
                if (string.IsNullOrEmpty(title))
                {
                    title = "Custom".ToUpper();
                }
                if (string.IsNullOrEmpty(description))
                {
                    GameModifierRow.RandomMode randomMode = (item as ModifierColumn.XMBModifierItem).randomMode;
                    switch (randomMode)
                    {
                        case GameModifierRow.RandomMode.RandomPerMatch:
                            title = XMBRow.instance.randomPerMatch.ToString().ToUpper();
                            description = XMBRow.instance.randomPerMatchDescription;
                            break;
                        case GameModifierRow.RandomMode.RandomPerRound:
                            title = XMBRow.instance.randomPerRound.ToString().ToUpper();
                            description = XMBRow.instance.randomPerRoundDescription;
                            break;
                        default:
                            break;
                    }
                }
            }
            if (mod != null && mod.info != null)
            {
                if (string.IsNullOrEmpty(title))
                {
                    title = mod.info.name;
                }
                // Any random-mode text built above is kept after the modifier's own description,
                // separated by a blank line.
                if (!string.IsNullOrEmpty(mod.info.info.description_Loc))
                {
                    if (!string.IsNullOrEmpty(description))
                    {
                        description = "\n\n" + description;
                    }
                    // A description of two characters or fewer is skipped, although the blank-line
                    // prefix may already have been added to the existing text.
                    if (mod.info.info.description_Loc.Length > 2)
                    {
                        description = mod.info.info.description_Loc + description;
                    }
                }
                // The modifier's media is used first, and the row's media is used only if the
                // modifier has none.
                if (VideoIsNull(video))
                {
                    video = mod.info.info.video;
                }
            }
            // A missing modifier sets "CUSTOM" and a present modifier with info takes its name; a
            // present modifier without info leaves title null, which counts as empty.
            description = (title ?? String.Empty).ToUpper() + "\n" + description;
            // The row's description goes before the title line. Its video is tried only when the
            // modifier supplied none.
            if (row)
            {
                GameModifierCategory cat = row.column.categoryPresetColumn.categoryObj;
                if (!string.IsNullOrEmpty(row.info.description_Loc))
                {
                    description = row.info.description_Loc + "\n\n" + description;
                }
                if (VideoIsNull(video))
                {
                    video = row.info.video;
                }
            }
        }
        else if (item is CategoryPresetsColumn.XMBCategoryPresetItem)
        {
            CategoryPreset preset = (item as CategoryPresetsColumn.XMBCategoryPresetItem).preset;
            // A null preset stands for the save-custom entry, and its fallback text names the
            // column's category.
            if (preset == null)
            {
                if (string.IsNullOrEmpty(title))
                {
                    title = "SAVE CUSTOM PRESET";
                }
                if (string.IsNullOrEmpty(description))
                {
                    description = "Custom preset for " + (item as CategoryPresetsColumn.XMBCategoryPresetItem).column.category + ".";
                }
            }
            // For random presets the title and description come from XMBRow. A later info block
            // can still replace the description but not the title.
            if (preset != null && preset.isRandom)
            {
                switch (preset.usesRandomModeForAllThatArentExcluded)
                {
                    case GameModifierRow.RandomMode.RandomPerMatch:
                        title = XMBRow.instance.randomPerMatch.ToString().ToUpper();
                        description = XMBRow.instance.randomPerMatchDescriptionPreset;
                        break;
                    case GameModifierRow.RandomMode.RandomPerRound:
                        title = XMBRow.instance.randomPerRound.ToString().ToUpper();
                        description = XMBRow.instance.randomPerRoundDescriptionPreset;
                        break;
                    default:
                        break;
                }
            }
            // The title falls back to _GoName, then to the object name. The description is
            // overwritten by the preset's own description, not appended.
            if (preset != null && preset.info != null)
            {
                if (string.IsNullOrEmpty(title))
                {
                    if (preset._GoName != null)
                    {
                        title = preset._GoName;
                    } else
                    {
                        title = preset.name;
                    }
                    
                }
                description = preset.info.description_Loc;

                if (VideoIsNull(video))
                {
                    video = preset.info.video;
                }
            }
            if (preset != null)
            {
                // Final layout: category description, blank line, uppercase title, then the preset
                // description, e.g. "Weapons\n\nCHAOS\nAll random".
                description = preset.category.categoryDescription + "\n\n" + (title ?? String.Empty).ToUpper() + "\n" + description;
            }
        }
        if (string.IsNullOrEmpty(title))
        {
            title = String.Empty;
        }
        // Reached for items of any other type too, so every call ends with some media choice,
        // taken from defaultInfo.
        if (VideoIsNull(video))
        {
            video = defaultInfo.video;
        }
        Set(title, description, video);
    }

    void Set(string title, string description, Data.VideoOrScreenshot video)
    {
        outputText.text = description;

        // The coroutine runs on GameController, so it keeps going even if this component is
        // disabled.
        GameController.instance.StartCoroutine(SetIn(video, 1f));
    }
    IEnumerator SetIn(Data.VideoOrScreenshot video, float secondsToWaitBeforeDoing = 1f)
    {
        // Claiming the id before waiting lets a call made during the wait invalidate this run; the
        // id check exits without doing anything further.
        routineID++;
        int id = routineID;
        
        yield return new WaitForSeconds(secondsToWaitBeforeDoing);
        if (id != routineID)
        {
            yield break;
        }
    }
}
