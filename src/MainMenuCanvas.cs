/*
 * Drives the vertical main menu. Once the startup warning is dismissed, it builds one row per Item
 * from localized terms and tracks the highlighted row in current. Up/down input and mouse focus
 * move that row, and every frame each row eases toward its focused or normal scale and alpha.
 * Selecting a row runs Item.Select, which may quit, open a link, open a ManyScreensCanvas
 * sequence, the settings panel or a zoomed canvas; Back reverses it. Select, Next, Previous and
 * Back forward themselves as client RPCs when Online.RPC is set, and language changes rebuild the
 * rows.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class MainMenuCanvas : IListenToMainGameEventsNetworked, IListenToLanguageChange
{
	/// <summary>
	/// Set in Start; Item and MenuItem reach the live menu through it, for example Prefab reads
	/// itemPrefab from it.
	/// </summary>
	public static MainMenuCanvas instance;

	public ManyScreensCanvas newMenuSequence;
	public ManyScreensCanvas trophyScreen;

	/// <summary>
	/// Set once the customize warnings have been passed or skipped; DisplayCustomizeWarnings then
	/// goes straight to the customize row.
	/// </summary>
	public bool warned = false;
	/// <summary>
	/// One dialog is built per entry, and DisplayCustomizeWarnings chains them in array order.
	/// </summary>
	public LocalizedTerm[] warningMessages;
	public LocalizedTerm warningDialogTitle;
	public LocalizedTerm warningDialogOkButton;
	public LocalizedTerm warningDialogGoBackButton;

	public Canvas mainMenuCanvas;
	public Canvas gameModesCanvas;
	public Canvas customizeCanvas;
	public Canvas statsCanvas;
	public Canvas creditsCanvas;
	public Canvas trialsCanvas;
	public SettingsUI settingsUI;
	public CanvasGroup itemsGroup;
	public GameObject itemPrefab;
	public RectTransform itemsPivot;
	public AnimationCurve animCurve;

	public Image smallerLogo;
	public CanvasZoomer mainZoomer;

	public MenuButtonPulse rightArrow;
	public MenuButtonPulse leftArrow;

	/// <summary>
	/// Vertical distance between rows; Start sets it to 40, so the row at layout position n sits at
	/// y = -40n.
	/// </summary>
	public static float spacing = 48f;
	/// <summary>
	/// Scale and alpha targets that MenuItem.Animate uses for the highlighted row and for all
	/// others.
	/// </summary>
	public static float focussedSize = 1f;
	public static float normalSize = 0.5f;
	public static float focussedAlpha = 1f;
	public static float normalAlpha = 0.5f;

	/// <summary>
	/// Fraction of the remaining gap closed by each Animate call; at 0.25 a row growing from scale
	/// 0.5 to 1 reaches 0.625 after one frame and 0.71875 after two.
	/// </summary>
	public static float animSpeed = .25f;


	[HideInInspector]
	public bool cameFromGameModes;
	[HideInInspector]
	public bool backPressedInCustomizeScreen;

	[HideInInspector]
	public Item gameModesItem;
	[HideInInspector]
	public Item customiseItem;

	public Item[] items;
	public State state;

	public GameObject warningText;

	private Canvas canvas;
	/// <summary>
	/// Array index of the highlighted row, not its layout position; Next and Previous always leave
	/// it on a non-null slot.
	/// </summary>
	public int current = 0;

	public GameObject mainMenuRoot;

	/// <summary>
	/// Whether Update has made its one delayed SetButtons call.
	/// </summary>
	private bool fudgedTheButtons = false;

	/// <summary>
	/// Until this is set, Update only waits for the first input, so items may still be null; with
	/// dontShowWarning true, the first Update builds the menu at once.
	/// </summary>
	private bool dismissedWarning = false;
	private bool dontShowWarning = true;

	private string[] warningLevelMessages = new string[] { "These options are for advanced players. We think you should play a Quick Game or other Game Mode first (maybe even a few times!)", "Are you sure? These options can be quite tricky for first-timers.", "Are you REALLY REALLY sure? Don't say we didn't warn you!" };

	public const string WARNINGS_KEY = "WARNING_CUSTOMIZE";

	void Start()
	{
		// Start does not build rows; Create runs from Update once the warning is dismissed.
		instance = this;
		smallerLogo.enabled = false;
		spacing = 40;
		this.canvas = GetComponent<Canvas>();
		SetButtons();
	}

	/// <summary>
	/// Builds the row list and its GameObjects, and rebuilds both on a language change.
	/// </summary>
	void Create()
	{
		// clear out old from last language
		if (items != null)
		{
			for (int i = 0; i < items.Length; i++)
			{
				if (items[i] == null)
					continue;
				Destroy(items[i].transform.gameObject);
			}
		}

		// Quick Game is used to skip the mode selection
		this.items = new Item[]
		{
			new Item() { text = Localization.GetTermObject("MainMenu/Quick Game"), state = State.GameModesNew, quickGame = true, menuSequence = newMenuSequence },
			new Item() { text = Localization.GetTermObject("MainMenu/Game Modes"), state = State.GameModesNew, menuSequence = newMenuSequence },
			Globals.showTrophiesUI ? new Item() { text = Localization.GetTermObject("MainMenu/Trophies"), state = State.Trophies, menuSequence = trophyScreen } : null,
			new Item() { text = Localization.GetTermObject("MainMenu/Credits"), state = State.Credits, canvas = creditsCanvas },
			new Item() { text = Localization.GetTermObject("MainMenu/Settings"), state = State.Settings },
			new Item() { text = Localization.GetTermObject("MainMenu/Visit our Discord"), noNav = true, url = "https://discord.gg/examplestudio" },
			new Item() { text = Localization.GetTermObject("MainMenu/Exit"), exit = true },
		};

		// Rows are cached by fixed index, so reordering the array above changes which rows these
		// fields name.
		gameModesItem = items[1];
		customiseItem = items[2];

		// positionNumber counts only non-null rows, so a hidden row leaves no gap, while
		// itemNumber keeps the array index; with trophies off, Credits has itemNumber 3 but sits
		// at position 2, y = -80.
		int positionNumber = 0;

		for (int i = 0; i < items.Length; i++)
		{
			if (items[i] == null)
				continue;
			items[i].Create(itemsPivot, i, positionNumber++);
		}

		// Highlights Quick Game, whose slot is never null.
		UpdateItem(0);

		SetButtons();

		GetComponent<CanvasZoomer>().Init();
	}

	/// <summary>
	/// Shows the warning dialogs one after another unless the WARNINGS_KEY preference or warned is
	/// already set. OK on the last dialog stores the preference, clears the screen stack and
	/// selects the customize row. With three messages, OK on dialog 0 adds dialog 1, OK on dialog 1
	/// adds dialog 2, and OK on dialog 2 finishes.
	/// </summary>
	public void DisplayCustomizeWarnings()
	{
		if (!Platform.MasterPlayer.GetPreference<bool>(WARNINGS_KEY, false) && !warned)
		{
			// use first message
			ScreenManager.PGScreen[] warnings = new ScreenManager.PGScreen[warningMessages.Length];
			for (int i = 0; i < warnings.Length; i++)
			{
				// Copies i so each callback keeps its own index; a for-loop variable is shared
				// across iterations, and the callbacks run later.
				int tempI = i;
				warnings[i] = ScreenManager.PGScreen.Create((string)warningDialogTitle, (string)warningMessages[i], ScreenManager.ScreenType.Dialog, false);
				warnings[i].AddAction(Platform.MenuActionSet.Select, warningDialogOkButton, (screen) =>
				{
					if (tempI < warnings.Length - 1)
					{
						UnitySingleton<ScreenManager>.instance.Add(warnings[tempI + 1]);
					}
					else
					{
						// Only the last dialog's OK marks the chain as complete.
						warned = true;
						Platform.MasterPlayer.SetPreference(WARNINGS_KEY, true);
						UnitySingleton<ScreenManager>.instance.Clear();
						customiseItem.Select(this);
					}
				});
				warnings[i].AddStandardBackAction(warningDialogGoBackButton);
			}

			// Only the first dialog is shown now; each OK adds the next one.
			UnitySingleton<ScreenManager>.instance.Add(warnings[0]);
		}
		else
		{
			// Already warned: the customize row is selected directly.
			warned = true;
			customiseItem.Select(this);
		}
	}

	void Update()
	{
		// One extra SetButtons call, made once more than a second has passed since level load.
		if (!fudgedTheButtons)
		{
			if (Time.timeSinceLevelLoad > 1)
			{
				SetButtons();
				fudgedTheButtons = true;
			}
		}

		// while the warning is up
		if (!dismissedWarning)
		{
			// The first select press, a left click or dontShowWarning hides the text and builds
			// the rows; Update returns here every frame until then.
			if (XMBRow.Select() || Input.GetMouseButtonDown(0) || dontShowWarning)
			{
				warningText.SetActive(false);
				Create();
				dismissedWarning = true;
			}

			return;
		}

		// While a ManyScreensCanvas screen is open, the main menu neither reads input nor animates
		// its rows.
		if (ManyScreensCanvas.CurrentScreen != null) return;

		// Input is read only in the menu game state, with this canvas enabled and settings closed.
		if (GameController.instance.state == GameController.State.Menu && canvas.enabled && state != State.Settings)
		{
			if (Platform.MasterDevice == null) return;

			// Down moves to the next index and Up to the previous one, matching rows laid out
			// downward by index.
			if (XMBRow.Instance.Down())
			{
				Next();
			}
			if (XMBRow.Instance.Up())
			{
				Previous();
			}
			if (XMBRow.Select())
			{
				Select();
			}
		}

		// Runs every frame after setup, even when input is ignored, stepping each row toward its
		// target look.
		for (int i = 0; i < items.Length; i++)
		{
			if (items[i] == null)
				continue;
			items[i].Animate(current);
		}
	}

	[ClientRpc]
	void RpcSelect()
	{
		Select(Online.RPC);
	}

	/// <summary>
	/// Acts on the highlighted row and plays the select sound. A call with fromRPC set returns at
	/// once. When Online.RPC is set, the selection is first broadcast to clients.
	/// </summary>
	public void Select(bool fromRPC = false)
	{
		if (fromRPC)
		{
			return;
		}
		if (fromRPC) return;
		if (Online.RPC && !fromRPC)
		{
			CallRpcSelect();
		}

		// An empty slot skips both the action and the sound.
		if (items[current] == null)
			return;

		items[current].Select(this);

		UnitySingleton<MenuSoundHooks>.instance.Select(true);
	}

	[ClientRpc]
	void RpcNext()
	{
		Next(Online.RPC);
	}

	public void Next(bool fromRPC = false)
	{
		if (fromRPC)
		{
			return;
		}
		if (Online.RPC)
		{
			CallRpcNext();
		}

		// Kept to tell the sound hook whether the move wrapped around.
		int oldCurrent = current;

		// Wraps to index 0 past the end; a null slot makes it loop and skip onward, so at least
		// one row must be non-null or this never ends.
		++current;
		if (current >= items.Length)
		{
			current = 0;
		}

		while (items[current] == null)
		{
			// Skips in place so the skip does not send a second RPC; the RPC was already
			// sent above.
			current = (current + 1) % items.Length;
		}

		UpdateItem(current);
		// The first argument is true only on a wrap, e.g. moving from row 6 to row 0 in a
		// seven-row list; the second is true when the current row is the only non-null one.
		UnitySingleton<MenuSoundHooks>.instance.Navigate(oldCurrent > current, oldCurrent == current);
		rightArrow.Pulse();
	}

	[ClientRpc]
	void RpcPrevious()
	{
		Previous(Online.RPC);
	}

	public void Previous(bool fromRPC = false)
	{
		if (fromRPC)
		{
			return;
		}
		if (fromRPC) return;

		if (Online.RPC && !fromRPC)
		{
			CallRpcPrevious();
		}

		// Kept to tell the sound hook whether the move wrapped around.
		int oldCurrent = current;

		--current;
		if (current < 0)
		{
			current = items.Length - 1;
		}

		// Steps backward past null slots; adding items.Length keeps the modulo non-negative, e.g.
		// (0 - 1 + 7) % 7 = 6.
		while (items[current] == null)
		{
			current = (current - 1 + items.Length) % items.Length;
		}

		UpdateItem(current);
		// Reports a wrap when the move goes from the first row to the last.
		UnitySingleton<MenuSoundHooks>.instance.Navigate(oldCurrent < current, oldCurrent == current);
		leftArrow.Pulse();
	}

	/// <summary>
	/// Highlights the row whose mouse handler is passed, matching by reference; an unknown handler
	/// leaves current unchanged.
	/// </summary>
	public void Focus(MainMenuItemMousePassThru mouseScript)
	{
		for (int i = 0; i < items.Length; i++)
		{
			if (items[i] == null)
				continue;
			if (items[i].mouseScript == mouseScript)
			{
				UpdateItem(i);
				break;
			}
		}
	}

	/// <summary>
	/// Only sets current; the visible change comes from Animate in Update.
	/// </summary>
	void UpdateItem(int item)
	{
		current = item;
	}

	[ClientRpc]
	void RpcBack()
	{
		Back(Online.RPC);
	}

	/// <summary>
	/// Sends the back RPC when online, then hands off to the highlighted row's Back unless
	/// backPressedInCustomizeScreen is set on the static instance.
	/// </summary>
	public void Back(bool fromRPC = false)
	{
		if (fromRPC)
		{
			return;
		}
		if (fromRPC) return;

		if (Online.RPC && !fromRPC)
		{
			CallRpcBack();
		}

		if (instance.backPressedInCustomizeScreen)
			return;

		items[current].Back(this);
	}

	/// <summary>
	/// For row 0 (Quick Game) this disables the menu canvas itself; every other row hides its own
	/// canvas or zoomer. The player-join canvas is hidden in both cases.
	/// </summary>
	public void HideCurrent()
	{
		if (current == 0)
		{
			canvas.enabled = false;
		}
		else
		{
			items[current].Hide();
		}
		playerJoinCanvas.SetActive(false);
	}

	/// <summary>
	/// Mirror of HideCurrent that also clears all rumble. When the menu is in the customize state,
	/// it additionally reopens XMBRow's mid-round settings and its buttons.
	/// </summary>
	public void ShowCurrent()
	{
		VirtualDevice.ClearAllRumble();

		if (current == 0)
		{
			canvas.enabled = true;
			SetButtons();
		}
		else
		{
			items[current].Show();

			if (state == State.Customize)
			{
				XMBRow.instance.OpenSettingsMidRound();
				XMBRow.instance.SetButtons();
			}
		}
		playerJoinCanvas.SetActive(true);
	}

	public GameObject playerJoinCanvas;//not private anymore due to trials and options

	/// <summary>
	/// One main-menu row; its flags decide what Select does.
	/// </summary>
	public class Item : MenuItem
	{
		public State state;
		public bool quickGame;
		public bool comingSoon;
		public bool exit;
		public bool noNav;
		public string url;

		/// <summary>
		/// Works through checks in a fixed order. Exit quits at once. A url opens the link and,
		/// with noNav, stops there. Settings hands the current index to SettingsUI, and comingSoon
		/// shows a dialog. A row with no canvas, sequence, quick game or settings does nothing.
		/// Otherwise the row opens its sequence, sets the quick-game flags, may divert to the
		/// customize warnings, then updates state and canvases.
		/// </summary>
		public void Select(MainMenuCanvas script)
		{
			if (exit)
			{
				Debug.Log("quit");
				Application.Quit();
				return;
			}

			if (!string.IsNullOrEmpty(url))
			{
				Debug.Log("go to url: " + url);
				Application.OpenURL(url);
			}

			if (noNav)
				return;

			bool isMenuSettings = (state == State.Settings);

			if (isMenuSettings)
			{
				SettingsUI.ourMainMenuID = script.current;
			}

			if (comingSoon)
			{
				ScreenManager.PGScreen.CreateAndAdd("Coming Soon", "This feature will be in a future release of the game. ");
				return;
			}
			else if (canvas == null && !quickGame && !isMenuSettings && menuSequence == null)
			{
				return;
			}

			if (canvas != null)
			{
				zoomer = canvas.GetComponent<CanvasZoomer>();
			}

			if (menuSequence != null)
			{
				ManyScreensCanvas.OpenScreen(menuSequence, false);
			}

			// Set on every navigating select, so a non-quick row clears quick-game mode left over
			// from an earlier quick game.
			ManyScreensCanvas.quickGameMode = quickGame;
			ManyScreensCanvas.quickGameModeReadyUpScreen = ManyScreensCanvas.quickGameMode;

			// will be called once per app restart
			if (Globals.showWarnings && state == State.Customize && !instance.warned)
			{
				script.DisplayCustomizeWarnings();
				return;
			}

			// itemNumber holds the array index, so this keeps current on the selected row.
			script.current = (int)itemNumber;

			if (state == State.Settings)
			{
				UnitySingleton<MenuSoundHooks>.instance.MenuIn();
			}

			// Moving from game modes into customize closes the game-modes zoomer.
			if (state == State.Customize && instance.cameFromGameModes)
			{
				script.gameModesItem.zoomer.Close(false, true, null, false);
			}

			if (state == State.GameModes)
			{
				script.cameFromGameModes = true;
			}

			if (state == State.Credits)
			{
				instance.playerJoinCanvas.SetActive(false);//they can't play the end credits so let's just remove it from view
				UnitySingleton<CreditsCanvas>.instance.Open();
			}

			// Quick Game leaves the state and the menu canvas as they are; only the other rows
			// switch state and hide or fade the menu.
			if (!quickGame)
			{
				script.state = state;
				if (!isMenuSettings)
				{
					script.mainMenuCanvas.enabled = false;
				}
				else
				{
					script.settingsUI.OpenSettings();
					// Settings keeps the menu canvas but fades out the rows; Back restores their
					// alpha to 1.
					script.itemsGroup.alpha = 0f;
				}

				if (state == State.Customize)
				{
					XMBRow.instance.framesSinceOpen = 0;
					XMBRow.instance.SetButtons();
				}
			}

			// A row with its own canvas zooms that canvas in, zooms the main menu out and shows
			// the small logo.
			if (canvas != null)
			{
				canvas.enabled = true;
				if (zoomer != null)
					zoomer.Open(false, null, true);
				script.mainZoomer.Close(false, true, null, false);
				script.smallerLogo.enabled = true;
			}

			// Quick Game resets the presets and uses the controller's default preset.
			if (quickGame)
			{ // quick game
				GamePresets.instance.ResetToDefault();
				GamePreset.currentPreset = GameController.instance.defaultPreset;
				GameController.instance.currentPreset = GameController.instance.defaultPreset;
			}
		}

		/// <summary>
		/// Undoes Select. Customize reached from game modes steps back to the game-modes row and
		/// reopens its zoomer. Every other row returns to the MainMenu state, reopens the main
		/// zoomer (except for quick game and settings) and closes its own zoomer or canvas. When a
		/// zoomer exists, the canvas is disabled from the callback passed to its Close.
		/// </summary>
		public void Back(MainMenuCanvas script)
		{
			if (state == State.Settings)
			{
				script.itemsGroup.alpha = 1;
			}

			if (state == State.Customize && script.cameFromGameModes)
			{
				script.current = (int)script.gameModesItem.itemNumber;

				script.gameModesItem.zoomer.Open(true, null, false);
				script.state = State.GameModes;

				if (zoomer != null)
				{
					zoomer.Close(true, true, () =>
					{
						if (canvas != null)
						{
							canvas.enabled = false;
						}
					}, true);
				}
			}
			else
			{
				if (!quickGame && state != State.Settings)
					instance.mainZoomer.Open(true, null, false);

				script.cameFromGameModes = false;
				script.state = State.MainMenu;
				script.smallerLogo.enabled = false;
				script.SetButtons();
				if (zoomer != null)
				{
					zoomer.Close(true, true, () =>
					{
						if (canvas != null)
						{
							canvas.enabled = false;
						}
					}, true);
				}
				else if (canvas != null)
				{
					canvas.enabled = false;
				}
			}
		}
	}

	/// <summary>
	/// Shared row state: the created GameObject, its text and transform, and the canvas or sequence
	/// the row opens.
	/// </summary>
	public class MenuItem
	{
		/// <summary>
		/// Array index, not layout position; Animate compares it with the int highlight index.
		/// </summary>
		[HideInInspector]
		public float itemNumber;
		public LocalizedTerm text;
		[HideInInspector]
		public Text textObj;
		[HideInInspector]
		public RectTransform transform;
		[HideInInspector]
		protected CanvasZoomer zoomer;
		[HideInInspector]
		public Canvas canvas;
		[HideInInspector]
		public ManyScreensCanvas menuSequence;

		[HideInInspector]
		public MainMenuItemMousePassThru mouseScript;

		[HideInInspector]
		public GameObject obj;

		/// <summary>
		/// A zoomer, when present, is used instead of toggling the canvas directly; Hide follows
		/// the same rule.
		/// </summary>
		public void Show()
		{
			if (zoomer == null && canvas != null)
				canvas.enabled = true;

			if (zoomer != null)
				zoomer.Open(true, null, false);
		}

		public void Hide()
		{
			if (zoomer == null && canvas != null)
				canvas.enabled = false;

			if (zoomer != null)
				zoomer.Close(false, true, null, false);
		}

		/// <summary>
		/// Instantiates the prefab under pivot at y = -positionNumber * spacing, uppercases the
		/// localized text and snaps the row to its unfocused look.
		/// </summary>
		public MenuItem Create(RectTransform pivot, int itemNumber, int positionNumber)
		{
			this.itemNumber = itemNumber;
			// Prefab reads MainMenuCanvas.instance, so Start must have run before any row is
			// created.
			GameObject g = Object.Instantiate(Prefab());
			textObj = g.GetComponentInChildren<Text>();
			textObj.text = ((string)text).ToUpper();

			transform = g.GetComponent<RectTransform>();

			transform.SetParent(pivot, false);
			transform.localPosition = new Vector2(0, -positionNumber * spacing);

			transform.ForceUpdateRectTransforms();

			// -1 matches no row, so every row starts at scale 0.5 and alpha 0.5 with no easing.
			Animate(-1, true);

			mouseScript = g.GetComponent<MainMenuItemMousePassThru>();

			obj = g;
			return this;
		}

		protected GameObject Prefab()
		{
			return instance.itemPrefab;
		}

		/// <summary>
		/// Moves scale and text alpha toward the focused values for the highlighted row and toward
		/// the normal values for the rest. immediate snaps straight there; otherwise each call
		/// closes animSpeed of the gap, once per Update.
		/// </summary>
		public void Animate(int highlightedPosition, bool immediate = false)
		{
			bool isHigh = highlightedPosition == itemNumber;
			Vector3 targetScale = Vector3.one * (isHigh ? focussedSize : normalSize);

			float targetAlpha = isHigh ? focussedAlpha : normalAlpha;

			if (immediate)
			{
				transform.localScale = targetScale;
				Color c = textObj.color;
				c.a = targetAlpha;
				textObj.color = c;
			}
			else
			{
				transform.localScale = Vector3.Lerp(transform.localScale, targetScale, animSpeed);

				Color c = textObj.color;
				c.a = Mathf.Lerp(c.a, targetAlpha, animSpeed);
				textObj.color = c;
			}
		}
	}

	/// <summary>
	/// Values held in script.state; Item.Select sets it for non-quick rows, and Back returns it to
	/// MainMenu or GameModes.
	/// </summary>
	public enum State
	{
		MainMenu,
		GameModes,
		Customize,
		Stats,
		Game,
		Settings,
		PreGameSettings,
		Credits,
		Trials,
		GameModesNew,
		Trophies,
	}

	public void OnLanguageChange(Language newLanguage)
	{
		// Before the warning is dismissed no rows exist, and Update builds them later in the
		// current language.
		if (dismissedWarning)
			Create();
	}

	/// <summary>
	/// Replaces the status bar actions with a single Select action labelled with the continue text.
	/// </summary>
	public void SetButtons()
	{
		UnitySingleton<StatusBar>.instance.SetActions(new ActionButton(Platform.MenuActionSet.Select, UnitySingleton<StatusBar>.instance.continueText));
	}

	/// <summary>
	/// Server only: writes a two-short header, the RpcSelect hash and this object's netId, then
	/// sends the message. On a client it logs an error and sends nothing.
	/// </summary>
	public void CallRpcSelect()
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcSelect called on client.");
			return;
		}

		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcSelect);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		this.SendRPCInternal(networkWriter, 0, "RpcSelect");
	}

	/// <summary>
	/// Same message layout as CallRpcSelect, tagged with the RpcNext hash.
	/// </summary>
	public void CallRpcNext()
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcNext called on client.");
			return;
		}

		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcNext);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		this.SendRPCInternal(networkWriter, 0, "RpcNext");
	}

	/// <summary>
	/// Same message layout as CallRpcSelect, tagged with the RpcPrevious hash.
	/// </summary>
	public void CallRpcPrevious()
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcPrevious called on client.");
			return;
		}

		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcPrevious);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		this.SendRPCInternal(networkWriter, 0, "RpcPrevious");
	}

	/// <summary>
	/// Same message layout as CallRpcSelect, tagged with the RpcBack hash.
	/// </summary>
	public void CallRpcBack()
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcBack called on client.");
			return;
		}

		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcBack);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		this.SendRPCInternal(networkWriter, 0, "RpcBack");
	}

	/// <summary>
	/// Client-side dispatch registered in the static constructor; it casts the target object and
	/// runs RpcSelect, and logs an error instead when no client is active.
	/// </summary>
	protected static void InvokeRpcRpcSelect(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcSelect called on server.");
			return;
		}
		((MainMenuCanvas)obj).RpcSelect();
	}

	/// <summary>
	/// Client-side dispatch for RpcNext, guarded the same way.
	/// </summary>
	protected static void InvokeRpcRpcNext(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcNext called on server.");
			return;
		}
		((MainMenuCanvas)obj).RpcNext();
	}

	/// <summary>
	/// Client-side dispatch for RpcPrevious, guarded the same way.
	/// </summary>
	protected static void InvokeRpcRpcPrevious(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcPrevious called on server.");
			return;
		}
		((MainMenuCanvas)obj).RpcPrevious();
	}

	/// <summary>
	/// Client-side dispatch for RpcBack, guarded the same way.
	/// </summary>
	protected static void InvokeRpcRpcBack(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcBack called on server.");
			return;
		}
		((MainMenuCanvas)obj).RpcBack();
	}

	/// <summary>
	/// Maps each kRpc hash to its Invoke method so incoming RPC messages reach the right handler.
	/// C# runs static field initializers before this body, so the kRpc values below are already
	/// set.
	/// </summary>
	static MainMenuCanvas()
	{
		NetworkBehaviour.RegisterRpcDelegate(typeof(MainMenuCanvas), kRpcRpcSelect, new NetworkBehaviour.CmdDelegate(MainMenuCanvas.InvokeRpcRpcSelect));
		NetworkBehaviour.RegisterRpcDelegate(typeof(MainMenuCanvas), kRpcRpcNext, new NetworkBehaviour.CmdDelegate(MainMenuCanvas.InvokeRpcRpcNext));
		NetworkBehaviour.RegisterRpcDelegate(typeof(MainMenuCanvas), kRpcRpcPrevious, new NetworkBehaviour.CmdDelegate(MainMenuCanvas.InvokeRpcRpcPrevious));
		NetworkBehaviour.RegisterRpcDelegate(typeof(MainMenuCanvas), kRpcRpcBack, new NetworkBehaviour.CmdDelegate(MainMenuCanvas.InvokeRpcRpcBack));
		NetworkCRC.RegisterBehaviour("MainMenuCanvas", 0);
	}

	/// <summary>
	/// These ids must match between the CallRpc writers and the registered delegates; changing one
	/// on its own breaks the dispatch.
	/// </summary>
	static int kRpcRpcSelect = 1423029281;
	static int kRpcRpcNext = 1618980000;
	static int kRpcRpcPrevious = -914801503;
	static int kRpcRpcBack = 161381803;
}
