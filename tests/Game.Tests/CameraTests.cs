using System.IO;
using System.Linq;
using Xunit;

namespace Game.Tests
{
	/// <summary>The cameras of a match, driven through the start's menus and keys.</summary>
	public class CameraTests
	{
		const string QuickMatch = "Return\n20\nReturn\n30\nReturn\n600\n";

		/// <summary>
		/// Game Modes through style, mode, mutators and track to the camera screen, the fourth camera
		/// (split screen), then at ready-up two pads (the second joins as player two) and start: each
		/// human player gets a half of the screen from a camera of their own, the AI players none, and
		/// the round plays to its scores.
		/// </summary>
		[Fact]
		public void SplitScreenGivesEachHumanPlayerACameraOfTheirOwn()
		{
			string data = StartRunner.NewDataDir();
			string output = StartRunner.Run(data, "DownArrow\n5\nReturn\n20\nReturn\n20\nReturn\n20\nReturn\n20\nReturn\n20\n"
				+ "DownArrow\n5\nDownArrow\n5\nDownArrow\n5\nshow\nReturn\n30\nattach\n10\nattach\n10\nReturn\n3500\nshow\n");

			Assert.Contains("SPLIT SCREEN", output);
			Assert.Contains("idx:0 viewports.length:2", output);
			Assert.Contains("idx:1 viewports.length:2", output);
			Assert.Contains("ss0 isLeft=True", output);
			Assert.Contains("ss1 isLeft=False", output);
			Assert.DoesNotContain("ss2 ", output);
			Assert.Contains("ROUND SCORES", output);
			Directory.Delete(data, true);
		}

		/// <summary>
		/// In a paused round P opens photo mode, keypad Enter takes a photo into the data folder and
		/// Backspace leaves it, back to the paused round: its time stands until Escape resumes it. A
		/// second opening takes a photo too. Aimed at the second car (T twice), F steps one frame
		/// and the camera stays where it is; after G turns follow mode on, a step moves it with the car.
		/// </summary>
		[Fact]
		public void PhotoModeOpensInThePauseTakesAPhotoAndLeavesToThePause()
		{
			string data = StartRunner.NewDataDir();
			string output = StartRunner.Run(data, QuickMatch + "Escape\n5\nP\n10\nT\n5\nT\n5\ncamera\nF\n10\ncamera\nG\n5\nF\n10\ncamera\nKeypadEnter\n10\nBackspace\n10\nP\n10\nKeypadEnter\n10\nBackspace\n10\nKeypadEnter\n2500\nshow\nEscape\n2500\nshow\n");

			string[] camera = output.Split('\n').Where(l => l.StartsWith("camera at")).ToArray();
			Assert.Equal(camera[0], camera[1]);
			Assert.NotEqual(camera[1], camera[2]);
			Assert.NotEmpty(Directory.GetFiles(Path.Combine(data, "persistent"), "*.png"));
			string left = output.Substring(output.LastIndexOf("took screenshot"));
			Assert.NotEqual(output.IndexOf("took screenshot"), output.LastIndexOf("took screenshot"));
			int resumed = left.IndexOf("Toggling Game Pause");
			Assert.True(resumed > 0, "Escape resumes the round");
			Assert.DoesNotContain("ROUND SCORES", left.Substring(0, resumed));
			Assert.Contains("ROUND SCORES", left.Substring(resumed));
			Directory.Delete(data, true);
		}
	}
}
