// Builds the car prefab that PlayerPrefabSpawner instantiates for each player, from the vehicle
// components with the children and references they look up.
using UnityEngine;
using UnityEngine.UI;

public static class CarPrefab
{
	public static GameObject Build(GameObject prefabs)
	{
		GameObject car = Make.Child(prefabs, "Car");
		// The body sits on the VehicleBody physics layer, and each wheel below on VehicleWheels.
		car.layer = (int)Constants.PhysicsLayers.VehicleBody;
		Rigidbody rigidbody = Make.Add<Rigidbody>(car);
		rigidbody.isKinematic = true;
		rigidbody.mass = 2000;
		// The pivot sits on the ground (the grid and respawns place it at the ground plus
		// VehicleBodyController.wheelOffset, about 0 for wheel size 1), so the body rests above it.
		BoxCollider box = Make.Add<BoxCollider>(car);
		// Worked through: a size of 2 by 1 by 4 with its centre 0.5 up spans x -1 to 1, y 0 to 1
		// and z -2 to 2 around the pivot.
		box.size = new Vector3(2, 1, 4);
		box.center = new Vector3(0, 0.5f, 0);

		PlayerObj player = Make.Add<PlayerObj>(car);
		VehicleController vehicle = Make.Add<VehicleController>(car);
		vehicle.collisionDamageConst = 1;
		VehicleBodyController bodies = Make.Add<VehicleBodyController>(car);
		Make.Add<CollisionBooster>(car);
		VariableBounce bounce = Make.Add<VariableBounce>(car);
		Make.Add<VehicleInputAI>(car);
		Make.Add<ObjectClearerRadius>(car);
		Make.Add<HornController>(car).fadeOut = Make.Linear(1, 0);
		Make.Add<TronController>(car);
		DraftingController drafting = Make.Add<DraftingController>(car);
		TrailerSpawner trailers = Make.Add<TrailerSpawner>(car);
		SpeedModeController speedMode = Make.Add<SpeedModeController>(car);
		Make.Add<SkidmarkController>(car);
		Make.Add<CrownController>(car);
		Make.Add<ScoreProjectionHandler>(car);
		// One PowerupController per button, matching the Square, Circle and Triangle powerup rows
		// of the modifier table.
		Make.Add<PowerupController>(car).buttonAssignment = PowerUpAssignment.Square;
		Make.Add<PowerupController>(car).buttonAssignment = PowerUpAssignment.Circle;
		Make.Add<PowerupController>(car).buttonAssignment = PowerUpAssignment.Triangle;
		player.audioSource = Make.Add<AudioSource>(car);

		// Body, with its anchors.
		GameObject bodyObject = Make.Child(car, "Body");
		VehicleBody body = Make.Add<VehicleBody>(bodyObject);
		// Only the front anchor is placed, 3 ahead of the pivot and past the collider's front at
		// 2; the other anchors sit at the body's origin.
		body.anchorFont = Pickups.At(bodyObject, "AnchorFront", new Vector3(0, 0, 3));
		body.anchorBack = Make.Child(bodyObject, "AnchorBack").transform;
		body.anchorTop = Make.Child(bodyObject, "AnchorTop").transform;
		body.anchorCenter = Make.Child(bodyObject, "AnchorCenter").transform;
		body.anchorBonnet = Make.Child(bodyObject, "AnchorBonnet").transform;
		body.anchorBoot = Make.Child(bodyObject, "AnchorBoot").transform;
		body.anchorFloor = Make.Child(bodyObject, "AnchorFloor").transform;
		body.anchorCrown = Make.Child(bodyObject, "AnchorCrown").transform;
		MeshRenderer paint = Make.Add<MeshRenderer>(bodyObject);
		paint.sharedMaterial = Make.Material();
		body.renderers.emissiveRenderer = new Renderer[] { paint };
		// An empty array, not null, for the base renderers.
		body.renderers.baseRenderer = new Renderer[0];
		// A body for each body type: the first (MuscleCar) is this one, the others blank copies of it, off.
		PlayerModifierCarBody.Type[] types = (PlayerModifierCarBody.Type[])System.Enum.GetValues(typeof(PlayerModifierCarBody.Type));
		bodies.bodies = new VehicleBodyController.VehicleBodyMap[types.Length];
		for (int i = 0; i < types.Length; i++)
		{
			VehicleBody typeBody = i == 0 ? body : Object.Instantiate(body, car.transform);
			typeBody.name = types[i].ToString();
			typeBody.gameObject.SetActive(i == 0);
			bodies.bodies[i] = new VehicleBodyController.VehicleBodyMap { type = types[i], body = typeBody };
		}
		bodies.baseTrailMaterial = Make.Material();
		// The current body is set by field name to the first body, the one left active.
		Make.Set(bodies, "_current", body);
		player.vehicleBodies = bodies;

		// A hat of every type under the crown anchor; the first is the current one.
		GameObject hatsObject = Make.Child(body.anchorCrown.gameObject, "Hats");
		// The hats sit under the first body's crown anchor.
		HatController hats = Make.Add<HatController>(hatsObject);
		// One hat per Hat.Type value; entry i gets the type cast from i and a child named after
		// it.
		Hat[] hatList = new Hat[System.Enum.GetValues(typeof(Hat.Type)).Length];
		for (int i = 0; i < hatList.Length; i++)
		{
			hatList[i] = Make.Add<Hat>(Make.Child(hatsObject, ((Hat.Type)i).ToString()));
			hatList[i].type = (Hat.Type)i;
		}
		Make.Set(hats, "_hatList", hatList);
		// The first hat is set as current by field name.
		Make.Set(hats, "_currentHat", hatList[0]);
		player.hats = hats;

		// Wheels.
		vehicle.wheels.frontLeft = Wheel(car, "WheelFrontLeft", -1, 1.5f);
		// The wheels sit at x -1 and 1 and at z 1.5 and -1.5, inside the collider's length of -2
		// to 2.
		vehicle.wheels.frontRight = Wheel(car, "WheelFrontRight", 1, 1.5f);
		vehicle.wheels.backLeft = Wheel(car, "WheelBackLeft", -1, -1.5f);
		vehicle.wheels.backRight = Wheel(car, "WheelBackRight", 1, -1.5f);

		// Effects and the things shown on death.
		car.GetComponent<EffectStack>().speed.effect = Make.Part<ParticleSystem>(car, "SpeedEffect");
		bounce.ImpactCurve = Make.Linear();
		bounce.CollisionParticles = Make.Part<ParticleSystem>(car, "CollisionParticles");
		bounce.inAirParticles = Make.Part<ParticleSystem>(car, "InAirParticles");
		// An empty array, not null.
		drafting.effects = new ParticleSystem[0];
		vehicle.flashCurve = Make.Linear();
		vehicle.deathVisuals = Make.Child(car, "DeathVisuals");
		vehicle.deathLineVisuals = Make.Child(car, "DeathLineVisuals");
		// The death wheel is a prefab with its own Rigidbody under prefabs, not a child of the
		// car.
		GameObject deathWheel = Make.Child(prefabs, "DeathWheel");
		Make.Add<Rigidbody>(deathWheel);
		vehicle.deathWheelPrefab = deathWheel;
		DeathEffect death = Make.Add<DeathEffect>(car);
		death.DeathCubeEffect = Particles(car, "DeathCubes");
		death.subDeathCubeEffect = Particles(car, "SubDeathCubes");
		vehicle.deathEffect = death;
		vehicle.deathExplosion = Pickups.Blast();
		speedMode.indicator = Make.Child(car, "SpeedModeIndicator");
		speedMode.explosion = new ExplosionOption(1, 0, 0);
		// The tow point sits 2.5 behind the pivot, past the collider's back face at -2.
		trailers.towPoint = Pickups.At(car, "TowPoint", new Vector3(0, 0, -2.5f));
		trailers.trailerPrefab = Pickups.Trailer(prefabs);

		// The minimap marker.
		GameObject marker = Make.Child(car, "MiniMapIndicator");
		// The project must define a layer named MiniMapIndicator; NameToLayer returns -1
		// otherwise, which is not a valid layer.
		marker.layer = LayerMask.NameToLayer("MiniMapIndicator");
		player.miniMapIndicator = Make.Add<MeshRenderer>(marker);
		player.miniMapIndicator.sharedMaterial = Make.Material();

		player.draftingController = drafting;
		// These three add more parts to the finished car last; Cameras.Car also receives the
		// PlayerObj whose fields are set above.
		CarSounds.Build(car);
		WorldModes.Car(car);
		Cameras.Car(car, player);
		return car;
	}

	/// <summary>
	/// Places a wheel child at the pivot's height with a WheelCollider and returns its transform
	/// for the vehicle's wheel slots.
	/// </summary>
	static Transform Wheel(GameObject car, string name, float x, float z)
	{
		GameObject wheel = Make.Child(car, name);
		wheel.layer = (int)Constants.PhysicsLayers.VehicleWheels;
		wheel.transform.localPosition = new Vector3(x, 0, z);
		Make.Add<WheelCollider>(wheel);
		return wheel.transform;
	}

	static ParticleSystem Particles(GameObject parent, string name)
	{
		ParticleSystem p = Make.Part<ParticleSystem>(parent, name);
		// Adds a ParticleSystemRenderer only when Make.Part left the particle object without a
		// Renderer.
		if (p.GetComponent<Renderer>() == null)
		{
			Make.Add<ParticleSystemRenderer>(p.gameObject);
		}
		return p;
	}
}
