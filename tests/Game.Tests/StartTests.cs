using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The start boots to the main menu, plays a quick match against the AI through its scene builders
	/// and saves it as one match of three rounds; a second start loads the save. Each start is its own
	/// process, as the game's statics live for the process.
	/// </summary>
	public class StartTests
	{
		const string Match = "show\nReturn\n20\nReturn\n30\nReturn\nhold W\n3500\nrelease W\nshow\nReturn\n3500\nReturn\n3500\nReturn\n300\nshow\nReturn\n300\nshow\n";

		internal static float Stat(string output, string name)
		{
			Match m = Regex.Match(output, "\"global_statistics\":{[^}]*\"" + name + "\":([-0-9.E]+)");
			return float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);
		}

		[Fact]
		public void QuickMatchAgainstTheAiEndsWithAWinnerAndIsSaved()
		{
			string data = StartRunner.NewDataDir();
			string first = StartRunner.Run(data, Match);

			Assert.Contains("INIT ::::::::::: INIT FINISHED", first);
			string menu = first.Substring(first.IndexOf("INIT ::::::::::: INIT FINISHED"));
			Assert.Contains("QUICK GAME", menu);
			Assert.Contains("ROUND SCORES", menu);
			// Any car may win (the idle player too, when the AI cars are eliminated), so the winner
			// screen names some player.
			Match winner = Regex.Match(menu, "MAIN MENU\n(AI )?PLAYER( [1-4])?\n");
			Assert.True(winner.Success, "the match ends with a winner");
			int end = winner.Index;
			Assert.Contains("QUICK GAME", menu.Substring(end));
			Assert.Single(Directory.GetFiles(Path.Combine(data, "persistent"), "*-data.dat"));

			string second = StartRunner.Run(data, "quit\n");
			Assert.Contains("READING PASS", second);
			Assert.Contains("\"rounds_played\":3,\"matches_played\":1", second);
			// Player 1 drives in round one only (about 250 m, less if blocked or knocked out) and
			// stands behind the start line after: the distance is in metres (not a sixtieth of them),
			// the first jump to the grid, from the spawn (over 1000 m), is no distance.
			Assert.InRange(Stat(second, "distance_traveled"), 20f, 1000f);
			Directory.Delete(data, true);
		}
	}
}
