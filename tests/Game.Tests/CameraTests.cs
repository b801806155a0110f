using System.IO;
using Xunit;

namespace Game.Tests
{
	/// <summary>The cameras of a match, driven through the start's menus and keys.</summary>
	public class CameraTests
	{
		const string QuickMatch = "Return\n20\nReturn\n30\nReturn\n600\n";

		/// <summary>
		/// In a paused round P opens photo mode, keypad Enter takes a photo into the data folder and
		/// Backspace leaves it, back to the paused round: its time stands until Escape resumes it.
		/// </summary>
		[Fact]
		public void PhotoModeOpensInThePauseTakesAPhotoAndLeavesToThePause()
		{
			string data = StartRunner.NewDataDir();
			string output = StartRunner.Run(data, QuickMatch + "Escape\n5\nP\n10\nKeypadEnter\n10\nBackspace\n10\nKeypadEnter\n2500\nshow\nEscape\n2500\nshow\n");

			Assert.Single(Directory.GetFiles(Path.Combine(data, "persistent"), "*.png"));
			string left = output.Substring(output.IndexOf("took screenshot"));
			int resumed = left.IndexOf("Toggling Game Pause");
			Assert.True(resumed > 0, "Escape resumes the round");
			Assert.DoesNotContain("ROUND SCORES", left.Substring(0, resumed));
			Assert.Contains("ROUND SCORES", left.Substring(resumed));
			Directory.Delete(data, true);
		}
	}
}
