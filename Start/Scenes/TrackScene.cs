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
		WorldModes.Track(prefabs, level, generator, manager);
		Pickups.Track(level, generator);

		// The terrain around the road: the Terraformer's grid (its own size, 100) spread 4 apart
		// over -200 to 200, 10 below the road and 2 up for each unit of its height; the generator
		// places the buildings (blank 10 by 20 by 10 boxes) on it from a zone over the same square.
		GameObject terrain = Make.Child(level, "Terrain");
		terrain.layer = (int)Constants.PhysicsLayers.GroundPlane;
		terrain.transform.localPosition = new Vector3(-200, -10, -200);
		terrain.transform.localScale = new Vector3(4, 2, 4);
		Make.Add<MeshFilter>(terrain);
		Make.Add<MeshRenderer>(terrain).sharedMaterial = Make.Material();
		Make.Add<MeshCollider>(terrain);
		Terraformer terraformer = Make.Add<Terraformer>(terrain);
		terraformer.rail = manager.trackRail;
		terraformer.shape = Make.Linear();
		generator.buildingZone = Make.Add<BoxCollider>(Make.Child(level, "Building Zone"));
		generator.buildingZone.isTrigger = true;
		generator.buildingZone.center = new Vector3(0, -20, 0);
		generator.buildingZone.size = new Vector3(400, 0, 400);
		GameObject building = WorldModes.Box(prefabs, "Building", Vector3.zero, new Vector3(10, 20, 10), true);
		building.GetComponent<BoxCollider>().center = new Vector3(0, 10, 0);
		generator.buildingPrefabs = new GameObject[] { building };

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
