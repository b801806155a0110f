/*
 * A menu column that lists one game-modifier category's presets and tracks which preset each of
 * four player slots has chosen, where null in `current` stands for custom. InitColumn builds the
 * items: one per category preset, then random-per-match and random-per-round items when any
 * modifier can be randomized, then a save-custom item. When an item is selected, its UIUpdate
 * applies the preset either to one player or to the world and all players, and writes the choice
 * into the column's `current`. SetFocusToSelected maps `current` back to an item index, and
 * UpdateUIRepresentation marks which players hold each item. InitColumn must run first, since it
 * fills `itemsPresets` and `current`.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CategoryPresetsColumn : XMBColumn {
	public GameModifierCategory categoryObj;
	List<XMBCategoryPresetItem> itemsPresets;
	public CategoryPreset[] current;
	public string displayName;
	CategoryPreset defaultPreset;
	bool multiFocus;

	public CategoryPresetsColumn() {
	}

	public override string GetName() {
		return "Presets";
	}

	public class XMBCategoryPresetItem : PresetsColumn.XMBPresetItem {
		public CategoryPreset preset;

		public XMBCategoryPresetItem() {
		}
		/// <summary>
		/// Passes a null preset, so the other overload builds a new random preset named `name`;
		/// `cat` must then be non-null because its transform becomes the parent.
		/// </summary>
		public static XMBCategoryPresetItem CreateCategoryPreset<T>(string name, RectTransform parent, XMBColumn column, bool saveCustomButton, GameModifierRow.RandomMode randomMode = GameModifierRow.RandomMode.NotRandom, GameModifierCategory cat = null) where T : XMBCategoryPresetItem {
			return XMBCategoryPresetItem.CreateCategoryPreset<T>(null, parent, column, saveCustomButton, randomMode, name, cat);
		}

		public static XMBCategoryPresetItem CreateCategoryPreset<T>(CategoryPreset preset, RectTransform parent, XMBColumn column, bool saveCustomButton, GameModifierRow.RandomMode randomMode = GameModifierRow.RandomMode.NotRandom, string name = "", GameModifierCategory cat = null) where T : XMBCategoryPresetItem {
			// With no preset, a new GameObject carrying a random CategoryPreset with the given
			// mode is parented under the category; otherwise the label prefers `_GoName` over the
			// object name.
			if (preset == null) {
				// no preset; create one
				GameObject randomObject = new GameObject(name);
				preset = randomObject.AddComponent<CategoryPreset>();
				preset.usesRandomModeForAllThatArentExcluded = randomMode;
				preset.isRandom = true;
				preset.icon = XMBRow.Instance.randomImage;
				preset.category = cat;
				randomObject.transform.parent = cat.transform;
			} else {
				if (preset._GoName != null)
					name = preset._GoName;
				else
					name = preset.name;
			}
			XMBCategoryPresetItem item = Create<XMBCategoryPresetItem>(name, preset.icon != null ? preset.icon : XMBRow.Instance.noImage, randomMode, parent, column, saveCustomButton);
			item.preset = preset;
			// The per-player markers are enabled only when the category allows per-player
			// settings.
			if (item.multiSelect != null)
				item.multiSelect.Init(preset.category.canBeSetPerPlayer);
			item.SetLocked(preset.Locked);
			item.SetHidden(preset.Hidden);
			return item;
		}

		/// <summary>
		/// Returns true only on a frame in which a preset was applied. The save-custom item returns
		/// false even when it saves.
		/// </summary>
		public override bool UIUpdate(bool focussed) {
			if (!focussed && focusGlow.gameObject.activeSelf) {
				focusGlow.gameObject.SetActive(false);
			}

			if (focussed && !focusGlow.gameObject.activeSelf) {
				focusGlow.gameObject.SetActive(true);
			}

			if (!focussed && focusGlowBack.gameObject.activeSelf) {
				focusGlowBack.gameObject.SetActive(false);
			}

			if (focussed && !focusGlowBack.gameObject.activeSelf) {
				focusGlowBack.gameObject.SetActive(true);
			}

			ToggleNames();
			multiSelect.Visible(Visible() && column.currentColumn);
			multiSelect.FocusAll(focussed);
			if (FocussedAndUnlocked(focussed)) {
				if (isSaveCustomButton) {
					// The save-custom item reacts to either the Select or the Save input.
					if (XMBRow.Select() || XMBRow.Save()) {
						SavePreset.instance.SaveCategoryPreset();
					}
				} else {
					var select = XMBRow.Select();
					if (!preset.Locked) {

						// Clears any player highlight before a per-player focus may set one again.
						multiSelect.FocusPlayer(-1);
						CategoryPresetsColumn col = column as CategoryPresetsColumn;
						// The per-player path needs no Select press: it applies as soon as
						// PerPlayerPlayer reports a player other than -1, and otherwise does
						// nothing this frame.
						if (preset.category.canBeSetPerPlayer && XMBRow.PerPlayerHeld()) {
							multiSelect.FocusPlayer(XMBRow.FocussedPerPlayer());
							int focussed_player = XMBRow.PerPlayerPlayer();
							if (focussed_player != -1) {
								// player
								bool was = col.current[focussed_player] == preset;
								preset.Apply(focussed_player);
								col.current[focussed_player] = preset;
								MenuSoundHooks.instance.SelectCustomizeScreenOption(was, true, true, preset.isRandom);
								if (preset != null && preset.ContainsChosenByPlayers()) {
									preset.HandleChosenByPlayersRows((int)focussed_player);
								}
								PerPlayerVehicleSetting.RefreshAllDisplays();
								GameController.instance.awardFairnessThroughInequalityTrophyOnStartGame = true;
								return true;
							}
						} else {
							if (select) {
								// world
								bool was = true;
								// `was` stays true only if all four slots already held this
								// preset; for example, slots [A,A,B,A] give false.
								for (int i = 0; i < 4; i++) {
									was &= col.current[i] == preset;
								}
								preset.ApplyToWorldOrAllPlayers();
								for (int i = 0; i < 4; i++) {
									col.current[i] = preset;
								}
								MenuSoundHooks.instance.SelectCustomizeScreenOption(was, false, true, preset.isRandom);
								if (preset != null && preset.ContainsChosenByPlayers()) {
									for (int i = 0; i < 4; i++) {
										preset.HandleChosenByPlayersRows((int)i);
									}
								}
								PerPlayerVehicleSetting.RefreshAllDisplays();
								return true;
							}
						}
					}
				}
			}
			return false;
        }
		protected override GameObject Prefab() {
			return XMBRow.Instance.modifierPrefab;
		}
	}

	public override bool visible {
		get {
			// The column is visible whenever the row's current group matches this category's
			// group, whether or not the row is in its deeper view.
			if (XMBRow.Instance.deeper) {
				return XMBRow.instance.currentGroup == categoryObj.group;
			} else {
				return XMBRow.instance.currentGroup == categoryObj.group;
			}
		}
		set {
			base.visible = value;
		}
	}

	public bool AnyChildrenSupportThisChangableStatus() {
		// Returns false in every case.
		return false;
	}

	protected override void InitColumn(bool reset = false) {
		RectTransform parent = GetComponent<RectTransform>();

		bool anyRandom = false;
		for (int i = 0; i < categoryObj.modifiers.Length; i++) {
			// One modifier that is not excluded from random is enough to add the two random items.
			anyRandom |= !categoryObj.modifiers[i].excludeFromRandom;
		}
		
		for (int i = 0; i < categoryObj.presets.Length; i++) {
			items.Add(XMBCategoryPresetItem.CreateCategoryPreset<XMBCategoryPresetItem>(categoryObj.presets[i], parent, this, false));
			// On reset, `defaultPreset` keeps its earlier value. If several presets are marked
			// default, the last one wins.
			if (!reset && categoryObj.presets[i].isDefault) {
				if (categoryObj.debug)
					Debug.Log("set default " + categoryObj.presets[i].name);
				defaultPreset = categoryObj.presets[i];
			}
		}
		if (anyRandom) {
			items.Add(XMBCategoryPresetItem.CreateCategoryPreset<XMBCategoryPresetItem>(XMBRow.instance.randomPerMatch, parent, this, false, GameModifierRow.RandomMode.RandomPerMatch, categoryObj));
			items.Add(XMBCategoryPresetItem.CreateCategoryPreset<XMBCategoryPresetItem>(XMBRow.instance.randomPerRound, parent, this, false, GameModifierRow.RandomMode.RandomPerRound, categoryObj));
		}
		// Last, the save-custom item: no preset, so it stands for the custom (null) slots.
		items.Add(XMBCategoryPresetItem.Create<XMBCategoryPresetItem>("Save Custom Preset", XMBRow.Instance.customImage, parent, this, true));

		// All four slots start at the default, which stays null (custom) when no preset is marked
		// default.
		current = new CategoryPreset[4];
		for (int i = 0; i < 4; i++) {
			current[i] = defaultPreset;
		}

		if (itemsPresets != null)
			itemsPresets.Clear();
		else
			itemsPresets = new List<XMBCategoryPresetItem>();
		int xIndex = 0;
		for (int i = 0; i < items.Count; i++) {
			XMBItem item = items[i];
			if (item.Visible()) {
				// Visible items are laid out 120 units apart starting at x=60, so the third
				// visible item sits at 300. Only visible items enter `itemsPresets`, so its
				// indices can differ from `items`.
				item.obj.localPosition = new Vector2(120 * xIndex + 60, 0);
				itemsPresets.Add((XMBCategoryPresetItem)item);
				xIndex++;
			}
		}
	}

	protected override void InitGrouping() {
	}

	public override void UIUpdate() {
		base.UIUpdate();

		// While the go-deeper slot is focused in the current column, Select opens the deeper view.
		if (!XMBRow.Instance.deeper && goDeeperFocussed && currentColumn) {
			if (XMBRow.Select()) {
				XMBRow.Instance.GoDeeper(false);
			}
		}
	}

	protected override bool InFocus() {
		// The presets count as focused only at the top level, with the go-deeper slot unfocused.
		return !XMBRow.Instance.deeper && !goDeeperFocussed && currentColumn;
	}

	public override void Focus() {
		base.Focus();
		// When the slots disagree (`multiFocus`), focus changes jump to the target values.
		if (multiFocus) {
			JumpToTargetValues();
		}
		XMBRow.instance.perPlayerButton.SetActive(categoryObj.canBeSetPerPlayer);
		XMBRow.instance.UpdateCustomVisual();
	}

	public override void UnFocus() {
		base.UnFocus();
		if (multiFocus) {
			JumpToTargetValues();
		}
	}

	int GetFocusIndexFor(int player) {
		return GetFocusIndexFor(current[player]);
	}

	int GetFocusIndexFor(CategoryPreset preset) {
		// Linear search over the visible items; the first match wins.
		for (int i = 0; i < itemsPresets.Count; i++) {
			if (itemsPresets[i].preset == preset) {
				return i;
			}
		}
		// An unmatched preset falls back to the first item; null (custom) matches the save-custom item.
		return 0;
	}

	public override void SetFocusToSelected(bool firstTime = false) {
		multiFocus = false;
		if (categoryObj.canBeSetPerPlayer) {
			// `unique` counts changes between consecutive slots' item indices, not distinct
			// values. For example, [2,2,5,2] gives 3 and so turns on multiFocus, while [2,2,2,2]
			// gives 1 with focusItem 2.
			int unique = 0;
			
			int lastFocus = -2;
			for (int i = 0; i < 4; i++) {
				var ix = GetFocusIndexFor(i);
				if (ix != lastFocus) {
					unique++;
					focusItem = ix;
				}
				lastFocus = ix;
			}
			if (unique > 1) {
				multiFocus = true;
				if (currentColumn) {
					// With mixed choices, focus returns to the last selected item in the current
					// column, or -1 elsewhere.
					focusItem = lastSelected;
				} else {
					focusItem = -1;
				}
			} else if (categoryObj.focusIndexIfDefaultSelected != -1 && !XMBRow.Select()) {
				if (itemsPresets[focusItem].preset == defaultPreset) {
					focusItem = categoryObj.focusIndexIfDefaultSelected;
				}
			}
		} else {
			// Only slot 0 matters here. The last matching index wins, and with no match
			// `focusItem` keeps its previous value.
			for (int i = 0; i < itemsPresets.Count; i++) {
				if (current[0] == itemsPresets[i].preset) {
					focusItem = i;
				}
			}
			if (categoryObj.focusIndexIfDefaultSelected != -1 && !XMBRow.Select()) {
				// The range check guards against a `focusItem` left at -1 or out of range.
				if (focusItem < itemsPresets.Count && focusItem >= 0 && itemsPresets[focusItem].preset == defaultPreset) {
					focusItem = categoryObj.focusIndexIfDefaultSelected;
				}
			}
		}
		if (firstTime) {
			// On first display, focus always goes to slot 0's item, overriding the choices above.
			focusItem = GetFocusIndexFor(0);
		}
	}

	protected override void UpdateUIRepresentation() {
		if (categoryObj.canBeSetPerPlayer) {
			// Each item shows, for each of the four players, whether that player holds it; without
			// per-player support, a single border marks slot 0's choice.
			for (int i = 0; i < itemsPresets.Count; i++) {
				for (int j = 0; j < 4; j++) {
					itemsPresets[i].multiSelect.SetPlayer(current[j] == itemsPresets[i].preset, j);
				}
			}
		} else {
			for (int i = 0; i < itemsPresets.Count; i++) {
				itemsPresets[i].multiSelect.SetAllBorder(current[0] == itemsPresets[i].preset);
			}
		}
		// The custom-state visual is refreshed only when this column is the row's current
		// category.
		if (this == XMBRow.instance.currentCategory) {
			XMBRow.instance.UpdateCustomVisual();
		}
	}

	public void UpdateToMatchPreset() {
		// Matching a preset is handled by marking every slot custom.
		ChangeToCustom();
	}

	public void ChangeToCustom() {
		// Each slot is set to null in both the column and the category, with a Refresh after every
		// slot.
		for (int i = 0; i < categoryObj.currentPreset.Length; i++) {
			ChangeToCustom(i);
		}
		if (this == XMBRow.instance.currentCategory) {
			XMBRow.instance.UpdateCustomVisual();
		}
	}

	public void ChangeToCustom(int player) {
		current[player] = null;
		categoryObj.currentPreset[player] = null;
		Refresh();
	}

	public void ChangeToDefault() {
		// Resets every slot to the default preset, refreshing after each one, without the
		// custom-visual update that ChangeToCustom performs.
		for (int i = 0; i < categoryObj.currentPreset.Length; i++) {
			ChangeToDefault(i);
		}
	}

	public void ChangeToDefault(int player) {
		current[player] = defaultPreset;
		categoryObj.currentPreset[player] = defaultPreset;
		Refresh();
	}
}
