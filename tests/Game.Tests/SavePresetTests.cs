using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// In the customise screen F4 asks for a name (typed with key commands) and saves the current
	/// settings as a custom game mode: a refused name keeps the dialog open, cancelling saves nothing,
	/// saving again under the same name replaces the mode, and picking it brings its settings back.
	/// </summary>
	public class SavePresetTests
	{
		const string Down = "DownArrow\n5\n";
		const string Name = "F4\n10\nhold LeftShift\nM\nrelease LeftShift\nY\nSpace\nM\nO\nD\nE\n10\nReturn\n10\n";

		[Fact]
		public void SavedGameModeIsListedReplacedAndPlaysItsSettings()
		{
			string data = StartRunner.NewDataDir();
			string output = StartRunner.Run(data,
				// Game modes, Knockout, Elimination, customise; Match End's Round Limit set to 10.
				"DownArrow\n20\nReturn\n30\nReturn\n30\nC\n60\n" + string.Concat(System.Linq.Enumerable.Repeat(Down, 9)) +
				"C\n30\nReturn\n30\nRightArrow\n5\nRightArrow\n5\nReturn\n5\nEscape\n10\n" +
				// A built-in mode's name is refused, then cancelled; then saved twice as "My mode".
				"F4\n10\nhold LeftShift\nR\nrelease LeftShift\nA\nC\nE\n10\nReturn\n10\nshow\nEscape\n10\nshow\n" + Name + Name +
				// Back to the game-mode screen: Elimination (back to defaults), then the saved mode.
				"Escape\n30\nEscape\n30\nEscape\n30\nEscape\n30\nReturn\n30\nEscape\n30\n" +
				"DownArrow\n20\nshow\nDownArrow\n20\nshow\nDownArrow\n20\nReturn\n30\nC\n60\nC\n30\nshow\n");

			string[] shows = output.Substring(output.IndexOf("open input")).Split("--\n");
			Assert.Contains("Save Preset\nRace\n", shows[0]);
			Assert.DoesNotContain("Save Preset", shows[1]);
			Assert.DoesNotContain("gotten VALID Input", shows[0] + shows[1]);
			Assert.Contains("GAME MODE\nGame Mode\nMY MODE", shows[2]);
			Assert.Contains("GAME MODE\nGame Mode\nELIMINATION", shows[3]);
			Assert.Contains("GAME MODE\nMy mode\n", shows[4]);
			Assert.Contains("ROUND LIMIT\n", shows[4]);
			Assert.EndsWith("Less Options\n10 \n", shows[4]);
			System.IO.Directory.Delete(data, true);
		}
	}
}
