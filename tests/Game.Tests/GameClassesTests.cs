using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The game's own classes that the first commit lacked, through their callers.</summary>
	public class GameClassesTests
	{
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
