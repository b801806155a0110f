// Builds the main gameplay scene: the game's managers and singletons, the modifier table, the camera,
// the canvases and the player spawner. Roots are made in the order their Awake and Start need.
using UnityEngine;
using UnityEngine.EventSystems;

public static class MainScene
{
	public static void Build()
	{
		// Every prefab made below is parented under this object.
		GameObject prefabs = Make.Prefabs("Prefabs");

		GameObject globals = Make.Root("Globals");
		GlobalsSingleton g = Make.Add<GlobalsSingleton>(globals);
		// Four player colours, in the order red, blue, green, yellow, sharing one material.
		g.playerColours = new Color[] { Color.red, Color.blue, Color.green, Color.yellow };
		g.playerMaterials = new Material[] { Make.Material() };
		g.shrinkPopCurve = Make.Linear();
		g.alwaysOnTopCanvas = Make.Canvas("Always On Top Canvas");

		Make.Add<SceneLoader>(Make.Root("SceneLoader"));
		Make.Add<Settings>(Make.Root("Settings"));
		// The EventSystem with its StandaloneInputModule gives the canvases their UI input.
		GameObject events = Make.Root("EventSystem");
		Make.Add<EventSystem>(events);
		Make.Add<StandaloneInputModule>(events);

		GameController controller = Make.Add<GameController>(Make.Root("GameController"));
		controller.roundText = Make.Term("Round");
		controller.playerColourText = Make.Term("Player Colour");
		// An empty array, not null.
		controller.networkedObjects = new GameObject[0];
		// The default preset is a child of the controller and is flagged IsDefault.
		controller.defaultPreset = Make.Add<GamePreset>(Make.Child(controller.gameObject, "Default Preset"));
		controller.defaultPreset.name = Make.Term("Default");
		controller.defaultPreset.IsDefault = true;

		// The table must be built before Managers runs, because Pickups.Build finds its Favourite
		// Pickup row with GameObject.Find and would get null otherwise.
		GameModifierTable table = ModifierTable.Build(Make.Root("GameModifierTable"));
		WorldModes.Tron(prefabs, table);

		// Canvases.Build gets the table too, and the camera prefabs come after both.
		Managers(prefabs, controller);
		Canvases.Build(prefabs, controller, table);
		Cameras.Build(prefabs);

		GameObject spawner = Make.Root("PlayerPrefabSpawner");
		// The car prefab is built last and handed to the spawner as its ball prefab.
		Make.Add<PlayerPrefabSpawner>(spawner).ballPrefab = CarPrefab.Build(prefabs);
	}

	static void Managers(GameObject prefabs, GameController controller)
	{
		GameObject audioObject = Make.Root("AudioManager");
		AudioManager audio = Make.Add<AudioManager>(audioObject);
		GameObject sources = Make.Child(audioObject, "ControllerSources");
		audio.controllerSources = new AudioSource[4];
		for (int i = 0; i < audio.controllerSources.Length; i++)
		{
			Make.Add<AudioSource>(Make.Child(sources, "ControllerSource" + i));
		}
		audio.gameSoundsAudioSource = Make.Add<AudioSource>(Make.Child(audioObject, "GameSounds"));
		audio.interfaceAudioSource = Make.Add<AudioSource>(Make.Child(audioObject, "InterfaceSounds"));
		// The one-shot prefab's CustomAudioOneShot is given the AudioSource on the same object.
		GameObject oneShot = Make.Child(prefabs, "CustomAudioOneShot");
		Make.Add<CustomAudioOneShot>(oneShot).audioSource = Make.Add<AudioSource>(oneShot);
		audio.customOneShotPrefab = oneShot;
		// Each track is an IntroloopAudio that Track makes in memory.
		audio.titleScreenTracks = new IntroloopAudio[] { Track("Title") };
		audio.gameTracks = new IntroloopAudio[] { Track("Game") };
		audio.roundVictoryTracks = Make.Clips("Round Victory");
		audio.matchVictoryTracks = Make.Clips("Match Victory");
		audio.startBeep1 = Make.Clip("Start Beep 1");
		audio.startBeep2 = Make.Clip("Start Beep 2");
		audio.startBeep3 = Make.Clip("Start Beep 3");
		audio.endBeepSlow = Make.Clip("End Beep Slow");
		audio.endBeepFast = Make.Clip("End Beep Fast");
		audio.UpLevel = Make.Clip("Up Level");
		audio.DownLevel = Make.Clip("Down Level");
		audio.MenuMove = Make.Clip("Menu Move");
		audio.SelectClip = Make.Clip("Select");
		audio.BackClip = Make.Clip("Back");
		audio.StartClip = Make.Clip("Start");
		audio.joinClip = Make.Clip("Join");
		audio.leaveClip = Make.Clip("Leave");
		// WorldModes.Audio runs after all the clips above are set.
		WorldModes.Audio(audio);

		Make.Add<MenuSoundHooks>(Make.Root("MenuSoundHooks"));
		Make.Add<Keyboard>(Make.Root("Keyboard"));
		Make.Add<RigidbodyFreezer>(Make.Root("RigidbodyFreezer"));
		Make.Add<StatisticManager>(Make.Root("StatisticManager"));
		Make.Add<ScoreController>(Make.Root("ScoreController"));
		Make.Add<CameraController>(Make.Root("CameraController")).chasecamCameraPrefab = Cameras.CameraPrefab(prefabs, "Chase Camera");
		Make.Add<Peltatia.Cleaner>(Make.Root("Cleaner"));
		Make.Add<CatchupController>(Make.Root("CatchupController")).catchUpCurve = Make.Linear(1, 0);
		// ExplosionUtil must exist before Pickups.Build, which sets its default effect prefab; the
		// PickupManager root is made inline in that call.
		ExplosionUtil explosions = Make.Add<ExplosionUtil>(Make.Root("ExplosionUtil"));
		explosions.defaultDamageFalloff = Make.Linear(1, 0);
		explosions.defaultForceFalloff = Make.Linear(1, 0);
		Pickups.Build(prefabs, explosions, Make.Add<Peltatia.PickupManager>(Make.Root("PickupManager")));
		Make.Add<Peltatia.CoinManager>(Make.Root("CoinManager")).coin = WorldModes.Coin(prefabs);
		WorldModes.Skyjunk(prefabs);
		Make.Add<Peltatia.RespawnManager>(Make.Root("RespawnManager"));
		Make.Add<SavePreset>(Make.Root("SavePreset"));
		// Three general tips, each with only its text set.
		Make.Add<GameTips>(Make.Root("GameTips")).genaralTips = new TipAndImage[] { new TipAndImage { tip = "Tip 1" }, new TipAndImage { tip = "Tip 2" }, new TipAndImage { tip = "Tip 3" } };
		Make.Add<TwitchReader>(Make.Root("TwitchReader"));
		Make.Add<MessageInterpreter>(Make.Root("MessageInterpreter"));
		// Camera tracking is set up last, after every manager root exists.
		Cameras.Tracking();
	}

	static IntroloopAudio Track(string name)
	{
		// CreateInstance makes the object in memory only, and its name is also the clip name
		// passed to Make.Clip.
		IntroloopAudio track = ScriptableObject.CreateInstance<IntroloopAudio>();
		track.name = name;
		track.audioClip = Make.Clip(name);
		return track;
	}
}
