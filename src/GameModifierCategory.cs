/*
 * Categories group GameModifierRow and CategoryPreset objects found below them. Init must run
 * before the other methods: it collects rows and presets, marks the preset at defaultPresetIndex
 * as default, sizes currentPreset and fills it with that default, and builds the id lookup used by
 * GetPreset. AddCustomPreset and DeleteCustomPreset keep the presets array, the lookup and the
 * child objects in step, and rebuild the presets column when asked. The remaining methods read
 * presets and rows for random presets, UI refreshes and filtering.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameModifierCategory : MonoBehaviour
{
    public bool debug;
    public bool excludeFromTwitchEntirely;
    public GameModifierRow.Changable changableAt;
    [HideInInspector]
    public bool canBeSetPerPlayer;
    [HideInInspector]
    public GameModifierRow[] modifiers;
    [HideInInspector]
    public CategoryPreset[] presets;
    [HideInInspector]
    public CategoryPresetsColumn column;
    [HideInInspector]
    public int categoryNumber = 0;
    public GameModifierGroup group;
    [AutoLocalizeFromGameObjectName]
    public LocalizedTerm Name;
    public LocalizedTerm categoryDescription;
    public Sprite icon;
    public int defaultPresetIndex;
    public CategoryPreset[] currentPreset;

    [HideInInspector]
    public bool expanded;
    public bool includeInCompanionApp = true;
    public int focusIndexIfDefaultSelected = -1;

    public string[] alternativeNames;
    public string id { get { return name; } }
    public string _GoName { get { return Name; } }

    CategoryPreset defaultPreset;
    GameObject defaultPresetObj;

    Dictionary<string, CategoryPreset> presetLookup;

    public CategoryPreset GetDefaultPreset()
    {
        return defaultPreset;
    }
    public void Init() {
        // GetComponentsInChildren searches the whole active hierarchy below the category, skipping
        // inactive objects; canBeSetPerPlayer ends true if at least one row uses per-player
        // settings.
        modifiers = GetComponentsInChildren<GameModifierRow>();
        canBeSetPerPlayer = false;
        for (int i = 0; i < modifiers.Length; i++) {
            canBeSetPerPlayer |= modifiers[i].usesPerPlayerSettings;
        }

        // A Presets child is created when missing, but presets are still gathered from the whole
        // hierarchy, not only from that child.
        Transform presetsTransform = transform.Find ("Presets");
		if (presetsTransform == null) {
			GameObject presetsObj = new GameObject("Presets");
			presetsTransform = presetsObj.transform;
			presetsTransform.parent = transform;
		}

        // If defaultPresetIndex lies outside 0 to presets.Length - 1, no preset is marked default,
        // defaultPreset stays null, and currentPreset is filled with null.
        presets = GetComponentsInChildren<CategoryPreset>();
        for (int i = 0; i < presets.Length; i++) {
            presets [i].Init (this);
            if (i == defaultPresetIndex) {
                defaultPresetObj = presets [i].gameObject;
				defaultPreset = presets [i];
                defaultPreset.isDefault = true;
                if (debug)
                {
                    Debug.Log("setting default to true for " + presets[i]);
                }
            } else {
                presets [i].isDefault = false;
            }
        }

        // For example, one per-player row among five gives four slots, while five shared rows give
        // one.
        currentPreset = new CategoryPreset[canBeSetPerPlayer ? 4 : 1];
        for (int i = 0; i < currentPreset.Length; i++) {
            currentPreset [i] = defaultPreset;
        }

        presetLookup = new Dictionary<string, CategoryPreset>();
        for (int i = 0; i < presets.Length; i++)
        {
            // On a duplicate id the first preset keeps its entry, so GetPreset never returns the
            // later one.
            if (presetLookup.ContainsKey(presets[i].id))
            {
                Debug.LogError("Duplicate id for category preset " + presets[i].id, presets[i]);
            }
            else
            {
                presetLookup.Add(presets[i].id, presets[i]);
            }
        }
    }

    public void Clear()
    {
    }

    /// <summary>
    /// An existing preset with the same object name is passed to DeleteCustomPreset first, which
    /// removes it only if it is custom.
    /// </summary>
    public void AddCustomPreset(CategoryPreset preset, bool updateUI, bool setAsLast = false)
    {
        for (int i = 0; i < presets.Length; i++)
        {
            if (presets[i].name == preset.name)
            {
                DeleteCustomPreset(presets[i], false);
            }
        }

        // The array grows by one: with setAsLast the new preset goes at the end, and otherwise it
        // goes at index 0 and the old ones shift up, so [A, B] becomes [new, A, B].
        CategoryPreset[] oldPresets = presets;
        presets = new CategoryPreset[presets.Length + 1];

        	for (int i = 0; i < presets.Length; i++)
        	{
          	  if (setAsLast)
         	   {
         	       if (i == presets.Length - 1)
        	        {
       	             presets[i] = preset;
       	         }
       	         else
       	         {
                    presets[i] = oldPresets[i];
                }

            	}
           	 else
           	 {
             	   if (i == 0)
              	  {
              	     presets[i] = preset;
             	   }
              	  else
              	  {
              	      presets[i] = oldPresets[i - 1];
            	    }
            }
        }

        // The new preset is also entered in presetLookup, so GetPreset can find it by id.
        preset.Init(this);
        presetLookup[preset.id] = preset;
        preset.transform.parent = transform;
        if (setAsLast)
        {
            preset.transform.SetAsLastSibling();
        }
        else
        {
            // In the child order the new preset is placed after the first child, which stays ahead
            // of it.
            preset.transform.SetSiblingIndex(1);
        }

        if (updateUI)
        {
            column.Reset();
        }
    }

    /// <summary>
    /// Non-custom presets are left untouched. Every other preset is copied into an array one
    /// shorter, so removing B from [A, B, C] gives [A, C]; if the preset is not in the array,
    /// reaching the last index with nothing skipped keeps the original array.
    /// </summary>
    public void DeleteCustomPreset(CategoryPreset preset, bool updateUI = true)
    {
        if (preset.isCustom == true)
        {
            CategoryPreset[] oldPresets = new CategoryPreset[presets.Length - 1];
            int index = 0;
            bool cont = false;
            for (int i = 0; i < presets.Length; i++)
            {
                if (presets[i] == preset)
                {
                    cont = true;
                    continue;
                }
                if (cont == false && i == oldPresets.Length)
                {
                    oldPresets = presets;
                    break; // The if statement in the for loop returns false and tries to copy past the lenth of array
                }
                oldPresets[index] = presets[i];
                index++;
            }

            presets = oldPresets;
            // The entry is removed only when it points at this very preset, so a different preset
            // holding the same id keeps its entry.
            if (presetLookup.ContainsKey(preset.id) && presetLookup[preset.id] == preset)
            {
                presetLookup.Remove(preset.id);
            }

            // The object is destroyed, but any currentPreset slot that refers to it remains.
            Destroy(preset.gameObject);
            if (updateUI)
            {
                column.Reset();
            }

        }
    }
    /// <summary>
    /// Unknown ids log a warning and return null, so callers must handle null.
    /// </summary>
    public CategoryPreset GetPreset(string id)
    {
        if (presetLookup.ContainsKey(id))
        {
            return presetLookup[id];
        }
        Debug.LogWarning("Couldnt find category preset: " + id);
        return null;
    }

    /// <summary>
    /// Returns the first random preset in array order whose random mode matches, or null when none
    /// does.
    /// </summary>
    public CategoryPreset GetRandomPreset(GameModifierRow.RandomMode randomMode)
    {
        for (int i = 0; i < presets.Length; i++)
        {
            if (presets[i].isRandom == true &&
                presets[i].usesRandomModeForAllThatArentExcluded == randomMode)
            {
                return presets[i];
            }
        }
        return null;
    }

    public bool HasRandom()
    {
        for (int i = 0; i < presets.Length; i++)
        {
            if (presets[i].isRandom == true)
            {
                return true;
            }
        }
        return false;
    }

    public void RefreshUI()
    {
        for (int i = 0; i < modifiers.Length; i++)
        {
            modifiers[i].column.Refresh();
            modifiers[i].column.categoryPresetColumn.Refresh();
        }
    }

    public string GetCustomLocalIdentifier() {
        return string.Empty;
    }

    public bool AnyChildrenInCompanionApp()
    {
        for (int i = 0; i < modifiers.Length; i++)
        {
            if (modifiers[i].includeInCompanionApp == true)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Relies on the order of the Changable enum: the category passes when changableAt is at or
    /// above the current status.
    /// </summary>
    public bool Filter()
    {
        if (changableAt >= XMBRow.instance.currentChangableStatus)
        {
            return true;
        }

        return false;
    }
}
