/*
 * Drives one mutator button and keeps its state in step with the owning MutatorsUI's selected and
 * deselected preset sets. Selecting applies the item's CategoryPreset to the world and all
 * players, or to one player when playerNumber is set, after deselecting each mutually exclusive
 * sibling. Deselecting restores the category's default preset unless another selected preset of
 * the same category remains. While the owner's dontModifySet flag is on, both paths still apply
 * presets but leave the sets unchanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class MSItemMutator : ManyScreenItem {

    public List<MSItemMutator> mutallyExclusive;

    public GameMutatorGroup group;
    public CategoryPreset categoryPreset; /* so i can select them in the pre-options menu */

    public Image selectedOutline;
    public Image leftGrouping;
    public Image rightGrouping;
    public Image leftGroupingSquare;
    public Image rightGroupingSquare;
    public Image focusBlur;

    public Sprite circle;
    public Sprite square;

    [HideInInspector]
    public MutatorsUI mutatorsCanvasParent;

    /// <summary>
    /// Forces the selected state instead of toggling, so MutatorsUI can replay a stored selection
    /// without flipping an item that is already on.
    /// </summary>
    public void SelectNoMatterWhat() {
        selected = true;
        Apply();
        DoSelectVisual();
    }
    /// <summary>
    /// Acts as a toggle: selecting an item that is already selected deselects it. On select the
    /// preset also leaves the deselected set, so a later Open does not switch it off again; the
    /// outline then mirrors whichever state results.
    /// </summary>
    public override void Select() {
        if (selected == true) {
            DeSelect();
        }
        else {
            base.Select();
            Apply();
            Debug.Log("removed " + categoryPreset + " from deslected set");
            mutatorsCanvasParent.currentlyDeSelectedMutators.Remove(categoryPreset);
        }
        selectedOutline.enabled = selected;

        mutatorsCanvasParent.DebugCurrentMutatorsSet();
    }

    /// <summary>
    /// Records the preset as selected unless dontModifySet is on or IsInCurrentGameMode reports it,
    /// then puts it into play. Siblings are deselected before this mutator is applied, so any
    /// category default they restore is overwritten by this one. A playerNumber of -1 takes the
    /// world-wide path.
    /// </summary>
    void Apply() {
        Debug.Log("APPLY "+categoryPreset);
        if (!mutatorsCanvasParent.dontModifySet) {
            if (categoryPreset.IsInCurrentGameMode() == false) {
                mutatorsCanvasParent.currentlySelectedMutators.Add(categoryPreset);
            }
        }
        for (int i = 0; i < mutallyExclusive.Count; i++) {
            mutallyExclusive[i].DeSelect();
        }
        
        if (mutatorsCanvasParent.playerNumber == -1) {
            group.mutators[itemNumber].ApplyToWorldOrAllPlayers(GameModifierRow.Changable.AtMenuOnly, group.isMutuallyExclusive);
        } else {
            group.mutators[itemNumber].Apply(mutatorsCanvasParent.playerNumber, false, GameModifierRow.Changable.AtMenuOnly, group.isMutuallyExclusive);
        }
    }

    public override void DeSelect() {
        Debug.Log("DESELECT " + title);
        // Searches before the set is changed for another selected preset in this category; the
        // first match is enough to show the category is still in use and must not be reset.
        CategoryPreset foundAnotherInCategory = null;

        foreach(CategoryPreset acp in mutatorsCanvasParent.currentlySelectedMutators) {
            if(acp != null) {
                if(acp != categoryPreset) {
                    if(categoryPreset.category == acp.category) {
                        foundAnotherInCategory = acp;
                        break;
                    }
                }
            }
        }

        // A preset that IsInCurrentGameMode reports is also remembered as deselected, so the next
        // Open can switch it off again; other presets are only removed from the selected set.
        if (!mutatorsCanvasParent.dontModifySet) {
            mutatorsCanvasParent.currentlySelectedMutators.Remove(categoryPreset);
            if (categoryPreset.IsInCurrentGameMode()) {
                mutatorsCanvasParent.currentlyDeSelectedMutators.Add(categoryPreset);
            }
        }
        
        base.DeSelect();

        // Example: with two selected presets in one category, deselecting one finds the other, so
        // no default is applied; deselecting the last one applies GetDefaultPreset, world-wide for
        // -1 or else to that player.
        if (foundAnotherInCategory == null) {
            if (mutatorsCanvasParent.playerNumber == -1) {
                categoryPreset.category.GetDefaultPreset().ApplyToWorldOrAllPlayers(GameModifierRow.Changable.AtMenuOnly, true);
            } else {
                categoryPreset.category.GetDefaultPreset().Apply(mutatorsCanvasParent.playerNumber, false, GameModifierRow.Changable.AtMenuOnly, true);
            }
        }
        else {
            Debug.Log("but didn't apply the default, as there was another mutator in this category, which was: " + foundAnotherInCategory);
        }
        


        DoDeSelectGraphics();
    }
    public void DoDeSelectGraphics() {
        if (selectedOutline) {
            selectedOutline.enabled = selected;
        }
    }
    public override void DoSelectVisual() {
        if (selectedOutline == null) {
            Debug.Break();
        }
        if (selectedOutline) {
            selectedOutline.enabled = true;
        }
    }
    public override void Focus() {
        focusBlur.enabled = true;
    }
    public override void UnFocus() {
        focusBlur.enabled = false;
    }

    /// <summary>
    /// A circle marks an open end and a square a side joined to a neighbour, with its square
    /// overlay shown. Only mutually exclusive groups join, so non-exclusive items and one-item
    /// exclusive groups get circles on both sides.
    /// </summary>
    public void SetAsStartOfGroup(int groupSize, bool mutuallyExclusive) {
        leftGrouping.sprite = circle;
        leftGroupingSquare.enabled = false;
        if (mutuallyExclusive) {
            if (groupSize == 1) {
                rightGrouping.sprite = circle;
                rightGroupingSquare.enabled = false;
            }
            else {
                rightGrouping.sprite = square;
                rightGroupingSquare.enabled = true;
            }
        }
        else {
            rightGrouping.sprite = circle;
            rightGroupingSquare.enabled = false;
        }
    }
    public void SetAsMiddleOfGroup(bool mutuallyExclusive) {
        if (mutuallyExclusive) {
            leftGrouping.sprite = square;
            rightGrouping.sprite = square;
            leftGroupingSquare.enabled = true;
            rightGroupingSquare.enabled = true;
        }
        else {
            leftGrouping.sprite = circle;
            rightGrouping.sprite = circle;
            leftGroupingSquare.enabled = false;
            rightGroupingSquare.enabled = false;
        }
    }
    public void SetAsEndOfGroup(bool mutuallyExclusive) {
        if (mutuallyExclusive) {
            leftGrouping.sprite = square;
            rightGrouping.sprite = circle;
            leftGroupingSquare.enabled = true;
            rightGroupingSquare.enabled = false;
        }
        else {
            leftGrouping.sprite = circle;
            rightGrouping.sprite = circle;
            leftGroupingSquare.enabled = false;
            rightGroupingSquare.enabled = false;
        }
    }

    public override string GetInformationBody() {
        return categoryPreset.info.description_Loc;
    }

    /// <summary>
    /// True only when the category's current preset for that player is this one; out-of-range
    /// numbers, including -1, give false.
    /// </summary>
    public bool CheckIfOptionIsOn(int playerNumber) {
        if (playerNumber >= 0 && playerNumber < categoryPreset.category.currentPreset.Length) {
            return categoryPreset.category.currentPreset[playerNumber] == categoryPreset;
        }
        return false;
    }

    /// <summary>
    /// Only camera-category presets can be locked: one is locked when the current style lists
    /// allowed camera presets and this one is not among them. Any missing link along the way leaves
    /// it unlocked.
    /// </summary>
    public override bool Locked {
        get {
            if (UnitySingleton<GameStyles>.instance == null) {
                return false;
            }
            if (GameStyle.currentStyle == null) {
                return false;
            }
            if (categoryPreset == null) {
                return false;
            }
            if (GameStyle.currentStyle.cameraPresetsAllowed == null) {
                return false;
            }
            if (categoryPreset.category != UnitySingleton<GameStyles>.instance.cameraCategory) {
                return false;
            }
            if (GameStyle.currentStyle.cameraPresetsAllowed.Contains(categoryPreset)) {
                return false;
            }
            return true;
        }
    }
}
