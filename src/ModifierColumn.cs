/*
 * Builds one menu column for a GameModifierRow and turns input on its items into selections on
 * that row. InitColumn creates the items in display order and lays them out left to right: one
 * item per modifier, an optional leading intermediate item and, where the gap to the next preset
 * is large enough, an intermediate item after a preset for slider rows, and two random items
 * unless the row opts out. Each item's UIUpdate reads Select, the per-player input and Customise,
 * then writes the choice to the row for one player or for all players. Slider rows edit
 * tmpSliderValue while the slider is open, and ApplySliderValue commits it into sliderValue,
 * sliderValueUsed and a per-slot modifier copy. The GetFocusIndexFor overloads and
 * UpdateUIRepresentation map the row's stored selections back to item indexes and player markers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ModifierColumn : XMBColumn
{
	/// <summary>
	/// One button in the column. A preset item has a modifier and randomMode NotRandom. A random
	/// item has a null modifier and one of the two random modes. Intermediate slider items also
	/// have a null modifier.
	/// </summary>
	public class XMBModifierItem : XMBItem
	{
		public bool perPlayer;

		public GameModifier modifier;

		public GameModifierRow row;

		public GameModifierRow.RandomMode randomMode;

		public ModifierColumn column;

		public GameModifierSlidable sliderModifier;

		public bool isIntermediateSliderItem;

		public RectTransform wholeButton;

		public XMBModifierItem()
		{
		}

		/// <summary>
		/// Instantiates the prefab returned by the virtual Prefab() and binds its parts. The prefab
		/// must provide a Button, a MultiplePlayerSelect, a Text somewhere below the root, and
		/// children named Locked, FocusGlow and FocusGlowBack. The Icon child is optional: without
		/// it, the Image on the root is used.
		/// </summary>
		private static T Create<T>(bool perPlayer, RectTransform parent) where T : XMBModifierItem, new()
		{
			T item = new T();
			RectTransform rectTransform = Object.Instantiate<GameObject>(item.Prefab()).GetComponent<RectTransform>();
			rectTransform.SetParent(parent, false);
			RectTransform wholeRect = rectTransform;
			item.wholeButton = wholeRect;
			item.obj = rectTransform;
			item.text = wholeRect.GetComponentInChildren<Text>();
			item.button = rectTransform.GetComponent<Button>();
			Transform iconTransform = wholeRect.Find("Icon");
			if (iconTransform != null)
			{
				item.image = iconTransform.GetComponent<Image>();
			}
			else
			{
				item.image = wholeRect.GetComponent<Image>();
			}
			// Transform.Find returns null when no child named Locked exists, so this line requires
			// that child.
			item.locked = wholeRect.Find("Locked").GetComponent<Image>();
			item.multiSelect = rectTransform.GetComponent<MultiplePlayerSelect>();
			item.multiSelect.Init(perPlayer, -1);
			item.focusGlow = rectTransform.Find("FocusGlow").GetComponent<Image>();
			item.focusGlowBack = rectTransform.Find("FocusGlowBack").GetComponent<Image>();
			item.perPlayer = perPlayer;
			return item;
		}

		/// <summary>
		/// Finishes the shared setup. A null icon falls back to XMBRow's noImage sprite. noImage
		/// only disables the Image; the sprite is still assigned. The label is upper-cased and
		/// passed to BasicWrap.Wrap with 10. The GameObject is renamed only when a modifier is
		/// given. sliderModifier is set only for slider columns, and the as-cast leaves it null
		/// when the modifier is not a GameModifierSlidable.
		/// </summary>
		public static T Create<T>(ModifierColumn column, GameModifierRow row, GameModifier modifier, string name, Sprite icon, bool perPlayer, RectTransform parent, bool noImage = false) where T : XMBModifierItem, new()
		{
			T item = Create<T>(perPlayer, parent);
			item.image.sprite = ((!(icon == null)) ? icon : XMBRow.Instance.noImage);
			if (noImage)
			{
				item.image.enabled = false;
			}
			if (item.text != null)
			{
				item.text.text = BasicWrap.Wrap(name.ToUpper(), 10);
			}
			item.row = row;
			item.modifier = modifier;
			item.column = column;
			if (modifier != null)
			{
				item.obj.name = modifier.info.name;
			}
			if (column.isSlider)
			{
				item.sliderModifier = (modifier as GameModifierSlidable);
			}
			return item;
		}

		/// <summary>
		/// Takes the row, the label, the icon and the per-player flag from the modifier itself. The
		/// locked and hidden states are copied once here and are not read again later.
		/// </summary>
		public static XMBModifierItem Create(ModifierColumn column, GameModifier modifier, RectTransform parent)
		{
			XMBModifierItem item = Create<XMBModifierItem>(column, modifier.row, modifier, modifier.info.name, modifier.info.icon, modifier.row.usesPerPlayerSettings, parent, false);
			item.modifier = modifier;
			item.SetLocked(modifier.Locked);
			item.SetHidden(modifier.Hidden);
			return item;
		}

		protected virtual void SliderUIUpdate(bool focussed)
		{
		}

		/// <summary>
		/// Runs every frame for this item. It returns true only when input changed a setting during
		/// this call. The glow objects are toggled only when their active state differs from
		/// focussed, so SetActive is called only on an actual change.
		/// </summary>
		public override bool UIUpdate(bool focussed)
		{
			if (!focussed && this.focusGlow.gameObject.activeSelf)
			{
				this.focusGlow.gameObject.SetActive(false);
			}
			if (focussed && !this.focusGlow.gameObject.activeSelf)
			{
				this.focusGlow.gameObject.SetActive(true);
			}
			if (!focussed && this.focusGlowBack.gameObject.activeSelf)
			{
				this.focusGlowBack.gameObject.SetActive(false);
			}
			if (focussed && !this.focusGlowBack.gameObject.activeSelf)
			{
				this.focusGlowBack.gameObject.SetActive(true);
			}
			this.SliderUIUpdate(focussed);
			this.ToggleNames();
			// The player markers show only while the item is visible and this column is the
			// current one.
			this.multiSelect.Visible(this.Visible() && this.column.currentColumn);
			this.multiSelect.FocusAll(focussed);
			if (focussed)
			{
				// Select is read once here, so every branch below acts on the same press.
				bool selectPressed = XMBRow.Select();
				// Preset items: a locked modifier returns before any input is handled, but only
				// after the glow and the markers above have been updated.
				if (this.randomMode == GameModifierRow.RandomMode.NotRandom)
				{
					if (this.modifier.Locked)
					{
						return false;
					}
					// Clears any single-player focus marker first; the per-player branch sets it
					// again while the per-player input is held.
					this.multiSelect.FocusPlayer(-1);
					// While the per-player input is held, this player's choice is applied at once,
					// without a Select press. A negative index from PerPlayerPlayer means no
					// player is picked, and nothing changes.
					if (this.row.usesPerPlayerSettings && XMBRow.PerPlayerHeld())
					{
						this.multiSelect.FocusPlayer(XMBRow.FocussedPerPlayer());
						int player = XMBRow.PerPlayerPlayer();
						if (player < 0)
						{
							return false;
						}
						// Read before the change so that the sound hook can tell re-selecting the
						// current choice from picking a new one.
						bool wasSelected = this.row.GetSelectedModifier<GameModifier>(player) == this.modifier;
						this.row.SetSelectionToModifier(player, this.modifier, GameModifierRow.Changable.AtMenuOnly);
						// Clearing this flag makes the preset, not an earlier custom slider value,
						// this player's shown choice. UpdateUIRepresentation reads the flag when
						// it marks items.
						this.column.sliderValueUsed[player] = false;
						this.column.categoryPresetColumn.ChangeToCustom(player);
						MenuSoundHooks.instance.SelectCustomizeScreenOption(wasSelected, true, false, false);
						if (this.modifier != null && this.modifier is GameModifierChosenByPlayers)
						{
							// Records that this player picked the player-chosen option. The loop
							// in the Select branch below does the same for every player.
							this.row.wasPlayerChosenAtStart[player] = true;
						}
						PerPlayerVehicleSetting.RefreshAllDisplays();
						// A choice made for one player only sets the trophy flag on GameController
						// that is read when the game starts.
						GameController.instance.awardFairnessThroughInequalityTrophyOnStartGame = true;
						return true;
					}
					else if (selectPressed)
					{
						// Computed before the change: true means every player already had this
						// modifier, and the sound hook receives that value.
						bool allMatched = this.row.AllModifiersMatch(this.modifier);
						this.row.SetSelectionsToModifier(this.modifier, GameModifierRow.Changable.AtMenuOnly);
						// Clears the custom-slider flag for every slot, so the preset just chosen
						// is what each player shows.
						this.column.RemoveSliderValue();
						this.column.categoryPresetColumn.ChangeToCustom();
						MenuSoundHooks.instance.SelectCustomizeScreenOption(allMatched, false, false, false);
						if (this.modifier != null && this.modifier is GameModifierChosenByPlayers)
						{
							for (int i = 0; i < this.row.wasPlayerChosenAtStart.Length; i++)
							{
								this.row.wasPlayerChosenAtStart[i] = true;
							}
						}
						PerPlayerVehicleSetting.RefreshAllDisplays();
						return true;
					}
				}
				else if (this.row.usesPerPlayerSettings)
				{
					// A random item in a per-player row. Holding the per-player input applies this
					// random mode to one player at once, in the same way as the preset branch
					// above.
					if (XMBRow.PerPlayerHeld())
					{
						int player = XMBRow.PerPlayerPlayer();
						if (player < 0)
						{
							return false;
						}
						bool wasSelected = this.row.GetSelectedRandomMode(player) == this.randomMode;
						this.row.SetSelectionToRandom(player, this.randomMode, GameModifierRow.Changable.AtMenuOnly);
						this.column.sliderValueUsed[player] = false;
						this.column.categoryPresetColumn.ChangeToCustom(player);
						MenuSoundHooks.instance.SelectCustomizeScreenOption(wasSelected, true, false, true);
						GameController.instance.awardFairnessThroughInequalityTrophyOnStartGame = true;
						return true;
					}
					else
					{
						// Without the per-player input held, Select applies the mode to all
						// players, and Customise toggles whether random results are shared across
						// players.
						this.multiSelect.FocusPlayer(XMBRow.FocussedPerPlayer());
						if (selectPressed)
						{
							bool allMatched = this.row.AllRandomModesMatch(this.randomMode);
							this.row.SetSelectionsToRandomMode(this.randomMode, GameModifierRow.Changable.AtMenuOnly);
							this.column.RemoveSliderValue();
							this.column.categoryPresetColumn.ChangeToCustom();
							MenuSoundHooks.instance.SelectCustomizeScreenOption(allMatched, false, false, true);
							return true;
						}
						else if (Platform.MenuActionSet.Customise.WasPressed)
						{
							// Flips the row flag. SetRandomAcrossAllText gives the matching label
							// for this action.
							this.row.randomIsTheSameAcrossPlayers = !this.row.randomIsTheSameAcrossPlayers;
							MenuSoundHooks.instance.SelectCustomizeScreenOption(false, false, false, true);
							return true;
						}
					}
				}
				else if (selectPressed)
				{
					// A random item in a row without per-player settings: Select applies the mode
					// to the single shared selection.
					bool allMatched = this.row.AllRandomModesMatch(this.randomMode);
					this.row.SetSelectionsToRandomMode(this.randomMode, GameModifierRow.Changable.AtMenuOnly);
					this.column.RemoveSliderValue();
					this.column.categoryPresetColumn.ChangeToCustom();
					MenuSoundHooks.instance.SelectCustomizeScreenOption(allMatched, false, false, true);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Virtual so that a subclass can use a different prefab.
		/// </summary>
		protected virtual GameObject Prefab()
		{
			return XMBRow.Instance.modifierPrefab;
		}
	}

	/// <summary>
	/// Stands for the custom values between two neighbouring slider points, previousValue and
	/// nextValue. When hasPresetPrev or hasPresetNext is false, that side is an end of the row's
	/// slider range instead of a preset item.
	/// </summary>
	public class XMBSliderIntermediateItem : XMBModifierItem
	{
		public float previousValue;

		public float nextValue;

		public bool hasPresetPrev;

		public bool hasPresetNext;

		/// <summary>
		/// -1 marks a value that has not been computed yet. Each cache is filled on first use and
		/// kept for the item's lifetime.
		/// </summary>
		private float cacheMinSliderY = -1f;

		private float cacheMaxSliderY = -1f;

		public XMBSliderIntermediateItem()
		{
		}

		/// <summary>
		/// Labels the item with the row's sliderText, or an empty string, and uses XMBRow's
		/// customImage. Because modifier is null, the base Create leaves the name alone, so
		/// "Slider" is set here. The 0.3 scale makes the item smaller than the preset items.
		/// </summary>
		public static XMBSliderIntermediateItem Create(ModifierColumn column, RectTransform parent, float previousValue, float nextValue, bool hasPresetPrevious, bool hasPresetNext)
		{
			XMBSliderIntermediateItem item = XMBModifierItem.Create<XMBSliderIntermediateItem>(column, column.row, null, (!string.IsNullOrEmpty(column.row.sliderText)) ? column.row.sliderText : string.Empty, XMBRow.instance.customImage, column.row.usesPerPlayerSettings, parent, false);
			item.column = column;
			item.SetLocked(false);
			item.previousValue = previousValue;
			item.nextValue = nextValue;
			item.hasPresetPrev = hasPresetPrevious;
			item.hasPresetNext = hasPresetNext;
			item.obj.name = "Slider";
			item.isIntermediateSliderItem = true;
			item.obj.localScale = Vector3.one * 0.3f;
			item.obj.ForceUpdateRectTransforms();
			return item;
		}

		/// <summary>
		/// While the row-wide slider is open and this column is current, visibility follows the
		/// base rule. Otherwise the item shows only when it holds the committed custom value.
		/// </summary>
		public override bool Visible()
		{
			return ((XMBRow.instance.sliderOpen && this.column.currentColumn) ? base.Visible() : (this.IsSelected() && base.Visible()));
		}

		private bool IsSelected()
		{
			// Only slot 0 is checked, so in per-player rows this reflects player 0's custom value
			// alone.
			int player = 0;
			return this.column.sliderValueUsed[player] && this.InRange(this.column.sliderValue[player]);
		}

		public bool InRange(float slider)
		{
			// True at the exact slider minimum or maximum when this item sits at that end.
			// Otherwise the value must be strictly between previousValue and nextValue and more
			// than Approx's tolerance from both, because values that close belong to the
			// neighbouring presets. Example, not flipped, prev 1, next 2: 1.5 gives true and 1.005
			// gives false. In flipped rows the value must lie below previousValue and above
			// nextValue.
			return (this.IsMinimumValue() && ModifierColumn.Approx(slider, this.column.row.minSliderValue)) || (this.IsMaximumValue() && ModifierColumn.Approx(slider, this.column.row.maxSliderValue)) || (this.row.sliderFlipped ? (slider < this.previousValue && slider > this.nextValue && !ModifierColumn.Approx(slider, this.previousValue) && !ModifierColumn.Approx(slider, this.nextValue)) : (slider > this.previousValue && slider < this.nextValue && !ModifierColumn.Approx(slider, this.previousValue) && !ModifierColumn.Approx(slider, this.nextValue)));
		}

		private float PercBetween(float slider)
		{
			// InverseLerp gives 0 at the first bound and 1 at the second, clamped to that range.
			// Example: prev 1, next 3, slider 2 gives 0.5. Flipped rows swap the bounds.
			return (!this.row.sliderFlipped) ? Mathf.InverseLerp(this.previousValue, this.nextValue, slider) : Mathf.InverseLerp(this.nextValue, this.previousValue, slider);
		}

		public bool IsMinimumValue()
		{
			// An item with no preset on its lower side is the minimum end. In flipped rows the
			// sides are swapped, and IsMaximumValue mirrors this rule.
			return (!this.row.sliderFlipped) ? (!this.hasPresetPrev) : (!this.hasPresetNext);
		}

		public bool IsMaximumValue()
		{
			return (!this.row.sliderFlipped) ? (!this.hasPresetNext) : (!this.hasPresetPrev);
		}

		private float GetMinSliderY()
		{
			if (this.cacheMinSliderY == -1f)
			{
				// 0 at the minimum end, otherwise -120. GetMaxSliderY gives 0 or 120 in the same
				// way.
				this.cacheMinSliderY = ((!this.IsMinimumValue()) ? -120f : 0f);
			}
			return this.cacheMinSliderY;
		}

		private float GetMaxSliderY()
		{
			if (this.cacheMaxSliderY == -1f)
			{
				this.cacheMaxSliderY = ((!this.IsMaximumValue()) ? 120f : 0f);
			}
			return this.cacheMaxSliderY;
		}

		private float DotPosition(float slider)
		{
			// Maps the fraction from PercBetween onto the Y range. Example: an item at neither end
			// with a fraction of 0.5 gives Lerp(120, -120, 0.5) = 0, and a fraction of 0 gives
			// 120.
			return Mathf.Lerp(this.GetMaxSliderY(), this.GetMinSliderY(), this.PercBetween(slider));
		}

		/// <summary>
		/// Does not call the base UIUpdate: it repeats the glow and marker handling itself. When
		/// focused it always shows its image, and Select commits tmpSliderValue to every player.
		/// When not focused, the image shows only when slot 0's custom value falls in this item's
		/// range.
		/// </summary>
		public override bool UIUpdate(bool focussed)
		{
			this.SliderUIUpdate(focussed);
			if (!focussed && base.focusGlow.gameObject.activeSelf)
			{
				base.focusGlow.gameObject.SetActive(false);
			}
			if (focussed && !base.focusGlow.gameObject.activeSelf)
			{
				base.focusGlow.gameObject.SetActive(true);
			}
			if (!focussed && base.focusGlowBack.gameObject.activeSelf)
			{
				base.focusGlowBack.gameObject.SetActive(false);
			}
			if (focussed && !base.focusGlowBack.gameObject.activeSelf)
			{
				base.focusGlowBack.gameObject.SetActive(true);
			}
			this.ToggleNames();
			base.multiSelect.Visible(this.Visible() && base.column.currentColumn);
			base.multiSelect.FocusAll(focussed);
			if (focussed)
			{
				base.image.enabled = true;
				bool selectPressed = XMBRow.Select();
				if (base.row.usesPerPlayerSettings)
				{
					// Both branches do the same thing: commit the open value for all players, play
					// the sound, refresh the per-player displays and set the trophy flag read at
					// game start.
					if (selectPressed)
					{
						this.column.ApplySliderValueToAll(GameModifierRow.Changable.AtMenuOnly);
						MenuSoundHooks.instance.SelectCustomizeScreenOption(false, true, false, false);
						PerPlayerVehicleSetting.RefreshAllDisplays();
						GameController.instance.awardWheeeeeeeTrophyOnStartGame = true;
						return true;
					}
				}
				else if (selectPressed)
				{
					this.column.ApplySliderValueToAll(GameModifierRow.Changable.AtMenuOnly);
					MenuSoundHooks.instance.SelectCustomizeScreenOption(false, true, false, false);
					PerPlayerVehicleSetting.RefreshAllDisplays();
					GameController.instance.awardWheeeeeeeTrophyOnStartGame = true;
					return true;
				}
			}
			else
			{
				base.image.enabled = this.IsSelected();
			}
			return false;
		}
	}

	public const int SLIDER_OFFSET = 64;

	public const int SLIDER_OFFSET_SPEED = 500;

	public GameModifierRow row;

	public int rowNumber;

	/// <summary>
	/// Holds the same items, in the same order, as the base items list, typed as XMBModifierItem so
	/// that focus indexes can be used on either list.
	/// </summary>
	private List<XMBModifierItem> itemsModifiers;

	public GameObject fourWayDisplay;

	public Image[] fourWayIcons;

	/// <summary>
	/// Committed custom value per slot: 4 slots in per-player rows, 1 otherwise. sliderValueUsed
	/// says whether that value, instead of a preset, is the slot's choice.
	/// </summary>
	public float[] sliderValue;

	public bool[] sliderValueUsed;

	/// <summary>
	/// The value being edited while the slider is open. SetSliderValue always clamps it to the
	/// row's minimum and maximum.
	/// </summary>
	public float tmpSliderValue;

	public bool isSlider;

	/// <summary>
	/// One added component per slot. ApplySliderValue gives it the custom value and selects it for
	/// that slot.
	/// </summary>
	private GameModifierSlidable[] slidableVersionPerPlayer;

	private GameModifier canBePlayerChosenOption;

	/// <summary>
	/// Item indexes of the slider's minimum and maximum ends. End values map straight to these
	/// indexes, and InitColumn copies them into firstSliderIndex and lastSliderIndex for drawing
	/// the bar.
	/// </summary>
	private int minCustomFocusIndex;

	private int maxCustomFocusIndex;

	private int firstSliderIndex;

	private int lastSliderIndex;

	/// <summary>
	/// Set by SetFocusToSelected when players' selections point at different items. Focus and
	/// UnFocus then call JumpToTargetValues.
	/// </summary>
	private bool multiFocus;

	/// <summary>
	/// This column's own open flag. Visible and GetFocusIndexFor read XMBRow.instance.sliderOpen
	/// instead.
	/// </summary>
	private bool sliderOpen;

	public override string GetName()
	{
		return this.row._GoName;
	}

	public override bool visible
	{
		get
		{
			// The getter ignores the base value: it is true only while the menu is deeper, this
			// column's rowNumber is the focused row and its categoryPresetColumn is the current
			// category. The setter still writes to the base.
			return XMBRow.Instance.deeper && XMBRow.Instance.focusRow == this.rowNumber && XMBRow.Instance.currentCategory == this.categoryPresetColumn;
		}
		set
		{
			base.visible = value;
		}
	}

	public bool SupportsChangableMode()
	{
		// Compares the enum values by order: true when the current changable status is at or below
		// the row's setting.
		return XMBRow.instance.currentChangableStatus <= this.row.changable;
	}

	/// <summary>
	/// Builds the items in this order: slot arrays, per-slot slider copies, an optional leading
	/// intermediate, each modifier followed by an optional intermediate, the two random items, then
	/// the layout. The slider end indexes are recorded as items are added, so they refer to
	/// positions in items.
	/// </summary>
	protected override void InitColumn(bool reset = false)
	{
		// Four slots when the row uses per-player settings, otherwise one.
		this.sliderValue = new float[(!this.row.usesPerPlayerSettings) ? 1 : 4];
		this.sliderValueUsed = new bool[this.sliderValue.Length];
		this.isSlider = this.row.isSlider;
		if (this.isSlider)
		{
			this.slidableVersionPerPlayer = new GameModifierSlidable[this.sliderValue.Length];
			for (int i = 0; i < this.slidableVersionPerPlayer.Length; i++)
			{
				// Each slot gets its own copy, so that a custom value applied for one player does
				// not change another player's.
				this.slidableVersionPerPlayer[i] = this.GetSlidableVersionCopy(this.row.GetSlidableModifier());
			}
		}
		RectTransform columnRect = base.GetComponent<RectTransform>();
		bool sliderStarted = false;
		if (this.isSlider)
		{
			int firstIndex = 0;
			float value = (this.row.modifiers[firstIndex] as GameModifierSlidable).GetValue();
			this.minCustomFocusIndex = this.items.Count;
			// A leading intermediate is added when the first modifier's value lies above the
			// minimum and it is included in the slider, or, in flipped rows, when that value lies
			// below the maximum. sliderStarted then stops the loop from adding a second one.
			if ((!this.row.sliderFlipped) ? ((double)value > (double)this.row.minSliderValue && (this.row.modifiers[firstIndex] as GameModifierSlidable).IsIncludedInSlider()) : ((double)value < (double)this.row.maxSliderValue))
			{
				if (this.row.debug)
				{
					Debug.Log("first: prev: " + this.row.minSliderValue + " , nextValue: " + value);
				}
				this.items.Add(XMBSliderIntermediateItem.Create(this, columnRect, this.row.minSliderValue, value, false, true));
				sliderStarted = true;
			}
		}
		for (int j = 0; j < this.row.modifiers.Length; j++)
		{
			GameModifier gameModifier = this.row.modifiers[j];
			GameModifierSlidable gameModifierSlidable = gameModifier as GameModifierSlidable;
			// When no leading item exists yet, the first included slidable modifier starts the
			// slider. If its value is past the minimum (or below the maximum when flipped), an
			// intermediate is placed before it. Otherwise that preset itself becomes the minimum
			// end.
			if (this.isSlider && gameModifier is GameModifierSlidable && !sliderStarted && gameModifierSlidable.IsIncludedInSlider())
			{
				if ((!this.row.sliderFlipped) ? (gameModifierSlidable.GetValue() > this.row.minSliderValue) : (gameModifierSlidable.GetValue() < this.row.maxSliderValue))
				{
					this.minCustomFocusIndex = this.items.Count;
					if (this.row.debug)
					{
						Debug.Log("top case");
					}
					this.items.Add(XMBSliderIntermediateItem.Create(this, columnRect, this.row.minSliderValue, gameModifierSlidable.GetValue(), false, true));
					sliderStarted = true;
				}
				else
				{
					if (this.row.debug)
					{
						Debug.Log("first: " + this.items.Count);
					}
					this.minCustomFocusIndex = this.items.Count;
					sliderStarted = true;
				}
			}
			if (this.isSlider && gameModifierSlidable.IsIncludedInSlider())
			{
				// Records the index that this included preset is about to take. Any intermediate
				// added after it moves this index again, so at the end it points at the last
				// slider item.
				this.maxCustomFocusIndex = this.items.Count;
			}
			this.items.Add(XMBModifierItem.Create(this, gameModifier, columnRect));
			if (this.isSlider && gameModifier is GameModifierSlidable)
			{
				if (sliderStarted && gameModifierSlidable.IsIncludedInSlider())
				{
					float currentValue = gameModifierSlidable.GetValue();
					if (j < this.row.modifiers.Length - 1)
					{
						float nextValue = (this.row.modifiers[j + 1] as GameModifierSlidable).GetValue();
						// An intermediate follows this preset only when the next value differs and
						// the gap exceeds sliderIntervalSize. Example with an interval of 0.5:
						// values 1 and 1.5 add nothing, while 1 and 2 add an item with prev 1 and
						// next 2.
						if (!Approx(currentValue, nextValue) && Mathf.Abs(currentValue - nextValue) > this.row.sliderIntervalSize)
						{
							// No intermediate is added after a preset that already sits at the far
							// end of the range.
							if (this.row.sliderFlipped ? (!Approx(this.row.minSliderValue, currentValue)) : (!Approx(this.row.maxSliderValue, currentValue)))
							{
								this.maxCustomFocusIndex = this.items.Count;
								// When the next modifier is at the maximum or is not part of the
								// slider, the intermediate runs up to maxSliderValue and has no
								// preset on its upper side.
								bool hasPresetNext = nextValue != this.row.maxSliderValue && (this.row.modifiers[j + 1] as GameModifierSlidable).IsIncludedInSlider();
								if (!hasPresetNext)
								{
									nextValue = this.row.maxSliderValue;
								}
								if (this.row.debug)
								{
									Debug.Log(string.Concat(new object[]
									{
										"mid: prev: ",
										currentValue,
										" , nextValue: ",
										nextValue,
										", hasPresetNext:",
										hasPresetNext
									}));
								}
								this.items.Add(XMBSliderIntermediateItem.Create(this, columnRect, currentValue, nextValue, true, hasPresetNext));
							}
						}
					}
					else if (this.row.sliderFlipped ? (!Approx(this.row.minSliderValue, currentValue)) : (!Approx(this.row.maxSliderValue, currentValue)))
					{
						// The last modifier gets a trailing intermediate up to the maximum unless
						// it already sits at the far end of the range.
						this.maxCustomFocusIndex = this.items.Count;
						if (this.row.debug)
						{
							Debug.Log("last: prev: " + currentValue + " , nextValue: " + this.row.maxSliderValue);
						}
						this.items.Add(XMBSliderIntermediateItem.Create(this, columnRect, currentValue, this.row.maxSliderValue, true, false));
					}
				}
			}
		}
		// Adds the per-match item, then the per-round item, both with the random image and
		// unlocked, unless the row is excluded from random.
		if (!this.row.excludeFromRandom)
		{
			XMBModifierItem randomItem = XMBModifierItem.Create<XMBModifierItem>(this, this.row, null, XMBRow.instance.randomPerMatch, XMBRow.Instance.randomImage, this.row.usesPerPlayerSettings, columnRect, false);
			randomItem.randomMode = GameModifierRow.RandomMode.RandomPerMatch;
			randomItem.SetLocked(false);
			this.items.Add(randomItem);
			randomItem = XMBModifierItem.Create<XMBModifierItem>(this, this.row, null, XMBRow.instance.randomPerRound, XMBRow.Instance.randomImage, this.row.usesPerPlayerSettings, columnRect, false);
			randomItem.randomMode = GameModifierRow.RandomMode.RandomPerRound;
			randomItem.SetLocked(false);
			this.items.Add(randomItem);
		}
		this.itemsModifiers = new List<XMBModifierItem>();
		int visibleCount = 0;
		for (int k = 0; k < this.items.Count; k++)
		{
			XMBItem xmbItem = this.items[k];
			XMBModifierItem modifierItem = (XMBModifierItem)xmbItem;
			// Each visible non-intermediate item takes the next 120-unit slot, starting at 60. An
			// intermediate is shifted back by 60 and does not take a slot. Example with preset,
			// intermediate, preset: x is 60, then 120, then 180. A hidden item also takes no slot,
			// so the next item gets its position.
			float x = (float)(120 * visibleCount + 60);
			float y = 0f;
			bool isIntermediate = xmbItem is XMBSliderIntermediateItem;
			if (isIntermediate)
			{
				x -= 60f;
			}
			xmbItem.obj.localPosition = new Vector2(x, y);
			xmbItem.obj.ForceUpdateRectTransforms();
			this.itemsModifiers.Add(modifierItem);
			if (!modifierItem.isIntermediateSliderItem && modifierItem.Visible())
			{
				visibleCount++;
			}
		}
		// Kept for UIUpdate, which draws the slider bar between these two items.
		this.firstSliderIndex = this.minCustomFocusIndex;
		this.lastSliderIndex = this.maxCustomFocusIndex;
	}

	private GameModifierSlidable GetSlidableVersionCopy(GameModifierSlidable slidableVersion)
	{
		if (slidableVersion == null)
		{
			Debug.LogError(this.row.name);
		}
		// Adds a new component of the same runtime type onto the source's GameObject. Only row is
		// copied before InitSliderValues runs.
		GameModifierSlidable gameModifierSlidable = (GameModifierSlidable)slidableVersion.gameObject.AddComponent(slidableVersion.GetType());
		gameModifierSlidable.row = slidableVersion.row;
		gameModifierSlidable.InitSliderValues();
		return gameModifierSlidable;
	}

	public override void UIUpdate()
	{
		base.UIUpdate();
		if (this.currentColumn)
		{
			if (this.sliderOpen && this.isSlider)
			{
				XMBModifierItem sliderItem = this.itemsModifiers[this.firstSliderIndex];
				// Screen-space positions are the item's anchored position plus its parent's, for
				// the first and last slider items.
				Vector2 start = sliderItem.obj.anchoredPosition + (sliderItem.obj.parent as RectTransform).anchoredPosition;
				sliderItem = this.itemsModifiers[this.lastSliderIndex];
				Vector2 end = sliderItem.obj.anchoredPosition + (sliderItem.obj.parent as RectTransform).anchoredPosition;
				XMBRow.instance.sliderBar.enabled = true;
				XMBRow.instance.sliderLineImage.enabled = true;
				if (!XMBRow.instance.sliderDisplay.activeSelf)
				{
					XMBRow.instance.sliderDisplay.SetActive(true);
				}
				// Finds the item that tmpSliderValue falls on, so that the line and the value
				// label follow it.
				int focusIndexForSlider = this.GetFocusIndexForSlider(this.tmpSliderValue, 0, false);
				XMBModifierItem focusedItem = this.itemsModifiers[focusIndexForSlider];
				Vector2 position = focusedItem.obj.anchoredPosition + (focusedItem.obj.parent as RectTransform).anchoredPosition;
				// The item's targetY is taken off, then the label is placed 64 units above the
				// line.
				position.y -= focusedItem.targetY;
				XMBRow.instance.sliderLineTransform.anchoredPosition = position;
				position.y += 64f;
				XMBRow.instance.sliderDisplayTransform.anchoredPosition = position;
				// Formatted with the row's numberFormat string.
				XMBRow.instance.sliderDisplayText.text = string.Format(this.row.numberFormat, this.tmpSliderValue);
				// The bar is centred between the two end items and is as wide as the gap between
				// them, with a height of 8.
				XMBRow.instance.sliderBarTransform.anchoredPosition = Vector2.Lerp(start, end, 0.5f);
				XMBRow.instance.sliderBarTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, end.x - start.x);
				XMBRow.instance.sliderBarTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 8f);
			}
			else
			{
				// Hides the shared slider visuals while this column is current but not in slider
				// mode.
				XMBRow.instance.sliderBar.enabled = false;
				XMBRow.instance.sliderLineImage.enabled = false;
				if (XMBRow.instance.sliderDisplay.activeSelf)
				{
					XMBRow.instance.sliderDisplay.SetActive(false);
				}
			}
		}
		// Select on the go-deeper item, while this column is current in the deeper menu, returns
		// to the level above.
		if (XMBRow.Instance.deeper && this.currentColumn && this.goDeeperFocussed && XMBRow.Select())
		{
			XMBRow.Instance.GoUp(false);
		}
	}

	protected override void CalculateTargetOffset()
	{
		base.CalculateTargetOffset();
	}

	public override void Focus()
	{
		base.Focus();
		// The slider opens on focus only if the Slider input is held at that moment.
		this.SliderOpen(Platform.MenuActionSet.Slider.IsPressed);
		if (this.multiFocus)
		{
			this.JumpToTargetValues();
		}
		this.UpdateUIRepresentation();
		XMBRow.instance.UpdateCustomVisual();
	}

	public override void UnFocus()
	{
		base.UnFocus();
		// Leaving the column always closes the slider.
		this.SliderOpen(false);
		if (this.multiFocus)
		{
			this.JumpToTargetValues();
		}
	}

	/// <summary>
	/// Picks the item to focus from the stored selections. Per-player rows count how often the
	/// index changes from one player to the next and focus the last new one. Example: indexes 2, 2,
	/// 5, 5 count twice, set multiFocus and focus lastSelected, or -1 when the column is not
	/// current. Indexes 2, 2, 2, 2 count once and focus item 2.
	/// </summary>
	public override void SetFocusToSelected(bool firstTime = false)
	{
		this.multiFocus = false;
		if (this.row.usesPerPlayerSettings)
		{
			int distinctCount = 0;
			int previousIndex = -1;
			for (int i = 0; i < 4; i++)
			{
				int focusIndexFor = this.GetFocusIndexFor(i);
				if (focusIndexFor != previousIndex)
				{
					distinctCount++;
					this.focusItem = focusIndexFor;
				}
				previousIndex = focusIndexFor;
			}
			if (distinctCount > 1)
			{
				this.multiFocus = true;
				if (this.currentColumn)
				{
					this.focusItem = this.lastSelected;
				}
				else
				{
					this.focusItem = -1;
				}
			}
		}
		else if (this.isSlider)
		{
			this.focusItem = this.GetFocusIndexFor(0);
		}
		else
		{
			// Shared non-slider rows: every item is checked and the last match wins. isRandom has
			// the same value on each pass.
			for (int j = 0; j < this.itemsModifiers.Count; j++)
			{
				bool isRandom = this.row.GetSelectedRandomMode(0) != GameModifierRow.RandomMode.NotRandom;
				if (isRandom)
				{
					if (this.row.GetSelectedRandomMode(0) == this.itemsModifiers[j].randomMode)
					{
						this.focusItem = j;
					}
				}
				else if (this.row.GetSelectedModifier<GameModifier>(0) == this.itemsModifiers[j].modifier)
				{
					this.focusItem = j;
				}
			}
		}
		// On first use this overrides everything with the default random mode's item.
		if (firstTime)
		{
			this.focusItem = this.GetFocusIndexFor(this.row.defaultRandomMode);
		}
	}

	/// <summary>
	/// Order of precedence: a random mode goes to its random item. In a slider row, the open slider
	/// in the current column goes to the item for tmpSliderValue, then a committed custom value
	/// goes to the item for sliderValue[player]. Otherwise the selected modifier's item is used.
	/// </summary>
	private int GetFocusIndexFor(int player)
	{
		GameModifier selectedModifier = this.row.GetSelectedModifier<GameModifier>(player);
		GameModifierRow.RandomMode selectedRandomMode = this.row.GetSelectedRandomMode(player);
		bool isRandom = selectedRandomMode != GameModifierRow.RandomMode.NotRandom;
		int result;
		if (isRandom)
		{
			result = this.GetFocusIndexFor(selectedRandomMode);
		}
		else
		{
			if (this.isSlider)
			{
				if (this.sliderValueUsed[player] || (this.currentColumn && XMBRow.instance.sliderOpen))
				{
					if (this.currentColumn && XMBRow.instance.sliderOpen)
					{
						return this.GetFocusIndexForSlider(this.tmpSliderValue, 0, false);
					}
					if (this.sliderValueUsed[player])
					{
						return this.GetFocusIndexForSlider(this.sliderValue[player], 0, false);
					}
				}
			}
			result = this.GetFocusIndexFor(selectedModifier);
		}
		return result;
	}

	private int GetFocusIndexFor(GameModifier modifier)
	{
		// Returns the first item whose modifier matches, and 0 when none does. A null modifier
		// matches the first item with a null modifier, which is an intermediate or a random item.
		for (int i = 0; i < this.itemsModifiers.Count; i++)
		{
			bool matches = this.itemsModifiers[i].modifier == modifier;
			if (matches)
			{
				return i;
			}
		}
		return 0;
	}

	/// <summary>
	/// Returns the position of the random item for the two random modes (-1 if the row has none)
	/// and -1 otherwise.
	/// </summary>
	private int GetFocusIndexFor(GameModifierRow.RandomMode randomMode)
	{
		bool isPerMatch = randomMode == GameModifierRow.RandomMode.RandomPerMatch;
		int result;
		if (isPerMatch)
		{
			result = this.itemsModifiers.FindIndex((XMBModifierItem m) => m.randomMode == randomMode);
		}
		else
		{
			bool isPerRound = randomMode == GameModifierRow.RandomMode.RandomPerRound;
			if (isPerRound)
			{
				result = this.itemsModifiers.FindIndex((XMBModifierItem m) => m.randomMode == randomMode);
			}
			else
			{
				result = -1;
			}
		}
		return result;
	}

	/// <summary>
	/// End values return the end indexes, swapped in flipped rows, before failIfPreset is checked.
	/// Other values go to the first intermediate whose range holds them, or to the first included
	/// preset within 0.01. With failIfPreset, a preset match returns failReturnValue instead. When
	/// nothing matches, failReturnValue is returned.
	/// </summary>
	public int GetFocusIndexForSlider(float sliderValue, int failReturnValue = 0, bool failIfPreset = false)
	{
		bool isMinimum = Approx(sliderValue, this.row.minSliderValue);
		int result;
		if (isMinimum)
		{
			if (this.row.sliderFlipped)
			{
				result = this.maxCustomFocusIndex;
				return result;
			}
			result = this.minCustomFocusIndex;
			return result;
		}
		else
		{
			bool isMaximum = Approx(sliderValue, this.row.maxSliderValue);
			if (isMaximum)
			{
				if (this.row.sliderFlipped)
				{
					result = this.minCustomFocusIndex;
					return result;
				}
				result = this.maxCustomFocusIndex;
				return result;
			}
			else
			{
				for (int i = 0; i < this.itemsModifiers.Count; i++)
				{
					bool isIntermediate = this.itemsModifiers[i] is XMBSliderIntermediateItem;
					if (isIntermediate)
					{
						XMBSliderIntermediateItem intermediateItem = this.itemsModifiers[i] as XMBSliderIntermediateItem;
						bool inRange = intermediateItem.InRange(sliderValue);
						if (inRange)
						{
							result = i;
							return result;
						}
					}
					else
					{
						bool noModifier = this.itemsModifiers[i].modifier == null;
						if (!noModifier)
						{
							// Non-null modifiers here are treated as GameModifierSlidable, and
							// presets left out of the slider are skipped.
							bool notInSlider = !(this.itemsModifiers[i].modifier as GameModifierSlidable).IsIncludedInSlider();
							if (!notInSlider)
							{
								bool matchesValue = Approx(sliderValue, (this.itemsModifiers[i].modifier as GameModifierSlidable).GetValue());
								bool matchesPreset = matchesValue;
								if (matchesPreset)
								{
									bool shouldFail = failIfPreset;
									if (shouldFail)
									{
										result = failReturnValue;
										return result;
									}
									result = i;
									return result;
								}
							}
						}
					}
				}
				result = failReturnValue;
				return result;
			}
		}
	}

	protected static bool Approx(float a, float b)
	{
		// Absolute tolerance of 0.01: 1.005 against 1 is equal, 1.02 against 1 is not.
		return Mathf.Abs(a - b) < 0.01f;
	}

	/// <summary>
	/// Sets the player markers. Per-player rows check every item for every player. When the row is
	/// set to player-chosen for that player, only the GameModifierChosenByPlayers item is marked.
	/// Otherwise preset and random items are marked when they match and no custom value is in use.
	/// Intermediate items are first set by the preset rule and then overwritten by the range check.
	/// </summary>
	protected override void UpdateUIRepresentation()
	{
		if (this.row.usesPerPlayerSettings)
		{
			for (int i = 0; i < this.itemsModifiers.Count; i++)
			{
				for (int j = 0; j < 4; j++)
				{
					bool isRandom = this.row.GetSelectedRandomMode(j) != GameModifierRow.RandomMode.NotRandom;
					XMBModifierItem item = this.itemsModifiers[i];
					if (this.row.canBePlayerChosen && this.row.IsSetToPlayerChosen(j))
					{
						if (item.modifier != null && item.modifier is GameModifierChosenByPlayers)
						{
							item.multiSelect.SetPlayer(true, j);
						}
						else
						{
							item.multiSelect.SetPlayer(false, j);
						}
					}
					else
					{
						if (item.randomMode == GameModifierRow.RandomMode.NotRandom)
						{
							item.multiSelect.SetPlayer(!isRandom && !this.sliderValueUsed[j] && item.modifier == this.row.GetSelectedModifier<GameModifier>(j), j);
						}
						else
						{
							item.multiSelect.SetPlayer(isRandom && !this.sliderValueUsed[j] && item.randomMode == this.row.GetSelectedRandomMode(j), j);
						}
						if (this.isSlider)
						{
							float value = this.sliderValue[j];
							if (this.itemsModifiers[i] is XMBSliderIntermediateItem)
							{
								XMBSliderIntermediateItem intermediateItem = this.itemsModifiers[i] as XMBSliderIntermediateItem;
								bool inRange = intermediateItem.InRange(value);
								this.itemsModifiers[i].multiSelect.SetPlayer((!isRandom && this.sliderValueUsed[j] && inRange) ? true : false, j);
							}
						}
					}
				}
			}
		}
		else
		{
			// Rows without per-player settings use slot 0 and mark the whole border instead of
			// single players.
			for (int k = 0; k < this.itemsModifiers.Count; k++)
			{
				bool isRandom = this.row.GetSelectedRandomMode(0) != GameModifierRow.RandomMode.NotRandom;
				XMBModifierItem item = this.itemsModifiers[k];
				if (item.randomMode == GameModifierRow.RandomMode.NotRandom)
				{
					item.multiSelect.SetAllBorder(!isRandom && !this.sliderValueUsed[0] && item.modifier == this.row.GetSelectedModifier<GameModifier>(0));
				}
				else
				{
					item.multiSelect.SetAllBorder(isRandom && !this.sliderValueUsed[0] && item.randomMode == this.row.GetSelectedRandomMode(0));
				}
				if (this.isSlider)
				{
					float value = this.sliderValue[0];
					if (this.itemsModifiers[k] is XMBSliderIntermediateItem)
					{
						XMBSliderIntermediateItem intermediateItem = this.itemsModifiers[k] as XMBSliderIntermediateItem;
						bool inRange = intermediateItem.InRange(value);
						this.itemsModifiers[k].multiSelect.SetAllBorder((!isRandom && this.sliderValueUsed[0] && inRange) ? true : false);
					}
				}
			}
		}
	}

	protected override bool InFocus()
	{
		// The column takes item input only while the menu is deeper, this column is current and
		// the go-deeper item is not focused.
		return XMBRow.Instance.deeper && !this.goDeeperFocussed && this.currentColumn;
	}

	/// <summary>
	/// Has no effect outside slider rows. On opening in the current column, tmpSliderValue starts
	/// from the focused preset's value. If an intermediate is focused, it reuses the first slot's
	/// committed value in that item's range and returns early. Failing that, NextItem runs, which
	/// moves the value one interval because sliderOpen is already set. Any other item starts at the
	/// minimum. Focus then moves to the item the value maps to.
	/// </summary>
	public void SliderOpen(bool sliderOpen)
	{
		bool notSlider = !this.isSlider;
		if (!notSlider)
		{
			this.sliderOpen = sliderOpen;
			bool notCurrent = !this.currentColumn;
			if (!notCurrent)
			{
				bool opening = sliderOpen;
				if (opening)
				{
					this.goDeeperFocussed = false;
					XMBModifierItem focusedItem = this.itemsModifiers[this.focusItem];
					if (focusedItem.randomMode == GameModifierRow.RandomMode.NotRandom && focusedItem.modifier != null)
					{
						this.SetSliderValue((focusedItem.modifier as GameModifierSlidable).GetValue());
					}
					else if (this.focusItem >= 0 && this.items[this.focusItem] is XMBSliderIntermediateItem)
					{
						for (int i = 0; i < this.sliderValueUsed.Length; i++)
						{
							bool matches = this.sliderValueUsed[i] && (this.items[this.focusItem] as XMBSliderIntermediateItem).InRange(this.sliderValue[i]);
							if (matches)
							{
								this.SetSliderValue(this.sliderValue[i]);
								this.focusItem = this.GetFocusIndexForSlider(this.tmpSliderValue, 0, false);
								this.Refresh();
								return;
							}
						}
						this.NextItem();
					}
					else
					{
						this.SetSliderValue(this.row.minSliderValue);
					}
					this.focusItem = this.GetFocusIndexForSlider(this.tmpSliderValue, 0, false);
					this.Refresh();
				}
				else if (this.currentColumn)
				{
					bool validFocus = this.focusItem >= 0 && this.focusItem < this.itemsModifiers.Count;
					if (validFocus)
					{
						XMBModifierItem focusedItem = this.itemsModifiers[this.focusItem];
						bool hasModifier = focusedItem.randomMode == GameModifierRow.RandomMode.NotRandom && focusedItem.modifier != null;
						if (hasModifier)
						{
							this.SetSliderValue((focusedItem.modifier as GameModifierSlidable).GetValue());
						}
						this.UpdateUIRepresentation();
						this.UpdateDescriptionText();
					}
					XMBRow.instance.UpdateStatusIcons();
				}
			}
		}
	}

	public void ApplySliderValue(int player, GameModifierRow.Changable menuMode = GameModifierRow.Changable.AtMenuOnly)
	{
		// Only slots 0 to 3 are accepted. Rows without per-player settings have a single slot, so
		// only 0 fits there.
		bool invalidPlayer = player >= 4;
		if (invalidPlayer)
		{
			Debug.LogError(player);
		}
		else
		{
			// Commits the edited value to the slot, marks it as in use, pushes it into that slot's
			// modifier copy and selects that copy for the player. The preset column then switches
			// to custom for that player.
			this.sliderValue[player] = this.tmpSliderValue;
			this.sliderValueUsed[player] = true;
			this.slidableVersionPerPlayer[player].ApplyValue(this.sliderValue[player]);
			this.row.SetSelectionToModifier(player, this.slidableVersionPerPlayer[player], menuMode);
			this.categoryPresetColumn.ChangeToCustom(player);
		}
	}

	public void ApplySliderValueToAll(GameModifierRow.Changable menuMode = GameModifierRow.Changable.AtMenuOnly)
	{
		// Per-player rows commit all four slots. Shared rows commit slot 0 and then select slot
		// 0's copy for every player with the given menuMode.
		bool usesPerPlayerSettings = this.row.usesPerPlayerSettings;
		if (usesPerPlayerSettings)
		{
			for (int i = 0; i < 4; i++)
			{
				this.ApplySliderValue(i, menuMode);
			}
		}
		else
		{
			this.ApplySliderValue(0, GameModifierRow.Changable.AtMenuOnly);
			this.row.SetSelectionsToModifier(this.slidableVersionPerPlayer[0], menuMode);
		}
		this.categoryPresetColumn.ChangeToCustom();
	}

	public void SetSliderValue(float value)
	{
		this.tmpSliderValue = value;
		// Example: with a range of 0 to 10, setting 12 stores 10.
		this.tmpSliderValue = Mathf.Clamp(this.tmpSliderValue, this.row.minSliderValue, this.row.maxSliderValue);
	}

	public void IncrementSlidervalue(float by)
	{
		// Flipped rows subtract the step instead of adding it. Refresh then redraws the column
		// with the new value.
		bool sliderFlipped = this.row.sliderFlipped;
		if (sliderFlipped)
		{
			this.SetSliderValue(this.tmpSliderValue - by);
		}
		else
		{
			this.SetSliderValue(this.tmpSliderValue + by);
		}
		this.Refresh();
	}

	/// <summary>
	/// While the slider is open, next and previous change the value instead of the focus. Example
	/// with an interval of 0.5: NextItem moves 2 to 2.5, or to 1.5 in a flipped row.
	/// </summary>
	public override void NextItem()
	{
		if (this.isSlider && this.sliderOpen)
		{
			this.SliderDown();
			this.UpdateDescriptionText();
			XMBRow.instance.UpdateStatusIcons();
		}
		else
		{
			base.NextItem();
		}
	}

	public override void PreviousItem()
	{
		if (this.isSlider && this.sliderOpen)
		{
			this.SliderUp();
			this.UpdateDescriptionText();
			XMBRow.instance.UpdateStatusIcons();
		}
		else
		{
			base.PreviousItem();
		}
	}

	public void SliderUp()
	{
		if (this.isSlider)
		{
			this.IncrementSlidervalue(-this.row.sliderIntervalSize);
			this.sliderInput = true;
		}
	}

	public void SliderDown()
	{
		if (this.isSlider)
		{
			this.IncrementSlidervalue(this.row.sliderIntervalSize);
			this.sliderInput = true;
		}
	}

	public bool SliderValueIsPresetValue(float sliderValue)
	{
		// True when the lookup gives -1: the value matches an included preset, or no item matches
		// it. End values return an end index first, so they do not give -1 here unless that index
		// is -1.
		return this.GetFocusIndexForSlider(sliderValue, -1, true) == -1;
	}

	public void RemoveSliderValue()
	{
		// Only the in-use flags are cleared; the stored values stay as they were.
		for (int i = 0; i < this.sliderValueUsed.Length; i++)
		{
			this.sliderValueUsed[i] = false;
		}
	}

	public override bool IsInCurrentGamePreset(GamePreset currentPreset)
	{
		// A null or default preset counts as including every row. Any other preset includes this
		// row when one of its modifier settings belongs to it.
		bool noPreset = currentPreset == null;
		bool result;
		if (noPreset)
		{
			result = true;
		}
		else
		{
			bool isDefault = currentPreset.IsDefault;
			if (isDefault)
			{
				result = true;
			}
			else
			{
				for (int i = 0; i < currentPreset.modifiersSettings.Count; i++)
				{
					GameModifier modifier = currentPreset.modifiersSettings[i].modifier.modifier;
					bool matchesRow = modifier != null && modifier.row == this.row;
					if (matchesRow)
					{
						return true;
					}
				}
				result = false;
			}
		}
		return result;
	}

	public static string SetRandomAcrossAllText(bool value)
	{
		// Returns the label for flipping the given state: true offers "different across players",
		// false offers "same across players".
		return (!value) ? "Set Random To Same Across Players" : "Set Random To Different Across Players";
	}
}
