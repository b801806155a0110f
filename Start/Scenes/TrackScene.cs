// Builds the track scene the track-design row loads: a level with its LevelManager, the rail of nodes
// that TrackGenerator lays a random circuit on, the generator with its prefabs, and the checkpoints.
using UnityEngine;

public static class TrackScene
{
	public static void Build()
	{
		GameObject prefabs = Make.Prefabs("Track Prefabs");

		GameObject level = Make.Root("Level Root");
		Peltatia.LevelManager manager = Make.Add<Peltatia.LevelManager>(level);
		Make.Child(level, "Pickups");

		manager.trackRail = ArenaScene.Ring(level, "Rail");

		GameObject track = Make.Child(level, "Track");
		track.layer = (int)Constants.PhysicsLayers.GroundPlane;
		Make.Add<MeshFilter>(track);
		Make.Add<MeshRenderer>(track);
		manager.trackCollider = Make.Add<MeshCollider>(track);
		TrackGenerator generator = Make.Add<TrackGenerator>(track);
		generator.isRandom = true;
		generator.trackMat = Make.Material();
		generator.trackEdgeMaterial = Make.Material();
		generator.wallPrefab = MeshPrefab(prefabs, "Wall", true);
		generator.startingLinePrefab = MeshPrefab(prefabs, "StartingLine", true);
		generator.startingLinePrefab.AddComponent<StartingLine>();
		generator.minimapPrefab = MeshPrefab(prefabs, "Minimap", false);
		generator.xrayEdgePrefab = MeshPrefab(prefabs, "TrackEdgeXray", false);
		generator.buildingPrefabs = new GameObject[0];
		WorldModes.Track(prefabs, level, generator, manager);
		Pickups.Track(level, generator);

		// A checkpoint holds a grid slot for each player.
		generator.checkpointPrefab = ArenaScene.Start(prefabs);

		Make.Add<CheckpointManager>(Make.Child(level, "Checkpoints"));
		Cameras.Fixed(level);
	}

	static GameObject MeshPrefab(GameObject prefabs, string name, bool collider)
	{
		GameObject g = Make.Child(prefabs, name);
		Make.Add<MeshFilter>(g);
		Make.Add<MeshRenderer>(g).sharedMaterial = Make.Material();
		if (collider)
		{
			Make.Add<MeshCollider>(g);
		}
		return g;
	}
}
