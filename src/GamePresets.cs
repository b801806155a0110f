/*
 * Keeps the list of game presets found under this singleton, including custom ones added at
 * runtime, and refreshes the game-modes screen whenever that list is rebuilt. Adding and deleting
 * custom presets keeps the list and the object hierarchy in step, and a nested comparer orders
 * presets by display name.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

using Newtonsoft.Json;

using UnityEngine;
using UnityEngine.UI;

public class GamePresets : UnitySingleton<GamePresets>
{
    [HideInInspector]
    public List<GamePreset> presets;
    public GameObject customRow;

    public int _presetCount;
    public int presetCount { get => _presetCount; private set => _presetCount = value; }

    public class GamePresetComparer : IComparer<GamePreset>
    {
        /// <summary>
        /// Nulls, and presets whose GameObject is gone, sort after the rest. Others compare by Name
        /// with string.Compare, so "Arcade" comes before "Classic".
        /// </summary>
        public int Compare(GamePreset a, GamePreset b)
        {
            if (a == b) return 0;
            if (a == null && b != null) return 1;
            if (a != null && b == null) return -1;

            if (a.gameObject == null && b.gameObject == null) return 0;
            if (a.gameObject == null && b.gameObject != null) return 1;
            if (a.gameObject != null && b.gameObject == null) return -1;

            return string.Compare(a.Name, b.Name);
        }
    }

    public GamePreset defaultPreset;
    
    public int customRowNumber;

    private void Start()
    {
        Init();
    }

    public void Init ()
    {
        // The presets are the GamePreset objects held under this one, custom ones included.
        presets = new List<GamePreset>(GetComponentsInChildren<GamePreset>());
        presetCount = presets.Count;

        ManyScreensCanvas.GetScreen<NewGameModesCanvas> ().Init();
    }

    public void ResetToDefault()
    {
        defaultPreset.Apply(true);
    }

    /// <summary>
    /// Any custom preset with the same Name is deleted first, without a UI refresh. The new preset
    /// goes to the front of the list and to sibling index 1, or to the end of both when setAsLast
    /// is true. With updateUI, Init rebuilds the list from the children, so the hierarchy order is
    /// what remains.
    /// </summary>
    public void AddCustomPreset(GamePreset preset, bool updateUI = true, bool setAsLast = false)
    {
        for (int i = 0; i < presets.Count; i ++)
        {
            if (presets[i].isCustom && presets[i].Name.Equals(preset.Name))
            {
                DeleteCustomPreset(presets[i], false);
            }
        }

        if (setAsLast)
            presets.Add(preset);
        else
            presets.Insert(0, preset);
        preset.Init();
        if (setAsLast)
            preset.transform.SetAsLastSibling();
        else
            preset.transform.SetSiblingIndex(1);

        if (updateUI)
            GamePresets.instance.Init();
    }
    public void DeleteCustomPreset(GamePreset preset, bool updateUI = true)
    {
        if (preset.isCustom)
        {
            // Destroyed at once, so Init no longer finds it among the children.
            presets.Remove(preset);
            DestroyImmediate(preset.gameObject);
            if (updateUI)
                Init();
        }
    }
    /// <summary>
    /// Only presets whose saved data has userID 0 count; a preset with that name but no savedPreset
    /// does not.
    /// </summary>
    public bool CustomAlreadyExistsWithName (string name)
    {
        for (int i = 0; i < presets.Count; i ++)
        {
            if (presets[i].Name == name && presets[i].savedPreset != null && presets[i].savedPreset.userID == 0)
                return true;
        }
        return false;
    }
}
