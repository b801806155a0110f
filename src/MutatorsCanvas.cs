/*
 * Screen that hosts a MutatorsUI child and forwards opening, closing, item creation and clearing
 * to it; it also builds the breadcrumb subtitle from the selected set.
 */
using UnityEngine;

public class MutatorsCanvas : ManyScreensCanvas {

    MutatorsUI _mutators;
    public MutatorsUI mutators {
        get {
            if(_mutators == null) {
                _mutators = GetComponentInChildren<MutatorsUI>();
            }
            return _mutators;
        }
    }

    /// <summary>
    /// The child opens first so its call to Init can build the parent's items before the base
    /// opens; the base is always opened with instant false.
    /// </summary>
    protected override void Open(bool back, bool instant = false) {
        mutators.Open();
        base.Open(back, false);
    }

    protected override void Close(bool back, bool instant = false) {
        mutators.Close();
        base.Close(back, instant);
    }

    protected override void CreateItems() {
        base.CreateItems();
        mutators.CreateItems();
    }

    public override void ClearItems() {
        base.ClearItems();
        mutators.ClearItems();
    }

    /// <summary>
    /// Logs an error for each item whose selected flag disagrees with the selected set; it starts
    /// at index 1, so the first item is never checked.
    /// </summary>
    public void DebugCurrentMutators() {
        for (int i = 1; i < items.Length; i++) {
            var thisItem = items[i] as MSItemMutator;
            bool foundInSet = false;
            foreach (CategoryPreset csp in mutators.currentlySelectedMutators) {
                if (csp == thisItem.categoryPreset) {
                    foundInSet = true;
                }
            }
            if(thisItem.selected == true && foundInSet != false) {
                Debug.Log("---Mutator: " + thisItem.categoryPreset + " selected, in set");
            }
            else if (thisItem.selected == true && !foundInSet) {
                Debug.LogError("---Mutator: " + thisItem.categoryPreset + " selected, NOT in set");
            }
            else if (thisItem.selected == false) {
                if (foundInSet == true) {
                    Debug.LogError("---Mutator: " + thisItem.categoryPreset + " NOT selected, in set");
                }
            }
        }
    }

    /// <summary>
    /// Example: a set of 3 gives "3 Mutators Selected"; a set of 1 shows the title of the last
    /// selected mutator item found, or a generic text when no item is marked selected; an empty set
    /// gives "No Mutators".
    /// </summary>
    protected override string SubTitleForUnfocusedBreadCrumb() {
        int currentlySelectedMutatorCount = mutators.currentlySelectedMutators.Count;
        MSItemMutator singleSelectedMutator = null;
        if(currentlySelectedMutatorCount == 1) {
            for (int i = 0; i < items.Length; i++) {
                if(items[i] is MSItemMutator && items[i].selected == true) {
                    singleSelectedMutator = items[i] as MSItemMutator;
                }
            }
        }
        if(currentlySelectedMutatorCount > 1) {
            return currentlySelectedMutatorCount + " Mutators Selected";
        }
        else if(currentlySelectedMutatorCount == 1) {
            if (singleSelectedMutator == null) {
                return "1 Mutator Selected";
            }
            else {
                return singleSelectedMutator.title;
            }
        }
        else {
            return "No Mutators";
        }
    }
}
