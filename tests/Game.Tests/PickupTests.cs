using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Pickups, damage, death and trailers.</summary>
	public class PickupTests
	{
		/// <summary>Game Modes, the first style, the customise screen.</summary>
		const string Customise = "20\nDownArrow\n5\nReturn\n30\nC\n30\n";

		static string Press(string key, int times)
		{
			return string.Concat(Enumerable.Repeat(key + "\n3\n", times));
		}

		/// <summary>Holds the slider button and presses the key (the first time past the slider warning).</summary>
		static string Slide(string key, int times, bool first = false)
		{
			return (first ? "hold LeftShift\n10\nrelease LeftShift\n10\nReturn\n10\n" : "") + "hold LeftShift\n10\n" + Press(key, times) + "release LeftShift\n10\nReturn\n5\n";
		}

		/// <summary>
		/// Five pickup points a lap (Track, Weapons), two a point as wide as the road (Pickups), so the
		/// human player, driving straight on, collects the first point's rockets; held past the fan
		/// charge and let go, they fire.
		/// </summary>
		[Fact]
		public void APickupCollectedInAMatchIsUsed()
		{
			string data = StartRunner.NewDataDir();
			string input = Customise + "C\n10\nReturn\n10\n" + Press("DownArrow", 6) + Slide("RightArrow", 5, true) + "Escape\n10\n"
				+ Press("DownArrow", 4) + "C\n10\n" + Press("DownArrow", 1) + Press("RightArrow", 2) + "Return\n5\n" + Press("DownArrow", 1) + Slide("RightArrow", 4)
				+ "Escape\n10\nEscape\n10\nReturn\n30\nReturn\nhold W\n" + string.Concat(Enumerable.Repeat("hold Return\n60\nrelease Return\n60\n", 15)) + "quit\n";
			string output = StartRunner.Run(data, input);

			string match = output.Substring(output.IndexOf("START GAME"));
			Assert.Contains("Firing rockets in fan", match);
			Directory.Delete(data, true);
		}

		/// <summary>
		/// Pickups on as above but drawn at random (Pickup Mode), only the Favourite pickup among them
		/// (Pickup Likelihood); the favourite picked on the vehicle panel, six back from None, is the
		/// rockets, and the pickup collected fires them.
		/// </summary>
		[Fact]
		public void TheFavouritePickupChosenOnTheVehiclePanelIsTheOneCollected()
		{
			string data = StartRunner.NewDataDir();
			string input = Customise + "C\n10\nReturn\n10\n" + Press("DownArrow", 6) + Slide("RightArrow", 5, true) + "Escape\n10\n" + Press("DownArrow", 4) + "C\n10\n"
				+ Press("RightArrow", 1) + "Return\n5\n" + Press("DownArrow", 1) + Press("RightArrow", 2) + "Return\n5\n" + Press("DownArrow", 1) + Slide("RightArrow", 4) + "Escape\n10\n"
				+ "P\n10\n" + Press("DownArrow", 9) + "C\n10\n" + Press("DownArrow", 6) + Press("RightArrow", 1) + "Return\n5\nEscape\n10\nEscape\n10\nReturn\n30\n"
				+ Press("DownArrow", 2) + Press("LeftArrow", 6) + "Return\nhold W\n" + string.Concat(Enumerable.Repeat("hold Return\n60\nrelease Return\n60\n", 15)) + "quit\n";
			string output = StartRunner.Run(data, input);

			Assert.Contains("Firing rockets in fan", output.Substring(output.IndexOf("START GAME")));
			Directory.Delete(data, true);
		}

		/// <summary>
		/// Every car's health drains by 5 a second (Car, Regeneration) from the countdown, so each
		/// dies within the round; with three respawns (Respawning) the cars come back and live on.
		/// </summary>
		[Fact]
		public void DeadCarsRespawn()
		{
			string data = StartRunner.NewDataDir();
			string input = Customise + "P\n10\n" + Press("DownArrow", 1) + "C\n10\nReturn\n10\n" + Press("DownArrow", 1) + Slide("LeftArrow", 5, true) + "Escape\n10\n"
				+ Press("DownArrow", 5) + "C\n10\n" + Press("RightArrow", 1) + "Return\n5\nEscape\n10\nEscape\n10\nReturn\n30\nReturn\n2400\nshow\n";
			string output = StartRunner.Run(data, input);

			Assert.Contains("HOLD TO SKIP", output);
			string scores = output.Substring(output.IndexOf("HOLD TO SKIP"));
			scores = scores.Substring(0, scores.IndexOf("\n--"));
			Assert.Contains("TIME ELIMINATED", scores);
			Assert.Contains("Alive", scores);
			Assert.Matches("Dead|Alive\n[1-9]?[0-9]%", scores);
			Directory.Delete(data, true);
		}

		/// <summary>
		/// The human player waits on the grid with a death line (Game) and no respawns, so is
		/// eliminated; their afterdeath shockwave (Afterdeath), fired with Return at the middle of the
		/// screen, takes health from a car the tracking camera looks down on (the damage the player
		/// caused, saved with their statistics; the car may be knocked off the road).
		/// </summary>
		[Fact]
		public void AnEliminatedPlayersAfterdeathAbilityFires()
		{
			string data = StartRunner.NewDataDir();
			string input = Customise + Press("DownArrow", 11) + "C\n10\nReturn\n10\n" + Press("DownArrow", 4) + Press("RightArrow", 1) + "Return\n5\nEscape\n10\nP\n10\n"
				+ Press("DownArrow", 13) + "C\n10\n" + Press("RightArrow", 1) + "Return\n5\nEscape\n10\nEscape\n10\nReturn\n30\nReturn\n600\nReturn\n1400\nshow\n";
			string output = StartRunner.Run(data, input);

			string scores = output.Substring(output.LastIndexOf("TOGGLE SCOREBOARD"));
			Assert.Contains("Dead", scores);
			Assert.Matches("\"damage_caused\":[1-9]", output);
			Directory.Delete(data, true);
		}

		[Fact]
		public void HitchingATrailerLeavesTheTowingCarsVelocity()
		{
			EngineHost.Reset();
			Rigidbody car = new GameObject("Car").AddComponent<Rigidbody>();
			car.velocity = new Vector3(0, 0, 13);
			GameObject trailerObject = new GameObject("Trailer");
			Rigidbody body = trailerObject.AddComponent<Rigidbody>();
			body.velocity = Vector3.one;
			trailerObject.AddComponent<ConfigurableJoint>();
			TrailerController trailer = trailerObject.AddComponent<TrailerController>();
			trailer.centerOfGravity = new Vector3(0, 0, -2);

			trailer.Attatch(car, car.transform, null);

			Assert.Equal(13f, car.velocity.z);
			Assert.Equal(Vector3.zero, body.velocity);
			Assert.Equal(new Vector3(0, 0, -2), body.centerOfMass);
			Assert.Equal(Vector3.zero, car.centerOfMass);
		}
	}
}
