using System.IO;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The start boots to the main menu, plays a quick match against the AI through its scene builders
	/// and saves; a second start loads the save. Each start is its own process, as the game's statics
	/// live for the process.
	/// </summary>
	public class StartTests
	{
		const string Match = "show\nReturn\n20\nReturn\n30\nReturn\n3500\nshow\nReturn\n3500\nReturn\n3500\nReturn\n300\nshow\nReturn\n300\nshow\n";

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
			Assert.Contains("\"matches_played\":", second);
			Directory.Delete(data, true);
		}
	}
}
