using System.IO;
using Xunit;

namespace Game.Tests
{
	/// <summary>The credits screen, opened from the main menu through the start.</summary>
	public class CreditsTests
	{
		/// <summary>
		/// CREDITS (two rows below QUICK GAME) rolls the placeholder credit, its role on screen; back
		/// in the menu a quick match starts and pauses, the game in control again.
		/// </summary>
		[Fact]
		public void CreditsRollANameAndHandTheGameBack()
		{
			string data = StartRunner.NewDataDir();
			string output = StartRunner.Run(data, "DownArrow\n5\nDownArrow\n5\nReturn\n30\nshow\n600\nEscape\n60\n"
				+ "UpArrow\n5\nUpArrow\n5\nReturn\n20\nReturn\n30\nReturn\n400\nEscape\n20\nshow\n");

			Assert.Contains("BACK\nRole\n--", output);
			Assert.Contains("RESUME", output.Substring(output.IndexOf("START GAME")));
			Directory.Delete(data, true);
		}
	}
}
