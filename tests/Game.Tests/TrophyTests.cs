using System.IO;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Through the start: a trophy that the game awards by a count reaches its goal and is kept in
	/// the platform's achievements file.
	/// </summary>
	public class TrophyTests
	{
		[Fact]
		public void PlayingEveryKnockoutModeAwardsStayingAlive()
		{
			string data = StartRunner.NewDataDir();
			// Quick Game's Knockout, whose one mode is Elimination: one round.
			StartRunner.Run(data, "Return\n20\nReturn\n30\nReturn\n3500\n");

			string[] achievements = Directory.GetFiles(Path.Combine(data, "persistent"), "achievements-*.txt");
			Assert.Contains("stayingalive", File.ReadAllLines(Assert.Single(achievements)));
			Directory.Delete(data, true);
		}
	}
}
