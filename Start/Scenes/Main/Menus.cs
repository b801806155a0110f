// Builds the front-end canvases: the main menu, the breadcrumbs, the screen sequence, the customise
// (XMB) screen, settings, credits, dialogs and the other menu helpers.
using UnityEngine;
using UnityEngine.UI;

public static class Menus
{
	public static void Build(GameObject root, GameObject prefabs, GameController controller, GameObject playerJoin)
	{
		// Through Canvases.Canvas, so the main menu gets the CanvasZoomer that is read back a few
		// lines below.
		Canvas menuCanvas = Canvases.Canvas(root, "MainMenuCanvas");
		GameObject menu = menuCanvas.gameObject;
		MainMenuCanvas main = Make.Add<MainMenuCanvas>(menu);
		main.mainMenuCanvas = menuCanvas;
		main.mainZoomer = menu.GetComponent<CanvasZoomer>();
		main.itemsGroup = Make.Add<CanvasGroup>(Make.UiChild(menu, "ItemsGroup"));
		main.itemsPivot = Make.UiChild(main.itemsGroup.gameObject, "Items").GetComponent<RectTransform>();
		main.smallerLogo = Make.Image(menu, "SmallerLogo");
		main.rightArrow = Make.Add<MenuButtonPulse>(Make.UiChild(menu, "RightArrow"));
		main.leftArrow = Make.Add<MenuButtonPulse>(Make.UiChild(menu, "LeftArrow"));
		main.warningText = Make.UiChild(menu, "WarningText");
		main.animCurve = Make.Linear();
		main.playerJoinCanvas = playerJoin;
		// An empty array, not null: there are no warning messages.
		main.warningMessages = new LocalizedTerm[0];
		main.warningDialogTitle = Make.Term("Warning");
		main.warningDialogOkButton = Make.Term("OK");
		main.warningDialogGoBackButton = Make.Term("Go Back");
		GameObject item = Make.UiChild(prefabs, "MainMenuItem");
		Make.Text(item, "Text");
		Make.Add<MainMenuItemMousePassThru>(item);
		main.itemPrefab = item;

		Canvas settingsCanvas = Canvases.Canvas(root, "SettingsCanvas");
		// The Canvas component is disabled but its object stays active, since the settings canvas
		// is not made to start off.
		settingsCanvas.enabled = false;
		SettingsUI settings = Make.Add<SettingsUI>(settingsCanvas.gameObject);
		settings.pivot = Make.UiChild(settingsCanvas.gameObject, "Pivot").GetComponent<RectTransform>();
		settings.loading = Make.Term("Loading");
		main.settingsUI = settings;

		// Started off: its zoomer starts closed and deactivates the object when it closes, unlike
		// the settings canvas above.
		Canvas credits = Canvases.Canvas(root, "CreditsCanvas", true);
		credits.enabled = false;
		CreditsCanvas c = Make.Add<CreditsCanvas>(credits.gameObject);
		c.container = Make.UiChild(credits.gameObject, "Container").GetComponent<RectTransform>();
		c.pivot = Make.UiChild(c.container.gameObject, "Pivot").GetComponent<RectTransform>();
		main.creditsCanvas = credits;
		// The name roll starts when the canvas is first shown (it is off until opened).
		Credits roll = Make.Add<Credits>(Make.UiChild(c.pivot.gameObject, "Credits"));
		roll.txtRole = Make.Text(roll.gameObject, "Role");
		// One credit entry, with one role and one name.
		roll.credits = new Credits.Credit[] { new Credits.Credit { role = "Role", names = new string[] { "Name" } } };
		// Worked through: the space is Letter Space, and i = 0 gives Letter A up to i = 25 for
		// Letter Z, one blank letter per capital.
		roll.space = Letter(prefabs, "Space");
		roll.letters = new GameObject[26];
		for (int i = 0; i < roll.letters.Length; i++)
		{
			roll.letters[i] = Letter(prefabs, ((char)('A' + i)).ToString());
		}
		// CreditsCanvas sets no instance of its own: found now, while its canvas is still on.
		_ = UnitySingleton<CreditsCanvas>.available;

		// The breadcrumbs, screen sequence and customise screen are built after the main menu;
		// only the sequence is handed back, to newMenuSequence.
		BreadCrumbs(root, prefabs);
		main.newMenuSequence = Screens.Build(root, prefabs);
		Xmb.Build(root, prefabs);

		GameObject dialogs = Make.UiChild(root, "ScreenManager");
		Make.CanvasOn(dialogs);
		ScreenManager screens = Make.Add<ScreenManager>(dialogs);
		GameObject dialog = Make.UiChild(prefabs, "DialogScreen");
		// The dialog prefab nests Title, Message and ButtonArea inside a Dialog child;
		// ScreenManager receives only the prefab.
		GameObject box = Make.UiChild(dialog, "Dialog");
		Make.Text(box, "Title");
		Make.Text(box, "Message");
		Make.UiChild(box, "ButtonArea");
		screens.prefab = dialog;

		Canvas input = Make.CanvasOn(Make.UiChild(root, "PCInputDialog"));
		PCInputDialog pc = Make.Add<PCInputDialog>(input.gameObject);
		pc.title = Make.Text(input.gameObject, "Title");
		// The input field's placeholder and text component are both its own children.
		pc.text = Make.Add<InputField>(Make.UiChild(input.gameObject, "Input"));
		pc.text.placeholder = Make.Text(pc.text.gameObject, "Placeholder");
		pc.text.textComponent = Make.Text(pc.text.gameObject, "Text");
		pc.cancelButton = Make.Add<Button>(Make.UiChild(input.gameObject, "Cancel"));
		pc.nameCanvas = input;

		Canvas voting = Make.CanvasOn(Make.UiChild(root, "VotingCanvas"));
		// Disabled from the start; Voting.Build runs only after the canvas's own fields are set
		// and receives the same prefabs root.
		voting.enabled = false;
		VotingCanvas v = Make.Add<VotingCanvas>(voting.gameObject);
		v.itemParent = Make.UiChild(voting.gameObject, "Items").GetComponent<RectTransform>();
		v.txtDescription = Make.Text(voting.gameObject, "Description");
		v.txtCountdown = Make.Text(voting.gameObject, "Countdown");
		v.refreshText = Make.Term("Refresh");
		Voting.Build(v, prefabs);

		Canvas twitch = Make.CanvasOn(Make.UiChild(root, "TwitchCanvas"));
		TwitchCanvas t = Make.Add<TwitchCanvas>(twitch.gameObject);
		t.topLeft = Make.UiChild(twitch.gameObject, "TopLeft").GetComponent<RectTransform>();
		t.topRight = Make.UiChild(twitch.gameObject, "TopRight").GetComponent<RectTransform>();
		t.bottomLeft = Make.UiChild(twitch.gameObject, "BottomLeft").GetComponent<RectTransform>();
		t.bottomRight = Make.UiChild(twitch.gameObject, "BottomRight").GetComponent<RectTransform>();
		// The list pivot is the same transform as the top left corner.
		t.listPivot = t.topLeft;
		GameObject line = Make.UiChild(prefabs, "TwitchLine");
		Make.Text(line, "Text");
		t.linePrefab = line;
		// FindObjectOfType with true also finds an inactive TwitchReader; if there is none it
		// returns null and the assignment throws.
		Object.FindObjectOfType<TwitchReader>(true).twitchCanvas = t;
	}

	/// <summary>A blank letter of the credits; its child marks where the next letter starts.</summary>
	static GameObject Letter(GameObject prefabs, string name)
	{
		// Letters are plain GameObjects with a SpriteRenderer, not UI children.
		GameObject letter = Make.Child(prefabs, "Letter " + name);
		Make.Add<SpriteRenderer>(letter).sprite = Make.Sprite();
		// The Next child sits one unit to the right, so each letter is one unit wide.
		Make.Child(letter, "Next").transform.localPosition = Vector3.right;
		return letter;
	}

	static void BreadCrumbs(GameObject root, GameObject prefabs)
	{
		Canvas canvas = Make.CanvasOn(Make.UiChild(root, "BreadCrumbs"));
		ManyScreensBreadCrumbs crumbs = Make.Add<ManyScreensBreadCrumbs>(canvas.gameObject);
		crumbs.crumbsParent = Make.UiChild(canvas.gameObject, "Crumbs").GetComponent<RectTransform>();
		// The crumbs parent lays out its crumbs in a row.
		Make.Add<HorizontalLayoutGroup>(crumbs.crumbsParent.gameObject);
		crumbs.instructions = Make.Text(canvas.gameObject, "Instructions");
		crumbs.information = Make.Text(canvas.gameObject, "Information");
		crumbs.startText = Make.Text(canvas.gameObject, "StartText");
		crumbs.pressToStart = Make.Term("Press To Start");
		crumbs.pressToReadyUp = Make.Term("Press To Ready Up");
		crumbs.customize = Make.Term("Customize");
		crumbs.changeEverything = Make.Term("Change Everything");
		crumbs.focusColor = Color.white;
		crumbs.unFocusColor = Color.grey;
		// An empty array, not null.
		crumbs.objectsToRemoveInCustomGame = new GameObject[0];

		GameObject crumb = Make.UiChild(prefabs, "Crumb");
		// Title and SubTitle each hold a text child named Text.
		Make.Text(Make.UiChild(crumb, "Title"), "Text");
		Make.Text(Make.UiChild(crumb, "SubTitle"), "Text");
		Make.Add<BreadCrumbMousePassThru>(crumb);
		crumbs.crumb = crumb;
		GameObject seperator = Make.UiChild(prefabs, "Seperator");
		Make.Add<Image>(seperator);
		crumbs.seperator = seperator;
	}
}
