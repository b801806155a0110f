// Builds the customise screen (XMBRow), which lays out a column per table row and category, and the
// summary canvas beside it.
using UnityEngine;
using UnityEngine.UI;

public static class Xmb
{
	public static void Build(GameObject root, GameObject prefabs)
	{
		// The customise canvas starts disabled, so it stays hidden until something turns it on.
		Canvas canvas = Canvases.Canvas(root, "XMB", true);
		canvas.enabled = false;
		GameObject x = canvas.gameObject;
		XMBRow row = Make.Add<XMBRow>(x);

		// Everything the row moves as one hangs under Pivot. VerticalContents nests inside
		// VerticalContentsContainer, and the horizontal contents sit beside that container.
		row.pivot = Rect(x, "Pivot");
		row.tabsPivot = Rect(x, "Tabs");
		row.currentTabPivot = Rect(x, "CurrentTab");
		row.verticalContentsContainer = Rect(row.pivot.gameObject, "VerticalContentsContainer");
		row.verticalContents = Rect(row.verticalContentsContainer.gameObject, "VerticalContents");
		row.horiztonalContents = Rect(row.pivot.gameObject, "HorizontalContents");
		row.horitzontalSubContents = Rect(row.pivot.gameObject, "HorizontalSubContents");
		row.additionalHorizontal = Rect(row.pivot.gameObject, "AdditionalHorizontal");
		// Each arrow and bumper prompt is a MenuButtonPulse on its own child of the canvas.
		row.upArrow = Pulse(x, "UpArrow");
		row.downArrow = Pulse(x, "DownArrow");
		row.leftArrow = Pulse(x, "LeftArrow");
		row.rightArrow = Pulse(x, "RightArrow");
		row.l1 = Pulse(x, "L1");
		row.r1 = Pulse(x, "R1");
		row.groupsPivot = Make.Add<HorizontalLayoutGroup>(Make.UiChild(x, "Groups"));
		row.groupsPivotLeft = Make.Add<HorizontalLayoutGroup>(Make.UiChild(x, "GroupsLeft"));
		row.currentGroupImage = Make.Image(x, "CurrentGroupImage");
		row.currentGroupText = Make.Text(x, "CurrentGroupText");
		row.deeperText = Make.Text(x, "DeeperText");
		row.descriptionText = Make.Text(x, "Description");
		// The description object also carries a ModifierVideoAndImage that outputs to that same
		// text.
		Make.Add<ModifierVideoAndImage>(row.descriptionText.gameObject).outputText = row.descriptionText;
		row.goDeeperImage = Make.Image(x, "GoDeeper");
		row.goDeeperFocus = Make.Image(x, "GoDeeperFocus");
		// The icon and its highlight are one sprite, and the button animation is that single
		// frame.
		row.goDeeperIcon = row.goDeeperIconHighlight = Make.Sprite();
		row.goDeeperButtonAnimation = new Sprite[] { row.goDeeperIcon };
		row.perPlayerButton = Make.UiChild(x, "PerPlayerButton");
		row.blackBehindVideo = Make.UiChild(x, "BlackBehindVideo");
		row.customVisual = Make.Add<MultiplePlayerSelect>(Make.UiChild(x, "CustomVisual"));
		row.customVisual.circle = Make.Sprite();
		row.sliderBarTransform = Rect(x, "SliderBar");
		row.sliderBar = Make.Add<Image>(row.sliderBarTransform.gameObject);
		row.sliderDisplay = Make.UiChild(x, "SliderDisplay");
		// The display's RectTransform is read from the object UiChild made, the same way Rect does
		// it.
		row.sliderDisplayTransform = row.sliderDisplay.GetComponent<RectTransform>();
		row.sliderDisplayText = Make.Text(row.sliderDisplay, "Text");
		row.sliderLineImage = Make.Image(x, "SliderLine");
		row.sliderLineTransform = row.sliderLineImage.rectTransform;
		// A chained assignment: all six sprite fields hold one and the same sprite.
		row.emptyImage = row.customImage = row.randomImage = row.sliderIcon = row.lockedIcon = row.playerColourIcon = Make.Sprite();
		// Empty, not null.
		row.allImagesRandomIHateDorveren = new Sprite[0];
		row.warningMessages = new LocalizedTerm[] { Make.Term("Warning Customize") };
		row.warningSliderMessages = new LocalizedTerm[] { Make.Term("Warning Slider") };
		row.warningDialogTitle = Make.Term("Warning");
		row.warningDialogOkButton = Make.Term("OK");
		row.warningDialogGoBackButton = Make.Term("Go Back");
		row.randomPerRound = Make.Term("Random Per Round");
		row.randomPerMatch = Make.Term("Random Per Match");
		// The descriptions reuse the same terms as the labels above them.
		row.randomPerMatchDescription = Make.Term("Random Per Match");
		row.randomPerRoundDescription = Make.Term("Random Per Round");
		row.randomPerMatchDescriptionPreset = Make.Term("Random Per Match");
		row.randomPerRoundDescriptionPreset = Make.Term("Random Per Round");
		row.goDeeper = Make.Term("More Options");
		row.goDeeperMessage = Make.Term("More Options");
		row.goBack = Make.Term("Less Options");
		row.goBackMessage = Make.Term("Less Options");
		row.vehicleSelectScreen = Screens.VehicleSelect;
		// Both caches start as empty lists.
		row.cachedObjs = new System.Collections.Generic.List<GameObject>();
		row.cachedSliderObjs = new System.Collections.Generic.List<GameObject>();

		// A category or row entry: an icon and its name, faded as a group.
		GameObject category = Make.UiChild(prefabs, "XMBCategory");
		Make.Add<CanvasGroup>(category);
		Make.Text(category, "Text");
		Make.Image(category, "Icon");
		row.categoryPrefab = category;

		// An option: icon, lock, focus glows and the per-player ring.
		GameObject option = Make.UiChild(prefabs, "XMBOption");
		// Each option is a Button with its own MultiplePlayerSelect ring sprite.
		Make.Add<Button>(option);
		Make.Add<MultiplePlayerSelect>(option).circle = Make.Sprite();
		Make.Image(option, "Icon");
		Make.Image(option, "Locked");
		Make.Image(option, "FocusGlow");
		Make.Image(option, "FocusGlowBack");
		Make.Text(option, "Name");
		row.modifierPrefab = option;

		GameObject tab = Make.UiChild(prefabs, "XMBGroupTab");
		// The icon image nests one level deeper, under the tab's Image child.
		Make.Image(Make.UiChild(tab, "Image"), "Icon");
		row.groupTabPrefab = tab;

		// The summary has its own canvas under root, not under the XMB canvas, and it also starts
		// disabled.
		Canvas summary = Make.CanvasOn(Make.UiChild(root, "Summary"));
		summary.enabled = false;
		GamePresetSummary s = Make.Add<GamePresetSummary>(summary.gameObject);
		s.pivot = Make.UiChild(summary.gameObject, "Pivot").transform;
		// The row keeps both the summary component and its canvas.
		row.summary = s;
		row.theSummaryCanvas = summary;
	}

	static RectTransform Rect(GameObject parent, string name)
	{
		// Relies on UiChild giving the child a RectTransform; GetComponent returns null otherwise.
		return Make.UiChild(parent, name).GetComponent<RectTransform>();
	}

	static MenuButtonPulse Pulse(GameObject parent, string name)
	{
		return Make.Add<MenuButtonPulse>(Make.UiChild(parent, name));
	}
}
