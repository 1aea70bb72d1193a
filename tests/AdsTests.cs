/*
 * Checks the game's video offer, interstitial, banner and outgoing links by playing it through a
 * Phone. Each test points saved data at a new empty folder and runs one private static body
 * through Isolated.Run, so it starts from freshly loaded statics. Phone captures everything
 * written to the console in printed, so each ad or link call can be checked there as a line of
 * text. Before a round, the bodies set fields of Stats or FreeGiftManager to force the countdowns,
 * round number or gift state they need.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Heyzap;
using Xunit;

public class AdsTests
{
	[Fact]
	public void AWatchedVideoGivesFiftyCoinsAndTheNextOffer()
	{
		Isolated.NewDataFolder();
		Isolated.Run(WatchVideo);
	}

	[Fact]
	public void AVideoNotWatchedToTheEndShowsTheError()
	{
		Isolated.NewDataFolder();
		Isolated.Run(WatchVideoHalf);
	}

	[Fact]
	public void InterstitialFromTheThirdRoundBannerOutWhileADialogIsOpenRateEvents()
	{
		Isolated.NewDataFolder();
		Isolated.Run(Interstitial);
	}

	[Fact]
	public void NoAdsBeforeTheThirdRoundNoInterstitialWhileAVideoIsOnOffer()
	{
		Isolated.NewDataFolder();
		Isolated.Run(Gates);
	}

	[Fact]
	public void LikeUsRateAndJumpCarOpenTheirAddresses()
	{
		Isolated.NewDataFolder();
		Isolated.Run(Links);
	}

	private static void WatchVideo()
	{
		Phone phone = OfferVideo();
		// A wait of 0 lets the WaitFor below catch the coin counter while it is still counting,
		// somewhere from x10 to x49, before it settles at x50.
		phone.Tap("WATCH VIDEO", 0);

		Assert.True(phone.WaitFor(() => phone.Shows("x[1-4]\\d"), 1), "the coin counter does not count up");
		Assert.True(phone.Shows("\\+50 COINS!"));
		// Each screen line starts with "sprite " and the element name, so more than 20 such lines
		// means a shower of coins.
		Assert.True(phone.Screen().Count(line => line.StartsWith("sprite Powerup_Score")) > 20, "no falling coins");
		// Two more seconds let the counting finish before the printed log, the balance and the
		// labels are read.
		phone.player.Wait(2);
		Assert.Contains("Heyzap: incentivized video shown", phone.printed.ToString());
		Assert.Equal(50, Stats.instance.coinsBalance);
		Assert.True(phone.Shows("x50"));
		Assert.True(phone.Shows("200 COINS TO GO"));
		Assert.False(phone.Shows("WATCH VIDEO"));
		// No interstitial comes right after the reward: its countdown is set one above the video's.
		Assert.Equal(5, Stats.instance.nextIncentivizedAdCount);
		Assert.Equal(6, Stats.instance.nextInterstitialAdCount);
	}

	private static void WatchVideoHalf()
	{
		Phone phone = OfferVideo();
		// This is set before the tap, so the video counts as stopped early and the test expects
		// the error text and no coins.
		HZIncentivizedAd.watchedToEnd = false;
		phone.Tap("WATCH VIDEO", 1);

		Assert.True(phone.Shows("SOMETHING WENT WRONG"));
		Assert.Equal(0, Stats.instance.coinsBalance);
		Assert.False(phone.Shows("WATCH VIDEO"));
	}

	private static void Interstitial()
	{
		Phone phone = new Phone();
		phone.PlayRound();
		// The banner is already printed as shown after the first round.
		Assert.Contains("Heyzap: banner shown", phone.printed.ToString());
		phone.PlayRound();
		// Count reads the whole printed log, so these are running totals: no interstitial after
		// two rounds, one after the third, and still one after the fourth.
		Assert.Equal(0, Count(phone, "interstitial shown"));
		// Rating-prompt events go 2, 2, 3 over rounds two to four, so none is added in the round
		// with the interstitial.
		Assert.Equal(2, Count(phone, "UniRate: event"));

		phone.PlayRound();
		Assert.Equal(1, Count(phone, "interstitial shown"));
		Assert.Equal(2, Count(phone, "UniRate: event"));

		phone.PlayRound();
		Assert.Equal(1, Count(phone, "interstitial shown"));
		Assert.Equal(3, Count(phone, "UniRate: event"));

		// Opening the balls dialog hides the banner; the back key closes it, and the banner shows
		// again for a second "shown" line.
		phone.Tap("BALLS", 1);
		Assert.Equal(1, Count(phone, "banner hidden"));
		phone.player.Escape();
		phone.player.Wait(1);
		Assert.Equal(2, Count(phone, "banner shown"));
	}

	private static void Gates()
	{
		Phone phone = new Phone();
		// Both countdowns have run out, but this is a fresh start's round, so the test expects
		// neither the video offer nor an interstitial.
		Stats.instance.nextInterstitialAdCount = 0;
		Stats.instance.nextIncentivizedAdCount = 1;
		phone.PlayRound();
		Assert.False(phone.Shows("WATCH VIDEO"));
		Assert.Equal(0, Count(phone, "interstitial shown"));

		// A gamesPlayed of 2 makes the next round the third; the video is now offered, and no
		// interstitial comes even though its countdown was set to 0 above.
		Stats.instance.gamesPlayed = 2;
		Stats.instance.nextIncentivizedAdCount = 1;
		phone.PlayRound();
		Assert.True(phone.Shows("WATCH VIDEO"));
		Assert.Equal(0, Count(phone, "interstitial shown"));
	}

	private static void Links()
	{
		Phone phone = new Phone();
		// A gift that is a day away keeps the free gift from being offered in these rounds.
		FreeGiftManager.instance.state = FreeGiftStates.Waiting;
		FreeGiftManager.instance.nextGiftTime = DateTime.Now.AddDays(1);
		Stats.instance.gamesPlayed = 16;
		phone.PlayRound();
		phone.Tap("LIKE US");
		Assert.Contains("OpenURL: fb://page/", phone.printed.ToString());

		// The RATE banner asks by itself, so no rating-prompt event is logged for its round.
		Stats.instance.gamesPlayed = 26;
		phone.PlayRound();
		Assert.Equal(1, Count(phone, "UniRate: event"));
		// The RATE button is a sprite with no label, so its "x,y" is read from the third
		// space-separated field of its line and tapped directly.
		string rate = phone.Screen().Last(line => line.StartsWith("sprite Rate "));
		string[] at = rate.Split(' ')[2].Split(',');
		phone.player.Tap(float.Parse(at[0]), float.Parse(at[1]));
		Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.telbetor.qubes", phone.printed.ToString());

		Stats.instance.gamesPlayed = 49;
		phone.PlayRound();
		phone.Tap("JUMP CAR");
		Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.telbetor.jumpcar", phone.printed.ToString());
	}

	/// <summary>
	/// The third round ends with the video's countdown run out, the free gift already offered.
	/// </summary>
	private static Phone OfferVideo()
	{
		// A gamesPlayed of 2 and a countdown of 1 make the coming round the third, with the video
		// due.
		Phone phone = new Phone();
		Stats.instance.gamesPlayed = 2;
		Stats.instance.nextIncentivizedAdCount = 1;
		FreeGiftManager.instance.currentGiftHasBeenOffered = true;
		phone.PlayRound();
		Assert.True(phone.Shows("WATCH VIDEO"));
		return phone;
	}

	private static int Count(Phone phone, string text)
	{
		// The text is escaped so it matches literally, and matches are counted over everything
		// printed since the Phone was made.
		return Regex.Matches(phone.printed.ToString(), Regex.Escape(text)).Count;
	}
}
