using System.IO;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Through the start: a setting changed before EXIT is saved on quit; a pad attached in the menu
	/// joins as a player.
	/// </summary>
	public class QuitAndPadTests
	{
		/// <summary>Settings, then Audio (Master Volume selected).</summary>
		const string Audio = "5\nDownArrow\n5\nDownArrow\n5\nDownArrow\n5\nReturn\n30\nDownArrow\n5\nDownArrow\n5\nReturn\n30\n";

		[Fact]
		public void ASettingChangedBeforeExitIsThereAtTheNextStart()
		{
			string data = StartRunner.NewDataDir();
			// Music Volume to 90; the settings' own save on leaving comes within 15 s of the start
			// and is refused, so only the save on quit keeps it. Then EXIT, two rows below SETTINGS.
			StartRunner.Run(data, Audio + "DownArrow\n5\nLeftArrow\n5\nEscape\n30\nEscape\n900\nDownArrow\n5\nDownArrow\n5\nReturn\n30\n");

			string second = StartRunner.Run(data, Audio + "show\n");
			Assert.Contains("Music Volume: 90%", second);
			Directory.Delete(data, true);
		}
	}
}
