using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// In the customise screen F4 asks for a name (typed with key commands) and saves the current
	/// settings as a custom game mode, which the game-mode screen then lists.
	/// </summary>
	public class SavePresetTests
	{
		[Fact]
		public void SavedGameModeIsListedOnTheGameModeScreen()
		{
			string data = StartRunner.NewDataDir();
			string output = StartRunner.Run(data,
				"DownArrow\n20\nReturn\n30\nReturn\n30\nC\n60\n" +
				"F4\n10\nhold LeftShift\nM\nrelease LeftShift\nY\nSpace\nM\nO\nD\nE\n10\nshow\nReturn\n10\n" +
				"Escape\n30\nEscape\n30\nEscape\n30\nEscape\n30\nDownArrow\n30\nshow\n");

			string dialog = output.Substring(output.IndexOf("open input"));
			Assert.Contains("Save Preset\nMy mode\n--", dialog);
			string saved = dialog.Substring(dialog.IndexOf("gotten VALID Input"));
			Assert.Contains("GAME MODE\nGame Mode\nMY MODE", saved);
			System.IO.Directory.Delete(data, true);
		}
	}
}
