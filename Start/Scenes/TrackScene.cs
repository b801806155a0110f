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
		generator.wallPrefab = Make.Mesh(prefabs, "Wall", true).gameObject;
		generator.startingLinePrefab = Make.Mesh(prefabs, "StartingLine", true).gameObject;
		generator.startingLinePrefab.AddComponent<StartingLine>();
		generator.minimapPrefab = Make.Mesh(prefabs, "Minimap").gameObject;
		generator.xrayEdgePrefab = Make.Mesh(prefabs, "TrackEdgeXray").gameObject;
		WorldModes.Track(prefabs, level, generator, manager);
		Pickups.Track(level, generator);

		// The terrain around the road: the Terraformer's grid (its own size, 100) spread 4 apart
		// over -200 to 200, 10 below the road and 2 up for each unit of its height; the generator
		// places the buildings (blank 10 by 20 by 10 boxes) on it from a zone over the same square.
		GameObject terrain = Make.Mesh(level, "Terrain", true).gameObject;
		terrain.layer = (int)Constants.PhysicsLayers.GroundPlane;
		terrain.transform.localPosition = new Vector3(-200, -10, -200);
		terrain.transform.localScale = new Vector3(4, 2, 4);
		Terraformer terraformer = Make.Add<Terraformer>(terrain);
		terraformer.rail = manager.trackRail;
		terraformer.shape = Make.Linear();
		generator.buildingZone = Make.Add<BoxCollider>(Make.Child(level, "Building Zone"));
		generator.buildingZone.isTrigger = true;
		generator.buildingZone.center = new Vector3(0, -20, 0);
		generator.buildingZone.size = new Vector3(400, 0, 400);
		GameObject building = WorldModes.Box(prefabs, "Building", Vector3.zero, new Vector3(10, 20, 10));
		building.GetComponent<BoxCollider>().center = new Vector3(0, 10, 0);
		generator.buildingPrefabs = new GameObject[] { building };

		// A checkpoint holds a grid slot for each player.
		generator.checkpointPrefab = ArenaScene.Start(prefabs);

		Make.Add<CheckpointManager>(Make.Child(level, "Checkpoints"));
		Cameras.Fixed(level);
	}
}
