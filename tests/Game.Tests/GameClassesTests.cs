using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The game's own classes that the first commit lacked, through their callers.</summary>
	public class GameClassesTests
	{
		[Fact]
		public void SingletonsFindTheirInstance()
		{
			EngineHost.Reset();
			Assert.False(UnitySingleton<StatisticManager>.exists);
			StatisticManager placed = new GameObject("Stats").AddComponent<StatisticManager>();
			Assert.Same(placed, StatisticManager.instance);
			Assert.Same(placed, UnitySingleton<StatisticManager>.available);

			Assert.False(GameEventSingleton<Peltatia.LevelManager>.exists);
			Assert.Null(GameEventSingleton<Peltatia.LevelManager>.instance);
		}

		[Fact]
		public void PickupIsEquippedUsedAndDequipped()
		{
			EngineHost.Reset();
			GameObject car = new GameObject("Car");
			car.AddComponent<Rigidbody>();
			car.AddComponent<PlayerObj>();
			VehicleController vehicle = car.AddComponent<VehicleController>();
			GameObject wall = new GameObject("Wall");
			PickupBrickWall template = new GameObject("BrickWall").AddComponent<PickupBrickWall>();
			template.brickWall = wall;
			template.maxUses = 1;

			PickupBrickWall pickup = Object.Instantiate(template);
			Assert.True(pickup.CanEquip(vehicle));
			Assert.True(pickup.Equip(vehicle));
			Assert.Same(vehicle, pickup.owner);
			Assert.Same(pickup, vehicle.pickup);
			EngineHost.RunFrames(1);

			pickup.Use(IPickup.UseState.Start);
			Assert.Null(GameObject.Find("Wall(Clone)"));
			Assert.Same(vehicle, pickup.owner);
			pickup.Use(IPickup.UseState.End);
			Assert.NotNull(GameObject.Find("Wall(Clone)"));
			Assert.Null(pickup.owner);
			Assert.False(vehicle.hasPickup);
			EngineHost.RunFrames(1);
			Assert.True(pickup == null);
		}

		[Fact]
		public void StatisticDescriptorsReadPlayersThroughVTypeAndDescriptorKey()
		{
			EngineHost.Reset();
			StatisticManager stats = new GameObject("Stats").AddComponent<StatisticManager>();
			PlayerStatistics first = new PlayerStatistics(null) { playerNumber = 2, distanceTraveled = 10f };
			PlayerStatistics second = new PlayerStatistics(null) { playerNumber = 1, distanceTraveled = 30f };

			StatDescriptor number = stats.GetDescriptor((DescriptorKey)PlayerStatistics.PLAYERNUM_KEY);
			Assert.Equal(2, number.GetValue(first).intValue);
			Assert.True(number.Compare(first, second) > 0);

			StatDescriptor distance = stats.GetDescriptor((DescriptorKey)"PlayerStatistics.distanceTraveled");
			Assert.NotNull(distance);
			distance.SetValue(first, 50f);
			Assert.Equal(50f, first.distanceTraveled);
			Assert.True(distance.Compare(first, second) > 0);
			Assert.Null(stats.GetDescriptor((DescriptorKey)"missing"));
		}
	}
}
