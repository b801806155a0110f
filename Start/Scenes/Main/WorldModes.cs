// Builds the objects of the world modes the modifier rows switch on: the coin, the coin and
// controller clips, sky junk, the Tron block, the track pads and obstacles, the chasing wall and the
// car's pad listener. Blank placeholder art throughout; values the code implies none for are picked
// (see README).
using UnityEngine;

public static class WorldModes
{
	/// <summary>
	/// The pads TrackGenerator lays: tag, the effect stack it acts on and the value it adds.
	/// Picked: boost and slow scale top speed, slippy and grippy scale grip, wiggly adds steering
	/// noise, score counts pad points.
	/// </summary>
	static readonly (string tag, EffectStackType effect, float value)[] Pads =
	{
		("SpeedBoostPad", EffectStackType.Speed, 1.5f),
		("SlowDownPad", EffectStackType.Speed, 0.5f),
		("SlipperyPad", EffectStackType.Grip, 0.25f),
		("GrippyPad", EffectStackType.Grip, 2f),
		("WigglyPad", EffectStackType.Handling, 0.5f),
		("ScorePad", EffectStackType.Score, 1f),
	};

	/// <summary>A coin: trigger, spinning model and the ring of the players who took it.</summary>
	public static GameObject Coin(GameObject prefabs)
	{
		GameObject coin = Make.Child(prefabs, "Coin");
		Coin c = Make.Add<Coin>(coin);
		SphereCollider trigger = Make.Add<SphereCollider>(coin);
		trigger.isTrigger = true;
		trigger.radius = 5;
		c.coinModel = Make.Mesh(coin, "Model").transform;
		c.coinModel.localPosition = Vector3.up;
		MultiplePlayerSelect ring = Make.Add<MultiplePlayerSelect>(Make.UiChild(coin, "Players"));
		ring.isCoin = true;
		ring.circle = Make.Sprite();
		ring.pivot = Make.UiChild(ring.gameObject, "Pivot").GetComponent<RectTransform>();
		return coin;
	}

	/// <summary>The clips the coins and the scoreboard's bonus stamps play.</summary>
	public static void Audio(AudioManager audio)
	{
		audio.coinPositiveClips = new AudioClip[] { Make.Clip("Coin 1"), Make.Clip("Coin 2") };
		audio.controllerPositiveClips = Make.Clips("Controller Positive");
		audio.controllerNegativeClips = Make.Clips("Controller Negative");
	}

	/// <summary>Sky junk: falling boxes that the cleaner removes.</summary>
	public static void Skyjunk(GameObject prefabs)
	{
		Make.Add<SkyjunkController>(Make.Root("SkyjunkController")).junkPrefabs = new GameObject[] { Junk(prefabs, "Junk") };
	}

	/// <summary>A piece of sky junk: a falling box, cleared away after a while.</summary>
	public static GameObject Junk(GameObject prefabs, string name)
	{
		GameObject junk = Box(prefabs, name, Vector3.zero, Vector3.one * 2);
		Make.Add<Rigidbody>(junk);
		Make.Add<Clean>(junk).enableTimedDestruction = true;
		return junk;
	}

	/// <summary>The block the Tron rows lay behind a car, on options that name none.</summary>
	public static void Tron(GameObject prefabs, GameModifierTable table)
	{
		GameObject block = Box(prefabs, "TronBlock", Vector3.up * 0.5f, Vector3.one);
		foreach (PlayerModifierTronModeObjectType option in table.GetComponentsInChildren<PlayerModifierTronModeObjectType>(true))
		{
			if (option.prefabToUse == null)
			{
				option.prefabToUse = block;
			}
		}
	}

	/// <summary>The car's pad listener, one tag per pad; the score stack counts up from 0.</summary>
	public static void Car(GameObject car)
	{
		BoostPadListener listener = Make.Add<BoostPadListener>(car);
		listener.tags = new BoostPadListener.PadTag[Pads.Length];
		for (int i = 0; i < Pads.Length; i++)
		{
			listener.tags[i] = new BoostPadListener.PadTag { tag = Pads[i].tag, effect = Pads[i].effect, value = Pads[i].value };
		}
		// The back anchor, where the Tron blocks are laid, sits behind each body.
		foreach (VehicleBody body in car.GetComponentsInChildren<VehicleBody>(true))
		{
			body.anchorBack.localPosition = new Vector3(0, 0, -3);
		}
		EffectStack effects = car.GetComponent<EffectStack>();
		effects.score.mode = Stacker.Mode.Max;
		effects.score.baseValue = 0;
	}

	/// <summary>The track's pads and obstacles, and the chasing wall that the death line row moves.</summary>
	public static void Track(GameObject prefabs, GameObject level, TrackGenerator generator, Peltatia.LevelManager manager)
	{
		GameObject[] pads = new GameObject[Pads.Length];
		for (int i = 0; i < Pads.Length; i++)
		{
			GameObject pad = Make.Mesh(prefabs, Pads[i].tag, true).gameObject;
			pad.layer = (int)Constants.PhysicsLayers.TrackAreaOfEffect;
			pad.tag = Pads[i].tag;
			pad.GetComponent<MeshCollider>().isTrigger = true;
			pads[i] = pad;
		}
		generator.speedBoostPadPrefab = pads[0];
		generator.slowDownPadPrefab = pads[1];
		generator.slipperyPadPrefab = pads[2];
		generator.grippyPadPrefab = pads[3];
		generator.wigglyPadPrefab = pads[4];
		generator.scorePadPrefab = pads[5];

		generator.obstacleRampPrefab = Ramp(prefabs);
		generator.obstacleMinePrefab = Mine(prefabs);
		generator.obstacleBollardPrefab = Box(prefabs, "Bollard", Vector3.up, new Vector3(1, 2, 1));
		generator.obstacleSpikePrefab = Spike(prefabs);
		generator.obstacleSpinnerPrefab = Spinner(prefabs, "Spinner", 12);

		GameObject wall = Make.Child(level, "Chasing Wall");
		Make.Add<RailFollowingChasingWall>(wall);
		Make.Add<Peltatia.DeathLineDistance>(wall);
		Make.Mesh(wall, "Visual");
		manager.chasingWall = wall.transform;
	}

	/// <summary>
	/// A ramp the cars drive up and off: a solid slope on the ground layer (a wedge's back and sides would catch a car at its
	/// top), rising 0.5 over 8, under 4°, which a car climbs at speed (a steeper one stalls it).
	/// </summary>
	static GameObject Ramp(GameObject prefabs)
	{
		GameObject ramp = Make.Child(prefabs, "Ramp");
		ramp.layer = (int)Constants.PhysicsLayers.GroundPlane;
		Mesh mesh = new Mesh();
		mesh.vertices = new Vector3[]
		{
			new Vector3(-3, 0, -4), new Vector3(3, 0, -4), new Vector3(-3, 0.5f, 4), new Vector3(3, 0.5f, 4),
		};
		mesh.triangles = new int[] { 0, 2, 1, 1, 2, 3 };
		mesh.RecalculateBounds();
		Make.Add<MeshFilter>(ramp).sharedMesh = mesh;
		Make.Add<MeshRenderer>(ramp).sharedMaterial = Make.Material();
		MeshCollider collider = Make.Add<MeshCollider>(ramp);
		collider.sharedMesh = mesh;
		return ramp;
	}

	/// <summary>A land mine that goes off when a car touches it; it hits every layer.</summary>
	public static GameObject Mine(GameObject prefabs)
	{
		GameObject mine = Make.Child(prefabs, "Mine");
		SphereCollider trigger = Make.Add<SphereCollider>(mine);
		trigger.isTrigger = true;
		trigger.radius = 2;
		LandMine m = Make.Add<LandMine>(mine);
		m.groundingLayers = 1 << (int)Constants.PhysicsLayers.GroundPlane;
		m.explosion = Pickups.Blast();
		Make.Set(m, "_graphics", Make.Mesh(mine, "Graphics"));
		return mine;
	}

	/// <summary>A spike that rises out of the ground on its cycle.</summary>
	static GameObject Spike(GameObject prefabs)
	{
		GameObject spike = Make.Child(prefabs, "Spike");
		Spike s = Make.Add<Spike>(spike);
		s.spike = Make.Child(spike, "Spike").transform;
		Box(s.spike.gameObject, "Point", Vector3.up * 1.5f, new Vector3(1, 3, 1));
		s.warningEffect = Make.Child(spike, "Warning").transform;
		s.warningEffectCurve = Make.Linear();
		s.attackCurve = Make.Linear();
		s.resetCurve = Make.Linear(1, 0);
		return spike;
	}

	/// <summary>A beam turning about its centre.</summary>
	public static GameObject Spinner(GameObject parent, string name, float length)
	{
		GameObject spinner = Make.Child(parent, name);
		Make.Add<Spinner>(spinner).RotationPerSecond = new Vector3(0, 90, 0);
		Box(spinner, "Beam", Vector3.up * 0.5f, new Vector3(length, 1, 1));
		return spinner;
	}

	/// <summary>A solid box with blank art.</summary>
	public static GameObject Box(GameObject parent, string name, Vector3 position, Vector3 size)
	{
		GameObject box = Make.Mesh(parent, name).gameObject;
		box.transform.localPosition = position;
		Make.Add<BoxCollider>(box).size = size;
		return box;
	}
}
