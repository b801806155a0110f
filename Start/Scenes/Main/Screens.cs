// Builds the menu screen sequence the main menu opens (style, game mode, track, camera, then the
// vehicle ready-up screen), each screen with its item prefab, and the data the screens list.
using UnityEngine;
using UnityEngine.UI;

public static class Screens
{
	/// <summary>The ready-up screen, which the customise screen goes on to.</summary>
	public static VehicleSelectCanvas VehicleSelect;

	public static ManyScreensCanvas Build(GameObject root, GameObject prefabs)
	{
		StyleSelectScreen style = Screen<StyleSelectScreen, MSItemStyle>(root, prefabs, "Style");
		NewGameModesCanvas mode = Screen<NewGameModesCanvas, MSItemGameMode>(root, prefabs, "Game Mode");
		MutatorsCanvas mutators = Screen<MutatorsCanvas, MSItemMutator>(root, prefabs, "Mutators");
		Mutators(mutators.gameObject, prefabs, -1);
		// Its next-screen item goes on by itself; its groups say which mutators exclude each other.
		mutators.selectGoesToNextScreen = false;
		mutators.allItemsMutuallyExclusive = false;
		TrackSelectCanvas track = Screen<TrackSelectCanvas, MSItemTrack>(root, prefabs, "Track");
		CameraTypeCanvas camera = Screen<CameraTypeCanvas, MSItemCameraType>(root, prefabs, "Camera");
		VehicleSelectCanvas vehicle = Screen<VehicleSelectCanvas, MSItemMutator>(root, prefabs, "Vehicle");
		// The ready-up screen goes on by itself; its items are the handicaps.
		vehicle.selectGoesToNextScreen = false;
		vehicle.allItemsMutuallyExclusive = false;
		style.nextScreen = mode;
		mode.nextScreen = mutators;
		mutators.nextScreen = track;
		track.nextScreen = camera;
		camera.nextScreen = vehicle;

		// One settings panel per player, each with its handicap mutators.
		vehicle.settings = new PerPlayerVehicleSetting[4];
		for (int i = 0; i < vehicle.settings.Length; i++)
		{
			vehicle.settings[i] = VehicleSetting(vehicle.gameObject, prefabs, i);
		}
		vehicle.perPlayerVehicleSettingsDuringOtherMenus = new PerPlayerVehicleSetting[0];
		VehicleSelect = vehicle;
		return style;
	}

	static S Screen<S, I>(GameObject root, GameObject prefabs, string name) where S : ManyScreensCanvas where I : ManyScreenItem
	{
		Canvas canvas = Canvases.Canvas(root, name + " Screen");
		S screen = Make.Add<S>(canvas.gameObject);
		screen.title = Make.Term(name);
		screen.unfocusedTitle = Make.Term(name);
		screen.instructions = Make.Term(name);
		Make.Add<VerticalLayoutGroup>(Make.UiChild(canvas.gameObject, "Items"));

		GameObject item = Make.UiChild(prefabs, name + " Item");
		Make.Add<Image>(item).sprite = Make.Sprite();
		Make.Text(item, "Text");
		I i = Make.Add<I>(item);
		if (i is MSItemMutator mutator)
		{
			mutator.selectedOutline = Make.Image(item, "SelectedOutline");
			mutator.focusBlur = Make.Image(item, "FocusBlur");
			mutator.leftGrouping = Make.Image(item, "LeftGrouping");
			mutator.rightGrouping = Make.Image(item, "RightGrouping");
			mutator.leftGroupingSquare = Make.Image(item, "LeftGroupingSquare");
			mutator.rightGroupingSquare = Make.Image(item, "RightGroupingSquare");
			mutator.circle = mutator.square = Make.Sprite();
		}
		screen.itemPrefab = item;

		GameObject next = Make.UiChild(prefabs, name + " Next Item");
		Make.Add<Image>(next).sprite = Make.Sprite();
		Make.Text(next, "Text");
		Make.Add<MSItemNextScreen>(next).focusImage = Make.Image(next, "Focus");
		screen.nextScreenItemPrefab = next;
		return screen;
	}

	static PerPlayerVehicleSetting VehicleSetting(GameObject screen, GameObject prefabs, int player)
	{
		GameObject box = Make.UiChild(screen, "Player" + (player + 1));
		PerPlayerVehicleSetting s = Make.Add<PerPlayerVehicleSetting>(box);
		s.playerNumber = player;
		s.createPreviewCamera = false;
		s.icon = Make.Image(box, "Icon");
		s.focusImage = Make.Image(box, "Focus");
		s.background = Make.Image(box, "Background");
		s.name = Make.Text(box, "Name");
		s.value = Make.Text(box, "Value");
		s.upArrow = Make.Image(box, "UpArrow");
		s.downArrow = Make.Image(box, "DownArrow");
		s.leftArrow = Make.Image(box, "LeftArrow");
		s.rightArrow = Make.Image(box, "RightArrow");
		s.lockIcon = Make.Image(box, "Lock");

		Mutators(box, prefabs, player).layout = Make.UiChild(box, "Layout").GetComponent<RectTransform>();
		return s;
	}

	/// <summary>The mutator list of the game (player -1) or a player's handicaps.</summary>
	static MutatorsUI Mutators(GameObject parent, GameObject prefabs, int player)
	{
		GameObject list = Make.UiChild(parent, player < 0 ? "Mutators" : "Handicaps");
		MutatorsUI mutators = Make.Add<MutatorsUI>(list);
		mutators.playerNumber = player;
		mutators.groupTitlesParent = Make.UiChild(list, "GroupTitles").GetComponent<RectTransform>();
		mutators.groupLine = Make.UiChild(prefabs, "GroupLine");
		Make.Text(mutators.groupText = Make.UiChild(prefabs, "GroupText"), "Text");
		return mutators;
	}
}
