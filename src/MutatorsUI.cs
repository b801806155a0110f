/*
 * Builds and tracks the mutator buttons for one menu: the main menu, or a per-player handicap menu
 * when playerNumber is not -1. It keeps two sets of CategoryPresets, those turned on and those
 * turned off while IsInCurrentGameMode held. The sets outlive the buttons and are replayed onto
 * them whenever the menu opens or is rebuilt. Items are found through itemLookup, and
 * dontModifySet lets a replay drive the items without the items editing the sets. Each instance
 * registers in a static list so that choosing a game style can clear every set at once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class MutatorsUI : MonoBehaviour {

    private ManyScreensCanvas _parent;

    public RectTransform layout;

    // HANDICAP SUPPORT
    public int playerNumber = -1;

    public bool createTitlesAndLines = true;
    public RectTransform groupTitlesParent;
    public GameObject groupLine;
    public GameObject groupText;

    /// <summary>
    /// Parallel arrays: groupsOfItems[i] holds the buttons made for groups[i], in the group's
    /// mutator order.
    /// </summary>
    GameMutatorGroup[] groups;
    MSItemMutator[][] groupsOfItems;
    public struct GroupTitle {
        public GameObject goLine;
        public GameObject goText;
        public Text text;
    }
    List<GroupTitle> createdTitles = new List<GroupTitle>();

    public bool isHandicap {
        get {
            return playerNumber != -1;
        }
    }
    bool initedBefore = false;

    private static List<MutatorsUI> instances = new List<MutatorsUI>();
    /// <summary>
    /// Close assigns the main menu's selected set itself, not a copy, so later edits to that set
    /// show through here.
    /// </summary>
    public static HashSet<CategoryPreset> CurrentMutators;
    public HashSet<CategoryPreset> currentlySelectedMutators = new HashSet<CategoryPreset>();
    public HashSet<CategoryPreset> currentlyDeSelectedMutators = new HashSet<CategoryPreset>();

    Dictionary<CategoryPreset, MSItemMutator> itemLookup = new Dictionary<CategoryPreset, MSItemMutator>();

    [HideInInspector]
    public bool dontModifySet = false;
    private void Awake() {
        if (!instances.Contains(this)) {
            instances.Add(this);
        }
    }
    public ManyScreensCanvas parent {
        get {
            if(_parent == null) {
                _parent = GetComponentInParent<ManyScreensCanvas>();
            }
            return _parent;
        }
    }
    /// <summary>
    /// The first open clears whatever the parent holds before Init builds it. Mode-defined presets
    /// leave the selected set before the replay, and deselected presets are replayed after selected
    /// ones, so a preset found in both sets ends up off.
    /// </summary>
    public void Open() {
        if (!initedBefore) {
            parent.ClearItems();
        }
        parent.Init();
        initedBefore = true;
        DebugCurrentMutators();
        RemoveMutatorsDefinedByCurrentMode();
        ApplyCurrentlySelectedMutators();
        UnApplyCurrentlyDeSelectedMutators();
        DebugCurrentMutators();
    }
    public void Close() {
        DebugCurrentMutators();


        // Only the main menu publishes its selection; handicap menus keep theirs local.
        if(isHandicap == false) {
            CurrentMutators = currentlySelectedMutators;
        }

        // this trophy is not a bug, i did intend this is used with pre game settings (quick options)
        GameController.instance.awardAFewTweaksTrophyOnStartGame = currentlySelectedMutators.Count > 0;
    }

    /// <summary>
    /// The main menu alone creates the next-screen item ahead of the mutators; handicap menus
    /// parent their items under layout, while the main menu passes null.
    /// </summary>
    public void CreateItems() {
        
        if(isHandicap == false) {
            parent.CreateNextScreenItem();
        }
        
        groups = isHandicap ? GameMutators.handicapInstance.groups : GameMutators.instance.groups;
        groupsOfItems = new MSItemMutator[groups.Length][];
        for (int i = 0; i < groups.Length; i++) {
            var group = groups[i];
            MSItemMutator[] thisGroupsItems = new MSItemMutator[group.mutators.Count];
            for (int j = 0; j < group.mutators.Count; j++) {
                var categoryPreset = group.mutators[j];
                ManyScreenItem itemY = parent.CreateAndAddItem(isHandicap ? layout : null);
                var itemX = itemY as MSItemMutator;
                itemX.title = categoryPreset._GoName;
                itemX.image.sprite = categoryPreset.icon;
                itemX.itemNumber = j;
                itemX.categoryPreset = categoryPreset;
                itemX.group = group;
                itemX.mutatorsCanvasParent = this;
                // Dictionary.Add throws on a repeated key, so each preset may appear only once
                // across all groups.
                itemLookup.Add(categoryPreset, itemX);
                itemX.DoDeSelectGraphics();

                // In the main menu an item starts selected when the current GamePreset lists it
                // and the user has not deselected it. Otherwise, as in handicap menus, it starts
                // selected only when its category's current preset for playerNumber is this one,
                // which never happens for -1.
                if (GamePreset.currentPreset != null && isHandicap == false) {
                    if (!currentlyDeSelectedMutators.Contains(itemX.categoryPreset)) {
                        for (int k = 0; k < GamePreset.currentPreset.presets.Length; k++) {
                            var thisPreset = GamePreset.currentPreset.presets[k].preset.preset;
                            if (thisPreset == itemX.categoryPreset) {
                                itemX.Select();
                                break;
                            }
                        }
                    }
                }
                else if (itemX.CheckIfOptionIsOn(playerNumber)) {
                    Debug.Log("handicap mutator was on: " + itemX.categoryPreset + " (player=" + playerNumber + ")");
                    itemX.SelectNoMatterWhat();
                    itemX.DoSelectVisual();
                    itemX.selectedOutline.enabled = true;
                }
                thisGroupsItems[j] = itemX;
            }

            // This second pass runs once every item in the group exists. Each item in an exclusive
            // group lists all its siblings, and its shape follows its position: a group of 3 gets
            // start, middle and end, and a group of 1 gets only start with groupSize 1.
            for (int j = 0; j < thisGroupsItems.Length; j++) {
                var item = thisGroupsItems[j];
                item.mutallyExclusive = new List<MSItemMutator>();
                if (group.isMutuallyExclusive) {
                    for (int k = 0; k < thisGroupsItems.Length; k++) {
                        var oItem = thisGroupsItems[k];
                        if (oItem != item) {
                            item.mutallyExclusive.Add(oItem);
                        }
                    }
                }


                if (j == 0) {
                    item.SetAsStartOfGroup(thisGroupsItems.Length, group.isMutuallyExclusive);
                }
                else if (j == thisGroupsItems.Length - 1) {
                    item.SetAsEndOfGroup(group.isMutuallyExclusive);
                }
                else {
                    item.SetAsMiddleOfGroup(group.isMutuallyExclusive);
                }

            }
            groupsOfItems[i] = thisGroupsItems;
        }

        // Titles and lines are placed from item positions, so they are built on a later frame; the
        // stored sets are then replayed over the initial selection chosen above.
        GameController.instance.StartCoroutine(CreateGroupsAfterLayoutCompletedCalutating());

        ApplyCurrentlySelectedMutators();
        UnApplyCurrentlyDeSelectedMutators();


    }

    /// <summary>
    /// Waits for the end of the frame so layout has positioned the buttons before their
    /// localPosition is read; does nothing when createTitlesAndLines is off.
    /// </summary>
    IEnumerator CreateGroupsAfterLayoutCompletedCalutating() {
        if (createTitlesAndLines == false) {
            yield break;
        }
        yield return new WaitForEndOfFrame();
        for (int i = 0; i < groupsOfItems.Length; i++) {
            var group = groups[i];
            MSItemMutator[] itemsInGroup = groupsOfItems[i];
            CreateGroup(group, itemsInGroup);
        }
    }

    public void Update() {
        if (Input.GetKeyUp(KeyCode.M)) {
            if (isHandicap == false) {
                DebugCurrentMutators();
            }
        }
    }

    Vector2 GetScreenPoint(RectTransform rt) {
        return rt.localPosition;
    }

    /// <summary>
    /// Indices Length/2 and (Length-1)/2 give the same centre item for an odd count; for 4 items
    /// they are 2 and 1, so the midpoint falls between the two central buttons. The title sits 64
    /// units above that point, and the line is scaled to 116 per button minus 32, so 3 buttons give
    /// 316.
    /// </summary>
    void CreateGroup(GameMutatorGroup group, MSItemMutator[] items) {
        var start = GetScreenPoint(items[items.Length / 2].gameObject.transform as RectTransform);
        var middle = start;
        var end = GetScreenPoint(items[(items.Length - 1) / 2].gameObject.transform as RectTransform);

        middle = start + 0.5f * (end - start);

        middle += Vector2.up * (128 * 0.5f);

        GroupTitle gt;
        gt = new GroupTitle();
        gt.goLine = Instantiate(groupLine, groupTitlesParent);
        gt.goText = Instantiate(groupText, groupTitlesParent);

        gt.text = gt.goText.GetComponentInChildren<Text>();
        gt.text.text = " " + ((string)group.Name).ToUpper() + " ";

        gt.goLine.transform.localPosition = middle;
        gt.goText.transform.localPosition = middle;

        // reduce the width of the line equal to the sum of the widths of all the buttons in this group + a bit, to account for spacing
        gt.goLine.transform.localScale = new Vector3(items.Length * 116 - 32, 1, 1);


        createdTitles.Add(gt);
    }

    void ClearGroups() {
        for (int i = 0; i < createdTitles.Count; i++) {
            var t = createdTitles[i];
            DestroyImmediate(t.goLine);
            DestroyImmediate(createdTitles[i].goText);
        }
        createdTitles.Clear();
    }
    /// <summary>
    /// Only the lookup and the titles are cleared; the selected and deselected sets are kept so
    /// they can be replayed onto new items.
    /// </summary>
    public void ClearItems() {
        itemLookup.Clear();
        ClearGroups();
    }
    /// <summary>
    /// dontModifySet stops SelectNoMatterWhat and DeSelect from adding to or removing from the sets
    /// while they are enumerated, which a HashSet does not allow; presets with no item are skipped.
    /// </summary>
    public void ApplyCurrentlySelectedMutators() {
        dontModifySet = true;
        foreach (CategoryPreset selected in currentlySelectedMutators) {
            MSItemMutator thisMutator = GetMutatorItemForCategoryPreset(selected);
            if (thisMutator != null) {
                thisMutator.SelectNoMatterWhat();
            }
        }
        dontModifySet = false;
    }
    /// <summary>
    /// The same guard applies to the deselected set; each item is deselected and its outline
    /// refreshed.
    /// </summary>
    public void UnApplyCurrentlyDeSelectedMutators() {
        dontModifySet = true;
        foreach (CategoryPreset selected in currentlyDeSelectedMutators) {
            MSItemMutator thisMutator = GetMutatorItemForCategoryPreset(selected);
            thisMutator.DeSelect();
            thisMutator.DoDeSelectGraphics();
        }
        dontModifySet = false;
    }

    /// <summary>
    /// Returns null and logs an error when no item was made for the preset.
    /// </summary>
    MSItemMutator GetMutatorItemForCategoryPreset(CategoryPreset preset) {
        if (itemLookup.ContainsKey(preset)) {
            return itemLookup[preset];
        }

        // friendly little easteregg asking for an email
        Debug.LogError("pretty big disaster in the mutators menu ;) email a support ticket to support@studio.example");
        return null;
    }

    void RemoveMutatorsDefinedByCurrentMode() {
        // remove any mutators from the current game mode that were selected when you change modes
        currentlySelectedMutators.RemoveWhere((CategoryPreset item) => {
            return item.IsInCurrentGameMode();
        });
    }

    /// <summary>
    /// Runs on every registered instance, main and handicap alike, so switching style empties all
    /// sets.
    /// </summary>
    public static void ClearAllMutatorSetsWhenSelectingAGameMode() {
        for (int i = 0; i < instances.Count; i++) {
            var inst = instances[i];
            inst.ClearMutatorSetsWhenSelectingAGameMode();
        }
    }
    void ClearMutatorSetsWhenSelectingAGameMode() {
        currentlySelectedMutators.Clear();
        currentlyDeSelectedMutators.Clear();
    }

    public void DebugCurrentMutatorsSet() {
        Debug.Log("----------Mutator set----------");
        foreach (CategoryPreset c in currentlySelectedMutators) {
            if (c == null) {
                Debug.Log("null");
            }
            else {
                Debug.Log(c);
            }
        }
        Debug.Log("-----Mutator Deselected set-----");
        foreach (CategoryPreset c in currentlyDeSelectedMutators) {
            if (c == null) {
                Debug.Log("null");
            }
            else {
                Debug.Log(c);
            }
        }
        Debug.Log("--------------------------------");
    }

    /// <summary>
    /// Skipped for handicap menus; like the MutatorsCanvas version it starts at index 1, but it
    /// logs mismatches only as plain messages.
    /// </summary>
    public void DebugCurrentMutators() {
        if(playerNumber >= 0) {
            return;
        }
        for (int i = 1; i < parent.items.Length; i++) {
            var thisItem = parent.items[i] as MSItemMutator;
            bool foundInSet = false;
            foreach (CategoryPreset csp in currentlySelectedMutators) {
                if (csp == thisItem.categoryPreset) {
                    foundInSet = true;
                }
            }
            if (thisItem.selected == true && foundInSet != false) {
                Debug.Log("---Mutator: " + thisItem.categoryPreset + " selected, in set");
            }
            else if (thisItem.selected == true && !foundInSet) {
                Debug.Log("---Mutator: " + thisItem.categoryPreset + " selected, NOT in set");
            }
            else if (thisItem.selected == false) {
                if (foundInSet == true) {
                    Debug.Log("---Mutator: " + thisItem.categoryPreset + " NOT selected, in set");
                }
            }
        }
    }
}
