using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The custom game, driven by keys through the start: a row changed on the customise screen
	/// reaches the match.
	/// </summary>
	public class CustomGameTests
	{
		// GAME MODES (knockout, whose mode ranks by elimination time), the customise screen, down
		// to Scoring, its rows (past the first-time warning), the ranking row's next option (Kills),
		// back to the ready-up screen, ready, start, one round.
		const string ChangeRankingAndPlay = "20\nDownArrow\n5\nReturn\n30\nC\n30\n"
			+ "DownArrow\n3\nDownArrow\n3\nDownArrow\n3\nDownArrow\n3\nDownArrow\n3\nDownArrow\n3\nDownArrow\n3\nDownArrow\n3\nDownArrow\n3\nDownArrow\n3\n"
			+ "C\n10\nReturn\n10\nRightArrow\n5\nReturn\n5\nEscape\n10\nEscape\n10\nReturn\n30\nReturn\n3500\nshow\n";

		[Fact]
		public void ARowChangedOnTheCustomiseScreenReachesTheMatch()
		{
			string data = StartRunner.NewDataDir();
			string output = StartRunner.Run(data, ChangeRankingAndPlay);

			string match = output.Substring(output.IndexOf("START GAME"));
			Assert.Contains("ROUND SCORES", match);
			Assert.Contains("KILLS\nDEATHS\n", match);
			Assert.DoesNotContain("TIME ELIMINATED", match);
			Directory.Delete(data, true);
		}

		/// <summary>
		/// A quick match with Steering Lock on (On With Straight), the human player holding W and no
		/// steering: the car drives on along the road, where a full lock turns it round in a circle on
		/// the grid.
		/// </summary>
		[Fact]
		public void ASteeringLockedCarWithNoSteeringDrivesStraightOn()
		{
			string data = StartRunner.NewDataDir();
			string output = StartRunner.Run(data, "Return\n20\nReturn\n30\nset Steering Lock = On With Straight\nReturn\n10\nhold W\n800\ncars\nquit\n");

			Match human = Regex.Match(output, "^car 0 .* laps (-?[0-9.]+)$", RegexOptions.Multiline);
			Assert.True(float.Parse(human.Groups[1].Value, CultureInfo.InvariantCulture) > 0.1f, human.Value);
			Directory.Delete(data, true);
		}

		// Settings, Gameplay, Unlock Everything and its OK; back to GAME MODES, the third style
		// (Time Trial), its mode, mutators, track, camera, start, into the round.
		const string UnlockAndPlayTimeTrial = "5\nDownArrow\n5\nDownArrow\n5\nDownArrow\n5\nReturn\n30\nDownArrow\n5\nDownArrow\n5\nDownArrow\n5\n"
			+ "Return\n30\nReturn\n30\nReturn\n30\nEscape\n30\nEscape\n30\nUpArrow\n5\nUpArrow\n5\nReturn\n30\nDownArrow\n10\nDownArrow\n10\n"
			+ "Return\n30\nReturn\n30\nReturn\n30\nReturn\n30\nReturn\n30\nReturn\n900\nshow\n";

		[Fact]
		public void AnUnlockedStylePlaysWithItsOwnModesRows()
		{
			string data = StartRunner.NewDataDir();
			// A quick match's first round, saved on quit: the statistics now lock the styles past Knockout.
			StartRunner.Run(data, "Return\n20\nReturn\n30\nReturn\n3500\nquit\n");
			string output = StartRunner.Run(data, UnlockAndPlayTimeTrial);

			// The time trial ranks by best lap, whose live overlay is on the screen in the round.
			Assert.Contains("BEST LAP TIME\n", output.Substring(output.IndexOf("START GAME")));
			Directory.Delete(data, true);
		}
	}
}
