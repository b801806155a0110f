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

		static float Stat(string output, string name)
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
			int end = menu.IndexOf("MAIN MENU\nAI PLAYER ");
			Assert.True(end > 0, "the match ends with an AI winner");
			Assert.Contains("QUICK GAME", menu.Substring(end));
			Assert.Single(Directory.GetFiles(Path.Combine(data, "persistent"), "*-data.dat"));

			string second = StartRunner.Run(data, "quit\n");
			Assert.Contains("READING PASS", second);
			Assert.Contains("\"rounds_played\":3,\"matches_played\":1", second);
			// Player 1 drives in round one only (about 200 m) and stands behind the start line after:
			// the distance is in metres, the jumps to the grid are no distance, and no lap is gained.
			Assert.InRange(Stat(second, "distance_traveled"), 100f, 1000f);
			Assert.InRange(Stat(second, "laps_completed"), 0f, 0.5f);
			Directory.Delete(data, true);
		}
	}
}
