/*
 * Turns the live modifier selections into serializable records and back. SavedPreset captures a
 * whole game mode: CreateFromCurrentSettings reads every category and row of GameModifierTable,
 * keeping a category by its chosen preset where it can and by its non-default rows otherwise, and
 * GenerateGamePreset rebuilds a GamePreset GameObject from the record. SavedCategoryPreset does
 * the same for the rows of one category. Save and SaveCategoryPreset first ask for a name through
 * AskName, which holds the game in the dialog state. They build and register the preset only in
 * the callback, once a name is confirmed.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

public class SavePreset : UnitySingleton<SavePreset>
{
	/// <summary>
	/// Fields marked NonSerialized (creator, userID, linkedPreset) are skipped by Unity's
	/// serializer, so only title and the two setting lists survive a round trip through it.
	/// </summary>
	[System.Serializable]
	public class SavedPreset
	{
		public string title;

		[System.NonSerialized]
		public string creator;

		[System.NonSerialized]
		public int userID;

		/// <summary>
		/// The GamePreset last built from this record. GenerateGamePreset destroys its GameObject
		/// before building a new one, so a record has at most one live preset.
		/// </summary>
		[System.NonSerialized]
		[HideInInspector]
		public GamePreset linkedPreset;

		public List<GamePreset.Setting> modifiersSettings;

		public List<GamePreset.CategoryPresetSetting> presets;

		/// <summary>
		/// Needs modifiersSettings and presets to be non-null. The GamePreset keeps the same
		/// modifiersSettings list object as this record, not a copy, so edits through either are
		/// seen by both. presets is copied into a new array, but its elements are shared. Load runs
		/// on every entry before the preset is returned.
		/// </summary>
		public GamePreset GenerateGamePreset(bool addToCustom = true)
		{
			// Destroying the old object first keeps repeated calls from leaving a second
			// GameObject for the same record.
			if ((bool)linkedPreset && (bool)linkedPreset.gameObject)
			{
				Object.DestroyImmediate(linkedPreset.gameObject);
			}
			GameObject gameObject = new GameObject(title);
			gameObject.name = title;
			gameObject.transform.name = title;
			if (addToCustom)
			{
				// With addToCustom false the new object stays at the scene root.
				gameObject.transform.parent = UnitySingleton<GamePresets>.instance.customRow.transform;
			}
			GamePreset gamePreset = gameObject.AddComponent<GamePreset>();
			gamePreset.isCustom = true;
			gamePreset.info = new ModifierVideoAndImage.Data();
			gamePreset.savedPreset = this;
			gamePreset.modifiersSettings = modifiersSettings;
			for (int i = 0; i < gamePreset.modifiersSettings.Count; i++)
			{
				gamePreset.modifiersSettings[i].Load();
			}
			gamePreset.presets = presets.ToArray();
			for (int j = 0; j < gamePreset.presets.Length; j++)
			{
				gamePreset.presets[j].Load();
			}
			linkedPreset = gamePreset;
			return gamePreset;
		}

		/// <summary>
		/// Per category it first decides whether all players share one preset. A shared or
		/// per-player preset that is neither default nor custom is stored as a
		/// CategoryPresetSetting. Categories, or single player slots, whose preset is missing or
		/// custom are stored row by row as GamePreset.Setting entries instead.
		/// category.currentPreset must hold between one and four entries, because the per-slot
		/// arrays here have length four and slot 0 is read.
		/// </summary>
		public static SavedPreset CreateFromCurrentSettings(string title)
		{
			SavedPreset savedPreset = new SavedPreset();
			savedPreset.title = title;
			User masterPlayer = Platform.MasterPlayer;
			if (masterPlayer != null)
			{
				savedPreset.creator = masterPlayer.username;
			}
			// list holds categories saved row by row for all players at once. array holds, per
			// player slot, categories saved row by row for that slot only.
			List<GameModifierCategory> list = new List<GameModifierCategory>();
			List<GameModifierCategory>[] array = new List<GameModifierCategory>[4];
			for (int i = 0; i < array.Length; i++)
			{
				array[i] = new List<GameModifierCategory>();
			}
			savedPreset.presets = new List<GamePreset.CategoryPresetSetting>();
			foreach (GameModifierCategory category in GameModifierTable.instance.categories)
			{
				GamePreset.CategoryPresetSetting categoryPresetSetting = new GamePreset.CategoryPresetSetting();
				categoryPresetSetting.presetsPerPlayer = new GamePreset.CategoryPresetSetting.PresetWrapper[category.currentPreset.Length];
				// flag means some slot has a preset worth storing, one that is neither default nor
				// custom. flag2 means the slots' presets differ; this is checked only at slots
				// whose own preset is set. flag3 and array2 mark that some slot, or that
				// particular slot, has no preset or a custom one, so its rows must be saved
				// directly.
				bool flag = false;
				bool flag2 = false;
				bool[] array2 = new bool[array.Length];
				bool flag3 = false;
				for (int j = 0; j < category.currentPreset.Length; j++)
				{
					CategoryPreset categoryPreset = category.currentPreset[j];
					if (j > 0 && (bool)categoryPreset && categoryPreset != category.currentPreset[j - 1])
					{
						flag2 = true;
					}
					if ((bool)categoryPreset && !categoryPreset.isDefault && !categoryPreset.isCustom)
					{
						categoryPresetSetting.presetsPerPlayer[j] = new GamePreset.CategoryPresetSetting.PresetWrapper();
						categoryPresetSetting.presetsPerPlayer[j].preset = categoryPreset;
						flag = true;
					}
					// For a random preset the wrapper also takes
					// usesRandomModeForAllThatArentExcluded. This needs the wrapper made just
					// above, so it only applies to presets that are neither default nor custom.
					if ((bool)categoryPreset && categoryPreset.isRandom && categoryPresetSetting.presetsPerPlayer[j] != null)
					{
						categoryPresetSetting.presetsPerPlayer[j].randomMode = categoryPreset.usesRandomModeForAllThatArentExcluded;
					}
					if (!categoryPreset || categoryPreset.isCustom)
					{
						flag3 = true;
						array2[j] = true;
					}
				}
				// When all slots agree, the per-player array collapses to the wrapper of slot 0,
				// which is null if that shared preset is default or custom. Example: [P, P, P, P]
				// with P a normal preset stores preset = P and no row settings.
				if (!flag2)
				{
					categoryPresetSetting.preset = categoryPresetSetting.presetsPerPlayer[0];
					categoryPresetSetting.presetsPerPlayer = null;
				}
				if (flag)
				{
					savedPreset.presets.Add(categoryPresetSetting);
				}
				// Example: four slots on the same custom preset give flag false, flag2 false and
				// flag3 true, so the category skips presets and goes to list. With [P, C, P, C]
				// the wrappers keep P at slots 0 and 2, and the category lands in array[1] and
				// array[3]. If all slots agree on a preset that is not custom, array2 is all false
				// and no rows are saved.
				if (!flag2 && flag3)
				{
					list.Add(category);
					continue;
				}
				for (int k = 0; k < array.Length; k++)
				{
					if (array2[k])
					{
						array[k].Add(category);
					}
				}
			}
			savedPreset.modifiersSettings = new List<GamePreset.Setting>();
			foreach (GameModifierCategory item in list)
			{
				foreach (GameModifierRow modifier in item.modifiers)
				{
					// flag4 is set when any slot's modifier or random mode differs from slot 0.
					// Rows without usesPerPlayerSettings get a loop bound of 1, skip the
					// comparison and are treated as shared.
					bool flag4 = false;
					GameModifier selectedModifier = modifier.GetSelectedModifier<GameModifier>(0);
					GameModifierRow.RandomMode selectedRandomMode = modifier.GetSelectedRandomMode(0);
					for (int l = 1; l < ((!modifier.usesPerPlayerSettings) ? 1 : 4); l++)
					{
						if (modifier.GetSelectedModifier<GameModifier>(l) != selectedModifier)
						{
							flag4 |= true;
						}
						if (modifier.GetSelectedRandomMode(l) != selectedRandomMode)
						{
							flag4 |= true;
						}
					}
					// Differing rows get one Setting per slot that is random or non-default, each
					// marked for that single slot. A slot on the default modifier with no random
					// mode adds nothing.
					if (flag4)
					{
						for (int m = 0; m < 4; m++)
						{
							GameModifierRow.RandomMode selectedRandomMode2 = modifier.GetSelectedRandomMode(m);
							GameModifier selectedModifier2 = modifier.GetSelectedModifier<GameModifier>(m);
							// A random mode other than the enum's zero value takes priority over
							// the selected modifier. The setting then stores the row's column and
							// the mode at index m instead of a modifier.
							if (selectedRandomMode2 != 0)
							{
								GamePreset.Setting setting = new GamePreset.Setting();
								setting.modifier = new GamePreset.Setting.ModifierWrapper();
								setting.perPlayerRandomMode = new GameModifierRow.RandomMode[4];
								setting.perPlayerRandomMode[m] = selectedRandomMode2;
								setting.randomIsTheSameAcrossPlayers = modifier.randomIsTheSameAcrossPlayers;
								setting.usePerPlayerSettings = true;
								setting.modifier.row = modifier.column as ModifierColumn;
								savedPreset.modifiersSettings.Add(setting);
							}
							else if (!selectedModifier2.IsDefault)
							{
								GamePreset.Setting setting2 = new GamePreset.Setting();
								setting2.modifier = new GamePreset.Setting.ModifierWrapper();
								setting2.modifier.modifier = selectedModifier2;
								setting2.perPlayer = new bool[4];
								setting2.perPlayer[m] = true;
								setting2.perPlayerRandomMode = new GameModifierRow.RandomMode[4];
								setting2.usePerPlayerSettings = true;
								savedPreset.modifiersSettings.Add(setting2);
							}
						}
					}
					else if (selectedRandomMode != 0)
					{
						// For shared rows, a random row stores the modifier together with its
						// random mode. Otherwise only a non-default modifier is stored, so rows
						// left at default add no entry.
						GamePreset.Setting setting3 = new GamePreset.Setting();
						setting3.modifier = new GamePreset.Setting.ModifierWrapper();
						setting3.modifier.modifier = selectedModifier;
						setting3.randomMode = selectedRandomMode;
						setting3.randomIsTheSameAcrossPlayers = modifier.randomIsTheSameAcrossPlayers;
						setting3.perPlayerRandomMode = new GameModifierRow.RandomMode[4];
						setting3.usePerPlayerSettings = false;
						savedPreset.modifiersSettings.Add(setting3);
					}
					else if (!selectedModifier.IsDefault)
					{
						GamePreset.Setting setting4 = new GamePreset.Setting();
						setting4.modifier = new GamePreset.Setting.ModifierWrapper();
						setting4.modifier.modifier = selectedModifier;
						setting4.perPlayerRandomMode = new GameModifierRow.RandomMode[4];
						setting4.usePerPlayerSettings = false;
						savedPreset.modifiersSettings.Add(setting4);
					}
				}
			}
			// Uses the same per-slot encoding as the differing rows above. It runs only for the
			// slots whose preset was missing or custom, as recorded in array2.
			for (int n = 0; n < array.Length; n++)
			{
				foreach (GameModifierCategory item2 in array[n])
				{
					foreach (GameModifierRow modifier2 in item2.modifiers)
					{
						GameModifier selectedModifier3 = modifier2.GetSelectedModifier<GameModifier>(n);
						GameModifierRow.RandomMode selectedRandomMode3 = modifier2.GetSelectedRandomMode(n);
						if (selectedRandomMode3 != 0)
						{
							GamePreset.Setting setting5 = new GamePreset.Setting();
							setting5.modifier = new GamePreset.Setting.ModifierWrapper();
							setting5.perPlayerRandomMode = new GameModifierRow.RandomMode[4];
							setting5.perPlayerRandomMode[n] = selectedRandomMode3;
							setting5.randomIsTheSameAcrossPlayers = modifier2.randomIsTheSameAcrossPlayers;
							setting5.usePerPlayerSettings = true;
							setting5.modifier.row = modifier2.column as ModifierColumn;
							savedPreset.modifiersSettings.Add(setting5);
						}
						else if (!selectedModifier3.IsDefault)
						{
							GamePreset.Setting setting6 = new GamePreset.Setting();
							setting6.modifier = new GamePreset.Setting.ModifierWrapper();
							setting6.modifier.modifier = selectedModifier3;
							setting6.perPlayer = new bool[4];
							setting6.perPlayer[n] = true;
							setting6.perPlayerRandomMode = new GameModifierRow.RandomMode[4];
							setting6.usePerPlayerSettings = true;
							savedPreset.modifiersSettings.Add(setting6);
						}
					}
				}
			}
			// Save runs on every entry of both lists only after all entries have been built.
			for (int num2 = 0; num2 < savedPreset.presets.Count; num2++)
			{
				savedPreset.presets[num2].Save();
			}
			for (int num3 = 0; num3 < savedPreset.modifiersSettings.Count; num3++)
			{
				savedPreset.modifiersSettings[num3].Save();
			}
			return savedPreset;
		}

		/// <summary>
		/// Shares the preset's modifiersSettings list and its Setting objects, so the Save calls
		/// run on the preset's own entries, while presets is copied into a new list. If the preset
		/// has no modifiersSettings, the record's list stays null, whereas presets is always a
		/// list. Every Setting needs a non-null modifier wrapper, because its name is logged.
		/// </summary>
		public static SavedPreset CreateFrom(GamePreset preset)
		{
			SavedPreset savedPreset = new SavedPreset();
			savedPreset.title = preset.Name;
			savedPreset.modifiersSettings = preset.modifiersSettings;
			Debug.Log((savedPreset.modifiersSettings == null) ? 0 : savedPreset.modifiersSettings.Count);
			if (savedPreset.modifiersSettings != null)
			{
				for (int i = 0; i < savedPreset.modifiersSettings.Count; i++)
				{
					Debug.Log((savedPreset.modifiersSettings[i].modifier.modifier != null) ? savedPreset.modifiersSettings[i].modifier.modifier.info.name : string.Empty);
					savedPreset.modifiersSettings[i].Save();
				}
			}
			savedPreset.presets = new List<GamePreset.CategoryPresetSetting>();
			Debug.Log((preset.presets == null) ? 0 : preset.presets.Length);
			if (preset.presets != null)
			{
				savedPreset.presets.AddRange(preset.presets);
				for (int j = 0; j < savedPreset.presets.Count; j++)
				{
					// The log line reads preset.preset.name, so it is skipped for any entry whose
					// wrapper or preset is null.
					if (savedPreset.presets[j].preset != null && (bool)savedPreset.presets[j].preset.preset)
					{
						Debug.Log(savedPreset.presets[j].preset.preset.name);
					}
					savedPreset.presets[j].Save();
				}
			}
			return savedPreset;
		}

		/// <summary>
		/// Null lists count as 0. Example: title "Race" with 2 category entries and 5 modifier
		/// entries gives "Race (2 presetCount, 5 modifiersCount)".
		/// </summary>
		public override string ToString()
		{
			int num = ((presets == null) ? 0 : presets.Count);
			int num2 = ((modifiersSettings == null) ? 0 : modifiersSettings.Count);
			return title + " (" + num + " presetCount, " + num2 + " modifiersCount)";
		}
	}

	/// <summary>
	/// Unlike in SavedPreset, creator is serialized here. The category is stored by its id and
	/// looked up again by GenerateCategoryPreset.
	/// </summary>
	[System.Serializable]
	public class SavedCategoryPreset
	{
		public string title;

		public string creator;

		public string categoryID;

		public List<CategoryPreset.Setting> settings;

		/// <summary>
		/// The record does not track the object it builds, so each call makes another
		/// CategoryPreset at the scene root. settings must be non-null and is shared with the
		/// result, not copied.
		/// </summary>
		public CategoryPreset GenerateCategoryPreset()
		{
			GameObject gameObject = new GameObject(title);
			gameObject.name = title;
			gameObject.transform.name = title;
			CategoryPreset categoryPreset = gameObject.AddComponent<CategoryPreset>();
			categoryPreset.Name = (LocalizedTerm)title;
			categoryPreset.isCustom = true;
			categoryPreset.info = new ModifierVideoAndImage.Data();
			categoryPreset.modifiersSettings = settings;
			for (int i = 0; i < categoryPreset.modifiersSettings.Count; i++)
			{
				categoryPreset.modifiersSettings[i].Load();
			}
			categoryPreset.category = GameModifierTable.instance.GetCategory(categoryID);
			return categoryPreset;
		}

		/// <summary>
		/// Returns null when there is no column, the category has no id, or any of the category's rows
		/// differs between players. Per-player choices cannot be stored in a category preset.
		/// </summary>
		public static SavedCategoryPreset CreateFromCurrentSettings(string title, CategoryPresetsColumn column)
		{
			SavedCategoryPreset savedCategoryPreset = new SavedCategoryPreset();
			savedCategoryPreset.title = title;
			// Falls back to "Unknown" when Platform.MasterPlayer is null.
			savedCategoryPreset.creator = "Unknown";
			if (Platform.MasterPlayer != null)
			{
				savedCategoryPreset.creator = Platform.MasterPlayer.username;
			}
			if (column == null)
			{
				return null;
			}
			savedCategoryPreset.categoryID = column.categoryObj.id;
			if (string.IsNullOrEmpty(savedCategoryPreset.categoryID))
			{
				return null;
			}
			savedCategoryPreset.settings = new List<CategoryPreset.Setting>();
			foreach (GameModifierRow row in column.categoryObj.modifiers)
			{
				CategoryPreset.Setting setting = new CategoryPreset.Setting();
				setting.modifier = new CategoryPreset.Setting.ModifierWrapper();
				bool flag = false;
				bool flag2 = false;
				// flag marks a row whose selection differs between neighbouring slots, and flag2
				// marks a non-default selection. The stored modifier is the last non-default one
				// found, which is every slot's choice once the row is known not to differ.
				// Example: [X, X, X, X] with X non-default stores X, and all-default rows are left
				// out.
				for (int i = 0; i < row.selected.Length; i++)
				{
					if (i > 0 && row.selected[i] != row.selected[i - 1])
					{
						flag = true;
					}
					if (!row.selected[i].IsDefault)
					{
						flag2 = true;
						setting.modifier.modifier = row.selected[i];
					}
				}
				if (flag)
				{
					setting.modifier.modifier = null;
					flag2 = false;
					Debug.LogError("Trying to save category preset with per player options turned on");
					return null;
				}
				if (flag2)
				{
					savedCategoryPreset.settings.Add(setting);
				}
			}
			for (int j = 0; j < savedCategoryPreset.settings.Count; j++)
			{
				savedCategoryPreset.settings[j].Save();
			}
			return savedCategoryPreset;
		}
	}

	public SavedPreset debug;

	/// <summary>
	/// Asks for a name and saves the current settings under it as a custom game mode, replacing a
	/// custom mode of the same name. The mode keeps the track types of the mode it was made from.
	/// </summary>
	public void Save()
	{
		if (Globals.enableSaving)
		{
			AskName(GetPresetNames(), delegate (string title)
			{
				// The default addToCustom parents the new object under the custom row before
				// AddCustomPreset registers it.
				GamePreset preset = SavedPreset.CreateFromCurrentSettings(title).GenerateGamePreset();
				preset.trackTypesAllowed = GamePreset.currentPreset.trackTypesAllowed;
				UnitySingleton<GamePresets>.instance.AddCustomPreset(preset);
			});
		}
	}

	/// <summary>
	/// Asks for a name and saves the highlighted category's settings under it as a custom preset of
	/// that category. Nothing is saved when players differ in a row.
	/// </summary>
	public void SaveCategoryPreset()
	{
		// A category must be highlighted, since CategoryHighlighted can return null and
		// categoryObj is read at once. The callback uses the column captured here, so the category
		// saved is the one highlighted when the dialog opened.
		CategoryPresetsColumn column = CategoryHighlighted();
		AskName(GetPresetNames(column.categoryObj), delegate (string title)
		{
			SavedCategoryPreset saved = SavedCategoryPreset.CreateFromCurrentSettings(title, column);
			if (saved != null)
			{
				column.categoryObj.AddCustomPreset(saved.GenerateCategoryPreset(), true);
			}
		});
	}

	/// <summary>
	/// Opens the name dialog, refusing the given names. The game is in a dialog while it is open, so
	/// the keys typed do not drive the menus; cancelling saves nothing.
	/// </summary>
	private void AskName(string[] notAllowedInputs, System.Action<string> save)
	{
		// The state is captured before switching to InDialog. It is restored in the callback
		// before save runs, on both confirm and cancel, so save sees the previous state.
		GameController.State state = GameController.instance.state;
		GameController.instance.state = GameController.State.InDialog;
		UnitySingleton<PCInputDialog>.instance.Open(delegate (string txt, bool cancelled)
		{
			GameController.instance.state = state;
			if (!cancelled)
			{
				save(txt);
			}
		}, string.Empty, Platform.MenuActionSet.SavePreset.Title, notAllowedInputs: notAllowedInputs);
	}

	/// <summary>
	/// Prefers XMBRow.instance.currentCategory. Otherwise it returns the first
	/// CategoryPresetsColumn in XMBRow.Instance.rows whose currentColumn is set, or null when there
	/// is none.
	/// </summary>
	private CategoryPresetsColumn CategoryHighlighted()
	{
		if (XMBRow.instance.currentCategory != null)
		{
			return XMBRow.instance.currentCategory;
		}
		foreach (XMBColumn row in XMBRow.Instance.rows)
		{
			if (row is CategoryPresetsColumn && (row as CategoryPresetsColumn).currentColumn)
			{
				return row as CategoryPresetsColumn;
			}
		}
		return null;
	}

	/// <summary>
	/// Reads each preset object's name, which GenerateGamePreset sets to the title, so the dialog
	/// refuses a title already taken by a game preset.
	/// </summary>
	private string[] GetPresetNames()
	{
		string[] array = new string[UnitySingleton<GamePresets>.instance.presets.Count];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = UnitySingleton<GamePresets>.instance.presets[i].name;
		}
		return array;
	}

	/// <summary>
	/// category.presets must be non-null.
	/// </summary>
	private string[] GetPresetNames(GameModifierCategory category)
	{
		string[] array = new string[category.presets.Length];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = category.presets[i].name;
		}
		return array;
	}
}
