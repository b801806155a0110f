using System.IO;
using System.Linq;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The vote between rounds through the start: its choices' rows are first set away from the
	/// choices (StartupHook's "away"), so a row holding its choice's option after the vote shows
	/// the winner applied.
	/// </summary>
	public class VotingTests
	{
		const string Choices = "away 1\naway 2\naway 3\n";
		const string Results = "choice 1\nchoice 2\nchoice 3\nshow\n";

		/// <summary>Lines "choice N: ROW = OPTION": the choices' own options, then the rows' options after the vote.</summary>
		static string[][] Compare(string output)
		{
			string[] lines = output.Split('\n').Where(l => l.StartsWith("choice ")).ToArray();
			Assert.Equal(6, lines.Length);
			return new[] { lines.Take(3).ToArray(), lines.Skip(3).ToArray() };
		}

		// GAME MODES, the customise screen, down to the Voting category, its rows (past the
		// first-time warning): Voting on Majority, Vote Countdown on 10; back, ready, start, round one.
		const string VotingOnAndPlay = "20\nDownArrow\n5\nReturn\n30\nC\n30\n"
			+ "DownArrow\n3\nDownArrow\n3\nDownArrow\n3\nDownArrow\n3\nDownArrow\n3\nDownArrow\n3\nDownArrow\n3\nDownArrow\n3\nDownArrow\n3\nDownArrow\n3\nDownArrow\n3\nDownArrow\n3\nDownArrow\n3\n"
			+ "C\n10\nReturn\n10\nRightArrow\n5\nReturn\n5\nDownArrow\n5\nDownArrow\n5\nRightArrow\n5\nReturn\n5\n"
			+ "Escape\n10\nEscape\n10\nReturn\n30\nReturn\n3500\n";

		[Fact]
		public void APlayersVoteBetweenRoundsIsAppliedToTheNextRound()
		{
			string data = StartRunner.NewDataDir();
			// After the scores the vote opens; the player holds D (Right) for 5 frames, moving once, and confirms.
			string output = StartRunner.Run(data, VotingOnAndPlay + "Return\n100\n" + Choices + "show\nhold D\n5\nrelease D\nReturn\n300\n" + Results);

			string vote = output.Substring(output.IndexOf("choice 1:"));
			Assert.Matches("\n[1-9]\\.[0-9]\n", vote);
			string[][] choices = Compare(output);
			int[] won = Enumerable.Range(0, 3).Where(i => choices[0][i] == choices[1][i]).ToArray();
			Assert.Single(won);
			Assert.Equal(1, won[0]);
			Directory.Delete(data, true);
		}

		[Fact]
		public void ViewersVotesThroughTheChatServerCountInTheVote()
		{
			string data = StartRunner.NewDataDir();
			// At the menu, with no car in play, a viewer's swap is refused and the game goes on.
			// Quick game; in round one voting and sky junk are switched on and a viewer drops junk.
			// In the vote the player stays on the first choice; bob votes for the third and carol
			// seconds him.
			string output = StartRunner.Run(data, "chat arena\nsay erin: !PC swap\n10\nsay alice: !PC help\nexpect /w alice --- PARTY GOLF BOT HELP\n"
				+ "Return\n20\nReturn\n30\nReturn\n400\nset Voting = Majority\nset Vote Countdown = 10\nset Skyjunk = All\n"
				+ "say dave: !PC junk 3\nshow\n3100\nReturn\n100\n" + Choices
				+ "say bob: !PC vote 3\nsay carol: !PC second bob\n700\n" + Results);

			Assert.Contains("examplechatbot to #arena :/w alice --- PARTY GOLF BOT HELP---", output);
			Assert.Contains("Sky junk dropped!", output);
			string[][] choices = Compare(output);
			Assert.Equal(choices[0][2], choices[1][2]);
			Assert.NotEqual(choices[0][0], choices[1][0]);
			Directory.Delete(data, true);
		}
	}
}
