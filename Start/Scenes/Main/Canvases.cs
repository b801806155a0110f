// Builds the main scene's UI: the "Canvases" root (the code finds "Canvases/PlayerJoinCanvas" by
// path) holding the menus, the status bar, the in-game canvases and the data objects they read.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class Canvases
{
	/// <summary>
	/// Order matters: PlayerJoin must assign controller.playerMenuControl before
	/// ControllerImages.Build reads it, and the join object must exist before Menus.Build is handed
	/// it.
	/// </summary>
	public static void Build(GameObject prefabs, GameController controller, GameModifierTable table)
	{
		GameObject root = Make.Root("Canvases", true);

		ButtonImages buttons = Make.Add<ButtonImages>(Make.Child(root, "ButtonImages"));
		// missingSprite gets a made sprite rather than being left null.
		buttons.missingSprite = Make.Sprite();

		// Must stay before the ControllerImages.Build call below, which is handed
		// controller.playerMenuControl; PlayerJoin is what assigns that field.
		GameObject join = PlayerJoin(root, controller);
		ControllerImages.Build(buttons, controller.playerMenuControl);
		StatusBarCanvas(root, prefabs);
		Menus.Build(root, prefabs, controller, join);
		// InGame's tutorial screen looks up the table's powerup rows, so the table passed in must
		// already hold them.
		InGame(root, prefabs, controller, table);
		// Data reads the modifier table's camera category and track designs and writes into
		// controller.defaultPreset, so both must exist before Build is called.
		Data(root, controller, table);
	}

	/// <summary>
	/// A canvas child with a CanvasZoomer. Unless it starts off, its object stays active when it
	/// closes: the code fills a canvas (finding components in it) right after asking it to open.
	/// </summary>
	public static Canvas Canvas(GameObject parent, string name, bool startOff = false)
	{
		// Unlike the plain canvases made with Make.CanvasOn elsewhere in this file, this one gets
		// a CanvasZoomer; callers that need the zoomer read it back with GetComponent, as
		// Menus.Build does for the main menu.
		Canvas c = Make.CanvasOn(Make.UiChild(parent, name));
		CanvasZoomer z = Make.Add<CanvasZoomer>(c.gameObject);
		// Worked through: Canvas(root, "CreditsCanvas", true) sets both flags true; every other
		// call here and in Menus leaves both false.
		z.startOff = startOff;
		z.disableGameObject = startOff;
		// An empty array, not null, so the zoomer has nothing to exclude.
		z.exclude = new RectTransform[0];
		return c;
	}

	static GameObject PlayerJoin(GameObject root, GameController controller)
	{
		// A plain canvas without a CanvasZoomer, named so that the path Canvases/PlayerJoinCanvas
		// finds it.
		Canvas canvas = Make.CanvasOn(Make.UiChild(root, "PlayerJoinCanvas"));
		PlayerMenuControl control = Make.Add<PlayerMenuControl>(canvas.gameObject);
		control.animationPop = Make.Linear(0, 0);
		// Four indicator slots, one per player; slot i is named for player i + 1, so index 0 is
		// Player1 and index 3 is Player4.
		control.playerIndicators = new PlayerMenuControl.ControllerIndicator[4];
		for (int i = 0; i < control.playerIndicators.Length; i++)
		{
			GameObject slot = Make.UiChild(canvas.gameObject, "Player" + (i + 1));
			control.playerIndicators[i] = new PlayerMenuControl.ControllerIndicator { image = Make.Image(slot, "Controller"), outline = Make.Image(slot, "Outline") };
		}
		// An empty array, not null.
		control.groups = new CanvasGroup[0];
		// Build passes this control straight on to ControllerImages.Build, so it must be set
		// before that call.
		controller.playerMenuControl = control;
		// The GameObject, not the canvas, is returned: Menus.Build stores it in
		// MainMenuCanvas.playerJoinCanvas.
		return canvas.gameObject;
	}

	static void StatusBarCanvas(GameObject root, GameObject prefabs)
	{
		// Built through Canvas, so the status bar has a CanvasZoomer and starts on.
		Canvas canvas = Canvas(root, "StatusBar");
		StatusBar bar = Make.Add<StatusBar>(canvas.gameObject);
		bar.pivot = Make.UiChild(canvas.gameObject, "Pivot").GetComponent<RectTransform>();
		bar.holdText = Make.Term("Hold");
		bar.readyUp = Make.Term("Ready Up");
		bar.continueText = Make.Term("Continue");
		bar.startGame = Make.Term("Start Game");
		bar.resume = Make.Term("Resume");
		bar.reset = Make.Term("Reset");
		bar.perPlayer = Make.Term("Per Player");
		bar.slider = Make.Term("Slider");
		bar.setHandicaps = Make.Term("Set Handicaps");
		bar.setPlayer1Settings = Make.Term("Set Player 1 Settings");
		bar.toggleDetailedView = Make.Term("Detailed View");
		bar.untoggleDetailedView = Make.Term("Simple View");

		// The button is built under prefabs, outside the canvas, and given to the bar only as
		// buttonPrefab at the end.
		GameObject button = Make.UiChild(prefabs, "StatusBarButton");
		StatusBarButton b = Make.Add<StatusBarButton>(button);
		b.imageIcon = Make.Image(button, "Icon");
		b.imageIconHeld = Make.Image(button, "IconHeld");
		GameObject titles = Make.UiChild(button, "Titles");
		// The Titles object serves both as the title pivot and as the parent of the two title
		// texts.
		b.rectTitlePivot = titles.GetComponent<RectTransform>();
		b.textTitle = Make.Text(titles, "Title");
		b.textSubtitle = Make.Text(titles, "Subtitle");
		// A ContentSizeFitter on Titles lets that object resize to fit its Title and Subtitle
		// texts.
		Make.Add<ContentSizeFitter>(titles);
		bar.buttonPrefab = button;
	}

	static void InGame(GameObject root, GameObject prefabs, GameController controller, GameModifierTable table)
	{
		// Shown over the track while the menus are up.
		Canvas black = Make.CanvasOn(Make.UiChild(root, "BlackCanvas"));
		// The full black image is the canvas's only content; the controller is given the object,
		// not the canvas.
		Make.Image(black.gameObject, "Black").color = Color.black;
		black.gameObject.SetActive(false);
		controller.blackCanvas = black.gameObject;

		GameObject pause = Make.UiChild(root, "PauseMenu");
		// Inactive from the start; the controller keeps only its RectTransform.
		pause.SetActive(false);
		controller.pauseMenu = pause.GetComponent<RectTransform>();

		// Countdown: 3, 2, 1 and the Go at index 0.
		Canvas countdown = Make.CanvasOn(Make.UiChild(root, "Countdown"));
		// Four slots: index 0 is Go and indexes 1 to 3 are the numbers.
		controller.countdownObjects = new CountdownObject[4];
		for (int i = 0; i < controller.countdownObjects.Length; i++)
		{
			// Worked through: i = 0 makes a child named Go showing GO; i = 3 makes one named
			// Count3 showing 3.
			Text number = Make.Text(countdown.gameObject, i == 0 ? "Go" : "Count" + i, i == 0 ? "GO" : i.ToString());
			// Each CountdownObject sits on its own Text's object, so the array's order follows i.
			controller.countdownObjects[i] = Make.Add<CountdownObject>(number.gameObject);
		}

		Canvas roundEnd = Make.CanvasOn(Make.UiChild(root, "RoundEnder"));
		// RoundEnder is not public: its fields are set as the inspector would.
		Component ender = Make.Add(roundEnd.gameObject, "RoundEnder");
		// The same Text goes to the round ender and to controller.countdownText, so both write to
		// one label.
		Text countdownText = Make.Text(roundEnd.gameObject, "CountdownText");
		Make.Set(ender, "countdownText", countdownText);
		// The {0} in each term is a format slot for the number of seconds; the singular term
		// covers a count of one.
		Make.Set(ender, "secondsLeft", Make.Term("{0} Seconds Left"));
		Make.Set(ender, "secondsLeftNonPlural", Make.Term("{0} Second Left"));
		controller.countdownText = countdownText;

		Afterdeath(root, controller);
		Scoreboard(root, prefabs);
		EndMatch(root);
		Tutorials(root, table);
		CarCanvases(root, prefabs);

		Canvas loading = Make.CanvasOn(Make.UiChild(root, "LoadingCanvas"));
		// The loading canvas has no CanvasZoomer: it is a plain canvas with a brick image and a
		// message text.
		LoadingCanvas l = Make.Add<LoadingCanvas>(loading.gameObject);
		l.brick = Make.Image(loading.gameObject, "Brick");
		l.message = Make.Text(loading.gameObject, "Message");

		Canvas overlay = Make.CanvasOn(Make.UiChild(root, "StatOverlay"));
		StatOverlay stats = Make.Add<StatOverlay>(overlay.gameObject);
		stats.emphasisCurve = Make.Linear();
		// StatOverlay's canvas, panel and header are set by field name through Make.Set, the same
		// way as RoundEnder's fields.
		Make.Set(stats, "_canvas", overlay);
		Make.Set(stats, "_panel", Make.UiChild(overlay.gameObject, "Panel"));
		Make.Set(stats, "_header", Make.Text(overlay.gameObject, "Header"));
		// The row prefab sits under prefabs, with an Image on the row and a Label text child;
		// StatOverlay receives only this prefab for its rows.
		GameObject row = Make.UiChild(prefabs, "StatRow");
		Make.Add<Image>(row);
		Make.Text(row, "Label");
		stats.statRowPrefab = row;
	}

	static void Afterdeath(GameObject root, GameController controller)
	{
		// A plain canvas; the AfterdeathCanvas component gets no fields here, and the per-player
		// crosshairs are its children.
		Canvas canvas = Make.CanvasOn(Make.UiChild(root, "AfterdeathCanvas"));
		AfterdeathCanvas afterdeath = Make.Add<AfterdeathCanvas>(canvas.gameObject);
		// Four crosshairs, one per player, named from zero: Crosshair P0 to Crosshair P3, unlike
		// the join slots, which start at Player1.
		for (int i = 0; i < 4; i++)
		{
			GameObject crosshair = Make.UiChild(canvas.gameObject, "Crosshair P" + i);
			Make.Add<Image>(crosshair);
			// The AfterdeathController shares its object with the crosshair Image and all its
			// ability components; its fill image is set by field name.
			AfterdeathController c = Make.Add<AfterdeathController>(crosshair);
			Make.Set(c, "_crosshairFill", Make.Image(crosshair, "Fill"));
			c.abilityShockwave = Make.Add<AfterdeathExplosion>(crosshair);
			c.abilityMine = Make.Add<AfterdeathMine>(crosshair);
			c.abilitySkyjunk = Make.Add<AfterdeathSkyjunk>(crosshair);
			c.abilityDropPickup = Make.Add<AfterdeathDropPickup>(crosshair);
			c.abilityRemovePickup = Make.Add<AfterdeathRemovePickup>(crosshair);
			// Each sky ability field gets its own AfterdeathSkyjunk component, so four separate
			// instances of that class sit on one crosshair.
			c.abilitySkyBananas = Make.Add<AfterdeathSkyjunk>(crosshair);
			c.abilitySkyBricks = Make.Add<AfterdeathSkyjunk>(crosshair);
			c.abilitySkyRamps = Make.Add<AfterdeathSkyjunk>(crosshair);
			// Called after every ability field is filled, since it receives the finished
			// controller.
			Pickups.Afterdeath(c);
		}
		controller.afterdeathCanvas = afterdeath;
	}

	static void Scoreboard(GameObject root, GameObject prefabs)
	{
		// Through Canvas, so the scoreboard has a CanvasZoomer and starts on.
		Canvas canvas = Canvas(root, "Scoreboard");
		GenerateScoreboard s = Make.Add<GenerateScoreboard>(canvas.gameObject);
		s.holdToSkipText = Make.Term("Hold To Skip");
		s.nextRoundText = Make.Term("Next Round");
		s.endMatchText = Make.Term("End Match");
		s.roundScoresText = Make.Term("Round Scores");
		s.matchScoresText = Make.Term("Match Scores");
		s.quitMatch = Make.Term("Quit Match");
		s.winnerMustWinText = Make.Term("Winner Must Win");
		s.matchPointText = Make.Term("Match Point");
		s.tiebreakText = Make.Term("Tiebreak");
		s.statsText = Make.Term("Stats");
		s.changeSettingsText = Make.Term("Change Settings");
		s.toggleScoreboardText = Make.Term("Toggle Scoreboard");
		s.replayLevelText = Make.Term("Replay Level");
		s.tipsText = Make.Text(canvas.gameObject, "Tip");
		s.tipsImage = Make.Image(canvas.gameObject, "TipImage");
		s.background = Make.UiChild(canvas.gameObject, "Background").GetComponent<RectTransform>();
		s.table = Make.UiChild(canvas.gameObject, "Table").GetComponent<RectTransform>();
		// The parents nest in order, Buttons inside Players inside Table; each
		// GetComponent<RectTransform> relies on UiChild giving the child one.
		s.playerParent = Make.UiChild(s.table.gameObject, "Players").GetComponent<RectTransform>();
		s.buttonsRow = Make.UiChild(s.playerParent.gameObject, "Buttons").GetComponent<RectTransform>();
		s.headerBackgroundColor = Color.black;
		s.swapX = Make.Linear();
		s.swapY = Make.Linear();
		s.enterCurve = Make.Linear();
		s.enterCurveBadge = Make.Linear();
		// Three distinct sprites, one per medal slot.
		s.rankMedalSprites = new Sprite[] { Make.Sprite(), Make.Sprite(), Make.Sprite() };
		// Chained assignment: all three coin fields hold one sprite object, and the three bad-coin
		// fields below hold another.
		s.coin10 = s.coin100 = s.coin1000 = Make.Sprite();
		s.badCoin10 = s.badCoin100 = s.badCoin1000 = Make.Sprite();
		// Only the Generic points type gets a bonus and penalty sprite pair.
		s.pointsSprites = new PointTypeSprite[] { new PointTypeSprite { type = PointsType.Generic, sprites = new PointTypeSprite.PointsSpritePair { bonus = Make.Sprite(), penalty = Make.Sprite() } } };

		// A player row: its colour image, place and ordinal, the stat cells and the particles.
		GameObject player = Make.UiChild(prefabs, "ScoreboardPlayer");
		Make.Add<Image>(player);
		// Each player row has a fixed preferred height of 96 in the layout.
		Make.Add<LayoutElement>(player).preferredHeight = 96;
		// AvatarImage is added to the same object as the RawImage under Avatar.
		Make.Add<RawImage>(Make.UiChild(player, "Avatar")).gameObject.AddComponent<AvatarImage>();
		Make.Text(player, "Place");
		Make.Text(player, "Ordinal Indicator");
		Make.Add<HorizontalLayoutGroup>(Make.UiChild(player, "Stats"));
		Make.Part<ParticleSystem>(Make.UiChild(player, "ScoreboardStarExplosion"), "Particles");
		Make.Part<ParticleSystem>(Make.UiChild(player, "StarStream"), "Particles");
		s.playerPrefab = player;
		// Cell and Medal build their prefabs under prefabs, outside the canvas.
		s.statPrefab = Cell(prefabs, "ScoreboardStat");
		s.headerPrefab = Cell(prefabs, "ScoreboardHeader");
		s.stampTextPrefab = Cell(prefabs, "ScoreboardStampText");
		s.positiveMedalPrefab = Medal(prefabs, "PositiveMedal");
		s.negativeMedalPrefab = Medal(prefabs, "NegativeMedal");
		s.placeMedalPrefab = Medal(prefabs, "PlaceMedal");
		s.conditionStamp = Cell(prefabs, "ConditionStamp");
	}

	/// <summary>
	/// A prefab made of a UI child holding one text child named Text; used for the stat, header,
	/// stamp text and condition stamp prefabs.
	/// </summary>
	static GameObject Cell(GameObject prefabs, string name)
	{
		GameObject cell = Make.UiChild(prefabs, name);
		Make.Text(cell, "Text");
		return cell;
	}

	/// <summary>
	/// A prefab with an Image on its root carrying a fresh sprite, a Text child and a particle
	/// child; the three medal prefabs differ only in name.
	/// </summary>
	static GameObject Medal(GameObject prefabs, string name)
	{
		GameObject medal = Make.UiChild(prefabs, name);
		Make.Add<Image>(medal).sprite = Make.Sprite();
		Make.Text(medal, "Text");
		Make.Part<ParticleSystem>(medal, "Particles");
		return medal;
	}

	static void EndMatch(GameObject root)
	{
		// Through Canvas, so the end screen has a CanvasZoomer and starts on.
		Canvas canvas = Canvas(root, "EndMatchScreen");
		EndMatchScreen end = Make.Add<EndMatchScreen>(canvas.gameObject);
		end.mainText = Make.Text(canvas.gameObject, "Winner");
		end.mainMenuText = Make.Term("Main Menu");
		end.statsText = Make.Term("Stats");
		end.winnerGlow = Make.Image(canvas.gameObject, "WinnerGlow");
		// AvatarImage lands on the RawImage's object under Avatar, and the end screen keeps the
		// AvatarImage.
		end.avatar = Make.Add<RawImage>(Make.UiChild(canvas.gameObject, "Avatar")).gameObject.AddComponent<AvatarImage>();
		Image colour = Make.Image(canvas.gameObject, "WinnerColour");
		// The MatchPlayerColourUI sits on the WinnerColour image and colours that same image.
		Make.Add<MatchPlayerColourUI>(colour.gameObject).rendererToColour = colour;
	}

	static void Tutorials(GameObject root, GameModifierTable table)
	{
		Canvas tutorial = Canvas(root, "TutorialScreen");
		// The tutorial screen gets no fields here.
		Make.Add<TutorialScreen>(tutorial.gameObject);

		Canvas powerups = Canvas(root, "PowerupTutorialScreen");
		PowerupTutorialScreen p = Make.Add<PowerupTutorialScreen>(powerups.gameObject);
		p.text = Make.Text(powerups.gameObject, "Text");
		p.powerupText = Make.Text(powerups.gameObject, "PowerupText");
		p.buttonImageDraw = Make.Image(powerups.gameObject, "Button");
		// Chained assignments: the three shapes share one sprite in each of the three sets.
		p.square = p.circle = p.triangle = Make.Sprite();
		p.squareXbox = p.circleXbox = p.triangleXbox = Make.Sprite();
		p.squareKeyboard = p.circleKeyboard = p.triangleKeyboard = Make.Sprite();
		// GetComponentsInChildren without an argument skips inactive objects, so only active
		// powerup rows are searched. Each row is checked against all three buttons; if two rows
		// share a button, the later one found wins, and a button with no row leaves its field
		// unset.
		foreach (PlayerModifierRowPowerup row in table.GetComponentsInChildren<PlayerModifierRowPowerup>())
		{
			if (row.buttonAssignment == PowerUpAssignment.Square) p.powerupRowSquare = row;
			if (row.buttonAssignment == PowerUpAssignment.Circle) p.powerupRowCricle = row;
			if (row.buttonAssignment == PowerUpAssignment.Triangle) p.powerupRowTriangle = row;
		}
	}

	static void CarCanvases(GameObject root, GameObject prefabs)
	{
		// A plain canvas that holds the CarCanvasCreator; the car canvas itself is a prefab.
		Canvas canvas = Make.CanvasOn(Make.UiChild(root, "CarCanvases"));
		CarCanvasCreator creator = Make.Add<CarCanvasCreator>(canvas.gameObject);

		GameObject car = Make.UiChild(prefabs, "CarCanvas");
		// The car canvas prefab carries its own Canvas, separate from the CarCanvases canvas.
		Make.Add<Canvas>(car);
		CarCanvas c = Make.Add<CarCanvas>(car);
		Make.Text(car, "BigText");
		GameObject health = Make.UiChild(car, "HealthBar");
		// The health bar's CanvasGroup and RectTransform are on one object, and its four images
		// are its children.
		c.healthBar = Make.Add<CanvasGroup>(health);
		c.healthBarRect = health.GetComponent<RectTransform>();
		c.background = Make.Image(health, "Background");
		c.fullHealth = Make.Image(health, "FullHealth");
		c.deltaHealth = Make.Image(health, "DeltaHealth");
		c.currentHealth = Make.Image(health, "CurrentHealth");
		c.currentPickupImage = Make.Add<RawImage>(Make.UiChild(car, "CurrentPickup"));
		c.speedThresholdSpeedometre = Make.Image(car, "SpeedThreshold");
		c.currentSpeedSpeedometre = Make.Image(car, "CurrentSpeed");
		c.bombIndicator = Make.UiChild(car, "BombIndicator");
		// The points indicator is another prefab under prefabs, handed to the car canvas rather
		// than built inside it.
		GameObject points = Make.UiChild(prefabs, "PointsIndicator");
		Make.Text(points, "Text");
		Make.Add<Animator>(Make.UiChild(points, "Animator"));
		c.pointsIndicatorPrefab = points;
		creator.carCanvasPrefab = car;
		creator.maskerPrefab = Make.UiChild(prefabs, "Masker");
	}

	static GameStyle Style(GameObject parent, GameStyle.Style value, GamePreset preset, GameModifierCategory cameraCategory)
	{
		// The style object is named after the enum value, e.g. Race, and its menu text and
		// description both use that name as their term.
		GameStyle style = Make.Add<GameStyle>(Make.Child(parent, value.ToString()));
		style.style = value;
		style.menuText = Make.Term(value.ToString());
		style.menuDescription = Make.Term(value.ToString());
		style.menuImage = Make.Sprite();
		style.defaultPreset = preset;
		// For now the given preset is both the default and the only allowed mode;
		// ModifierTable.Modes, called later in Data, replaces both.
		style.allowedGameModes = new GamePreset[] { preset };
		// true includes inactive objects, so every camera preset of the category is allowed,
		// whether active or not.
		style.cameraPresetsAllowed.AddRange(cameraCategory.GetComponentsInChildren<CategoryPreset>(true));
		return style;
	}

	/// <summary>
	/// A track screen entry in a group of its type, selecting the track design that loads its
	/// scene; the default mode allows its type.
	/// </summary>
	static void Track(GameObject root, GameController controller, GameModifierTable table, GameStyle.TrackType type, string scene)
	{
		// Each call makes a new group named after the type plus s, e.g. Circuits for Circuit.
		GameTrackGroup group = Make.Add<GameTrackGroup>(Make.Child(root, type + "s"));
		group.trackType = type;
		GameTrack track = Make.Add<GameTrack>(Make.Child(group.gameObject, scene));
		track.title = Make.Term(scene);
		track.menuDescription = Make.Term(scene);
		track.icon = Make.Sprite();
		track.trackType = type;
		// The search includes inactive objects; the last design whose sceneName equals the scene
		// wins, and if none matches, trackDesign stays unset. The match works because
		// ModifierTable's Track Design options set sceneName from the same Scenes values.
		foreach (WorldModifierTrackDesign design in table.GetComponentsInChildren<WorldModifierTrackDesign>(true))
		{
			if (design.sceneName == scene)
			{
				track.trackDesign = design;
			}
		}
		// A flags OR: after the Circuit and Arena calls the default preset allows both types.
		controller.defaultPreset.trackTypesAllowed |= type;
	}

	/// <summary>The data objects the menus and the match read: presets, styles, trophies, mutators.</summary>
	static void Data(GameObject root, GameController controller, GameModifierTable table)
	{
		GamePresets presets = Make.Add<GamePresets>(Make.Child(root, "GamePresets"));
		// GamePresets shares the controller's default preset object, so the track types Track adds
		// to it are what each mode copies.
		presets.defaultPreset = controller.defaultPreset;
		presets.customRow = Make.Child(presets.gameObject, "Custom");

		// The styles the first screen lists, each with its own game modes and the camera
		// presets of the table's camera category.
		GameModifierCategory cameraCategory = table.transform.Find("World/Camera").GetComponent<GameModifierCategory>();
		GameStyles styles = Make.Add<GameStyles>(Make.Child(root, "GameStyles"));
		// cameraCategory comes from the table path World/Camera, which ModifierTable.Build makes;
		// Transform.Find returns null for a missing path, and GetComponent on it would throw.
		styles.cameraCategory = cameraCategory;
		// Every style gets controller.defaultPreset for now; Modes below replaces it with the
		// style's own modes.
		styles.eliminationStyle = Style(styles.gameObject, GameStyle.Style.Knockout, controller.defaultPreset, cameraCategory);
		styles.raceStyle = Style(styles.gameObject, GameStyle.Style.Race, controller.defaultPreset, cameraCategory);
		styles.timeTrialStyle = Style(styles.gameObject, GameStyle.Style.TimeTrial, controller.defaultPreset, cameraCategory);
		styles.battleStyle = Style(styles.gameObject, GameStyle.Style.Battle, controller.defaultPreset, cameraCategory);

		// The track screen's track and arena, each selecting the table's track design of its scene.
		Track(root, controller, table, GameStyle.TrackType.Circuit, Scenes.Track);
		// Both Track calls must run before ModifierTable.Modes, which copies the default preset's
		// allowed track types into each mode as it makes it.
		Track(root, controller, table, GameStyle.TrackType.Arena, Scenes.Arena);

		// After this the styles hold their own modes: one for Knockout, two (Race and Endurance)
		// for Race, and one each for TimeTrial and Battle.
		ModifierTable.Modes(presets, styles);
		// Both mutator sets build their presets into the same table categories, the plain set
		// first.
		ModifierTable.Mutators(Make.Add<GameMutators>(Make.Child(root, "GameMutators")), false);
		ModifierTable.Mutators(Make.Add<GameMutators>(Make.Child(root, "HandicapMutators")), true);
		// One entry per trophy, in enum order. Those the code awards by a count get a plain goal
		// (the mode trophies: every mode of their style); the others count no progress (-1), and
		// the code sets BlinkyApproved's, Thorough's and AllRounder's goals itself.
		Dictionary<Constants.Trophies, int> goals = new Dictionary<Constants.Trophies, int>
		{
			{ Constants.Trophies.DontChoke, 3 }, { Constants.Trophies.GoodTimes, 10 }, { Constants.Trophies.GreatTimes, 10 },
			{ Constants.Trophies.OnARoll, 3 }, { Constants.Trophies.MassMurder, 5 }, { Constants.Trophies.OuttaMyWay, 10 },
			{ Constants.Trophies.ChickenMarengo, 3 }, { Constants.Trophies.ThreeBirdsOneStone, 3 },
			{ Constants.Trophies.StayingAlive, styles.eliminationStyle.allowedGameModes.Length }, { Constants.Trophies.Schweetz, styles.raceStyle.allowedGameModes.Length },
			{ Constants.Trophies.TickTick, styles.timeTrialStyle.allowedGameModes.Length }, { Constants.Trophies.MasterBlaster, styles.battleStyle.allowedGameModes.Length },
		};
		// Worked through with the modes above: StayingAlive's goal is 1, Schweetz's 2, TickTick's
		// 1 and MasterBlaster's 1.
		TrophyDetails trophies = Make.Add<TrophyDetails>(Make.Child(root, "TrophyDetails"));
		string[] names = System.Enum.GetNames(typeof(Constants.Trophies));
		trophies.trophyDetails = new TrophyDetail[names.Length];
		// Index i stands both for the i-th name from GetNames and for the enum value cast from i;
		// a trophy with no entry in goals gets -1.
		for (int i = 0; i < names.Length; i++)
		{
			int goal;
			trophies.trophyDetails[i] = new TrophyDetail { name = names[i], description = string.Empty, requiredValue = goals.TryGetValue((Constants.Trophies)i, out goal) ? goal : -1, debugString = string.Empty, icon = Make.Sprite() };
		}
	}
}
