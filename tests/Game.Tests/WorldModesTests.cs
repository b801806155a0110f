using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	/// <summary>Through the start: the world modes, with their rows chosen in the menus.</summary>
	public class WorldModesTests
	{
		/// <summary>Game Modes, then the Battle style (the fourth) and its first mode and mutators: the track screen.</summary>
		const string TrackScreen = "DownArrow\n5\nReturn\n20\n" + "DownArrow\n5\nDownArrow\n5\nDownArrow\n5\nReturn\n20\nReturn\n20\nReturn\n20\n";

		[Fact]
		public void ACoinRoundIsRankedOnCoinsAndEndsOnCoinsRemaining()
		{
			string data = StartRunner.NewDataDir();
			// Knockout's customise screen: Coin Count 10; Round End's Lap Limit 10, Time Limit 120,
			// Coins Remaining 5, Players Remaining None; the Coins ranking. Then ready and start.
			string output = StartRunner.Run(data, "20\nDownArrow\n5\nReturn\n30\nC\n30\n" + Down(5) + "C\n10\nReturn\n10\n" + Right(1) + Select
				+ "Escape\n10\n" + Down(3) + "C\n10\n" + Right(2) + Select + Down(1) + Right(2) + Select + Down(1) + Right(2) + Select
				+ Down(1) + "LeftArrow\n5\n" + Select + "Escape\n10\n" + Down(2) + "C\n10\n" + Right(3) + Select
				+ "Escape\n10\nEscape\n10\nReturn\n30\nReturn\n7200\nshow\n");

			// Some 115 s into a round of 120 s its scores are up: it ended as five of the ten coins
			// were taken. A row: coin points, coins collected ("-" for none), the place below the
			// medals, round and match scores.
			string match = output.Substring(output.IndexOf("START GAME"));
			Assert.Contains("COIN POINTS\nCOINS COLLECTED\nROUND SCORES\n", match);
			MatchCollection rows = Regex.Matches(match.Substring(match.IndexOf("TOGGLE SCOREBOARD")), "^[^\n]+\n(-|[0-9]+)\n([0-9]\n)?[-+]?[0-9]+\n[0-9]+$", RegexOptions.Multiline);
			Assert.Equal(4, rows.Count);
			Assert.Equal(5, rows.Sum(r => r.Groups[1].Value == "-" ? 0 : int.Parse(r.Groups[1].Value)));
			Directory.Delete(data, true);
		}

		/// <summary>
		/// Knockout's customise screen: Round End's Lap Limit slid down to 1; then the Race ranking,
		/// 120 s, no Players Remaining, and the round running 30 s past the first finisher. The
		/// scores list the places from last to first, so the finishers' times (tens of seconds, the
		/// laps being single figures) fall.
		/// </summary>
		[Fact]
		public void FinishersAreRankedByTheirTimes()
		{
			string data = StartRunner.NewDataDir();
			string output = StartRunner.Run(data, "20\nDownArrow\n5\nReturn\n30\nC\n30\n" + Down(8) + "C\n10\nReturn\n10\nhold LeftShift\n10\nrelease LeftShift\n10\n"
				+ Select + "hold LeftShift\n10\nLeftArrow\n3\nLeftArrow\n3\nrelease LeftShift\n10\n" + Select + "Escape\n10\nEscape\n10\nset Round Ranking = Race\n"
				+ "set Time Limit = 120\nset Players Remaining = None\nset Round End Conditions = 30\nReturn\n30\nReturn\n6000\nshow\n");

			string scores = output.Substring(output.LastIndexOf("HOLD TO SKIP"));
			float[] times = Regex.Matches(scores, "^[1-9][0-9]\\.[0-9]{3}$", RegexOptions.Multiline).Select(m => float.Parse(m.Value)).ToArray();
			Assert.Equal(3, times.Length);
			Assert.Equal(times.OrderByDescending(t => t), times);
			Directory.Delete(data, true);
		}

		const string Select = "Return\n5\n";

		static string Down(int n)
		{
			return string.Concat(System.Linq.Enumerable.Repeat("DownArrow\n3\n", n));
		}

		static string Right(int n)
		{
			return string.Concat(System.Linq.Enumerable.Repeat("RightArrow\n5\n", n));
		}

		/// <summary>
		/// A Battle round of a minute on the arena, the human player holding W from the start: their
		/// car drives off the floor's edge now and then, and the game respawns it beside the leading
		/// car, which lies on the floor, so it dies only a few times (on a floor that ended short of
		/// the leader, the respawned car fell again at once, 14 times).
		/// </summary>
		[Fact]
		public void AnArenaPickedOnTheTrackScreenPlaysARound()
		{
			string data = StartRunner.NewDataDir();
			// The arena is second on the track screen; then the camera and ready-up screens start it.
			string output = StartRunner.Run(data, TrackScreen + "DownArrow\n5\nshow\nReturn\n20\nReturn\n20\nhold W\nReturn\n4900\nshow\n");

			Assert.Contains("ARENA Arena", output);
			string match = output.Substring(output.IndexOf("START GAME"));
			Assert.Contains("Loaded: Arena", match);
			Assert.Contains("ROUND SCORES", match);
			Assert.InRange(StartTests.Stat(output, "deaths"), 1f, 4f);
			Directory.Delete(data, true);
		}

		/// <summary>
		/// Holding W from the grid, the human car leaves the road where it bends, lands on the terrain
		/// beside it (the start runs until it stands there), turns a little left past a building there,
		/// drives off the terrain's edge and dies in the kill zone below: the game's CliffDiving
		/// trophy, given for a death off the track.
		/// </summary>
		[Fact]
		public void ACarDrivenOffTheRoadFallsIntoTheKillZone()
		{
			string data = StartRunner.NewDataDir();
			string output = StartRunner.Run(data, "Return\n20\nReturn\n30\nReturn\n300\nhold W\nland Terrain\nhold A\n15\nrelease A\n1800\n");

			Assert.Contains("Awarding Trophy CliffDiving", output);
			Directory.Delete(data, true);
		}

		/// <summary>
		/// A hilly track (Track, the highest Track Height, 0.25) through a round of 30 s, the human
		/// player waiting on the grid: the cars keep the road over the hills, none dies, and each AI
		/// car (the three with the most laps) gets round more than 0.35 of a lap, 0.7 laps a minute
		/// (some 0.55 on the flat). Read every 10 frames, no car goes faster than the AI's top speed
		/// on the flat (some 13.5 m/s) and a little more downhill: the road's small tilted triangles
		/// throw none.
		/// </summary>
		[Fact]
		public void CarsKeepTheRoadOnAHillyTrack()
		{
			string data = StartRunner.NewDataDir();
			string output = StartRunner.Run(data, "20\nDownArrow\n5\nReturn\n30\nC\n30\nC\n10\nReturn\n10\n" + Down(3) + Right(2) + Select
				+ "Escape\n10\nEscape\n10\nReturn\n30\nReturn\n" + string.Concat(Enumerable.Repeat("cars\n10\n", 240)) + "show\n");

			Assert.All(Regex.Matches(output, "^car [0-9] speed ([0-9]+)", RegexOptions.Multiline), m => Assert.InRange(int.Parse(m.Groups[1].Value), 0, 15));
			Assert.Contains("HOLD TO SKIP", output);
			string scores = output.Substring(output.LastIndexOf("HOLD TO SKIP"));
			scores = scores.Substring(0, scores.IndexOf("\n--"));
			Assert.DoesNotContain("Dead", scores);
			MatchCollection laps = Regex.Matches(scores, "^Alive\n[0-9]+%\n(-?[0-9.]+)$", RegexOptions.Multiline);
			Assert.Equal(4, laps.Count);
			Assert.All(laps.Select(m => float.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture)).OrderBy(l => l).Skip(1), l => Assert.True(l > 0.35f, scores));
			Directory.Delete(data, true);
		}
	}
}
