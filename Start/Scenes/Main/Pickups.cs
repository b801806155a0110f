// Builds what pickups, explosions, deaths, the afterdeath abilities and trailers need: a prefab of
// each pickup class with the fields its code reads, the pickup point, the default explosion effect,
// the kill zone below the track, the abilities' prefabs and the trailer with a body per model.
using UnityEngine;

public static class Pickups
{
	/// <summary>The pickup point the track generator lays out and the drop-pickup ability places.</summary>
	public static PickupPoint point;
	/// <summary>
	/// Filled by Build from the world mine prefab. MinePickup copies it into the mine pickup and
	/// Afterdeath copies it into the mine ability, so both read null if Build has not run first.
	/// </summary>
	static LandMine _mine;
	/// <summary>
	/// Made by Build and handed to the afterdeath shockwave ability by Afterdeath; it stays null
	/// until Build runs.
	/// </summary>
	static AfterdeathEffectExplosion _blast;
	/// <summary>
	/// Four junk prefabs in a fixed order: junk, banana, brick, ramp. Afterdeath reads them by
	/// index 0 to 3, one per sky-junk ability.
	/// </summary>
	static GameObject[] _junk;

	/// <summary>
	/// The explosion effect, one prefab per pickup class for the manager, and the pickup point; a
	/// point's fixed item is the rockets, the weapon the Weapons row names.
	/// </summary>
	public static void Build(GameObject prefabs, ExplosionUtil explosions, Peltatia.PickupManager manager)
	{
		// Every pickup, rocket, rail, wall and explosion prefab below is made under this one child
		// of prefabs.
		GameObject holder = Make.Child(prefabs, "Pickups");
		ParticleExposionEffect effect = Make.Add<ParticleExposionEffect>(Make.Child(holder, "Explosion"));
		effect.particles = Make.Part<ParticleSystem>(effect.gameObject, "Particles");
		effect.soundToPlay = Make.Clip("Explosion");
		// The same effect object becomes the explosion helper's default effect prefab.
		explosions.defaultEffectPrefab = effect;

		// The mine must exist before the list below is built, because MinePickup reads _mine while
		// the array initialiser runs.
		_mine = WorldModes.Mine(holder).GetComponent<LandMine>();
		// The rockets are made outside the list so that one instance is both a list entry and, at
		// the end, the pickup point's fixed item.
		PickupRockets rockets = Add<PickupRockets>(holder, "Rockets");
		rockets.rocket = Rocket<RocketController>(holder, "Rocket").gameObject;
		// This order is the order of manager.pickups and of the favourite options. Each helper
		// makes a separate child of holder, 22 pickups in all.
		IPickup[] all =
		{
			Points<PickupAddPoints>(holder, "Add Points"),
			Add<PickupAddTrailer>(holder, "Add Trailer"),
			Bomb(holder),
			BrickWall(holder),
			CowCatcher(holder),
			Add<PickupDropTrailer>(holder, "Drop Trailer"),
			Add<PickupFavourite>(holder, "Favourite"),
			Add<PickupFlash>(holder, "Flash"),
			Gun<PickupMachineGun>(holder, "Gun"),
			HomingRockets(holder),
			Gun<PickupLaser>(holder, "Laser"),
			Points<PickupLosePoints>(holder, "Lose Points"),
			MinePickup(holder),
			Nothing(holder),
			PlasmaGun(holder),
			RepairKit(holder),
			rockets,
			Shield(holder),
			Shocker(holder),
			Shockwave(holder),
			SpeedBoost(holder),
			Gun<PickupTailGun>(holder, "Tailgun"),
		};
		manager.pickups = new PickupRarity[all.Length];
		for (int i = 0; i < all.Length; i++)
		{
			// Only the pickup is set; the other PickupRarity fields keep their defaults.
			manager.pickups[i] = new PickupRarity { pickup = all[i] };
		}
		// The favourite-pickup row gets an option for each pickup but the favourite itself.
		GameObject favourites = GameObject.Find("GameModifierTable").transform.Find("Players/Powerups/Favourite Pickup").gameObject;
		foreach (IPickup pickup in all)
		{
			if (pickup is PickupFavourite)
			{
				// With 22 pickups, skipping the favourite leaves 21 options.
				continue;
			}
			// Each option is another component on the same row object, added in list order.
			PlayerModifierFavouritePowerup option = Make.Add<PlayerModifierFavouritePowerup>(favourites);
			// The option's name term comes from displayName, which Add set to the child's name,
			// such as "Add Points".
			option.info.name = Make.Term(pickup.displayName);
			option.info.icon = Make.Sprite();
			option.powerup = pickup;
		}
		manager.missingTexture = new Texture2D(1, 1);
		manager.randomTexture = new Texture2D(1, 1);
		manager.randomColor = Color.white;
		// Built last so the rockets made above can be passed as the point's fixed item.
		point = Point(prefabs, rockets);

		_blast = Make.Add<AfterdeathEffectExplosion>(Make.Child(holder, "Afterdeath Explosion"));
		Make.Part<ParticleSystem>(_blast.gameObject, "Particles");
		// Afterdeath's indexes rely on the order of this array.
		_junk = new GameObject[] { WorldModes.Junk(holder, "Junk"), WorldModes.Junk(holder, "Banana"), WorldModes.Junk(holder, "Brick"), WorldModes.Junk(holder, "Ramp") };
	}

	/// <summary>The prefabs of an afterdeath crosshair's abilities.</summary>
	public static void Afterdeath(AfterdeathController c)
	{
		// Call only after Build: _blast, _mine, point and _junk are null before it, so
		// point.gameObject or _junk[0] would throw. Each cast throws InvalidCastException if the
		// controller's ability field holds another type.
		AfterdeathExplosion shockwave = (AfterdeathExplosion)c.abilityShockwave;
		shockwave.effectPrefab = _blast;
		// A new ExplosionOption from Blast with its default radius of 10.
		shockwave.explosion = Blast();
		((AfterdeathMine)c.abilityMine).mine = _mine;
		((AfterdeathDropPickup)c.abilityDropPickup).pickupPoint = point.gameObject;
		((AfterdeathSkyjunk)c.abilitySkyjunk).junkPrefabs = new GameObject[] { _junk[0] };
		((AfterdeathSkyjunk)c.abilitySkyBananas).junkPrefabs = new GameObject[] { _junk[1] };
		((AfterdeathSkyjunk)c.abilitySkyBricks).junkPrefabs = new GameObject[] { _junk[2] };
		((AfterdeathSkyjunk)c.abilitySkyRamps).junkPrefabs = new GameObject[] { _junk[3] };
	}

	/// <summary>
	/// The pickup point prefab and a kill zone below the track for the track scene, far under the
	/// lowest road (the rail's heights reach -6 times the Track Height, at most 0.25) and the terrain.
	/// </summary>
	public static void Track(GameObject level, TrackGenerator generator)
	{
		// point is set by Build, so Build must run before Track or the generator gets null.
		generator.pickupPointPrefab = point;
		// With depth 130, the zone's centre sits at local y -130 under level, far below the road's
		// lowest point of -6 times 0.25, that is -1.5.
		KillZone(level, 130);
	}

	/// <summary>A kill zone, a wide trigger that far below the level.</summary>
	public static void KillZone(GameObject level, float depth)
	{
		GameObject zone = Make.Child(level, "KillZone");
		// The position is local to level, so the zone follows wherever level is placed.
		zone.transform.localPosition = new Vector3(0, -depth, 0);
		BoxCollider box = Make.Add<BoxCollider>(zone);
		box.isTrigger = true;
		// Ten units tall, so with depth 130 it spans local y -135 to -125, and it reaches 5000
		// units to each side in x and z.
		box.size = new Vector3(10000, 10, 10000);
		Make.Add<KillZone>(zone);
	}

	/// <summary>
	/// A trailer: its body, the joint that hitches it at its front, wheels and a tow point behind,
	/// and a body for each trailer model.
	/// </summary>
	public static GameObject Trailer(GameObject prefabs)
	{
		GameObject trailer = Make.Child(prefabs, "Trailer");
		Make.Add<Rigidbody>(trailer);
		BoxCollider box = Make.Add<BoxCollider>(trailer);
		box.size = new Vector3(2, 1, 4);
		// The box spans x -1 to 1, y 0 to 1 and z -4.5 to -0.5, so the whole body lies behind the
		// origin, where the joint hitches it.
		box.center = new Vector3(0, 0.5f, -2.5f);
		Make.Add<ConfigurableJoint>(trailer);
		TrailerController c = Make.Add<TrailerController>(trailer);
		Make.Add<TrailerBodyModifierHandler>(trailer);
		// The wheels sit on the box's side faces at its middle, z -2.5.
		c.wheels = new Transform[] { At(trailer, "WheelLeft", new Vector3(-1, 0, -2.5f)), At(trailer, "WheelRight", new Vector3(1, 0, -2.5f)) };
		// The tow point is at z -5, half a unit behind the body's rear face at -4.5; Top lies on
		// the box's top face at y 1.
		c.towPoint = At(trailer, "TowPoint", new Vector3(0, 0, -5));
		c.top = At(trailer, "Top", new Vector3(0, 1, -2.5f));
		// The centre of gravity matches the box centre, (0, 0.5, -2.5).
		c.centerOfGravity = new Vector3(0, 0.5f, -2.5f);
		System.Array types = System.Enum.GetValues(typeof(PlayerModifierTrailerModel.Type));
		c.trailerBodies = new TrailerController.TrailerBodyReference[types.Length];
		for (int i = 0; i < types.Length; i++)
		{
			TrailerBodyController body = Make.Add<TrailerBodyController>(Make.Child(trailer, types.GetValue(i).ToString()));
			body.renderers.emissiveRenderer = new Renderer[] { Make.Mesh(body.gameObject, "Paint") };
			// An empty array rather than null, so a loop over the base renderers finds none.
			body.renderers.baseRenderer = new Renderer[0];
			// (Type)i names the same value as GetValue(i) only while the enum's values run 0, 1, 2
			// and so on without gaps, because GetValues returns them sorted.
			c.trailerBodies[i] = new TrailerController.TrailerBodyReference { type = (PlayerModifierTrailerModel.Type)i, bodyParent = body };
		}
		return trailer;
	}

	static PickupPoint Point(GameObject prefabs, IPickup fixedItem)
	{
		GameObject g = Make.Child(prefabs, "PickupPoint");
		g.layer = (int)Constants.PhysicsLayers.PickupPoint;
		SphereCollider sphere = Make.Add<SphereCollider>(g);
		sphere.isTrigger = true;
		sphere.radius = 3;
		PickupPoint p = Make.Add<PickupPoint>(g);
		PickupParticleController particles = Make.Add<PickupParticleController>(Make.Child(g, "Particles"));
		particles.particles = new ParticleSystem[] { Make.Part<ParticleSystem>(particles.gameObject, "Sparks") };
		particles.marker = new ParticleSystem[] { Make.Part<ParticleSystem>(particles.gameObject, "Marker") };
		particles.iconRenderer = Make.Mesh(particles.gameObject, "Icon");
		particles.gridRenderer = Make.Mesh(particles.gameObject, "Grid");
		// Make.Set assigns by field name, so these strings must match PickupPoint's field names
		// exactly; the compiler cannot catch a rename.
		Make.Set(p, "_fixedItem", fixedItem);
		Make.Set(p, "_particles", particles);
		return p;
	}

	/// <summary>
	/// Every pickup takes its display name from the same string as its child's name, gets its own
	/// 1x1 texture, and uses the Front anchor unless the caller gives another.
	/// </summary>
	static T Add<T>(GameObject holder, string name, PickupAnchor anchor = PickupAnchor.Front) where T : IPickup
	{
		T p = Make.Add<T>(Make.Child(holder, name));
		p.displayName = name;
		p.displayTexture = new Texture2D(1, 1);
		p.anchor = anchor;
		return p;
	}

	static T Points<T>(GameObject holder, string name) where T : IPickupTimed
	{
		T p = Add<T>(holder, name);
		// Set by name, as for the pickup point; both the add-points and the lose-points pickups
		// get 1.
		Make.Set(p, "pointsAmount", 1);
		return p;
	}

	static IPickup Bomb(GameObject holder)
	{
		PickupBomb p = Add<PickupBomb>(holder, "Bomb", PickupAnchor.Top);
		// The sticky bomb is a child of the pickup, with a trigger sphere of radius 1.5, and it
		// uses Blast's default radius of 10.
		GameObject bomb = Make.Child(p.gameObject, "StickyBomb");
		SphereCollider sphere = Make.Add<SphereCollider>(bomb);
		sphere.isTrigger = true;
		sphere.radius = 1.5f;
		p.bomb = Make.Add<StickyBomb>(bomb);
		p.bomb.renderers = new Renderer[] { Make.Mesh(bomb, "Graphics") };
		p.bomb.explosion = Blast();
		return p;
	}

	static IPickup BrickWall(GameObject holder)
	{
		PickupBrickWall p = Add<PickupBrickWall>(holder, "Brick Wall", PickupAnchor.Back);
		// Unlike the bomb, the wall is a child of holder, not of the pickup. Its Wall layer is one
		// of the three layers in the guns' hitMask.
		GameObject wall = Make.Child(holder, "Wall");
		wall.layer = (int)Constants.PhysicsLayers.Wall;
		Make.Add<BoxCollider>(wall).size = new Vector3(4, 2, 1);
		Make.Mesh(wall, "Bricks");
		p.brickWall = wall;
		return p;
	}

	static IPickup CowCatcher(GameObject holder)
	{
		PickupCowCatcher p = Add<PickupCowCatcher>(holder, "Cow Catcher");
		// The trigger box sits on the pickup object itself, 3 wide.
		BoxCollider box = Make.Add<BoxCollider>(p.gameObject);
		box.isTrigger = true;
		box.size = new Vector3(3, 1, 1);
		// The grill mesh hangs under the pivot, so turning the pivot moves the grill.
		p.grillPiviot = Make.Child(p.gameObject, "Pivot").transform;
		p.grillRenderer = Make.Mesh(p.grillPiviot.gameObject, "Grill");
		return p;
	}

	/// <summary>
	/// T must derive from PickupLaser. Each gun gets a 100-unit rail and its own radius-5 blast.
	/// </summary>
	static IPickup Gun<T>(GameObject holder, string name) where T : PickupLaser
	{
		T p = Add<T>(holder, name);
		p.railLength = 100;
		// The rail prefab sits under holder and is named after the pickup, for example "Gun Rail".
		p.railPrefab = Make.Part<LineRenderer>(holder, name + " Rail").gameObject;
		// One bit per layer; the mask holds only the vehicle body, wall and projectile layers.
		p.hitMask = (1 << (int)Constants.PhysicsLayers.VehicleBody) | (1 << (int)Constants.PhysicsLayers.Wall) | (1 << (int)Constants.PhysicsLayers.Projectile);
		p.explosionOptions = Blast(5);
		PickupMachineGun gun = p as PickupMachineGun;
		// Unity's bool conversion gives false for null, so the gun origins are added only when T
		// is a PickupMachineGun.
		if (gun)
		{
			gun.leftGunOrigin = At(p.gameObject, "LeftGun", new Vector3(-1, 0.5f, 0));
			gun.rightGunOrigin = At(p.gameObject, "RightGun", new Vector3(1, 0.5f, 0));
		}
		return p;
	}

	static IPickup HomingRockets(GameObject holder)
	{
		PickupHomingRockets p = Add<PickupHomingRockets>(holder, "Homing Missile");
		p.rocket = Rocket<HomingRocketController>(holder, "Homing Rocket").gameObject;
		p.aimingLinePrefab = Make.Part<LineRenderer>(holder, "Aiming Line").gameObject;
		p.aimingLineBallPrefab = Make.Mesh(holder, "Aiming Ball").gameObject;
		p.notYetTargettedMat = Make.Material();
		p.targettedMat = Make.Material();
		p.yawTransform = Make.Child(p.gameObject, "Yaw").transform;
		// Pitch is a child of Yaw, so it turns with the yaw as well as on its own.
		p.pitchTransform = Make.Child(p.yawTransform.gameObject, "Pitch").transform;
		return p;
	}

	static IPickup MinePickup(GameObject holder)
	{
		PickupMine p = Add<PickupMine>(holder, "Mine", PickupAnchor.Back);
		p.mine = _mine;
		// Sized from maxUses as it stands when the pickup is made, with one mesh per use; for
		// example, a maxUses of 3 gives the children Mine0 to Mine2.
		p.visibleMines = new GameObject[p.maxUses];
		for (int i = 0; i < p.visibleMines.Length; i++)
		{
			p.visibleMines[i] = Make.Mesh(p.gameObject, "Mine" + i).gameObject;
		}
		return p;
	}

	static IPickup Nothing(GameObject holder)
	{
		PickupNothing p = Add<PickupNothing>(holder, "Nothing");
		p.particles = Make.Part<ParticleSystem>(p.gameObject, "Particles");
		return p;
	}

	static IPickup PlasmaGun(GameObject holder)
	{
		PickupPlasmaGun p = Add<PickupPlasmaGun>(holder, "Plasma Balls");
		// The plasma ball reuses the homing rocket controller with Bouncy set; it is a separate
		// prefab from the homing rockets'.
		HomingRocketController ball = Rocket<HomingRocketController>(holder, "Plasma Ball");
		ball.Bouncy = true;
		Make.Part<ParticleSystem>(ball.gameObject, "Particles");
		p.rocket = ball.gameObject;
		p.damageRamp = Make.Linear(25, 100);
		p.sizeRamp = Make.Linear(1, 3);
		p.chargingRenderer = Make.Mesh(p.gameObject, "Charging");
		// The charging indicator is the charging mesh's own transform.
		p.chargingIndicator = p.chargingRenderer.transform;
		p.overChargeExplosion = Blast();
		return p;
	}

	static IPickup RepairKit(GameObject holder)
	{
		PickupRepairKit p = Add<PickupRepairKit>(holder, "Repair Kit");
		p.healAmount = 50;
		p.healTime = 5;
		p.healFrequency = 0.5f;
		return p;
	}

	static IPickup Shield(GameObject holder)
	{
		PickupShield p = Add<PickupShield>(holder, "Shield", PickupAnchor.Center);
		GameObject shield = Make.Child(p.gameObject, "Shield");
		SphereCollider sphere = Make.Add<SphereCollider>(shield);
		sphere.isTrigger = true;
		sphere.radius = 0.5f;
		// Only a MeshRenderer and a material are added to the shield, with no mesh filter.
		Make.Add<MeshRenderer>(shield).sharedMaterial = Make.Material();
		p.shieldController = Make.Add<ShieldController>(shield);
		// The shield starts inactive, so its trigger and renderer are off until something
		// activates it.
		shield.SetActive(false);
		return p;
	}

	static IPickup Shocker(GameObject holder)
	{
		PickupShocker p = Add<PickupShocker>(holder, "Shocker", PickupAnchor.Top);
		p.lineRenderer = Make.Part<LineRenderer>(p.gameObject, "Shock");
		p.shockOrigin = p.lineRenderer.transform;
		return p;
	}

	static IPickup Shockwave(GameObject holder)
	{
		PickupShockwave p = Add<PickupShockwave>(holder, "Shockwave", PickupAnchor.Center);
		p.forceFalloff = Make.Linear(1, 0);
		// -1 has all 32 bits set, so every layer is included.
		p.explosion.layerMask = -1;
		p.explosion.maxForce = 30000;
		return p;
	}

	static IPickup SpeedBoost(GameObject holder)
	{
		PickupSpeedBoost p = Add<PickupSpeedBoost>(holder, "Speed Boost", PickupAnchor.Back);
		p.ParticleEffectMainParent = Make.Child(p.gameObject, "Effects");
		p.ParticleEffectMainParent.SetActive(false);
		p.MainEffects = new ParticleSystem[] { Make.Part<ParticleSystem>(p.ParticleEffectMainParent, "Flames") };
		// Both fields refer to the same array, so a change to one's elements shows in the other.
		p.particleEffects = p.MainEffects;
		return p;
	}

	/// <summary>A rocket on the Projectile layer; it flies by its transform and explodes as a blast of radius 5.</summary>
	static T Rocket<T>(GameObject holder, string name) where T : RocketController
	{
		GameObject rocket = Make.Child(holder, name);
		// On the Projectile layer, which the guns' hitMask includes.
		rocket.layer = (int)Constants.PhysicsLayers.Projectile;
		SphereCollider sphere = Make.Add<SphereCollider>(rocket);
		sphere.isTrigger = true;
		sphere.radius = 0.5f;
		Make.Mesh(rocket, "Graphics");
		T controller = Make.Add<T>(rocket);
		// Each rocket gets its own ExplosionOption of radius 5.
		controller.explosion = Blast(5);
		return controller;
	}

	/// <summary>The land mine's explosion, hitting every layer; near its centre it throws a car of 2000 out and up at 10 m/s each.</summary>
	public static ExplosionOption Blast(float radius = 10)
	{
		return new ExplosionOption(radius, 25, 20000, 1);
	}

	public static Transform At(GameObject parent, string name, Vector3 position)
	{
		Transform t = Make.Child(parent, name).transform;
		// localPosition is relative to parent, so every position given to At is in the parent's
		// space.
		t.localPosition = position;
		return t;
	}
}
