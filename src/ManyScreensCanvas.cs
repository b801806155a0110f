/*
 * Drives a chain of menu screens linked through nextScreen and previousScreen, with static state
 * shared by all of them: the open screen, mode flags, and input frame stamps. Each frame, Update
 * on the active screen reads menu input, moves a grid cursor over its items, selects items, and
 * calls OpenScreen, which closes the current screen and opens another. Screens slide horizontally
 * toward targetPosition times the canvas width. Walking forward past the last screen starts the
 * game, and going back past the first returns to the main menu. Start registers each screen by
 * type, so GetScreen works only after that.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

//handles what is active when many screen items are present
public abstract class ManyScreensCanvas : IListenToMainGameEvents, IListenToLanguageChange {
	
	/// <summary>
	/// Keyed by the concrete runtime type, so GetScreen returns null until that screen's Start has
	/// run, and Add throws if a second instance of the same type starts.
	/// </summary>
	public static Dictionary<System.Type, ManyScreensCanvas> screens = new Dictionary<System.Type, ManyScreensCanvas>();

	/// <summary>
	/// Mode flags shared by every screen; Open and SelectDefaultAndMoveToNextScreen read them to
	/// decide whether a screen is shown or passed straight through, and clear them at the end of
	/// the chain.
	/// </summary>
	public static bool quickGameMode = false;
	public static bool shortcutMode = false;
	public static bool customizeMode = false;
	public static bool quickGameModeReadyUpScreen = false;

	private static bool selectPressedThisFrame = false;
	public static bool optionsPressedThisFrame = false;
	public static bool backPressedThisFrame = false;
	public static bool settingsPressedThisFrame = false;
	/// <summary>
	/// Frame stamps are static, so a press handled on one screen also blocks the screen it opens
	/// until the threshold passes.
	/// </summary>
	private static int lastFrameXWasPressed = 0;
	public static int lastFrameBackWasPressed = 0;
	public static int lastFrameOptionsWasPressed = 0;
	public static int lastFrameSettingsPressed = 0;
	/// <summary>
	/// A press is handled only when more than this many frames have passed since the last handled
	/// one, e.g. select at frame 100 blocks select until frame 111.
	/// </summary>
	public static int inputThreshold = 10;

	public bool usesBreadCrumbs = true;
	public bool selectGoesToNextScreen = true;
	public bool allItemsMutuallyExclusive = true;
	public bool selectedItemBecomesBreadcrumb = true;
	public bool textOnlyAppearsOnFocus = true;
	public LocalizedTerm title;
	public LocalizedTerm unfocusedTitle;
	public LocalizedTerm instructions;
	public GameObject itemPrefab;
	public GameObject nextScreenItemPrefab;

	protected Canvas canvas;
	protected RectTransform pivot;
	private Vector2 canvasSize;
	private LayoutGroup layout;
	public ManyScreenItem[] items;

	/// <summary>
	/// Number of grid columns; Init sets it from the layout.
	/// </summary>
	protected int columnCount;
	/// <summary>
	/// Mirrors of the cursor state, refreshed at the top of Update and not read elsewhere.
	/// </summary>
	public int debugX;
	public int debugY;
	public int debugCurrent;
	public int debugXCount;
	public int debugYCount;
	private int currentX;
	private int currentY;
	/// <summary>
	/// Row-major flat index: with 3 columns, x=1 and y=2 give 7. The setter reverses it (7 gives
	/// x=1, y=2) and does nothing when columnCount is 0.
	/// </summary>
	private int current {
		get {
			return (currentY * columnCount) + currentX;
		}
		set {
			if (columnCount > 0) {
				currentX = value % columnCount;
				currentY = value / columnCount;
			}
		}
	}
	/// <summary>
	/// Null when the index is out of range, e.g. -1 from GetItemNumber.
	/// </summary>
	protected ManyScreenItem currentItem {
		get {
			if (current >= 0 && current < items.Length) {
				return items[current];
			}
			return null;
		}
	}
	/// <summary>
	/// Rounds up so a partial last row counts: 7 items in 3 columns give 3 rows.
	/// </summary>
	protected int rowCount {
		get {
			if (columnCount == 0) {
				return 0;
			}
			return (int)UnityEngine.Mathf.Ceil(items.Length / (float)columnCount);
		}
	}
	/// <summary>
	/// Multiple of the canvas width: 0 is on screen, Close sets -1 going forward and +1 going back,
	/// so a screen starts parked off to the right.
	/// </summary>
	public int targetPosition = +1;

	protected ManyScreenItem selectedItem;
	public ManyScreensCanvas nextScreen;
	[UnityEngine.HideInInspector]
	public ManyScreensCanvas previousScreen;
	public static ManyScreensCanvas LastScreen;
	/// <summary>
	/// Null when no screen is open, which also marks that the customise view is showing.
	/// </summary>
	private static ManyScreensCanvas currentScreen;
	/// <summary>
	/// Kept so ReturnToCurrentScreenIfOpened can reopen it.
	/// </summary>
	private static ManyScreensCanvas lastVisitedScreen;
	public bool isActive = false;
	/// <summary>
	/// Pending multi-step back navigation, consumed one step at a time by ContinueToGoBackTo.
	/// </summary>
	private static ManyScreensCanvas backTo;
	private static bool inMouseNavigateMode = false;
	private static bool backToMainMenu = false;

	public static T GetScreen<T>() where T : ManyScreensCanvas {
		return (T)GetScreen(typeof(T));
	}
	public static ManyScreensCanvas GetScreen(System.Type type) {
		if (screens.ContainsKey(type)) {
			return screens[type];
		}
		return null;
	}
	protected virtual void Start() {
		screens.Add(this.GetType(), this);
		this.canvas = GetComponent<Canvas>();
		this.pivot = GetComponent<CanvasZoomer>().GetZoom();
		this.canvasSize = (canvas.transform as RectTransform).sizeDelta;
		this.layout = GetComponentInChildren<LayoutGroup>();

		// IsFirstScreen on the next screen depends on this link, so it is only accurate after this
		// Start has run.
		if (this.nextScreen != null) {
			this.nextScreen.previousScreen = this;
		}

		// The canvas stays hidden and parked at targetPosition +1 until Open moves it.
		canvas.enabled = false;
		ForcePosition();
		Init();

		if (this.IsLastScreen) {
			LastScreen = this;
			UnityEngine.Debug.Log("set last screen = "+LastScreen);
		}
	}
	/// <summary>
	/// Also runs on language change. Columns default to all items in one row; a grid uses its
	/// constraintCount, and a vertical layout, checked second, wins with one column.
	/// </summary>
	public virtual void Init() {
		CreateItems();//create items before we store the array of items
		this.items = GetComponentsInChildren<ManyScreenItem>();
		this.columnCount = items.Length;//default

		// VehicleSelectCanvas keeps every item in one row even if it has a layout group.
		if (!(this is VehicleSelectCanvas)) {//this must be checked before we check if its in a layout group, because it is a proper case
			GridLayoutGroup glayout = GetComponentInChildren<GridLayoutGroup>();
			if (glayout) {
				this.columnCount = glayout.constraintCount;
			}
			VerticalLayoutGroup vlayout = GetComponentInChildren<VerticalLayoutGroup>();
			if (vlayout) {
				this.columnCount = 1;
			}
		}
	}
	/// <summary>
	/// Handles select, options, customise and back in that order, then cursor movement, then the
	/// slide animation; input only counts while this screen is active.
	/// </summary>
	protected virtual void Update() {
		bool lastframe=true;

		debugX = currentX;
		debugY = currentY;
		debugXCount = columnCount;
		debugYCount = rowCount;
		debugCurrent = current;

		//select
		if (Select() && selectPressedThisFrame==false && Time.frameCount - lastFrameXWasPressed > inputThreshold) {
			lastFrameXWasPressed = Time.frameCount;
			selectPressedThisFrame = true;
			// EnableSelection lets a subclass refuse selection, yet an unlocked item below still
			// advances to the next screen.
			if (!(currentItem == null) && !currentItem.Locked && EnableSelection()) {
				this.selectedItem = currentItem;
				//changing key options should not make you lose one of the other players
				for (int i = 0; i < items.Length; i++) {
					if (items[i] == currentItem) {
						items[i].Select();
					}
					else {
						if (allItemsMutuallyExclusive) {
							items[i].DeSelect();
						}
					}
				}
			}
			//goto next if its a link to another screen
			if (!(currentItem == null) && !currentItem.Locked && selectGoesToNextScreen) {
				GoToNextScreen();
			}
			MenuSoundHooks.instance.Select();
		}
		if (selectPressedThisFrame == true) {
			selectPressedThisFrame = false;
		}
		//select item and go to next screen
		if (Options() && optionsPressedThisFrame==false && Time.frameCount - lastFrameOptionsWasPressed > inputThreshold) {
			lastFrameOptionsWasPressed = Time.frameCount;
			optionsPressedThisFrame = true;
			shortcutMode = true;
			// Link and mutator items are neither selected nor stored as selectedItem.
			if (!(currentItem == null) && !(currentItem is MSItemNextScreen) && !(currentItem is MSItemMutator)) {
				if (!currentItem.Locked) {
					currentItem.Select();
				}
				this.selectedItem = currentItem;
			}
			GoToNextScreen();
			MenuSoundHooks.instance.Select();
		}
		if (optionsPressedThisFrame == true) {
			optionsPressedThisFrame = false;
			// Clearing the tap flag makes one breadcrumb tap count once.
			ManyScreensBreadCrumbs.instance.optionsTapped = false;
		}
		//select item and go to next screen
		if (Customize() && !quickGameMode) {
			settingsPressedThisFrame = true;
			lastFrameSettingsPressed = Time.frameCount;

			if (!(this is VehicleSelectCanvas)) {
				customizeMode = true;
				if (!(currentItem == null) && !(currentItem is MSItemNextScreen) && !(currentItem is MSItemMutator)) {
					if (!currentItem.Locked) {
						currentItem.Select();
					}
					this.selectedItem = currentItem;
				}
				// Customise never opens the last screen directly; on the screen before it, or on the
				// last screen itself, the customise view opens in its place.
				if (nextScreen == null || nextScreen.IsLastScreen) {
					Close(false);
					OpenCustomize();
				} else {
					// Later screens see customizeMode in Open and pass themselves through, until
					// the screen before the last opens the customise view.
					GoToNextScreen(instant: true);
				}
			}
			MenuSoundHooks.instance.Select();
		}
		if (settingsPressedThisFrame == true) {
			settingsPressedThisFrame = false;
		}

		if (Back() && backPressedThisFrame==false && Time.frameCount - lastFrameBackWasPressed > inputThreshold) {
			backPressedThisFrame = true;
			lastFrameBackWasPressed = Time.frameCount;
			//exit custom game screen breadcrumbs and open customize
			if (ManyScreensBreadCrumbs.customIsInTheCrumbs && IsLastScreen) {
				Close(false);
				ManyScreensCanvas.OpenCustomize(back: true);
			}
			else {
				// lastframe is always true, so the back move is instant only in quick game mode.
				OpenScreen(previousScreen, true, ManyScreensCanvas.quickGameMode == lastframe);
			}
			MenuSoundHooks.instance.Select();
		}
		if (backPressedThisFrame == true) {
			backPressedThisFrame = false;
		}

		//navigate
		bool navigated = false;
		// Horizontal moves wrap: with 3 columns, left from x=0 gives -1 and then 2; right from 2
		// gives 0.
		if (Left()) {
			currentX--;
			if (currentX >= columnCount) {
				currentX = 0;
			}
			if (currentX < 0) {
				currentX = columnCount - 1;
			}
			navigated = true;
			MenuSoundHooks.instance.Navigate();
		}
		if (Right()) {
			currentX++;
			if (currentX >= columnCount) {
				currentX = 0;
			}
			if (currentX < 0) {
				currentX = columnCount - 1;
			}
			navigated = true;
			MenuSoundHooks.instance.Navigate();
		}
		// Vertical moves wrap over rowCount: with 3 rows, down from y=2 gives 0.
		if (Up()) {
			currentY--;
			if (currentY >= rowCount) {
				currentY = 0;
			}
			if (currentY < 0) {
				currentY = rowCount - 1;
			}
			navigated = true;
			MenuSoundHooks.instance.Navigate();
		}
		if (Down()) {
			currentY++;
			if (currentY >= rowCount) {
				currentY = 0;
			}
			if (currentY < 0) {
				currentY = rowCount - 1;
			}
			navigated = true;
			MenuSoundHooks.instance.Navigate();
		}
		if (navigated) {
			// A partial last row can hold no item there: 7 items in 3 columns, x=2 and y=2 give 8,
			// clamped to 6, which resets x to 0.
			if (current >= items.Length) {
				current = items.Length - 1;
			}

			//focus selected item
			for (int i = 0; i < items.Length; i++) {
				if (i == current) {
					items[i].Focus();
					if (usesBreadCrumbs) {
						// In quick game mode only the first and last screens update the breadcrumb
						// info.
						if (!quickGameMode || IsInQuickGameSequence) {
							ManyScreensBreadCrumbs.instance.SetInfo(items[i].GetInformationTitle(), items[i].GetInformationBody());
						}
					}
				}
				else {
					items[i].UnFocus();
				}
			}

			OnNavigate();
		}

		//screen transition position
		float desiredPosition = targetX();
		if (UnityEngine.Mathf.Abs(desiredPosition - pivot.localPosition.x) > 10) {
			if (canvas.enabled == false) {
				canvas.enabled = true;
			}
			pivot.anchoredPosition = UnityEngine.Vector3.MoveTowards(pivot.anchoredPosition, new UnityEngine.Vector3(desiredPosition,0,0), 100);
		}
		else {
			if (targetPosition == 0) {
				if (canvas.enabled == false) {
					canvas.enabled = true;
				}
			}
			else {
				if (canvas.enabled == true) {
					canvas.enabled = false;
				}
			}
		}
	}

	private float targetX() {
		return this.targetPosition * canvasSize.x;
	}
	/// <summary>
	/// Jumps straight to the target with no slide.
	/// </summary>
	protected void ForcePosition() {
		pivot.anchoredPosition = new UnityEngine.Vector3(targetX(), 0, 0);
	}
	public bool IsLastScreen {
		get {
			return (this.nextScreen == null);
		}
	}
	public bool IsFirstScreen {
		get {
			return (this.previousScreen == null);
		}
	}
	/// <summary>
	/// In quick game mode only these screens push breadcrumbs, and the last one opens for
	/// interaction.
	/// </summary>
	public bool IsInQuickGameSequence {
		get {
			return this.IsFirstScreen || this.IsLastScreen;
		}
	}
	public static ManyScreensCanvas CurrentScreen {
		get {
			return currentScreen;
		}
	}

	/// <summary>
	/// Reopens with back set so no breadcrumb is pushed and the screen opens for interaction
	/// instead of passing through.
	/// </summary>
	public static void ReturnToCurrentScreenIfOpened() {
		UnityEngine.Debug.Log("ReturnToCurrentScreenIfOpened: "+lastVisitedScreen);
		shortcutMode = false;
		if (customizeMode) {
			OpenCustomize();
		}
		else if (lastVisitedScreen!=null){
			ManyScreensCanvas.OpenScreen(lastVisitedScreen, back:true, instant:true);
		}
	}

	private static void OpenCustomize(bool back = false) {
		UnityEngine.Debug.Log("open custom game screen");
		ManyScreensBreadCrumbs.instance.EnterCustomGameScreen(back:back);
		// Clearing currentScreen marks the customise view as open, which BackTo and
		// ContinueToGoBackTo test for.
		ManyScreensCanvas.currentScreen = null;
		XMBRow.instance.framesSinceOpen = 0;
		XMBRow.instance.SetButtons();
		XMBRow.instance.canvas.enabled = true;
		MainMenuCanvas.instance.state = MainMenuCanvas.State.Customize;
		XMBRow.instance.gameObject.SetActive(true);
		XMBRow.instance.theSummaryCanvas.gameObject.SetActive(true);
		XMBRow.instance.Open(GameModifierRow.Changable.AtMenuOnly);
	}

	/// <summary>
	/// Closes the open screen, then opens the target. A null target ends the chain: going back
	/// resets the modes and shows the main menu, going forward parks the last screen and starts the
	/// game.
	/// </summary>
	public static void OpenScreen(ManyScreensCanvas screen, bool back = false, bool instant = false) {
		ManyScreensCanvas last = ManyScreensCanvas.currentScreen;
		if (!(ManyScreensCanvas.currentScreen == null)) {
			ManyScreensCanvas.currentScreen.Close(back, instant: instant);
		}
		if (!(screen == null)) {
			screen.Open(back, instant: instant);
		}
		else {
			ManyScreensCanvas.currentScreen = null;
			if (back) {
				ManyScreensCanvas.quickGameMode = false;
				ManyScreensCanvas.customizeMode = false;
				MainMenuCanvas.instance.gameObject.SetActive(true);
				MainMenuCanvas.instance.Back(false);
			} else {
				if (last != null) {
					last.ForcePosition();
				}
				UnityEngine.Debug.Log("START GAME "+screen+" "+ManyScreensCanvas.currentScreen );
				ManyScreensCanvas.customizeMode = false;
				ManyScreensCanvas.shortcutMode = false;
				GameController.instance.StartGame();
			}
			ManyScreensBreadCrumbs.instance.Hide();
		}
	}

	/// <summary>
	/// isActive turns false only at end of frame, so input still reads as on this screen for the
	/// rest of this frame.
	/// </summary>
	protected virtual void Close(bool back, bool instant = false) {
		this.StartCoroutine(SetActiveOnNextFrame(false));
		this.targetPosition = back ? 1 : -1;
		if (instant) {
			ForcePosition();
		}
		if (currentItem != null) {
			currentItem.UnFocus();
		}
		if (usesBreadCrumbs) {
			ManyScreensBreadCrumbs.instance.Show();
		}
		// Going back restores the cursor to the chosen item and pops its breadcrumb; going forward
		// retitles the top breadcrumb with the unfocused title and the chosen item as subtitle.
		if (back) {
			current = GetItemNumber(selectedItem);
			if (!ManyScreensCanvas.quickGameMode || this.IsInQuickGameSequence) {
				if (usesBreadCrumbs) {
					ManyScreensBreadCrumbs.instance.Pop();
				}
			}
		} else {
			if (!ManyScreensCanvas.quickGameMode || this.IsInQuickGameSequence) {
				if (usesBreadCrumbs) {
					ManyScreensBreadCrumbs.instance.SetTopTitle(unfocusedTitle);
				}
				//sub titles
				string s = SubTitleForUnfocusedBreadCrumb();
				if (!string.IsNullOrEmpty(s) && usesBreadCrumbs) {
					ManyScreensBreadCrumbs.instance.SetTopSubtitle(s);
				}
			}
		}
	}
	protected virtual void Open(bool back, bool instant = false) {
		if (IsLastScreen) {
			ManyScreensCanvas.shortcutMode = false;
			ManyScreensCanvas.customizeMode = false;
		}
		// A fresh forward entry into the chain starts a new breadcrumb stack.
		if (IsFirstScreen && !back) {
			ManyScreensBreadCrumbs.instance.ClearStack();
		}
		if (selectedItem == null) {
			selectedItem = GetDefaultItem();
		}
		if (usesBreadCrumbs) {
			ManyScreensBreadCrumbs.instance.Show();
		} else {
			ManyScreensBreadCrumbs.instance.Hide();
		}
		if (!back) {
			if (!ManyScreensCanvas.quickGameMode || this.IsInQuickGameSequence) {
				if (usesBreadCrumbs) {
					ManyScreensBreadCrumbs.instance.Push(title, this);
				}
			}
		}
		else if (usesBreadCrumbs) {
			ManyScreensBreadCrumbs.instance.SetTopTitle(title);
		}
		if (!ManyScreensCanvas.quickGameMode || this.IsInQuickGameSequence) {
			if (usesBreadCrumbs) {
				ManyScreensBreadCrumbs.instance.SetInstructions(instructions);
			}
		}

		ManyScreensCanvas.currentScreen = this;
		lastVisitedScreen = ManyScreensCanvas.currentScreen;
		this.targetPosition = 0;
		if (instant) {
			ForcePosition();
		}
		// Opens for interaction when no automatic mode is on, when going back, or on the last
		// screen in quick game mode; otherwise the screen passes itself through.
		if (!ManyScreensCanvas.quickGameMode && !ManyScreensCanvas.shortcutMode && !ManyScreensCanvas.customizeMode || back || ManyScreensCanvas.quickGameMode && this.IsLastScreen) {
			//set item focus
			this.SetButtons();
			this.StartCoroutine(SetActiveOnNextFrame(true));
			if (selectedItem != null) {
				current = GetItemNumber(selectedItem);
				// VehicleSelectCanvas gets no focused item here.
				if (!(this is VehicleSelectCanvas)) {
					//little hack to ignore for vehiclescreen because: 
					//-DefaultValue() is not ready when we want to focus the first vehicle
					UnityEngine.Debug.Log("set focus on "+selectedItem.title+" (current="+current+")");
					Focus(selectedItem);
				}
				else {
					Focus(null);
				}
				if (textOnlyAppearsOnFocus) {
					if (selectedItem.text) {
						selectedItem.text.enabled = true;
					}
				}

				if (!ManyScreensCanvas.quickGameMode || this.IsInQuickGameSequence) {
					if (usesBreadCrumbs) {
						ManyScreensBreadCrumbs.instance.SetInfo(selectedItem.GetInformationTitle(), selectedItem.GetInformationBody());
					}
				}
			}
		}
		else {
			// Shortcut mode always takes the default item, not the one chosen earlier.
			if (ManyScreensCanvas.shortcutMode) {
				selectedItem = GetDefaultItem();
				current = GetItemNumber(selectedItem);
			}
			//just in case the user somehow opened this screen:
			if (ManyScreensCanvas.currentScreen != null && ManyScreensCanvas.currentScreen.nextScreen != null) {
				SelectDefaultAndMoveToNextScreen();
			}
		}
		if (ManyScreensCanvas.quickGameMode) {
			// Going back in quick game mode skips screens outside the sequence by opening the
			// previous one at once, which recurses through Open.
			if (back && !this.IsInQuickGameSequence && this.previousScreen!=null) {
				ManyScreensCanvas.OpenScreen(this.previousScreen, true, instant: true);
			}
		}
		// Runs at the end of every Open, so a pending BackTo or BackToMainMenu takes its next step
		// here.
		ContinueToGoBackTo();
	}
	/// <summary>
	/// Waits for end of frame, so a newly opened screen cannot act on the press that opened it.
	/// </summary>
	private System.Collections.IEnumerator SetActiveOnNextFrame(bool value) {
		yield return new UnityEngine.WaitForEndOfFrame();
		this.isActive = value;
	}
	protected virtual string SubTitleForUnfocusedBreadCrumb() {
		return currentItem ? currentItem.title : string.Empty;
	}

	public void GoToNextScreen(bool instant=false) {
		OpenScreen(nextScreen, instant:instant);
	}
	protected virtual void OnNavigate() {

	}
	/// <summary>
	/// With andDoSelectVisual, the item also gets its selected look and all others are deselected.
	/// </summary>
	public void Focus(ManyScreenItem item, bool andDoSelectVisual = false) {
		for (int i = 0; i < items.Length; i++) {
			if (items[i] == item) {//focus
				items[i].Focus();
				if (andDoSelectVisual) {
					items[i].DoSelectVisual();
				}
			}
			else {//unfocus
				items[i].UnFocus();
				if (andDoSelectVisual) {
					items[i].DeSelect();
				}
			}
		}
	}
	/// <summary>
	/// Mouse hover is ignored while this screen is inactive.
	/// </summary>
	public void FocusMouse(ManyScreenItem item) {
		if (!IsActiveScreen()) {
			return;
		}
		for (int i = 0; i < items.Length; i++) {
			if (items[i] == item) {
				items[i].FocusMouse();
			}
			else {
				items[i].UnFocusMouse();
			}
		}
	}
	/// <summary>
	/// Returns -1 when the item is absent or null.
	/// </summary>
	private int GetItemNumber(ManyScreenItem item) {
		for (int i = 0; i < items.Length; i++) {
			if (items[i] == item) {
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Subclasses may override; a null result leaves nothing selected when the screen opens.
	/// </summary>
	public virtual ManyScreenItem GetDefaultItem() {//return null or override this method to set the selecteditem
		if (items.Length > 0) {
			return items[0];
		}
		return null;
	}

	public bool IsActiveScreen() {
		return this.isActive;
	}

	protected virtual bool EnableNavigation() {
		return true;
	}
	protected virtual bool EnableSelection() {
		return true;
	}
	private MenuActionSet bindingsMenu {
		get {
			return Platform.instance.LaunchedUser.device.bindingsMenu;
		}
	}
	/// <summary>
	/// Direction inputs repeat while held; the other actions fire once per press.
	/// </summary>
	protected bool Up() {
		return IsActiveScreen() && EnableNavigation() && bindingsMenu.Up.WasPressedRepeatable;
	}
	protected bool Down() {
		return IsActiveScreen() && EnableNavigation() && bindingsMenu.Down.WasPressedRepeatable;
	}
	protected bool Left() {
		return IsActiveScreen() && EnableNavigation() && bindingsMenu.Left.WasPressedRepeatable;
	}
	protected bool Right() {
		return IsActiveScreen() && EnableNavigation() && bindingsMenu.Right.WasPressedRepeatable;
	}
	protected bool Select() {
		return IsActiveScreen() && bindingsMenu.Select.WasPressed;
	}
	protected bool Back() {
		return IsActiveScreen() && bindingsMenu.Back.WasPressed;
	}
	protected bool Options() {
		return IsActiveScreen() && (bindingsMenu.StartGame.WasPressed || ManyScreensBreadCrumbs.instance.optionsTapped);
	}
	protected bool Customize() {
		return IsActiveScreen() && bindingsMenu.Customise.WasPressed;
	}

	/// <summary>
	/// The base version only clears; subclasses add items with CreateAndAddItem.
	/// </summary>
	protected virtual void CreateItems() {
		ClearItems();
	}
	/// <summary>
	/// Quick game mode shows only the ready-up and select prompts.
	/// </summary>
	protected virtual void SetButtons() {
		MenuActionSet bindings = Platform.MenuActionSet;
		if (ManyScreensCanvas.quickGameMode) {
			StatusBar.instance.SetActions(new ActionButton[2] {
				new ActionButton(bindings.StartGame, StatusBar.instance.readyUp),
				new ActionButton(bindings.Select)
			});
		}
		else {
			StatusBar.instance.SetActions(new ActionButton[4]
			{
			new ActionButton(bindings.StartGame, StatusBar.instance.readyUp),
			bindings.Select,
			bindings.Back,
			bindings.Customise
			});
		}
	}

	/// <summary>
	/// Without a parent, the item goes under the layout group found in Start.
	/// </summary>
	public ManyScreenItem CreateAndAddItem(UnityEngine.Transform parent = null) {
		if (parent == null) {
			parent = this.layout.transform;
		}
		GameObject newItem = GameObject.Instantiate(itemPrefab, parent);
		return newItem.GetComponent<ManyScreenItem>();
	}
	public MSItemNextScreen CreateNextScreenItem() {
		GameObject newItem = GameObject.Instantiate(nextScreenItemPrefab, this.layout.transform);
		return newItem.GetComponent<MSItemNextScreen>();
	}
	/// <summary>
	/// DestroyImmediate removes the objects at once, so the lookup Init makes right after
	/// CreateItems no longer finds them.
	/// </summary>
	public virtual void ClearItems() {
		this.items = GetComponentsInChildren<ManyScreenItem>(includeInactive:true);
		for (int i = 0; i < items.Length; i++) {
			UnityEngine.Object.DestroyImmediate(items[i].gameObject);
		}
		this.items = new ManyScreenItem[0];
	}

	protected virtual void SelectDefaultAndMoveToNextScreen(bool cameFromClick = false) {
		if (!(this is VehicleSelectCanvas)) {
			// In quick game mode a keyboard pass takes the default item, except on MutatorsCanvas
			// or after a click.
			if (ManyScreensCanvas.quickGameMode && !(this is MutatorsCanvas) && !cameFromClick) {
				current = GetItemNumber(GetDefaultItem());
			}
			if (!(currentItem == null) && !(currentItem is MSItemNextScreen) && !(currentItem is MSItemMutator)) {
				if (!currentItem.Locked) {
					currentItem.Select();
				}
				this.selectedItem = currentItem;
			}
		}
		if (nextScreen != null) {
			// Customise mode opens the customise view in place of the last screen.
			if (ManyScreensCanvas.customizeMode && nextScreen.IsLastScreen) {
				Close(false, instant: true);
				ManyScreensCanvas.OpenCustomize();
			}
			else {
				GoToNextScreen(instant: true);
			}
		}
		else {
			// The chain ends here, so automatic advance stops.
			ManyScreensCanvas.shortcutMode = false;
			ManyScreensCanvas.customizeMode = false;
		}
	}
	public virtual void SelectAndMoveToNextScreen(ManyScreenItem item, bool cameFromClick = false) {
		current = GetItemNumber(item);
		SelectDefaultAndMoveToNextScreen(cameFromClick);
	}

	/// <summary>
	/// Goes back several screens to the given one; null means the customise view. Otherwise it
	/// records the target and starts the step loop.
	/// </summary>
	public static void BackTo(ManyScreensCanvas canvas) {
		UnityEngine.Debug.Log("back to: "+canvas+"(currentScreen="+currentScreen+") ManyScreensBreadCrumbs.customIsInTheCrumbs="+ManyScreensBreadCrumbs.customIsInTheCrumbs);
		if (canvas==ManyScreensCanvas.currentScreen) {
			return;
		}
		if (ManyScreensBreadCrumbs.customIsInTheCrumbs) {
			ManyScreensBreadCrumbs.instance.ExitCustomGameScreen(back:true);
			BackTo(canvas);
		}
		if (canvas==null) {
			ManyScreensCanvas.currentScreen.Close(false, true);
			ManyScreensCanvas.OpenCustomize(back: true);
		}
		else {
			inMouseNavigateMode = true;
			backTo = canvas;
			ContinueToGoBackTo();
		}
	}
	/// <summary>
	/// Takes one back step per call; each OpenScreen reaches Open, which calls this again, until
	/// currentScreen equals backTo or, for the main menu, the step past the first screen clears
	/// currentScreen.
	/// </summary>
	private static void ContinueToGoBackTo() {
		if (!inMouseNavigateMode && !backToMainMenu) {
			return;
		}
		if (ManyScreensCanvas.currentScreen != null) {
			if (ManyScreensCanvas.currentScreen == backTo) {
				inMouseNavigateMode = false;
			}
			else {
				ManyScreensCanvas.OpenScreen(ManyScreensCanvas.currentScreen.previousScreen, true, true);
				if (ManyScreensCanvas.currentScreen == null && !ManyScreensBreadCrumbs.customIsInTheCrumbs) {
					backToMainMenu = false;
				}
			}
		}
		else {
			UnityEngine.Debug.Log("customize screen mouse back?");
			ManyScreensBreadCrumbs.instance.ExitCustomGameScreen(back: true);
			ContinueToGoBackTo();
		}
	}
	/// <summary>
	/// Stepping back with no target screen ends only when the main menu is reached.
	/// </summary>
	public static void BackToMainMenu() {
		backToMainMenu = true;
		ContinueToGoBackTo();
	}
	/// <summary>
	/// Rebuilds the items so their texts follow the new language.
	/// </summary>
	public void OnLanguageChange(Language newLanguage) {
		Init();
	}
}
