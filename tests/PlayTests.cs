/*
 * Drives the game through a simulated Phone and checks play end to end: scoring and stats kept
 * across restarts, following the path to coins, markers and colour changes, the pause countdown,
 * and session and page handling. Each isolated test calls Isolated.NewDataFolder first and then
 * one or more Isolated.Run steps, so later steps see what earlier ones saved. The last tests call
 * Stats, StateMachine, ShuffleBag, ObjectPool and the easing helpers directly, with no Phone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests
{
	[Fact]
	public void ARoundCountsTheLayersAndIsKeptAcrossAStart()
	{
		// The three runs must stay in this order: the second reads back the stats the first round
		// left, and the third expects them reset.
		Isolated.NewDataFolder();
		Isolated.Run(PlayARound);
		Isolated.Run(StartAgain);
		Isolated.Run(StartAfterAnOldVersion);
	}

	private static void PlayARound()
	{
		Phone phone = new Phone();
		phone.StartRound();
		Assert.True(phone.Shows("TAP TO TURN THE BALL"));
		Game game = Phone.Nodes<Game>(Futile.stage).Single();

		// The first tap starts play, and the wait needs a score of at least 2 that is also shown
		// on screen, within 3 seconds.
		phone.player.Tap(0, 0);
		Assert.True(phone.WaitFor(() => Stats.instance.scoreGame >= 2 && phone.Shows(Stats.instance.scoreGame.ToString()), 3));
		Assert.True(phone.WaitFor(() => game.ball.state == BallStates.Jumping, 1));
		int dirX = game.GetLastJumpDirX();
		// A tap during a jump reverses its horizontal direction, so a last direction of 1 becomes
		// -1.
		phone.player.Tap(0, 0);
		Assert.Equal(-dirX, game.GetLastJumpDirX());
		// Switch in the same hop turns it back.
		game.Switch();
		Assert.Equal(dirX, game.GetLastJumpDirX());

		// No further taps are given, so the round has to end on its own and bring up the menu
		// within 30 seconds.
		Assert.True(phone.WaitFor(() => phone.Shows("MENU"), 30));
		phone.player.Wait(2);
		Assert.Equal(1, Stats.instance.gamesPlayed);
		Assert.True(phone.Shows("SCORE " + Stats.instance.scoreLast));
		Assert.True(phone.Shows("BEST " + Stats.instance.scoreRecord));
	}

	private static void StartAgain()
	{
		Phone phone = new Phone();
		Stats stats = Stats.instance;
		Assert.Equal(1, stats.gamesPlayed);
		Assert.True(stats.scoreRecord >= 2);
		// After one game the average equals that single score, and the recent-scores list holds it
		// followed by -1.
		Assert.Equal(stats.scoreRecord, stats.scoreAverage);
		Assert.Equal(new[] { stats.scoreRecord, -1 }, stats.recentScores.Take(2));
		Assert.True(phone.Shows("BEST " + stats.scoreRecord));
	}

	private static void StartAfterAnOldVersion()
	{
		// Storing 12 as the last version played before a new Phone starts must leave no games
		// counted and no line matching the BEST pattern.
		PlayerPrefs.SetInt("Last_version_played", 12);
		PlayerPrefs.Save();
		Phone phone = new Phone();
		Assert.Equal(0, Stats.instance.gamesPlayed);
		Assert.False(phone.Shows("BEST.*"));
	}

	[Fact]
	public void CoinsMarkersAndTheFieldsColourAlongThePath()
	{
		Isolated.NewDataFolder();
		Isolated.Run(FollowThePath);
	}

	private static void FollowThePath()
	{
		Phone phone = new Phone();
		// A record of 20 gives the round a BEST marker to reach, which the first Hop waits for.
		Stats.instance.scoreRecord = 20;
		phone.StartRound();
		phone.player.Tap(0, 0);

		Hop(phone, () => phone.Shows("BEST"), 10);
		Hop(phone, () => Stats.instance.coinsBalance == 1, 30);
		Assert.True(phone.Shows("\\+1"));
		Hop(phone, () => phone.Shows("x1"), 2);
		// Hops until the first screen line is no longer the starting background, then expects the
		// ball's layer in the 100s, since for example 137 / 100 = 1.
		Hop(phone, () => phone.Screen()[0] != "background #6AE5FF", 40);
		Assert.Equal(1, Phone.Nodes<Game>(Futile.stage).Single().ball.cube.layerId / 100);
	}

	/// <summary>
	/// Plays on along the field's path, tapping when its next cube lies the other way, until the
	/// condition holds.
	/// </summary>
	private static void Hop(Phone phone, Func<bool> until, float seconds)
	{
		Game game = Phone.Nodes<Game>(Futile.stage).Single();
		// WaitFor runs the lambda repeatedly, so aimed holds the cube already handled and each
		// jump is tapped at most once.
		Cube aimed = null;
		bool held = phone.WaitFor(() =>
		{
			Cube cube = game.ball.cube;
			if (game.ball.state == BallStates.Jumping && cube != aimed)
			{
				aimed = cube;
				// Takes the first path cube one layer above the ball's; First throws if the field
				// has none.
				Cube next = Phone.Nodes<CubeRow>(QubesMain.stageGame).SelectMany(row => row.cubes).First(c => c.path && c.layerId == cube.layerId + 1);
				// The step needed is next.cubeX minus cube.cubeX, for example 3 - 4 = -1; if it
				// differs from the current jump direction, a tap turns the ball.
				if (next.cubeX - cube.cubeX != game.GetLastJumpDirX())
				{
					phone.player.Tap(0, 0);
				}
			}
			return until();
		}, seconds);
		// The message gives the layer reached and the whole screen, so a failure shows where the
		// ball stopped.
		Assert.True(held, "not reached by layer " + game.ball.cube.layerId + ":\n" + string.Join("\n", phone.Screen()));
	}

	[Fact]
	public void PauseCountsDownAndPlayGoesOn()
	{
		Isolated.NewDataFolder();
		Isolated.Run(PauseTwice);
	}

	private static void PauseTwice()
	{
		Phone phone = new Phone();
		phone.StartRound();
		phone.player.Tap(0, 0);
		Hop(phone, () => Stats.instance.scoreGame >= 2, 3);

		// Resumes twice: once with a tap, once by waiting 1.1 seconds; both must lead to the same
		// 3, 2, 1 countdown.
		foreach (bool tap in new[] { true, false })
		{
			phone.player.Pause(true);
			phone.player.Pause(false);
			phone.player.Frame();
			Assert.True(phone.Shows("PAUSED"));
			int score = Stats.instance.scoreGame;
			if (tap)
			{
				phone.player.Tap(0, 0);
			}
			else
			{
				phone.player.Wait(1.1f);
			}
			// A null from Find is replaced by {1, 1}, so text counts as shown only when Find
			// returns exactly {0, 0}.
			Func<string, bool> shown = text => (phone.Find(text) ?? new float[2] { 1, 1 }).SequenceEqual(new float[] { 0, 0 });
			Assert.True(shown("3"), "tap " + tap);
			Assert.True(phone.WaitFor(() => shown("2"), 1));
			Assert.True(phone.WaitFor(() => shown("1"), 1));
			// The score must not change during the countdown; Hop then checks that play goes on
			// and scores at least two more.
			Assert.Equal(score, Stats.instance.scoreGame);
			Hop(phone, () => Stats.instance.scoreGame > score + 1, 2);
		}
	}

	[Fact]
	public void AResumeBeginsASessionAndAPageIsNotOpenedTwice()
	{
		Isolated.NewDataFolder();
		Isolated.Run(ResumeAndGoToPage);
	}

	private static void ResumeAndGoToPage()
	{
		Phone phone = new Phone();
		// skipNextSessionReset lets the first resume keep the session record of 7 and is then
		// cleared, so the second resume resets the record to 0.
		Stats.instance.scoreSessionRecord = 7;
		Stats.instance.skipNextSessionReset = true;
		phone.player.Pause(true);
		phone.player.Pause(false);
		Assert.Equal(7, Stats.instance.scoreSessionRecord);
		Assert.False(Stats.instance.skipNextSessionReset);
		phone.player.Pause(true);
		phone.player.Pause(false);
		Assert.Equal(0, Stats.instance.scoreSessionRecord);

		PageGame page = Phone.Nodes<PageGame>(Futile.stage).Single();
		// Going to the page already open must keep the same PageGame node.
		QubesMain.instance.GoToPage(PageTypes.GamePage);
		phone.player.Wait(2);
		Assert.Same(page, Phone.Nodes<PageGame>(Futile.stage).Single());
	}

	[Fact]
	public void StatsKeepTheAverageTheLastTwentyScoresTheRecordsAndTheMedals()
	{
		Stats stats = new Stats();
		// Plays 21 scores from 10 to 210: the total is 10 × 231 = 2310, the average 2310 / 21 =
		// 110, and only the last 20 are kept, 20 to 210.
		for (int score = 10; score <= 210; score += 10)
		{
			// Counters are set to 1 so that ResetForNewGame is seen zeroing every one of them.
			stats.scoreGame = stats.jumpsGame = stats.gapHopsGame = stats.coinsCollectedGame = stats.pickUpsMissedGame = 1;
			stats.ResetForNewGame();
			Assert.Equal(0, stats.scoreGame + stats.jumpsGame + stats.gapHopsGame + stats.coinsCollectedGame + stats.pickUpsMissedGame);
			stats.gamesPlayed++;
			stats.scoreLast = score;
			stats.UpdateAverage();
			stats.UpdateRecords();
		}
		Assert.Equal(2310, stats.scoreTotal);
		Assert.Equal(110f, stats.scoreAverage);
		Assert.Equal(20, stats.recentScoreIdx);
		Assert.Equal(Enumerable.Range(2, 20).Select(i => i * 10), stats.recentScores);
		Assert.Equal(new[] { 210, 210, 210 }, new[] { stats.scoreRecord, stats.scoreDailyRecord, stats.scoreSessionRecord });
		Assert.Equal(new[] { 200, 200 }, new[] { stats.scoreDailyRecordPrevious, stats.scoreSessionRecordPrevious });
		// The 12 scores of 100 and above split as 10 and 2 between the first two medal slots.
		Assert.Equal(new[] { 10, 2, 0, 0 }, stats.medalsCollected);

		// Moving the record date back a day makes the next update start a new day: the daily
		// record becomes 5 and its previous value 0, while the all-time and session records stay
		// 210.
		stats.scoreDailyRecordDate = stats.scoreDailyRecordDate.AddDays(-1);
		stats.scoreLast = 5;
		stats.UpdateRecords();
		Assert.Equal(new[] { 210, 5, 0, 210 }, new[] { stats.scoreRecord, stats.scoreDailyRecord, stats.scoreDailyRecordPrevious, stats.scoreSessionRecord });

		// Rank edges: 99 gives -1, 100 Bronze, 399 still Gold, 400 Diamond.
		Assert.Equal(new[] { -1, Ranks.Bronze, Ranks.Gold, Ranks.Diamond }, new[] { 99, 100, 399, 400 }.Select(stats.DetermineRankFromScore));
		stats.medalsCollected = new[] { 0, 99, 100, 250 };
		Assert.Equal(new[] { Rank_States.None, Rank_States.Once, Rank_States.Cleared, Rank_States.Complete }, Enumerable.Range(0, 4).Select(stats.DetermineRankState));
	}

	[Fact]
	public void StateMachineShuffleBagAndObjectPool()
	{
		List<string> ran = new List<string>();
		// The handlers are keyed by event 0 in states 0 and 1, so in state 1 only "playing" runs,
		// and event 1, which has no handler, adds nothing.
		StateMachine machine = new StateMachine(2, 2);
		machine.AddEventHandler(0, 0, () => ran.Add("idle"));
		machine.AddEventHandler(0, 1, () => ran.Add("playing"));
		machine.state = 1;
		machine.HandleEvent(0);
		machine.HandleEvent(1);
		Assert.Equal(new[] { "playing" }, ran);

		ShuffleBag<string> bag = new ShuffleBag<string>();
		// With weights 3 and 1, every run of 4 draws must give exactly three coins and one fill,
		// checked over three rounds.
		bag.Add("coin", 3);
		bag.Add("fill", 1);
		for (int round = 0; round < 3; round++)
		{
			List<string> drawn = Enumerable.Range(0, 4).Select(i => bag.Next()).OrderBy(s => s).ToList();
			Assert.Equal(new[] { "coin", "coin", "coin", "fill" }, drawn);
		}

		// An object put back is the next one handed out; the asserts also fix the order
		// pool.objects holds.
		ObjectPool<object> pool = new ObjectPool<object>(() => new object(), 1);
		object a = pool.GetObject();
		object b = pool.GetObject();
		pool.PutObject(a);
		Assert.Equal(new[] { b }, pool.objects);
		Assert.Same(a, pool.GetObject());
		Assert.Equal(new[] { b, a }, pool.objects);
	}

	[Fact]
	public void CurvesMergeAndClamp()
	{
		// Rounding to 5 places absorbs float error; the curve is 0 at both ends and 1 at the
		// midpoint.
		Assert.Equal(new[] { 0f, 1f, 0f }, new[] { 0f, 0.5f, 1f }.Select(t => (float)Math.Round(t.C_curve(), 5)));
		// The values show a step of at most 3 toward the target that stops on it: 0 to 3, 9 to 10,
		// 10 to 7.
		Assert.Equal(new[] { 3f, 10f, 7f, 10f }, new[] { 0f.Merge(10, 3), 9f.Merge(10, 3), 10f.Merge(0, 3), 10f.Merge(10, 3) });
		// t is clamped to 0..1 before easing, so -1 gives 0 and 2 gives 10.
		Assert.Equal(new[] { 0f, 5f, 10f }, new[] { -1f, 0.5f, 2f }.Select(t => NMMath.Lerp_clamp_ease(0, 10, t, EaseMethods.easeMethodLinear)));
	}
}
