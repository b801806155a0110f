// Registers the scene builders in build order: the build index of a scene is its place in this list.
using UnityEngine;

public static class Scenes
{
	public const string Boot = "Boot";
	public const string Logo = "Logo";
	public const string Online = "Online";
	public const string MainGameplay = "MainGameplay";
	public const string Track = "Track";
	public const string Arena = "Arena";

	/// <summary>
	/// Boot comes first (it starts the game). LevelManager loads build index 3 as the main gameplay
	/// scene, so the logo scene that SkipLogoAndLoadGame names and the scene holding Online (which
	/// loads the scene after it) sit at 1 and 2. The track scenes the track-design rows name follow.
	/// </summary>
	public static void Register()
	{
		Layers();
		EngineHost.RegisterScene(Boot, BootScene.Build);
		EngineHost.RegisterScene(Logo, LogoScene.Build);
		EngineHost.RegisterScene(Online, OnlineScene.Build);
		EngineHost.RegisterScene(MainGameplay, MainScene.Build);
		EngineHost.RegisterScene(Track, TrackScene.Build);
		EngineHost.RegisterScene(Arena, ArenaScene.Build);
	}

	/// <summary>
	/// The project's layer names: the layers Constants.PhysicsLayers numbers, and the minimap
	/// indicator layer the cameras leave out, on the first free user layer.
	/// </summary>
	static void Layers()
	{
		bool[] used = new bool[32];
		foreach (Constants.PhysicsLayers layer in System.Enum.GetValues(typeof(Constants.PhysicsLayers)))
		{
			EngineHost.SetLayerName((int)layer, layer.ToString());
			used[(int)layer] = true;
		}
		for (int i = 8; i < used.Length; i++)
		{
			if (!used[i])
			{
				EngineHost.SetLayerName(i, "MiniMapIndicator");
				break;
			}
		}
	}
}
