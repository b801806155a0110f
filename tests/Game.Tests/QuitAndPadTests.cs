using System.IO;
using System.Text;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Through the start: a setting changed before EXIT is saved on quit, and so is a car body
	/// chosen on the vehicle panel, which plays a round; a second pad attached in the menus joins as
	/// player two.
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

		[Fact]
		public void ACarBodyChosenOnTheVehiclePanelIsThereAtTheNextStart()
		{
			string data = StartRunner.NewDataDir();
			// Quick Game's ready-up screen: player one's panel opens on the car body row; the next
			// body, then past the first 15 s so the save on quit is taken.
			StartRunner.Run(data, "Return\n20\nReturn\n30\nRightArrow\n5\n900\nquit\n");

			string second = StartRunner.Run(data, "Return\n20\nReturn\n30\nshow\n");
			Assert.Contains("CAR BODY\nTRUCK\n", second);
			Directory.Delete(data, true);
		}

		[Fact]
		public void ACarBodyChosenOnTheVehiclePanelPlaysARound()
		{
			string data = StartRunner.NewDataDir();
			StringBuilder errors = new StringBuilder();
			// Player one's panel: the next body (Truck), then the match and its first round.
			string output = StartRunner.Run(data, "Return\n20\nReturn\n30\nRightArrow\n5\nReturn\n3500\nshow\n", errors);
			Assert.Contains("ROUND SCORES", output);
			Assert.DoesNotContain("No body was assigned", errors.ToString());
			Assert.DoesNotContain("NullReferenceException", errors.ToString());
			Directory.Delete(data, true);
		}

		[Fact]
		public void ASecondPadAttachedAtReadyUpJoinsAsPlayerTwoAndLeavesWhenDetached()
		{
			string data = StartRunner.NewDataDir();
			// Quick Game's ready-up screen shows a car panel per player. The first pad goes to the
			// launched player (player one); the second joins as player two.
			string output = StartRunner.Run(data, "Return\n20\nReturn\n30\nattach\n10\nshow\nattach\n10\nshow\ndetach 2\n10\nshow\n");

			string[] screens = output.Substring(output.IndexOf("INIT FINISHED")).Split("--\n");
			Assert.Equal(1, Panels(screens[0]));
			Assert.Equal(2, Panels(screens[1]));
			Assert.Equal(1, Panels(screens[2]));
			Directory.Delete(data, true);
		}

		static int Panels(string screen)
		{
			return screen.Split("CAR BODY").Length - 1;
		}
	}
}
