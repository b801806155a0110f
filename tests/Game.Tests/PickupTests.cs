using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Pickups, damage, death and trailers.</summary>
	public class PickupTests
	{
		/// <summary>Game Modes, the first style, the customise screen.</summary>
		const string Customise = "20\nDownArrow\n5\nReturn\n30\nC\n30\n";

		static string Press(string key, int times)
		{
			return string.Concat(Enumerable.Repeat(key + "\n3\n", times));
		}

		/// <summary>Holds the slider button and presses the key (the first time past the slider warning).</summary>
		static string Slide(string key, int times, bool first = false)
		{
			return (first ? "hold LeftShift\n10\nrelease LeftShift\n10\nReturn\n10\n" : "") + "hold LeftShift\n10\n" + Press(key, times) + "release LeftShift\n10\nReturn\n5\n";
		}

		/// <summary>Pickups on as in the test below, drawn at random (Pickup Mode); back on the categories.</summary>
		static readonly string RandomPickups = Customise + "C\n10\nReturn\n10\n" + Press("DownArrow", 6) + Slide("RightArrow", 5, true) + "Escape\n10\n"
			+ Press("DownArrow", 4) + "C\n10\n" + Press("RightArrow", 1) + "Return\n5\n" + Press("DownArrow", 1) + Press("RightArrow", 2) + "Return\n5\n"
			+ Press("DownArrow", 1) + Slide("RightArrow", 4) + "Escape\n10\n";

		/// <summary>
		/// Pickups at random, eight cars to a grid row (Spawning) so they start close, and every pickup
		/// the one so many steps past None (Pickup Override); at the track screen.
		/// </summary>
		static string InThePack(int pickup)
		{
			return RandomPickups + Press("DownArrow", 3) + "C\n10\n" + Press("DownArrow", 2) + Press("RightArrow", 2) + "Return\n5\nEscape\n10\n"
				+ "P\n10\n" + Press("DownArrow", 8) + "C\n10\n" + Press("DownArrow", 7) + Press("RightArrow", pickup) + "Return\n5\nEscape\n10\nEscape\n10\nReturn\n30\n";
		}

		/// <summary>
		/// Five pickup points a lap (Track, Weapons), two a point as wide as the road (Pickups), so the
		/// human player, driving straight on, collects the first point's rockets; held past the fan
		/// charge and let go, they fire.
		/// </summary>
		[Fact]
		public void APickupCollectedInAMatchIsUsed()
		{
			string data = StartRunner.NewDataDir();
			string input = Customise + "C\n10\nReturn\n10\n" + Press("DownArrow", 6) + Slide("RightArrow", 5, true) + "Escape\n10\n"
				+ Press("DownArrow", 4) + "C\n10\n" + Press("DownArrow", 1) + Press("RightArrow", 2) + "Return\n5\n" + Press("DownArrow", 1) + Slide("RightArrow", 4)
				+ "Escape\n10\nEscape\n10\nReturn\n30\nReturn\nhold W\n" + string.Concat(Enumerable.Repeat("hold Return\n60\nrelease Return\n60\n", 15)) + "quit\n";
			string output = StartRunner.Run(data, input);

			string match = output.Substring(output.IndexOf("START GAME"));
			Assert.Contains("Firing rockets in fan", match);
			Directory.Delete(data, true);
		}

		/// <summary>
		/// Pickups on as above but drawn at random (Pickup Mode), only the Favourite pickup among them
		/// (Pickup Likelihood), and every car's health draining by 5 a second (Car, Regeneration); the
		/// favourite picked on the vehicle panel, seven back from None, is the repair kit. A car takes
		/// no more damage than its health (100) unless healed, so the human player's damage received
		/// past 100 in the round's statistics, alive when the AI cars have drained away and the round
		/// ends, shows the kit collected and used. Past the first point the player lets go of W and
		/// waits on the road for the drain.
		/// </summary>
		[Fact]
		public void TheFavouritePickupChosenOnTheVehiclePanelIsTheOneCollected()
		{
			string data = StartRunner.NewDataDir();
			string input = RandomPickups + "P\n10\n" + Press("DownArrow", 1) + "C\n10\nReturn\n10\n" + Press("DownArrow", 1) + Slide("LeftArrow", 5) + "Escape\n10\n"
				+ Press("DownArrow", 8) + "C\n10\n" + Press("DownArrow", 6) + Press("RightArrow", 1) + "Return\n5\nEscape\n10\nEscape\n10\nReturn\n30\n"
				+ Press("DownArrow", 2) + Press("LeftArrow", 7) + "Return\nhold W\n" + string.Concat(Enumerable.Repeat("hold Return\n60\nrelease Return\n60\n", 4)) + "release W\n"
				+ string.Concat(Enumerable.Repeat("hold Return\n60\nrelease Return\n60\n", 11)) + "1500\nquit\n";
			string output = StartRunner.Run(data, input);

			Assert.True(StartTests.Stat(output, "damage_received") > 100f && StartTests.Stat(output, "deaths") == 0f, "the human player was healed");
			Directory.Delete(data, true);
		}

		/// <summary>
		/// Every car's health drains by 5 a second (Car, Regeneration) from the countdown, so each
		/// dies within the round; with three respawns (Respawning) the cars come back and live on.
		/// </summary>
		[Fact]
		public void DeadCarsRespawn()
		{
			string data = StartRunner.NewDataDir();
			string input = Customise + "P\n10\n" + Press("DownArrow", 1) + "C\n10\nReturn\n10\n" + Press("DownArrow", 1) + Slide("LeftArrow", 5, true) + "Escape\n10\n"
				+ Press("DownArrow", 5) + "C\n10\n" + Press("RightArrow", 1) + "Return\n5\nEscape\n10\nEscape\n10\nReturn\n30\nReturn\n2400\nshow\n";
			string output = StartRunner.Run(data, input);

			Assert.Contains("HOLD TO SKIP", output);
			string scores = output.Substring(output.IndexOf("HOLD TO SKIP"));
			scores = scores.Substring(0, scores.IndexOf("\n--"));
			Assert.Contains("TIME ELIMINATED", scores);
			Assert.DoesNotContain("Dead", scores);
			Assert.Matches("Alive\n[1-9]?[0-9]%", scores);
			Directory.Delete(data, true);
		}

		/// <summary>
		/// The human player waits on the grid with a death line (Game) and no respawns, so is
		/// eliminated; their afterdeath shockwave (Afterdeath), fired with Return at the middle of the
		/// screen, takes health from a car the tracking camera looks down on: the damage they caused,
		/// in the round's statistics.
		/// </summary>
		[Fact]
		public void AnEliminatedPlayersAfterdeathAbilityFires()
		{
			string data = StartRunner.NewDataDir();
			string input = Customise + Press("DownArrow", 11) + "C\n10\nReturn\n10\n" + Press("DownArrow", 4) + Press("RightArrow", 1) + "Return\n5\nEscape\n10\nP\n10\n"
				+ Press("DownArrow", 13) + "C\n10\n" + Press("RightArrow", 1) + "Return\n5\nEscape\n10\nEscape\n10\nReturn\n30\nReturn\n600\nReturn\n1400\nshow\n";
			string output = StartRunner.Run(data, input);

			string scores = output.Substring(output.LastIndexOf("TOGGLE SCOREBOARD"));
			Assert.Contains("Dead", scores);
			Assert.True(StartTests.Stat(output, "damage_caused") > 0, "the shockwave took health from a car");
			Directory.Delete(data, true);
		}

		/// <summary>
		/// Each car tows two trailers (Trailers, Max Trailers) through a round of a minute (Round End,
		/// Time Limit), the cars starting in single file (Spawning, Spawn Count In Row one), each against
		/// the rear trailer of the car ahead: the AI cars drive most of a lap, none dies, and as the round
		/// nears its end each car still has its two trailers hitched behind it and is on the road (at its height).
		/// </summary>
		[Fact]
		public void CarsTowingTwoTrailersFromASingleFileStartDriveOnTheRoad()
		{
			string data = StartRunner.NewDataDir();
			string input = Customise + Press("DownArrow", 7) + "C\n10\nReturn\n10\n" + Press("DownArrow", 2) + Slide("LeftArrow", 3, true) + "Escape\n10\n"
				+ Press("DownArrow", 1) + "C\n10\nReturn\n10\n" + Press("DownArrow", 1) + Press("RightArrow", 1) + "Return\n5\nEscape\n10\nP\n10\n" + Press("DownArrow", 10) + "C\n10\nReturn\n10\n"
				+ Slide("RightArrow", 2) + Press("DownArrow", 1) + Press("RightArrow", 1) + "Return\n5\nEscape\n10\nEscape\n10\nReturn\n30\nReturn\n3600\ntrailers\n700\nshow\n";
			string output = StartRunner.Run(data, input);

			Assert.Contains("HOLD TO SKIP", output);
			string scores = output.Substring(output.LastIndexOf("HOLD TO SKIP"));
			scores = scores.Substring(0, scores.IndexOf("\n--"));
			Assert.DoesNotContain("Dead", scores);
			Assert.Matches("Alive\n[0-9]+%\n(0\\.[89]|1\\.)", scores);
			Assert.Equal(4, output.Split('\n').Count(line => line == "trailers 2 at 0"));
			Directory.Delete(data, true);
		}

		/// <summary>
		/// With a death line 50 nodes behind the leader (Game), the human player, waiting on the grid,
		/// is caught and dies in each of two rounds; the AI cars driving ahead of it live on.
		/// </summary>
		[Fact]
		public void TheDeathLineKillsOnlyTheCarItCatches()
		{
			string data = StartRunner.NewDataDir();
			string input = Customise + Press("DownArrow", 11) + "C\n10\nReturn\n10\n" + Press("DownArrow", 4) + Press("RightArrow", 1)
				+ "Return\n5\nEscape\n10\nEscape\n10\nReturn\n30\nReturn\n3000\nshow\nReturn\n3500\nshow\n";
			string output = StartRunner.Run(data, input);

			string[] rounds = output.Split("TOGGLE SCOREBOARD").Skip(1).Select(r => r.Substring(0, r.IndexOf("\n--"))).ToArray();
			Assert.Equal(2, rounds.Length);
			foreach (string scores in rounds)
			{
				Assert.Single(scores.Split('\n'), line => line == "Dead");
				Assert.Equal(3, scores.Split('\n').Count(line => line == "Alive"));
			}
			Directory.Delete(data, true);
		}

		/// <summary>
		/// Pickups on and drawn at random as above, every pickup as likely; Pickup Override (Powerups),
		/// seventeen past None, is the rockets, and the pickup collected fires them.
		/// </summary>
		[Fact]
		public void PickupOverrideGivesItsPickup()
		{
			string data = StartRunner.NewDataDir();
			string input = RandomPickups + "P\n10\n" + Press("DownArrow", 8) + "C\n10\n" + Press("DownArrow", 7) + Press("RightArrow", 17) + "Return\n5\nEscape\n10\nEscape\n10\nReturn\n30\n"
				+ "Return\nhold W\n" + string.Concat(Enumerable.Repeat("hold Return\n60\nrelease Return\n60\n", 15)) + "quit\n";
			string output = StartRunner.Run(data, input);

			Assert.Contains("Firing rockets in fan", output.Substring(output.IndexOf("START GAME")));
			Directory.Delete(data, true);
		}

		/// <summary>
		/// Pickups as above, eight to a grid row (Spawning), so the cars start close; every pickup is
		/// the shield (Pickup Override, eighteen past None). The human player raises theirs among the
		/// cars, then coasts while the others raise theirs: pushed off by a shield at a driving speed,
		/// the human player stays on the track (a fall off it awards CliffDiving).
		/// </summary>
		[Fact]
		public void ARaisedShieldPushesACarOffAtADrivingSpeed()
		{
			string data = StartRunner.NewDataDir();
			string input = InThePack(18) + "Return\nhold W\n200\n" + string.Concat(Enumerable.Repeat("Return\n10\n", 12)) + "release W\n500\nquit\n";
			string output = StartRunner.Run(data, input);

			Assert.Contains("START GAME", output);
			Assert.DoesNotContain("Awarding Trophy CliffDiving", output);
			Directory.Delete(data, true);
		}

		/// <summary>
		/// Pickups as in the shield test, every pickup the shockwave (Pickup Override, twenty past
		/// None). The human player sets theirs off among the cars: a car near it is pushed, its speed
		/// changing by 5 m/s or more from one frame to the next.
		/// </summary>
		[Fact]
		public void AShockwavePushesACar()
		{
			string data = StartRunner.NewDataDir();
			string input = InThePack(20) + "Return\nhold W\n200\n" + string.Concat(Enumerable.Repeat("Return\n" + string.Concat(Enumerable.Repeat("cars\n1\n", 10)), 12)) + "quit\n";
			string output = StartRunner.Run(data, input);

			IEnumerable<IGrouping<string, int>> speeds = Regex.Matches(output, "^car ([1-3]) speed ([0-9]+)", RegexOptions.Multiline).GroupBy(m => m.Groups[1].Value, m => int.Parse(m.Groups[2].Value));
			Assert.Contains(speeds, car => car.Zip(car.Skip(1), (a, b) => System.Math.Abs(b - a)).Max() >= 5);
			Directory.Delete(data, true);
		}

		/// <summary>
		/// As above, every pickup the cow catcher (five past None): a cow catcher used in the pack
		/// lifts a car it meets off the flat track, a metre or more.
		/// </summary>
		[Fact]
		public void ACowCatcherLiftsACar()
		{
			string data = StartRunner.NewDataDir();
			string input = InThePack(5) + "Return\nhold W\n200\n" + string.Concat(Enumerable.Repeat("Return\n10\n", 12)) + string.Concat(Enumerable.Repeat("cars\n2\n", 200)) + "quit\n";
			string output = StartRunner.Run(data, input);

			Assert.Matches("(?m)^car [0-3] speed [0-9]+ at [1-9]", output);
			Directory.Delete(data, true);
		}
	}
}
