/*
 * Checks sharing from the game-over menu and the stats page, plus the leaderboard and achievements
 * buttons, by tapping through a Phone and reading what it printed. Each test runs in its own new
 * data folder.
 */
using System;
using System.IO;
using Xunit;

public class ShareTests
{
	[Fact]
	public void ScoreSharedWithTheGameOverPicture()
	{
		Isolated.NewDataFolder();
		Isolated.Run(ShareScore);
	}

	private static void ShareScore()
	{
		Phone phone = new Phone();
		// No free gift on offer, so the SHARE banner gets the picture.
		FreeGiftManager.instance.state = FreeGiftStates.Waiting;
		FreeGiftManager.instance.nextGiftTime = DateTime.Now.AddHours(1);
		phone.PlayRound();
		Assert.True(phone.WaitFor(() => phone.Screen().Exists(line => line.StartsWith("sprite qubes.png")), 3), "no picture on the SHARE banner");

		// The first SHARE tap must print nothing; only the second prints the share text with the
		// score and picture.
		phone.Tap("SHARE");
		Assert.DoesNotContain("Share:", phone.printed.ToString());
		phone.Tap("SHARE");
		Assert.Contains("Share: I just scored " + Stats.instance.scoreLast + " in Qubes! Can you beat it? [qubes.png]", phone.printed.ToString());

		// The menu takes taps again: PLAY starts a round.
		phone.StartRound();
		Assert.False(phone.Shows("MENU"));
	}

	[Fact]
	public void StatsSharedWithANewPicture()
	{
		Isolated.NewDataFolder();
		Isolated.Run(ShareStats);
	}

	private static void ShareStats()
	{
		Phone phone = new Phone();
		phone.PlayRound();
		// Tapping the score line opens the stats page, whose picture must be written to the folder
		// named by QUBES_DATA.
		phone.Tap("SCORE.*");
		phone.Tap("SHARE");
		phone.Tap("SHARE");
		Assert.Contains("Share: Check out my stats in Qubes! [qubes_stats.png]", phone.printed.ToString());
		Assert.True(File.Exists(Path.Combine(Environment.GetEnvironmentVariable("QUBES_DATA"), "qubes_stats.png")));
		string screen = string.Join("\n", phone.Screen());
		Assert.Contains("sprite Button_Close", screen);
		Assert.Contains("sprite Button_Info", screen);
	}

	[Fact]
	public void LeaderboardShowsTheBestScoreAndAchievementsShow()
	{
		Isolated.NewDataFolder();
		Isolated.Run(Leaderboards);
	}

	private static void Leaderboards()
	{
		Phone phone = new Phone();
		phone.PlayRound();
		// The best-score line is built before any tap, from the record the finished round left.
		string line = "Leaderboard Best_Score: best " + Stats.instance.scoreRecord;
		phone.Tap("BEST.*");
		Assert.Contains(line, phone.printed.ToString());
		phone.Tap("MENU");
		phone.Tap("LEADERBOARDS");
		// Splitting on the line counts its copies: one from the BEST tap and one from LEADERBOARDS
		// make two.
		Assert.Equal(2, phone.printed.ToString().Split(line).Length - 1);
		phone.Tap("ACHIEVEMENTS");
		Assert.Contains("Achievements screen", phone.printed.ToString());
	}
}
