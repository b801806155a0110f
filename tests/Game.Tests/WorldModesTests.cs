using System.IO;
using Xunit;

namespace Game.Tests
{
	/// <summary>Through the start: the world modes, with their rows chosen in the menus.</summary>
	public class WorldModesTests
	{
		/// <summary>Game Modes, then the first style, mode and mutators: the track screen.</summary>
		const string TrackScreen = "DownArrow\n5\nReturn\n20\nReturn\n20\nReturn\n20\nReturn\n20\n";

		[Fact]
		public void AnArenaPickedOnTheTrackScreenPlaysARound()
		{
			string data = StartRunner.NewDataDir();
			// The arena is second on the track screen; then the camera and ready-up screens start it.
			string output = StartRunner.Run(data, TrackScreen + "DownArrow\n5\nshow\nReturn\n20\nReturn\n20\nReturn\n2500\nshow\n");

			Assert.Contains("ARENA Arena", output);
			string match = output.Substring(output.IndexOf("START GAME"));
			Assert.Contains("Loaded: Arena", match);
			Assert.Contains("ROUND SCORES", match);
			Directory.Delete(data, true);
		}
	}
}
