/// <summary>
/// Game-wide enums shared by many scripts.
/// </summary>
public static class Constants
{
	/// <summary>
	/// Trophy (achievement) ids. Values run 0..n-1 without gaps: they index the trophy arrays,
	/// TrophyDetails.trophyDetails and the TROPnnn image files, and the names are the platform
	/// achievement ids. BlinkyApproved and Thorough are 10 and 11, the entries whose required
	/// values PlayerObj resets before checking them.
	/// </summary>
	public enum Trophies
	{
		First,
		IWasToldThereWouldBeMedals,
		DontChoke,
		GoodTimes,
		StayingAlive,
		Schweetz,
		TickTick,
		MasterBlaster,
		MassMurder,
		Pacifist,
		BlinkyApproved,
		Thorough,
		Simplify,
		JustNeedToKnowWhereIveBeen,
		ReversalOfFortune,
		Unbreakable,
		OnARoll,
		ChannelingNegativeEnergy,
		TryAcceleratingNextTime,
		ChairBreaker,
		GreatTimes,
		AllRounder,
		DoingABradbury,
		KeepOnSwimming,
		AMonksLife,
		Unstoppable,
		TheBusThatCouldntSlowDown,
		UltraSprint,
		NoPlumbersNorMarsupials,
		WhyRaceWhenYouCanShoot,
		ReflectedGlory,
		ThreeLeggedRace,
		TheResistanceStartsNow,
		CompleteControl,
		FairnessThroughInequality,
		OptionsAllTheWayDown,
		Wheeeeeee,
		FriendsForever,
		EnemiesEternal,
		FuriouslyFastFour,
		TakeThatSkynet,
		OuttaMyWay,
		CliffDiving,
		FullContactRacing,
		SingleVehicleAccident,
		TooSlow,
		ChickenMarengo,
		DeadMansBoots,
		ThreeBirdsOneStone,
		EatMyDust,
		CTRRules
	}

	/// <summary>
	/// Physics layers, as Unity layer numbers (user layers start at 8). Used as (int) for a layer
	/// and as 1 &lt;&lt; (int) for a mask; the host registers these names for LayerMask.NameToLayer.
	/// </summary>
	public enum PhysicsLayers
	{
		GroundPlane = 8,
		VehicleBody = 9,
		VehicleWheels = 10,
		Projectile = 11,
		PickupPoint = 12,
		Wall = 13,
		TrackAreaOfEffect = 14,
		IgnoreGround = 15,
		DraftZone = 16,
		NoBuildings = 17
	}
}
