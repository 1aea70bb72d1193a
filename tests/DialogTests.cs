/*
 * Checks the stats, achievements and settings dialogs, and that their data is saved. Each test
 * makes a new data folder and then runs one or more bodies through Isolated.Run. Bodies run in a
 * row share that folder, so a later body sees what an earlier one saved, as a restart of the app
 * would. The bodies act through a Phone and read labels and sprites from the screen description.
 * They set fields of Stats, Settings or LocalAchievements directly to reach a state without
 * playing for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class DialogTests
{
	[Fact]
	public void ScoreBannerOpensStatsWithMedalsGraphAndRecords()
	{
		Isolated.NewDataFolder();
		Isolated.Run(StatsDialog);
	}

	private static void StatsDialog()
	{
		Phone phone = new Phone();
		// After one round scored 150, the score banner reads SCORE 150, and tapping it opens the
		// stats dialog.
		PlayRoundScoring(phone, 150);
		phone.Tap("SCORE 150");

		Assert.True(phone.Shows("STATS"));
		foreach (string medal in new[] { "Medal_Bronze", "Medal_Silver", "Medal_Gold", "Medal_Diamond" })
		{
			Assert.NotNull(phone.FindSprite(medal));
		}
		// The bronze medal: its count on the banner and its progress towards 100.
		Assert.Contains(phone.Screen(), line => line.StartsWith("label \"1\" " + phone.Find("1%")[0] + ","));
		// After a single game of 150, every best, the average and the total all read 150.
		Assert.Equal("150", ValueOf(phone, "BEST SCORE"));
		Assert.Equal("150", ValueOf(phone, "TODAY'S BEST"));
		Assert.Equal("150", ValueOf(phone, "SESSION BEST"));
		Assert.Equal("150", ValueOf(phone, "AVERAGE SCORE"));
		Assert.Equal("150", ValueOf(phone, "TOTAL SCORE"));
		Assert.Equal("1", ValueOf(phone, "GAMES PLAYED"));
		// The completion is compared as formatted text with one decimal, so it must match
		// CalcCompletion's N1 string.
		Assert.Equal(LocalAchievements.instance.CalcCompletion().ToString("N1") + "%", ValueOf(phone, "GAME COMPLETION"));

		// A finger held on the graph, below its title, shows the score of the bar under it.
		int shown = phone.Screen().Count(line => line.StartsWith("label \"150\""));
		float[] title = phone.Find("RECENT SCORES");
		// Touching through the touch manager keeps the finger down across the wait below, 40 units
		// under the title's y.
		Futile.touchManager.Touch(FTouchPhase.Began, new Vector2(0, title[1] - 40));
		phone.player.Wait(0.5f);
		Assert.True(phone.Screen().Count(line => line.StartsWith("label \"150\"")) > shown);
		// This ends the touch begun above before the close button is tapped.
		Futile.touchManager.Touch(FTouchPhase.Ended, new Vector2(0, title[1] - 40));

		phone.TapSprite("Button_Close");
		Assert.False(phone.Shows("GAMES PLAYED"));
	}

	[Fact]
	public void AchievementsAreAnnouncedListedAndKept()
	{
		Isolated.NewDataFolder();
		Isolated.Run(AchievementsFirstStart);
		Isolated.Run(AchievementsSecondStart);
	}

	private static void AchievementsFirstStart()
	{
		Phone phone = new Phone();
		PlayRoundScoring(phone, 150);

		// The bar slides in at the top with each new one, and out again.
		Assert.True(phone.WaitFor(() => phone.Shows("Bronze Start: .*"), 15));
		// A smaller y half a second later is the slide; the header must stay above 160, and the
		// bar must leave within five seconds.
		float startY = phone.Find("Bronze Start: .*")[1];
		phone.player.Wait(0.5f);
		Assert.True(phone.Find("Bronze Start: .*")[1] < startY);
		Assert.True(phone.Find("ACHIEVEMENT UNLOCKED!")[1] > 160);
		Assert.True(phone.WaitFor(() => !phone.Shows("Bronze Start: .*"), 5));

		// A badge at half size takes half the room beside the text.
		MessageBar.instance.AddMessageToQueue("HALF", "badge", "Achievement", 0.5f);
		phone.player.Wait(0.5f);
		Assert.Equal(20, Phone.Nodes<FSprite>(MessageBar.instance).Single(s => s.element.name == "Achievement").width);

		phone.Tap("SCORE 150");
		phone.TapSprite("Button_Info");

		// Drags up scroll the list down to its end, showing each of the 21 with its progress.
		HashSet<string> seen = ScrollThrough(phone);
		Assert.Contains(seen, line => line.StartsWith("label \"30%\""));
		Assert.Contains(seen, line => line.StartsWith("sprite Achievement_Bronze_Start "));
		// The description writes a line break as the two characters \n, so they are turned into
		// spaces before each achievement's text is searched for.
		foreach (Achievements id in Enum.GetValues(typeof(Achievements)))
		{
			string text = LocalAchievements.instance.GetAchievementText(id);
			Assert.True(seen.Any(line => line.StartsWith("label \"") && line.Replace("\\n", " ").Contains(text)), text);
		}

		phone.TapSprite("Button_Close");
		Assert.False(phone.Shows("ACHIEVEMENTS"));
		Assert.True(phone.Shows("GAMES PLAYED"));
	}

	private static void AchievementsSecondStart()
	{
		// This runs after the first start on the same folder, so the 30% progress and the Bronze
		// Start at 100 must both have been read back.
		Phone phone = new Phone();
		phone.Tap("MENU");
		phone.Tap("STATS");
		phone.TapSprite("Button_Info");
		Assert.Contains(ScrollThrough(phone), line => line.StartsWith("label \"30%\""));
		Assert.Equal(100, LocalAchievements.instance.GetAchievement(Achievements.Bronze_Start).percentageReported);
	}

	[Fact]
	public void SettingsDialogSwitchesSoundAndQuality()
	{
		Isolated.NewDataFolder();
		Isolated.Run(SettingsFirstStart);
		Isolated.Run(SettingsSecondStart);
	}

	private static void SettingsFirstStart()
	{
		Phone phone = new Phone();
		phone.Tap("MENU", 0);
		// The tap has no wait, so the opening sound must be heard within one second of frames.
		Assert.True(phone.WaitFor(() => AudioSource.audible.Count > 0, 1), "the dialog opens with a sound");
		phone.player.Wait(1);
		Assert.NotNull(phone.FindSprite("Checkbox_On"));
		Assert.True(phone.Shows("HIGH"));

		// Unchecking sound and stepping quality with the next arrow must turn sound effects off
		// and set quality from High to Low.
		phone.TapSprite("Checkbox_On");
		phone.TapSprite("Button_Next");
		Assert.False(Settings.instance.soundFxOn);
		Assert.Equal(QualityLevel.Low, Settings.instance.qualityLevel);

		// Stats and credits both open from this dialog, and closing each must return to it, which
		// the close and reopen below rely on.
		phone.Tap("STATS");
		Assert.True(phone.Shows("GAMES PLAYED"));
		phone.TapSprite("Button_Close");
		Assert.False(phone.Shows("GAMES PLAYED"));
		phone.Tap("CREDITS");
		Assert.True(phone.Shows("DEVELOPED BY"));
		phone.TapSprite("Button_Close");
		Assert.False(phone.Shows("DEVELOPED BY"));

		phone.TapSprite("Button_Close");
		Assert.False(phone.Shows("SOUND FX"));
		phone.Tap("MENU");
		Assert.NotNull(phone.FindSprite("Checkbox_Off"));
		Assert.True(phone.Shows("LOW"));
		phone.TapSprite("Button_Close");

		// A round is silent, and the field laid after it has no chips.
		phone.StartRound();
		phone.player.Tap(0, 0);
		// The condition asserts on every frame, so any sound at any point of the round fails the
		// test.
		Assert.True(phone.WaitFor(() => { Assert.Empty(AudioSource.audible); return phone.Shows("MENU"); }, 60));
		phone.player.Wait(2);
		Assert.DoesNotContain(phone.Screen(), line => line.StartsWith("sprite Decoration"));
	}

	private static void SettingsSecondStart()
	{
		Phone phone = new Phone();
		// At the second start, Low is read back from the saved settings, so the very first field
		// has no chips either.
		Assert.DoesNotContain(phone.Screen(), line => line.StartsWith("sprite Decoration"));
		phone.Tap("MENU");
		Assert.NotNull(phone.FindSprite("Checkbox_Off"));
		Assert.True(phone.Shows("LOW"));
	}

	[Fact]
	public void CheckAnnouncesOnceKeepsProgressAndAveragesIt()
	{
		Isolated.NewDataFolder();
		Isolated.Run(CheckRules);
	}

	private static void CheckRules()
	{
		new Phone();
		// A record of 60 and 5 gap hops in the round must lead the check to queue exactly one
		// message.
		Stats.instance.scoreRecord = 60;
		Stats.instance.gapHopsGame = 5;
		LocalAchievements.instance.Check(false);
		Assert.Equal(1, MessageBar.instance.GetQueueLength());

		// A round's counter starts again from 0: its progress stays, and nothing is announced twice.
		Stats.instance.gapHopsGame = 0;
		LocalAchievements.instance.Check(false);
		Assert.Equal(1, MessageBar.instance.GetQueueLength());
		Assert.Equal(50, LocalAchievements.instance.GetAchievement(Achievements.Mind_The_Gap).percentageReported);

		Achievements[] all = (Achievements[])Enum.GetValues(typeof(Achievements));
		// The completion must equal the mean percentage over all Achievements values, to three
		// decimals.
		float mean = all.Sum(id => LocalAchievements.instance.GetAchievement(id).percentageReported) / all.Length;
		Assert.Equal(mean, LocalAchievements.instance.CalcCompletion(), 3);

		Assert.Equal("SOUND FX", TextManager.GetInstance().GetText("SOUND_FXS"));
		// An unknown key comes back as the key itself.
		Assert.Equal("NO_SUCH_TEXT", TextManager.GetInstance().GetText("NO_SUCH_TEXT"));
	}

	[Fact]
	public void TodaysBestComesBackAfterARestartAndSettingsResetToDefaults()
	{
		Isolated.NewDataFolder();
		// The three bodies are three starts on one folder, each reading what the one before it
		// saved.
		Isolated.Run(SaveTodaysBest);
		Isolated.Run(ReadBackAndReset);
		Isolated.Run(ReadDefaults);
	}

	private static void SaveTodaysBest()
	{
		new Phone();
		Stats.instance.scoreDailyRecord = 42;
		Stats.instance.Save();
	}

	private static void ReadBackAndReset()
	{
		new Phone();
		// Kept only while its date, saved through the DateTimeConverter, reads back as today.
		Assert.Equal(42, Stats.instance.scoreDailyRecord);
		Settings.instance.soundFxOn = false;
		Settings.instance.qualityLevel = QualityLevel.Low;
		Settings.instance.Save();
		// Low and sound off are saved first, so only Reset can bring the defaults back at the
		// third start.
		Settings.instance.Reset();
	}

	private static void ReadDefaults()
	{
		new Phone();
		Assert.True(Settings.instance.soundFxOn);
		Assert.Equal(QualityLevel.High, Settings.instance.qualityLevel);
	}

	/// <summary>
	/// This is PlayRound with scoreGame set just after the first tap, so the round ends with that
	/// score whatever was hopped; it waits one second at the end, not two.
	/// </summary>
	private static void PlayRoundScoring(Phone phone, int score)
	{
		phone.StartRound();
		phone.player.Tap(0, 0);
		Stats.instance.scoreGame = score;
		Assert.True(phone.WaitFor(() => phone.Shows("MENU"), 60), "the round never ended");
		phone.player.Wait(1);
	}

	private static HashSet<string> ScrollThrough(Phone phone)
	{
		HashSet<string> seen = new HashSet<string>(phone.Screen());
		// Four drags, each 400 units upwards, reach the end of the list.
		for (int i = 0; i < 4; i++)
		{
			phone.player.Drag(0, -200, 0, 200);
			// The condition always returns false, so frames run for the whole second and every
			// line seen while the scroll settles is gathered.
			phone.WaitFor(() => { seen.UnionWith(phone.Screen()); return false; }, 1);
		}
		return seen;
	}

	// The value label on the right of a stats line.
	private static string ValueOf(Phone phone, string name)
	{
		float[] at = phone.Find(name);
		string prefix = "label \"";
		// The value shares the name's y and sits at the mirrored x, so for a name at (-80,120) the
		// line must end in " 80,120".
		string line = phone.Screen().LastOrDefault(l => l.StartsWith(prefix) && l.EndsWith(" " + (-at[0]) + "," + at[1]));
		// This returns the text between the opening quote and the last quote, or null when no such
		// label is found.
		return line == null ? null : line.Substring(prefix.Length, line.LastIndexOf('"') - prefix.Length);
	}
}
