// Builds the arena scene the arena track design loads: a square floor, the ArenaController with a
// wall rail, a base and its start checkpoint for each base type, the obstacles and the outer walls,
// a kill zone below, and the track generator that lays the walls along the selected base's rail.
using UnityEngine;

public static class ArenaScene
{
	/// <summary>
	/// Picked: a 500 by 500 floor, the rails a ring of 8 nodes of radius 45. The game respawns a car 5
	/// beside the leading one, and in Battle the AI cars chase their rivals far off the ring (most
	/// within 250 of the centre), so the floor reaches well past where the leader mostly is.
	/// </summary>
	const float SIZE = 500, RAIL_RADIUS = 45;
	const int RAIL_NODES = 8;

	public static void Build()
	{
		GameObject prefabs = Make.Prefabs("Arena Prefabs");

		GameObject level = Make.Root("Level Root");
		Peltatia.LevelManager manager = Make.Add<Peltatia.LevelManager>(level);
		manager.isArena = true;
		Make.Child(level, "Pickups");

		GameObject floor = Make.Child(level, "Floor");
		floor.layer = (int)Constants.PhysicsLayers.GroundPlane;
		BoxCollider floorBox = Make.Add<BoxCollider>(floor);
		floorBox.size = new Vector3(SIZE, 1, SIZE);
		floorBox.center = new Vector3(0, -0.5f, 0);
		manager.trackCollider = floorBox;

		// Cars that leave the floor fall into this.
		Pickups.KillZone(level, 20);

		GameObject arenaObject = Make.Child(level, "Arena");
		ArenaController arena = Make.Add<ArenaController>(arenaObject);
		manager.arenaController = arena;
		int baseCount = System.Enum.GetValues(typeof(ArenaController.BaseType)).Length;
		arena.wallRails = new Rail[baseCount];
		arena.bases = new ArenaController.BaseReference[baseCount];
		for (int i = 0; i < baseCount; i++)
		{
			ArenaController.BaseType type = (ArenaController.BaseType)i;
			arena.wallRails[i] = Ring(arenaObject, type + " Rail");
			GameObject b = Make.Child(arenaObject, type + " Base");
			Start(b);
			arena.bases[i] = new ArenaController.BaseReference { type = type, gameObject = b };
		}
		manager.trackRail = arena.wallRails[0];
		// The train base runs a block to and fro; the circle base closes in on the cars.
		GameObject train = WorldModes.Box(arena.bases[(int)ArenaController.BaseType.Train].gameObject, "Train", new Vector3(0, 1, 35), new Vector3(4, 2, 12));
		Make.Add<TrainOscillation>(train).directionAndMagnitude = new Vector3(35, 0, 0);
		CircleChasingWallShrink circle = Make.Add<CircleChasingWallShrink>(arena.bases[(int)ArenaController.BaseType.Circle].gameObject);
		circle.colliderObject = Make.Mesh(circle.gameObject, "Circle").gameObject;
		circle.particleSystems = new ParticleSystem[0];
		circle.startRadius = RAIL_RADIUS;

		// One object for each obstacle type but None.
		GameObject obstacles = Make.Child(arenaObject, "Obstacles");
		System.Array types = System.Enum.GetValues(typeof(ArenaController.ObstacleType));
		arena.obstacles = new ArenaController.ObstacleReference[types.Length - 1];
		for (int i = 1; i < types.Length; i++)
		{
			ArenaController.ObstacleType type = (ArenaController.ObstacleType)types.GetValue(i);
			GameObject o = Make.Child(obstacles, type.ToString());
			arena.obstacles[i - 1] = new ArenaController.ObstacleReference { type = type, gameObject = o };
		}
		for (int i = 0; i < 5; i++)
		{
			GameObject cube = WorldModes.Box(arena.obstacles[0].gameObject, "Cube" + i, new Vector3(-30 + i * 15, 1, -25), new Vector3(4, 2, 4));
			Make.Add<TrainOscillation>(cube).directionAndMagnitude = Vector3.up;
			cube.GetComponent<TrainOscillation>().startTimeOffsetPercentage = i / 5f;
		}
		Make.Add<TrainOscillation>(WorldModes.Box(arena.obstacles[1].gameObject, "Mesh", new Vector3(0, 1, -25), new Vector3(60, 2, 2))).directionAndMagnitude = Vector3.up;
		for (int i = 0; i < 4; i++)
		{
			WorldModes.Box(arena.obstacles[2].gameObject, "Cube" + i, new Vector3(i % 2 == 0 ? -40 : 40, 2, i < 2 ? -40 : 40), new Vector3(8, 4, 8));
		}
		WorldModes.Box(arena.obstacles[3].gameObject, "Cube", new Vector3(0, 2, 0), new Vector3(8, 4, 8));
		WorldModes.Spinner(arena.obstacles[4].gameObject, "Beam", 30);

		// The outer walls, on while the track walls row gives them a likelihood.
		arena.walls = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			Vector3 side = Quaternion.Euler(0, 90 * i, 0) * Vector3.forward * (SIZE / 2);
			Vector3 size = i % 2 == 0 ? new Vector3(SIZE, 4, 1) : new Vector3(1, 4, SIZE);
			arena.walls[i] = WorldModes.Box(arenaObject, "Wall" + i, side + Vector3.up * 2, size);
			arena.walls[i].layer = (int)Constants.PhysicsLayers.Wall;
		}

		GameObject walls = Make.Child(level, "Walls");
		Make.Add<MeshFilter>(walls);
		Make.Add<MeshRenderer>(walls);
		Make.Add<MeshCollider>(walls);
		TrackGenerator generator = Make.Add<TrackGenerator>(walls);
		generator.arenaController = arena;
		generator.trackMat = Make.Material();
		generator.trackEdgeMaterial = Make.Material();
		generator.wallPrefab = Make.Mesh(prefabs, "Wall", true).gameObject;
		generator.buildingPrefabs = new GameObject[0];

		Make.Add<CheckpointManager>(Make.Child(level, "Checkpoints"));
		Cameras.Fixed(level);
	}

	/// <summary>
	/// A looped ring rail around the centre (the track scene's too, until its generator lays the
	/// circuit).
	/// </summary>
	public static Rail Ring(GameObject parent, string name)
	{
		GameObject railObject = Make.Child(parent, name);
		Rail rail = Make.Add<Rail>(railObject);
		for (int i = 0; i < RAIL_NODES; i++)
		{
			GameObject node = Make.Child(railObject, "Node" + i);
			node.transform.localPosition = Quaternion.Euler(0, 360f / RAIL_NODES * i, 0) * Vector3.forward * RAIL_RADIUS;
			RailNode n = Make.Add<RailNode>(node);
			n.controlPointA = Make.Child(node, "ControlPointA");
			n.controlPointB = Make.Child(node, "ControlPointB");
		}
		return rail;
	}

	/// <summary>
	/// The base's start: a checkpoint with a grid slot for each player, facing the centre (the track
	/// scene's checkpoint prefab too, whose slots its generator places).
	/// </summary>
	public static Checkpoint Start(GameObject b)
	{
		GameObject checkpoint = Make.Child(b, "Checkpoint");
		Checkpoint c = Make.Add<Checkpoint>(checkpoint);
		GameObject grid = Make.Child(checkpoint, "SingleFile");
		for (int i = 0; i < 4; i++)
		{
			GameObject slot = Make.Child(grid, "Slot" + i);
			slot.transform.localPosition = Quaternion.Euler(0, 90 * i, 0) * Vector3.back * 20;
			slot.transform.localRotation = Quaternion.Euler(0, 90 * i, 0);
		}
		c.singleFileSpawnLocationsParent = grid.transform;
		return c;
	}
}
