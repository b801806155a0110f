using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The checkpoint manager follows a car along the rail, as in a race round: standing behind the
	/// start line counts nothing, one lap counts the lap and each checkpoint passed.
	/// </summary>
	public class RaceStatisticsTests
	{
		static void Row<T>(GameObject table, System.Action<T> set) where T : GameModifier
		{
			GameObject row = new GameObject(typeof(T).Name);
			row.transform.SetParent(table.transform);
			row.AddComponent<GameModifierRow>();
			T option = row.AddComponent<T>();
			option.info.isDefault = true;
			set(option);
		}

		[Fact]
		public void CarBehindTheStartLineGainsNoLapAndALapCountsEveryCheckpoint()
		{
			EngineHost.Reset();
			EngineHost.RegisterScene("Race", () =>
			{
				GameObject table = new GameObject("Table");
				table.AddComponent<GameModifierTable>();
				Row<WorldModifierTrackStartingGrids>(table, m => m.locationsPerLap = 4);
				Row<WorldModifierRoundEndsOnLapLimit>(table, m => m.lapLimit = 3);
				Row<WorldModifierSpeed>(table, m => m.speed = 1);
			});
			UnityEngine.SceneManagement.SceneManager.LoadScene("Race");
			EngineHost.RunFrames(2);
			GameObject held = new GameObject("Held");
			held.SetActive(false);
			GameController.instance = held.AddComponent<GameController>();
			PlayerObj car = held.AddComponent<PlayerObj>();
			car.statistics = new PlayerStatistics(car);
			GameController.instance.playersEnabled = new[] { car };

			Rail rail = new GameObject("Rail").AddComponent<Rail>();
			Vector3[] corners = { new Vector3(0, 0, 0), new Vector3(30, 0, 0), new Vector3(30, 0, 30), new Vector3(0, 0, 30) };
			foreach (Vector3 corner in corners)
			{
				GameObject node = new GameObject("Node");
				node.AddComponent<RailNode>();
				node.transform.SetParent(rail.transform);
				node.transform.position = corner;
			}
			rail.MakePoints();
			Peltatia.LevelManager level = new GameObject("Level").AddComponent<Peltatia.LevelManager>();
			level.isArena = true;
			level.trackRail = rail;
			new GameObject("Checkpoints").AddComponent<CheckpointManager>();

			// The grid slot is a little behind the start line the tracker is measured from.
			int n = rail.totalNodes;
			car.nodeIndexDistanceFromStartingGridPosition = new NodeTraversalTracker(rail, rail.finalNodes[0], .05f);
			car.transform.position = Vector3.Lerp(rail.finalNodes[n - 3], rail.finalNodes[n - 2], 0.9f);
			EngineHost.RunFrames(200);
			Assert.InRange(car.statistics.laps, -0.1f, 0f);
			Assert.Equal(0, car.statistics.totalCheckpoints);
			Assert.Empty(car.statistics.lapTimes);

			for (int i = -2; i <= n + 2; i++)
			{
				car.transform.position = rail.finalNodes[(i + n) % n];
				EngineHost.RunFrames(1);
			}
			Assert.InRange(car.statistics.laps, 1f, 1.1f);
			Assert.Equal(4, car.statistics.totalCheckpoints);
			Assert.Single(car.statistics.lapTimes);
		}
	}
}
