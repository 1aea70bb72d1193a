/*
 * Checks the balls dialog, the prize and the free gift over whole rounds on a Phone, and the order
 * in which prize balls are drawn. Most tests run two bodies on one data folder. The second body
 * acts as a restart and must read back the balls, coins and active ball the first one saved.
 * Bodies set fields of BallData, FreeGiftManager and Stats to reach a state, such as a gift timer
 * an hour away that keeps the free gift off the end screen.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class GiftTests
{
	[Fact]
	public void BallsDialogChoosesTheActiveBallAndRandom()
	{
		Isolated.NewDataFolder();
		Isolated.Run(ChooseBalls);
		Isolated.Run(ChoicesKept);
	}

	private static void ChooseBalls()
	{
		Phone phone = new Phone();
		// With these two unlocked and the gift held an hour away, the dialog must show 3/39
		// unlocked.
		BallData.instance.GetBallInfo("Reggae").unlocked = true;
		BallData.instance.GetBallInfo("Rainbow2").unlocked = true;
		FreeGiftManager.instance.state = FreeGiftStates.Waiting;
		FreeGiftManager.instance.nextGiftTime = UnbiasedTime.Instance.Now().AddHours(1);
		phone.PlayRound();

		phone.Tap("BALLS");
		Assert.True(phone.Shows("BALLS UNLOCKED 3/39"));
		// Dutch is locked, so tapping it must leave the active ball at Rainbow.
		phone.TapSprite("Balls/Ball_Dutch");
		Assert.Equal("Rainbow", Settings.instance.activeBall);
		phone.TapSprite("Balls/Ball_Reggae");
		Assert.Equal("Reggae", Settings.instance.activeBall);
		// The selection frame must move to the chosen ball's x.
		Assert.Equal(phone.FindSprite("Balls/Ball_Reggae")[0], phone.FindSprite("Ball_Select")[0]);

		phone.TapSprite("Checkbox_Off");
		Assert.True(Settings.instance.randomizeBall);

		float[] before = phone.Find("BALLS UNLOCKED.*");
		// A drag of 200 upwards must lift the title by more than 100, or off the screen, where
		// Find gives null.
		phone.player.Drag(0, -100, 0, 100);
		phone.player.Wait(1);
		float[] after = phone.Find("BALLS UNLOCKED.*");
		Assert.True(after == null || after[1] > before[1] + 100, "no scroll");
		phone.player.Escape();
		phone.player.Wait(1);
		Assert.False(phone.Shows("BALLS UNLOCKED.*"));

		// Reggae must be the ball on the field at the start of the next round.
		phone.StartRound();
		Assert.NotNull(phone.FindSprite("Balls/Ball_Reggae"));
		phone.player.Tap(0, 0);
		Assert.True(phone.WaitFor(() => phone.Shows("MENU"), 60));
		phone.player.Wait(2);
		phone.Tap("BALLS");
		phone.TapSprite("Button_Close");
		Assert.False(phone.Shows("BALLS UNLOCKED.*"));
		// With random on, up to eight rounds are played until the active ball changes from Reggae,
		// and each pick must be an unlocked ball.
		for (int i = 0; i < 8 && Settings.instance.activeBall == "Reggae"; i++)
		{
			phone.PlayRound();
			Assert.True(BallData.instance.GetBallInfo(Settings.instance.activeBall).unlocked);
		}
		Assert.NotEqual("Reggae", Settings.instance.activeBall);
	}

	private static void ChoicesKept()
	{
		// On a screen that holds the whole dialog it does not scroll, and still takes taps and the back key.
		UnityEngine.Screen.height = 2000;
		// The height is set before the Phone is made, so the game starts on the tall screen.
		Phone phone = new Phone();
		Assert.True(Settings.instance.randomizeBall);
		Assert.True(BallData.instance.GetBallInfo("Reggae").unlocked);
		Assert.True(BallData.instance.GetBallInfo(Settings.instance.activeBall).unlocked);

		phone.PlayRound();
		phone.Tap("BALLS");
		phone.TapSprite("Balls/Ball_Rainbow2");
		Assert.Equal("Rainbow2", Settings.instance.activeBall);
		phone.TapSprite("Balls/Ball_Reggae");
		Assert.Equal("Reggae", Settings.instance.activeBall);
		phone.player.Escape();
		phone.player.Wait(1);
		Assert.False(phone.Shows("BALLS UNLOCKED.*"));
	}

	[Fact]
	public void PrizeUnlocksABallFor250Coins()
	{
		Isolated.NewDataFolder();
		Isolated.Run(WinAPrize);
		Isolated.Run(PrizeKept);
	}

	private static void WinAPrize()
	{
		Phone phone = new Phone();
		phone.StartRound();
		phone.player.Tap(0, 0);
		// This round brings the balance to 250 or more.
		Stats.instance.coinsBalance += 260;
		Stats.instance.coinsCollectedGame += 260;
		Assert.True(phone.WaitFor(() => phone.Shows("MENU"), 60));
		phone.player.Wait(2);
		int coins = Stats.instance.coinsBalance;

		// Closing the gift dialog without opening it must cost nothing and unlock nothing.
		phone.Tap("WIN A PRIZE", 2);
		Assert.True(phone.Shows("PICK A GIFT"));
		phone.TapSprite("Button_Close", 2);
		Assert.False(phone.Shows("PICK A GIFT"));
		Assert.Equal(coins, Stats.instance.coinsBalance);
		Assert.False(BallData.instance.GetBallInfo("Ball_Smile").unlocked);

		phone.Tap("WIN A PRIZE", 2);
		// The long wait lets the opening finish before the new ball and the balance, 250 lower,
		// are checked.
		phone.Tap("OPEN.*", 6);
		Assert.True(phone.Shows("NEW BALL!"));
		Assert.NotNull(phone.FindSprite("Balls/Ball_Smile"));
		Assert.Equal(coins - 250, Stats.instance.coinsBalance);
		phone.player.Tap(0, 0);
		phone.player.Wait(2);
		Assert.False(phone.Shows("NEW BALL!"));
	}

	private static void PrizeKept()
	{
		new Phone();
		// After the restart, the prize ball is unlocked and active, two balls are unlocked in all,
		// and less than 250 is left.
		Assert.True(BallData.instance.GetBallInfo("Ball_Smile").unlocked);
		Assert.Equal("Ball_Smile", Settings.instance.activeBall);
		Assert.Equal(2, BallData.instance.CountUnlockedBalls());
		Assert.True(Stats.instance.coinsBalance < 250);
	}

	[Fact]
	public void FreeGiftGivesCoinsOnATimer()
	{
		Isolated.NewDataFolder();
		Isolated.Run(FirstGift);
		Isolated.Run(SecondGift);
	}

	private static void FirstGift()
	{
		Phone phone = new Phone();
		phone.PlayRound();
		int coins = Stats.instance.coinsBalance;
		phone.Tap("FREE GIFT", 2);
		phone.Tap("OPEN", 6);
		// x250 must show with a y under 200; a missing label makes ?[1] null, and a null compared
		// with 200 gives false.
		Assert.True(phone.Find("x250")?[1] < 200);
		Assert.Equal(coins + 250, Stats.instance.coinsBalance);
		// The timer must show one or two minutes and some seconds to go.
		Assert.True(phone.Shows("FREE GIFT IN 0:0[12]:\\d\\d"));
		phone.player.Tap(0, 0);
		phone.player.Wait(2);

		phone.PlayRound();
		Assert.True(phone.Shows("FREE GIFT IN 0:0[12]:\\d\\d"));
		// Find anchors the pattern to the whole label text, so the timer label "FREE GIFT IN ..."
		// does not count as FREE GIFT.
		Assert.False(phone.Shows("FREE GIFT"));
	}

	private static void SecondGift()
	{
		Phone phone = new Phone();
		phone.PlayRound();
		// After the restart, the saved timer still keeps the gift away.
		Assert.False(phone.Shows("FREE GIFT"));

		// Moving the timer a second into the past makes the gift due, and this second gift must
		// give 300 rather than 250.
		FreeGiftManager.instance.nextGiftTime = UnbiasedTime.Instance.Now().AddSeconds(-1);
		phone.PlayRound();
		int coins = Stats.instance.coinsBalance;
		phone.Tap("FREE GIFT", 2);
		phone.Tap("OPEN", 6);
		Assert.True(phone.Find("x300")?[1] < 200);
		Assert.Equal(coins + 300, Stats.instance.coinsBalance);
	}

	[Fact]
	public void PrizeBallsComeSmileThenOrangeThenLockedOnes()
	{
		Isolated.NewDataFolder();
		Isolated.Run(PrizeOrder);
	}

	private static void PrizeOrder()
	{
		BallData balls = BallData.instance;
		// BallData is used here without a Phone, so Load is called by hand.
		balls.Load();
		// Smile is drawn first, then Orange once Smile is unlocked.
		Assert.Equal("Ball_Smile", balls.GetRandomPrizeBall().ballId);
		balls.GetBallInfo("Ball_Smile").unlocked = true;
		Assert.Equal("Ball_Orange", balls.GetRandomPrizeBall().ballId);
		balls.GetBallInfo("Ball_Orange").unlocked = true;
		// Once both are unlocked, each of 50 draws must give a locked ball.
		for (int i = 0; i < 50; i++)
		{
			Assert.False(balls.GetRandomPrizeBall().unlocked);
		}
		// With every ball unlocked, a draw must still return a ball rather than null.
		for (int i = 0; i < balls.GetBallCount(); i++)
		{
			balls.GetBallInfo(i).unlocked = true;
		}
		Assert.NotNull(balls.GetRandomPrizeBall());
	}
}
