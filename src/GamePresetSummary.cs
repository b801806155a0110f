/*
 * Builds a scrollable summary of a game preset's modifier settings by instantiating icon and text
 * prefabs in a grid under a pivot transform. Init collects, per category, the chosen modifiers,
 * random modes and rows that should show as applying to all players, then draws each category
 * header followed by its rows. If no preset is given, it uses one generated from the current
 * settings. DrawRow and the CreateIcon/CreateText overloads share rowCount and columnCount as a
 * layout cursor, so entries must be created in drawing order. Update moves the pivot each frame
 * from vertical menu input, clamped to the content height that Init computes last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GamePresetSummary : MonoBehaviour
{
	public GamePreset debugGamePreset;
	public SavePreset.SavedPreset debugSavedPreset;


	public GameObject iconPrefab;
	public GameObject textPrefab;
	public GameObject textMultiLinePrefab;

	/// <summary>
	/// Added to every created element's local position, so the whole grid is inset by 10 units
	/// right and 10 down.
	/// </summary>
	Vector2 offset = new Vector2(10, -10);

	const float columnWidth = 300f;
	const float rowHeight = 64f;
	/// <summary>
	/// Text entries are shifted right by this width so they sit beside the icon created at the same
	/// cursor position.
	/// </summary>
	const float imageWidth = 58f;

	public Transform pivot;

	/// <summary>
	/// Every instantiated element is recorded here so the next Init can destroy the previous
	/// summary before rebuilding.
	/// </summary>
	List<GameObject> items;

	/// <summary>
	/// Layout cursor: rowCount grows by one per drawn value line; columnCount is the nesting depth
	/// (0 category, 1 row, 2 values).
	/// </summary>
	int rowCount;
	int columnCount;
	[HideInInspector]
	public float scrollValue;

	public float scrollSpeed = 500;
	float displayHeight;
	float contentHeight;

	/// <summary>
	/// Categories in the order first met while scanning the preset; index i matches mods[i] and
	/// rands[i].
	/// </summary>
	GameModifierCategory[] cats;

	List<Dictionary<GameModifierRow, List<GameModifier>>> mods = new List<Dictionary<GameModifierRow, List<GameModifier>>>();
	List<Dictionary<GameModifierRow, List<GameModifierRow.RandomMode>>> rands = new List<Dictionary<GameModifierRow, List<GameModifierRow.RandomMode>>>();
	/// <summary>
	/// Rows that support per-player values but were set without them; DrawRow shows these as one
	/// entry marked for all players.
	/// </summary>
	List<GameModifierRow> perPlayerOverride = new List<GameModifierRow>();
	/// <summary>
	/// Reused buffer for a row's currently selected modifiers when DrawRow gets no explicit list.
	/// </summary>
	List<GameModifier> tmpModsList = new List<GameModifier>();

    public void Init(GamePreset forPreset)
    {
		// Both early returns leave the previously built summary on screen untouched.
		if(!Globals.showSummaryOnCustomGameScreen)
		{
			return;
		}
		if (!enabled || !gameObject.activeInHierarchy)
		{
			return;
		}

		if (items == null)
		{
			items = new List<GameObject>();
		}
		for (int i = 0; i < items.Count; i++)
		{
			GameObject.Destroy(items[i]);
		}
		items.Clear();
		mods.Clear();
		rands.Clear();
		perPlayerOverride.Clear();


		if (forPreset == null)
		{
			//If there's no current setup then use the default global settings
			var s = SavePreset.SavedPreset.CreateFromCurrentSettings("current");
			forPreset = s.GenerateGamePreset(false);

			debugGamePreset = forPreset;
			debugSavedPreset = s;
		}

		if (forPreset != null)
		{
			//Add all the categories present in the modifers and category presets
			List<GameModifierCategory> cats = new List<GameModifierCategory>();
			var mSettings = forPreset.modifiersSettings;
			for (int m = 0; m < mSettings.Count; m++)
			{
				int catIndex = 0;
				var set = mSettings[m];
				var mod = set.modifier.modifier;
				if (mod == null)
				{
					continue;
				}
				var cat = mod.row.category;
				// A new category appends to cats, mods and rands together so their indices stay
				// aligned; otherwise the existing index is looked up.
				if (!cats.Contains(cat))
				{
					catIndex = cats.Count;
					cats.Add(cat);
					mods.Add(new Dictionary<GameModifierRow, List<GameModifier>>());
					rands.Add(new Dictionary<GameModifierRow, List<GameModifierRow.RandomMode>>());
				}
				else
				{
					catIndex = cats.IndexOf(cat);
				}

				var dict = mods[catIndex];
				if (!dict.ContainsKey(mod.row))
				{
					dict.Add(mod.row, new List<GameModifier>());
				}
				dict[mod.row].Add(mod);

				//random settings
				if (set.randomMode != GameModifierRow.RandomMode.NotRandom)
				{
					var rDict = rands[catIndex];
					if (!rDict.ContainsKey(mod.row))
					{
						rDict.Add(mod.row, new List<GameModifierRow.RandomMode>());
					}
					if (!set.usePerPlayerSettings)
					{
						rDict[mod.row].Add(set.randomMode);
					}
					else
					{
						rDict[mod.row].AddRange(set.perPlayerRandomMode);
					}
				}

				if (!set.usePerPlayerSettings && mod.row.usesPerPlayerSettings)
				{
					perPlayerOverride.Add(mod.row);
				}
			}

			var csets = forPreset.presets;
			for (int cs = 0; cs < csets.Length; cs++)
			{
				int catIndex;
				var set = csets[cs];
				// A non-null preset applies to every player; otherwise the else branch reads each
				// player's own preset.
				var p = set.preset.preset;
				if (p != null)
				{
					var cat = p.category;
					if (!cats.Contains(cat))
					{
						catIndex = cats.Count;
						cats.Add(cat);
						mods.Add(new Dictionary<GameModifierRow, List<GameModifier>>());
						rands.Add(new Dictionary<GameModifierRow, List<GameModifierRow.RandomMode>>());
					}
					else
					{
						catIndex = cats.IndexOf(cat);
					}

					var dict = mods[catIndex];
					var rDict = rands[catIndex];

					var pModSets = csets[cs].preset.preset.modifiersSettings;
					for (int pm = 0; pm < pModSets.Count; pm++)
					{
						var pMod = pModSets[pm].modifier.modifier;
						if (pMod == null)
						{
							Debug.LogError("null mod on " + p._GoName);
							continue;
						}

						// When the category preset's random mode is the enum's zero value, the
						// preset's modifiers are listed as fixed values; otherwise only each
						// setting's random mode is recorded, not the modifier.
						if (csets[cs].preset.randomMode == 0)
						{
							if (!dict.ContainsKey(pMod.row))
							{
								dict.Add(pMod.row, new List<GameModifier>());
							}
							dict[pMod.row].Add(pMod);
						}
						else
						{
							if (!rDict.ContainsKey(pMod.row))
							{
								rDict.Add(pMod.row, new List<GameModifierRow.RandomMode>());
							}
							rDict[pMod.row].Add(pModSets[pm].randomMode);
						}

						if (!set.orUsePerPlayerSettings && pMod.row.usesPerPlayerSettings)
						{
							perPlayerOverride.Add(pMod.row);
						}
					}
				}
				else
				{
					//Per Player
					for (int p2 = 0; p2 < set.presetsPerPlayer.Length; p2++)
					{
						var preset = set.presetsPerPlayer[p2].preset;
						if (preset == null)
						{
							continue;
						}
						var cat = preset.category;
						if (!cats.Contains(cat))
						{
							catIndex = cats.Count;
							cats.Add(cat);
							mods.Add(new Dictionary<GameModifierRow, List<GameModifier>>());
							rands.Add(new Dictionary<GameModifierRow, List<GameModifierRow.RandomMode>>());
						}
						else
						{
							catIndex = cats.IndexOf(cat);
						}

						var dict = mods[catIndex];

						var pModSets = preset.modifiersSettings;
						for (int pm = 0; pm < pModSets.Count; pm++)
						{
							var pMod = pModSets[pm].modifier.modifier;
							if (pMod == null)
							{
								Debug.LogError("null mod on " + preset._GoName);
								continue;
							}
							if (!dict.ContainsKey(pMod.row))
							{
								dict.Add(pMod.row, new List<GameModifier>());
							}
							dict[pMod.row].Add(pMod);

							if (!set.orUsePerPlayerSettings && pMod.row.usesPerPlayerSettings)
							{
								perPlayerOverride.Add(pMod.row);
							}
						}
					}
				}
			}

			// Copied into the field so the drawing loop below can index categories in collection
			// order.
			this.cats = new GameModifierCategory[cats.Count];
			for (int i = 0; i < cats.Count; i++)
			{
				this.cats[i] = cats[i];
			}
		}
		else
		{
			cats = GameModifierTable.instance.categories;
		}


		// Resets scroll and cursor so the rebuilt grid starts at the top-left.
		scrollValue = 0;
		rowCount = 0;
		for (int i = 0; i < cats.Length; i++)
		{
			// Each category header starts back at column 0.
			columnCount = 0;
			var cat = cats[i];

			//Check whether to use the category
			var active = false;
			// Only the fallback path filters categories: one is shown only if at least one of its
			// rows differs from its default.
			if (forPreset == null)
			{
				for (int m = 0; m < cat.modifiers.Length; m++)
				{
					var row = cat.modifiers[m];
					if (!row.IsDefault())
					{
						active = true;
						break;
					}
				}
			}
			else
			{
				//For presets that effect each player differently a category will automatically be overridden for all players if it has the same setting
				//Currently there is no way to know whether a player effecting mod is actually overridden or has the same setting for each so we just ignore it...
				active = true;
			}

			if (active)
			{
				// The header shares its line with the category's first row, since rowCount is
				// advanced only by drawn values.
				CreateIcon(cat);
				CreateText(cat);
				columnCount++;

				if (forPreset == null)
				{
					for (int r = 0; r < cat.modifiers.Length; r++)
					{
						var row = cat.modifiers[r];
						if (!row.IsDefault())
						{
							DrawRow(row, null, row.selectedRandom);
						}
					}
				}
				else
				{
					// Rows with fixed modifiers are drawn first, paired with any random modes for
					// the same row; the next loop draws rows that only have random modes.
					var dict = mods[i];
					foreach (var kvp in dict)
					{
						var key = kvp.Key;
						var rDict = rands[i];
						DrawRow(key, kvp.Value, rDict.ContainsKey(key) ? rDict[key] : null);
					}
					foreach (var rKvp in rands[i])
					{
						if (!dict.ContainsKey(rKvp.Key))
						{
							DrawRow(rKvp.Key, null, rKvp.Value);
						}
					}
				}


			}
		}

		// Used by Update to bound scrolling; the visible height is taken from the pivot's parent
		// rect.
		contentHeight = rowCount * rowHeight;
		displayHeight = pivot.parent.GetComponent<RectTransform>().rect.height;

		(transform as RectTransform).ForceUpdateRectTransforms();
	}

	/// <summary>
	/// An empty or null array becomes a null list, so the list overload falls back to the row's own
	/// selectedRandom values.
	/// </summary>
	void DrawRow(GameModifierRow row, List<GameModifier> m = null, GameModifierRow.RandomMode[] randArr = null)
	{
		List<GameModifierRow.RandomMode> rList = null;
		if (randArr != null && randArr.Length > 0)
		{
			rList = new List<GameModifierRow.RandomMode>();
			rList.AddRange(randArr);
		}
		DrawRow(row, m, rList);
	}

	void DrawRow(GameModifierRow row, List<GameModifier> m = null, List<GameModifierRow.RandomMode> randArr = null)
	{
		if (row == null)
		{
			return;
		}

		bool allOverride = false;
		// A row listed here is drawn as one entry with every player marked, even if the row
		// normally varies per player.
		if (perPlayerOverride != null && perPlayerOverride.Contains(row))
		{
			allOverride = true;
		}

		// The row title is placed at the current column, then the column moves right so its values
		// start on the same line beside it.
		CreateIcon(row);
		CreateText(row);
		columnCount++;
		tmpModsList.Clear();
		var mods = m;
		// Without an explicit list, at most the first four selected modifiers of the row are used.
		if (m == null)
		{
			for (int i = 0; i < row.selected.Length && i < (Globals.instance.eightPlayerMode ? 4 : 4); i++)
			{
				tmpModsList.Add(row.selected[i]);
			}
			mods = tmpModsList;
		}

		// One line per player, but a player whose modifier or random mode equals the previous
		// player's is merged into the previous entry. Example: modifiers A, A, B, B yield two
		// entries, the first marking players 0 and 1, the second players 2 and 3.
		if (row.usesPerPlayerSettings && !allOverride)
		{
			GameModifier last = null;
			GameModifierRow.RandomMode lastRand = GameModifierRow.RandomMode.NotRandom;
			MultiplePlayerSelect lastGo = null;
			for (int i = 0; i < mods.Count; i++)
			{
				if (i >= (Globals.instance.eightPlayerMode ? 4 : 4))
				{
					break;
				}
				// The modulo lets a single recorded mode apply to every player; with no list the
				// row's own per-player selection is used.
				GameModifierRow.RandomMode rand = randArr == null ? row.selectedRandom[i] : randArr[i % randArr.Count];

				MultiplePlayerSelect go;
				if (rand == GameModifierRow.RandomMode.NotRandom)
				{
					var mod = mods[i];
					if (mod == last && i != 0)
					{
						lastGo.SetPlayer(true, i);
						lastGo.Visible(true);
						continue;
					}

					var gob = CreateIcon(mod);
					CreateText(mod);

					go = gob.GetComponentInParent<MultiplePlayerSelect>();
					last = mod;
				}
				else
				{
					if (rand == lastRand && i != 0)
					{
						lastGo.SetPlayer(true, i);
						lastGo.Visible(true);
						continue;
					}

					var gob = CreateIcon(rand, row);
					CreateText(rand);

					go = gob.GetComponentInParent<MultiplePlayerSelect>();
					lastRand = rand;
				}

				go.SetPlayer(true, i);
				go.Visible(true);
				if (allOverride)
				{
					go.SetAllPlayers(true);
				}
				lastGo = go;
				rowCount++;
			}
		}
		else
		{
			// Non-per-player rows show one entry built from only the first modifier or the first
			// random mode.
			MultiplePlayerSelect go;
			if (randArr == null || randArr[0] == GameModifierRow.RandomMode.NotRandom)
			{
				var mod = mods[0];
				var gob = CreateIcon(mod);
				CreateText(mod);
				go = gob.GetComponentInParent<MultiplePlayerSelect>();
			}
			else
			{
				var rand = randArr[0];
				var gob = CreateIcon(rand, row.category);
				CreateText(rand);
				go = gob.GetComponentInParent<MultiplePlayerSelect>();
			}
			// Overridden rows show every player marked; ordinary rows only get the border
			// highlight.
			if (allOverride)
			{
				go.SetAllPlayers(true);
			}
			else
			{
				go.SetAllBorder(true);
			}
			go.Visible(true);
			rowCount++;
		}
		// Restores the column so the next row starts at the row-title column again.
		columnCount--;
	}

	void Update()
	{
		// Input is negated so the axis direction maps onto increasing scrollValue, which raises
		// the pivot's anchored y.
		var scrollInput = Platform.MenuActionSet.PerPlayerVertical.Value;
		scrollValue += -scrollInput * Time.deltaTime * scrollSpeed;

		// The extra row height lets the last line scroll fully into view. Example: 12 rows give
		// 768; with a 500-high view the limit is 768 - 500 + 64 = 332. A negative result means
		// content fits, so scrolling is locked at 0.
		float maxScroll = contentHeight - displayHeight + rowHeight;
		if (maxScroll < 0)
		{
			maxScroll = 0;
		}

		scrollValue = Mathf.Clamp(scrollValue, 0, maxScroll);

		// The pivot's RectTransform is fetched on first use and cached.
		if (rectT == null)
		{
			rectT = pivot.GetComponent<RectTransform>();
		}
		var v = rectT.anchoredPosition;
		v.y = scrollValue;
		rectT.anchoredPosition = v;
		rectT.ForceUpdateRectTransforms();
	}
	RectTransform rectT;

	/// <summary>
	/// Random entries use the shared random image in the category's colour; the third argument is
	/// passed as the per-player display flag.
	/// </summary>
	GameObject CreateIcon(GameModifierRow.RandomMode rand, GameModifierCategory parentCat)
	{
		return CreateIcon(XMBRow.instance.randomImage,
						  XMBRow.ColorForCategory(parentCat.categoryNumber),
						  parentCat.HasRandom());
	}

	GameObject CreateIcon(GameModifierRow.RandomMode rand, GameModifierRow parentRow)
	{
		return CreateIcon(XMBRow.instance.randomImage,
						  XMBRow.ColorForCategory(parentRow.category.categoryNumber),
						  !parentRow.excludeFromRandom);
	}

	GameObject CreateIcon(GameModifierCategory cat)
	{
		return CreateIcon(cat.icon, XMBRow.ColorForCategory(cat.categoryNumber));
	}
	GameObject CreateIcon(GameModifierRow row)
	{
		return CreateIcon(row.image,
						  XMBRow.ColorForCategory(row.category.categoryNumber),
						  row.usesPerPlayerSettings);
	}
	GameObject CreateIcon(GameModifier mod)
	{
		if (mod.info == null)
		{
			return CreateIcon(XMBRow.instance.sliderIcon, 
				              XMBRow.ColorForCategory(mod.row.category.categoryNumber), 
				              mod.row.usesPerPlayerSettings);
		}
		else
		{
			return CreateIcon(mod.info.icon, 
				              XMBRow.ColorForCategory(mod.row.category.categoryNumber), 
				              mod.row.usesPerPlayerSettings);
		}
	}

	/// <summary>
	/// Shared icon builder. A null sprite falls back to the empty image. The icon's player selector
	/// starts with all players or the border cleared, and DrawRow switches on the relevant players
	/// afterwards. Example: column 2, row 3 places it at (600, -192) + (10, -10) = (610, -202).
	/// </summary>
	GameObject CreateIcon(Sprite image, Color c, bool usesPerPlayerSettings = false)
	{
		if (image == null)
		{
			image = XMBRow.instance.emptyImage;
		}

		var g = GameObject.Instantiate(iconPrefab);
		var i = g.transform.Find("Image");
		var im = i.GetComponentInChildren<Image>();
		im.sprite = image;
		im.color = c;

		var mps = g.GetComponentInParent<MultiplePlayerSelect>();
		mps.Init(usesPerPlayerSettings, -1);
		if (usesPerPlayerSettings)
		{
			mps.SetAllPlayers(false);
		}
		else
		{
			mps.SetAllBorder(false);
		}

		g.transform.SetParent(pivot, true);
		g.transform.localPosition = new Vector2(columnCount * columnWidth, -rowCount * rowHeight) + offset;
		g.transform.localScale = Vector2.one;
		(g.transform as RectTransform).ForceUpdateRectTransforms();

		items.Add(g);
		return g;
	}

	/// <summary>
	/// Both per-match modes share one label, as do both per-round modes; any other value is shown
	/// as not random.
	/// </summary>
	GameObject CreateText(GameModifierRow.RandomMode rand)
	{
		switch (rand)
		{
			case GameModifierRow.RandomMode.RandomPerMatch:
			case GameModifierRow.RandomMode.RandomPerPlayerPerMatch:
				return CreateText(XMBRow.instance.randomPerMatch.ToString().ToUpper());
			case GameModifierRow.RandomMode.RandomPerRound:
			case GameModifierRow.RandomMode.RandomPerPlayerPerRound:
				return CreateText(XMBRow.instance.randomPerRound.ToString().ToUpper());
			default:
				return CreateText("NOT RANDOM");
		}
	}

	GameObject CreateText(GameModifierCategory cat)
	{
		return CreateText(cat._GoName.ToUpper());
	}

	GameObject CreateText(GameModifierRow row)
	{
		return CreateText(row._GoName.ToUpper());
	}
	/// <summary>
	/// A modifier without info shows its slider value formatted with the row's number format when
	/// it is slidable, otherwise an empty two-line entry.
	/// </summary>
	GameObject CreateText(GameModifier mod)
	{
		if (mod.info == null)
		{
			if(mod is GameModifierSlidable)
			{
				return CreateText(string.Format(mod.row.numberFormat, (mod as GameModifierSlidable).GetValue()));
			}
			return CreateText(string.Empty, string.Empty);
		}
		else
		{
			var tAbout = mod.info.info.description_Loc;
			var nAbout = (string)tAbout;
			return CreateText(((string)mod.info.name).ToUpper(), nAbout);
		}
	}

	/// <summary>
	/// Placed imageWidth to the right of the icon created at the same cursor position, so both
	/// share one grid cell.
	/// </summary>
	GameObject CreateText(string text)
	{
		var g = GameObject.Instantiate(textPrefab);
		g.transform.SetParent(pivot, true);
		g.transform.localPosition = new Vector2(
			columnCount * columnWidth + imageWidth, -rowCount * rowHeight)
			+ offset;
		g.transform.localScale = Vector2.one;
		var i = g.GetComponentInChildren<Text>();
		i.text = text;
		(g.transform as RectTransform).ForceUpdateRectTransforms();

		items.Add(g);
		return g;
	}

	/// <summary>
	/// The multi-line prefab must contain a "Name" child and a "MaskFFS/Description" child, or the
	/// lookups below find nothing.
	/// </summary>
	GameObject CreateText(string name, string description)
	{
		var g = GameObject.Instantiate(textMultiLinePrefab);
		g.transform.SetParent(pivot, true);
		g.transform.localPosition = new Vector2(
			columnCount * columnWidth + imageWidth, -rowCount * rowHeight) 
			+ offset;
		g.transform.localScale = Vector2.one;
		var child = g.transform.Find("Name");
		var nameText = child.GetComponentInChildren<Text>();
		nameText.text = name;
		child = g.transform.Find("MaskFFS/Description");
		var descriptionText = child.GetComponentInChildren<Text>();
		descriptionText.text = description;
		(g.transform as RectTransform).ForceUpdateRectTransforms();

		items.Add(g);
		return g;
	}


}
