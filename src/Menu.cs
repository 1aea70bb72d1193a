/*
 * Builds and animates a vertical stack of banners over a dimmed background. Setup picks which
 * banners to show from the stats and one optional extra banner, then lays them out once. Open and
 * Close start staggered banner animations and set a transitional state. Update, called each frame,
 * advances the banners, fades the background and, once every banner has finished, settles the
 * state and raises MenuOpened or MenuClosed. Banner presses are relayed as the menu's own events,
 * and UpdateExtraBanner can swap the extra banner in place later.
 */
using System;
using UnityEngine;

public class Menu : FSpacer
{
	/// <summary>
	/// Raised from Update only when a non-instant Open or Close finishes; instant calls jump
	/// straight to the final state and never raise these.
	/// </summary>
	public event MenuEventHandler MenuOpened;
	public event MenuEventHandler MenuClosed;
	
	public event MenuEventHandler ScorePressed;
	public event MenuEventHandler RecordPressed;
	public event MenuEventHandler SharePressed;
	public event MenuEventHandler BallsPressed;
	public event MenuEventHandler FacebookPressed;
	public event MenuEventHandler RatePressed;
	public event MenuEventHandler ToGoPressed;
	public event MenuEventHandler UnlockPressed;
	public event MenuEventHandler VideoPressed;
	public event MenuEventHandler FreeGiftPressed;
	public event MenuEventHandler JumpCarPressed;
	public event MenuEventHandler TapPressed;
	public event MenuEventHandler MenuPressed;

	/// <summary>
	/// Opening and Closing are set by Open and Close and resolved to Open or Closed by Update.
	/// </summary>
	private MenuStates _state;

	private FSprite _background;
	/// <summary>
	/// Target opacity of the dimming background while the menu is open; Update fades toward this
	/// value or toward zero.
	/// </summary>
	private float _backgroundAlpha = 0.6f;

	private Banner _bannerLogo;
	private Banner _bannerScore;
	private Banner _bannerRecord;
	private Banner _bannerShare;
	private Banner _bannerBalls;
	private Banner _bannerFacebook;
	private Banner _bannerRate;
	private Banner _bannerToGo;
	private Banner _bannerUnlock;
	private Banner _bannerVideo;
	private Banner _bannerReward;
	private Banner _bannerError;
	private Banner _bannerTimeToFreeGift;
	private Banner _bannerFreeGift;
	private Banner _bannerJumpCar;
	private Banner _bannerTapToStart;
	private Banner _bannerMenu;

	/// <summary>
	/// An invisible spacer that reserves a slot in the vertical layout the height of the
	/// tap-to-start banner; AddCoinAward and AddError place their banners at its position.
	/// </summary>
	private FSprite _dummy;

	private Medal _medal;

	private Screenshot _screenshot;
	/// <summary>
	/// When set, the share screenshot is requested once a non-instant open completes and the share
	/// banner is on stage.
	/// </summary>
	private bool _checkForScreenshot;


	public bool hasScoreBanner;

	/// <summary>
	/// The extra banner chosen in Setup, possibly replaced by UpdateExtraBanner; Open and
	/// AddShareScreenshot branch on this type.
	/// </summary>
	private BannerTypes _activeExtraBannerType;
	/// <summary>
	/// The banner instance matching _activeExtraBannerType, closed and replaced when
	/// UpdateExtraBanner swaps banners.
	/// </summary>
	private Banner _activeExtraBanner;

	public Menu(): base(FSpacerType.Vertical, false)
	{
		spacing = Defines.GUI_SPACING * 1.5f;

		// Layout is not recomputed automatically, so Setup calls UpdatePositions itself after
		// adding every child.
		_autoUpdate = false;

		_background = new FSprite("Blank");
		_background.color = Color.black;
		// Sized to 1.5 times the screen so the dimming covers the whole view.
		_background.width = Futile.screen.width * 1.5f;
		_background.height = Futile.screen.height * 1.5f;

		_bannerLogo = new Banner(BannerTypes.Logo);

		_bannerScore = new Banner(BannerTypes.Score);
		// Each pressable banner forwards its press to the matching menu event, checking first that
		// a handler is attached. The reward, error and time-to-free-gift banners get no handler.
		_bannerScore.BannerPressed += () => { if (ScorePressed != null) ScorePressed(); };

		_bannerRecord = new Banner(BannerTypes.Record);
		_bannerRecord.BannerPressed += () => { if (RecordPressed != null) RecordPressed(); };

		_bannerShare = new Banner(BannerTypes.Share);
		_bannerShare.BannerPressed += () => { if (SharePressed != null) SharePressed(); };

		_bannerBalls = new Banner(BannerTypes.Balls);
		_bannerBalls.BannerPressed += () => { if (BallsPressed != null) BallsPressed(); };

		_bannerFacebook = new Banner(BannerTypes.Facebook);
		_bannerFacebook.BannerPressed += () => { if (FacebookPressed != null) FacebookPressed(); };

		_bannerRate = new Banner(BannerTypes.Rate);
		_bannerRate.BannerPressed += () => { if (RatePressed != null) RatePressed(); };
		
		_bannerToGo = new Banner(BannerTypes.ToGo);
		_bannerToGo.BannerPressed += () => { if (ToGoPressed != null) ToGoPressed(); };
	
		_bannerUnlock = new Banner(BannerTypes.Unlock);
		_bannerUnlock.BannerPressed += () => { if (UnlockPressed != null) UnlockPressed(); };
	
		_bannerVideo = new Banner(BannerTypes.WatchVideo);
		_bannerVideo.BannerPressed += () => { if (VideoPressed != null) VideoPressed(); };
	
		_bannerReward = new Banner(BannerTypes.Reward);
	
		_bannerError = new Banner(BannerTypes.Error);
	
		_bannerTimeToFreeGift = new Banner(BannerTypes.TimeToFreeGift);

		_bannerFreeGift = new Banner(BannerTypes.FreeGift);
		_bannerFreeGift.BannerPressed += () => { if (FreeGiftPressed != null) FreeGiftPressed(); };

		_bannerJumpCar = new Banner(BannerTypes.JumpCar);
		_bannerJumpCar.BannerPressed += () => { if (JumpCarPressed != null) JumpCarPressed(); };

		_bannerTapToStart = new Banner(BannerTypes.TapToStart);
		_bannerTapToStart.BannerPressed += () => { if (TapPressed != null) TapPressed(); };

		_bannerMenu = new Banner(BannerTypes.Menu);
		_bannerMenu.BannerPressed += () => { if (MenuPressed != null) MenuPressed(); };

		_dummy = new FSprite("Blank");
		_dummy.alpha = 0;
		_dummy.height = _bannerTapToStart.height;

		_screenshot = new Screenshot();
		// Runs when the screenshot is ready and fits it to the right of the share banner's text.
		// The scale is reset to 1 first so the measured height is unscaled. For example, a 40-high
		// share banner and a 200-high screenshot give a scale of 0.22.
		_screenshot.ScreenshotReady += () =>
		{
			_screenshot.scale = 1;

			// Determine scale from banner.
			float newScale = (_bannerShare.height / _screenshot.height) * 1.1f;
			_screenshot.scale = newScale;

			// Position and open.
			_screenshot.x = _bannerShare.text.x + (_bannerShare.text.textRect.width / 2) + (_screenshot.width / 2) + (Defines.GUI_SPACING * 2);

			// Reserves room on the share banner for the screenshot width plus two spacings so its
			// badge area fits the image.
			_bannerShare.badgeSpaceDest = _screenshot.width + (Defines.GUI_SPACING * 2);
			_bannerShare.AddStaticChild(_screenshot);
			
			// Starts from zero so the tween grows it to the computed scale after a 0.1 delay over
			// 0.3, with an overshooting ease.
			_screenshot.scale = 0;
			Go.to(_screenshot, 0.3f, new TweenConfig().setDelay(0.1f).floatProp("scale", newScale, false).setEaseType(EaseType.BackOut));
		};
	}

	/// <summary>
	/// Rebuilds the menu's contents and must run before Open. Children are added in display order,
	/// top to bottom, and that order also sets the stagger in Open and Close.
	/// </summary>
	public void Setup(bool addScore, bool addRecord, bool addShare, BannerTypes extraBanner)
	{
		hasScoreBanner = addScore;

		_activeExtraBannerType = extraBanner;

		// These banners may have been attached as static children by UpdateExtraBanner,
		// AddCoinAward or AddError, so they are detached before rebuilding.
		if (IsStaticChild(_bannerToGo))
			RemoveStaticChild(_bannerToGo);
		if (IsStaticChild(_bannerUnlock))
			RemoveStaticChild(_bannerUnlock);
		if (IsStaticChild(_bannerReward))
			RemoveStaticChild(_bannerReward);
		if (IsStaticChild(_bannerError))
			RemoveStaticChild(_bannerError);
		if (IsStaticChild(_bannerTimeToFreeGift))
			RemoveStaticChild(_bannerTimeToFreeGift);

		RemoveAllChildren();

		AddStaticChild(_background);
		// The background starts invisible; Open either sets it to full dimming or lets Update fade
		// it in.
		_background.alpha = 0;

		AddChild(_bannerLogo);
		_bannerLogo.Open(true);

		if (addScore)
		{
			// The score is formatted with thousands separators, so 12345 shows as "12,345".
			_bannerScore.text.text = TextManager.GetInstance().GetText("SCORE") + " " + Stats.instance.scoreLast.ToString("#,##0");
			
			AddChild(_bannerScore);
			_bannerScore.Open(true);
		}

		if (addRecord)
		{
			// Checks run from all-time record to daily record to session record, and the first
			// match wins. A label shows only when the matching previous value is above zero, so
			// with scorePrevious at 0 a score equal to the record falls through to the next check.
			if (Stats.instance.scoreLast >= Stats.instance.scoreRecord && Stats.instance.scorePrevious > 0)
			{
				_bannerRecord.text.text = String.Format(TextManager.GetInstance().GetText("NEW_RECORD"));
				_bannerRecord.text.alpha = 1;
				_bannerRecord.colorShiftText = true;
			}
			else if (Stats.instance.scoreLast >= Stats.instance.scoreDailyRecord && Stats.instance.scoreDailyRecordPrevious > 0)
			{
				_bannerRecord.text.text = String.Format(TextManager.GetInstance().GetText("DAILY_RECORD"));
				_bannerRecord.text.alpha = 1;
				_bannerRecord.colorShiftText = true;
			}
			else if (Stats.instance.scoreLast >= Stats.instance.scoreSessionRecord && Stats.instance.scoreSessionRecordPrevious > 0)
			{
				_bannerRecord.text.text = String.Format(TextManager.GetInstance().GetText("SESSION_RECORD"));
				_bannerRecord.text.alpha = 1;
				_bannerRecord.colorShiftText = true;
			}
			else
			{
				_bannerRecord.text.text = TextManager.GetInstance().GetText("BEST") + " " + Stats.instance.scoreRecord.ToString("#,##0");
				// The plain best-score line is dimmed to 0.65 when the score banner sits above it,
				// and shown fully otherwise.
				_bannerRecord.text.alpha = (addScore) ? 0.65f : 1.0f;
				_bannerRecord.colorShiftText = false;
			}

			AddChild(_bannerRecord);
			_bannerRecord.Open(true);
		}

		// The share banner appears only once some record above zero exists; the balls banner below
		// uses the same test.
		if (Stats.instance.scoreRecord > 0)
		{
			AddChild(_bannerShare);
			_bannerShare.Open(true);
		}

		AddChild(_dummy);

		// Extra banners are exclusive by value, so at most one of these blocks runs, and
		// BannerTypes.None adds none.
		if (extraBanner == BannerTypes.Facebook)
		{
			AddChild(_bannerFacebook);
			_bannerFacebook.Open(true);
			_activeExtraBanner = _bannerFacebook;
		}
		if (extraBanner == BannerTypes.Rate)
		{
			AddChild(_bannerRate);
			_bannerRate.Open(true);
			_activeExtraBanner = _bannerRate;
		}
		if (extraBanner == BannerTypes.ToGo)
		{
			_bannerToGo.UpdateContent();
			AddChild(_bannerToGo);
			_bannerToGo.Open(true);
			_activeExtraBanner = _bannerToGo;
		}
		if (extraBanner == BannerTypes.Unlock)
		{
			_bannerUnlock.disableTouch = false;
			AddChild(_bannerUnlock);
			_bannerUnlock.Open(true);
			_activeExtraBanner = _bannerUnlock;
		}
		if (extraBanner == BannerTypes.WatchVideo)
		{
			_bannerVideo.disableTouch = false;
			AddChild(_bannerVideo);
			_bannerVideo.Open(true);
			_activeExtraBanner = _bannerVideo;
		}
		if (extraBanner == BannerTypes.TimeToFreeGift)
		{
			_bannerTimeToFreeGift.UpdateContent();
			AddChild(_bannerTimeToFreeGift);
			_bannerTimeToFreeGift.Open(true);
			_activeExtraBanner = _bannerTimeToFreeGift;
			// The free-gift manager is told the countdown has been shown. The free-gift branch
			// below instead marks the current gift as offered.
			FreeGiftManager.instance.TimeDisplayed();
		}
		if (extraBanner == BannerTypes.FreeGift)
		{
			_bannerFreeGift.disableTouch = false;
			AddChild(_bannerFreeGift);
			_bannerFreeGift.Open(true);
			_activeExtraBanner = _bannerFreeGift;
			FreeGiftManager.instance.currentGiftHasBeenOffered = true;
		}
		if (extraBanner == BannerTypes.JumpCar)
		{
			AddChild(_bannerJumpCar);
			_bannerJumpCar.Open(true);
			_activeExtraBanner = _bannerJumpCar;
		}

		float menuDelay = 0f;
		// With a free gift offered, tap-to-start is opened with a delay of 200 instead of 0.
		if (_activeExtraBannerType == BannerTypes.FreeGift)
			menuDelay = 200f;

		AddChild(_bannerTapToStart);
		_bannerTapToStart.Open(false, menuDelay);

		AddChild(_bannerMenu);
		_bannerMenu.Open(true);

		// Positions are computed here, so anything read from banner coordinates must come after
		// this call.
		UpdatePositions();

		if (Stats.instance.scoreRecord > 0)
		{
			// The balls banner shares the share banner's row. It is added as a static child so the
			// spacer layout ignores it, and it can only copy the share banner's y after
			// UpdatePositions.
			_bannerBalls.y = _bannerShare.y;
			AddStaticChild(_bannerBalls);
			_bannerBalls.Open(true);
		}

		// When both banners are present, the record banner is drawn behind the score banner.
		if (_bannerScore.stage != null && _bannerRecord.stage != null)
		{
			_bannerRecord.MoveBehindOtherNode(_bannerScore);
		}
	}

	/// <summary>
	/// Delays grow by 0.1 for each banner child in order, so three banners get 0, 0.1 and 0.2. A
	/// non-instant close sets the background to full dimming and lets Update fade it out, then
	/// clean up and raise MenuClosed.
	/// </summary>
	public void Close(bool instant = false)
	{
		float delay = 0;
		for (int n = 0; n < GetChildCount(); n++)
		{
			FNode child = GetChildAt(n);
			if (child is Banner)
			{
				Banner banner = child as Banner;
				banner.Close(instant, delay);
				delay += 0.1f;
			}
		}

		if (instant == true)
		{
			// An instant close cleans up here because Update will not see a Closing state.
			RemoveMedal();
			RemoveScreenshot();

			_background.alpha = 0;
			_state = MenuStates.Closed;
		}
		else
		{
			_background.alpha = _backgroundAlpha;
			_state = MenuStates.Closing;
		}
	}

	/// <summary>
	/// Uses the same 0.1 stagger as Close. When the extra banner is a first-time video, a first
	/// free gift or an unlock during the first upgrade, the tap-to-start, menu, share and balls
	/// banners get one extra unit of delay. For example, a tap-to-start banner at child index 4
	/// opens at 0.4 + 1 = 1.4.
	/// </summary>
	public void Open(bool instant = false)
	{
		bool hideAdditional = false;
		if (_activeExtraBannerType == BannerTypes.WatchVideo && Stats.instance.incenticizedAdsWatched < 1)
			hideAdditional = true;
		if (_activeExtraBannerType == BannerTypes.FreeGift && Stats.instance.freeGiftsClaimed < 1)
			hideAdditional = true;
		if (_activeExtraBannerType == BannerTypes.Unlock && BallData.instance.CountUnlockedBalls() <= 1)
			hideAdditional = true; // Don't show that they can upgraded, during initial upgrade flow.

		float delay = 0;
		for (int n = 0; n < GetChildCount(); n++)
		{
			FNode child = GetChildAt(n);
			if (child is Banner)
			{
				Banner banner = child as Banner;

				float extraDelay = 0;
				if (hideAdditional == true)
				{
					if (banner.bannerType == BannerTypes.TapToStart || banner.bannerType == BannerTypes.Menu || banner.bannerType == BannerTypes.Share || banner.bannerType == BannerTypes.Balls)
						extraDelay++;
				}

				banner.Open(instant, delay + extraDelay);
				delay += 0.1f;
			}
		}

		if (instant)
		{
			_background.alpha = _backgroundAlpha;
			_state = MenuStates.Open;
		}
		else
		{
			// For a non-instant open, the background starts at zero and Update fades it up to
			// _backgroundAlpha.
			_background.alpha = 0;
			_state = MenuStates.Opening;
		}
	}

	/// <summary>
	/// Needs the score banner's text set by Setup, because the medal hangs off that banner. A
	/// negative rank means no medal is added.
	/// </summary>
	public void AddMedal()
	{
		int medalRank = Stats.instance.DetermineRankFromScore(Stats.instance.scoreLast);
		if (medalRank >= 0)
		{
			_medal = new Medal(medalRank, Rank_States.Complete);
			// Centres the medal between the right end of the score text and the right screen edge.
			// With halfWidth 160 and text width 100, x = 50 + 110 * 0.5 = 105. If the medal's
			// right edge would pass halfWidth, it is pulled back inside by one spacing.
			_medal.x = _bannerScore.text.textRect.width * 0.5f + (Futile.screen.halfWidth - _bannerScore.text.textRect.width * 0.5f) * 0.5f;
			if (_medal.x + _medal.width * 0.5f > Futile.screen.halfWidth)
				_medal.x = Futile.screen.halfWidth - _medal.width * 0.5f - Defines.GUI_SPACING;
			_medal.y = 0;
			_medal.AddBanner(Stats.instance.medalsCollected[medalRank], Stats.instance.DetermineRankState(medalRank));
			_medal.Sparkle();
			_bannerScore.AddStaticChild(_medal);
			_medal.Show(0.5f);
		}
	}

	private void RemoveMedal()
	{
		if (_medal != null)
		{
			_medal.RemoveFromContainer();
			_medal = null;
		}
	}

	/// <summary>
	/// Sums the local offsets of the menu, the score banner and the medal, without applying any
	/// scale, and returns zero when no medal exists.
	/// </summary>
	public Vector2 GetMedalPosition()
	{
		if (_medal != null)
			return new Vector2(x + _bannerScore.x + _medal.x, y + _bannerScore.y + _medal.y);

		return Vector2.zero;
	}

	public void AddShareScreenshot()
	{
		// The screenshot is only requested when no extra banner occupies the menu; the
		// ScreenshotReady handler then places it.
		if (_activeExtraBannerType == BannerTypes.None)
		{
			_screenshot.Reset("qubes.png");
		}
	}

	public void RemoveScreenshot()
	{
		if (_screenshot != null)
			_screenshot.RemoveFromContainer();
	}

	public void AddCoinAward()
	{
		// Placed at the dummy's reserved slot as a static child so the spacer layout does not move
		// it.
		_bannerReward.x = _dummy.x;
		_bannerReward.y = _dummy.y;
		_bannerReward.Open(false);

		AddStaticChild(_bannerReward);
	}

	public void AddError()
	{
		_bannerError.x = _dummy.x;
		_bannerError.y = _dummy.y;
		_bannerError.Open(false);

		AddStaticChild(_bannerError);
	}

	/// <summary>
	/// Replaces the extra banner in place when it no longer fits the coin balance or ball count.
	/// The new banner takes the old one's position and opens after 0.5, while the old one loses
	/// touch and closes. The unlock check runs first, so a banner switched to unlock later in the
	/// same call is not re-checked until the next call.
	/// </summary>
	public void UpdateExtraBanner()
	{
		// Unlock with too few coins turns into the to-go banner while locked balls remain, and
		// into nothing otherwise.
		if (_activeExtraBannerType == BannerTypes.Unlock && Stats.instance.coinsBalance < Defines.COINS_PER_BALL)
		{
			// Not enough coins to unlock, show to go instead.
			if (BallData.instance.CountUnlockedBalls() < BallData.instance.GetBallCount())
			{
				_bannerToGo.UpdateContent();
				_bannerToGo.x = _bannerUnlock.x;
				_bannerToGo.y = _bannerUnlock.y;
				_bannerToGo.Open(false, 0.5f);
				AddStaticChild(_bannerToGo);

				_activeExtraBanner.disableTouch = true;
				_activeExtraBanner.Close();
				_activeExtraBanner = _bannerToGo;
				_activeExtraBannerType = BannerTypes.ToGo;
			}
			else
			{
				// Nothing to show now.
				_activeExtraBanner.disableTouch = true;
				_activeExtraBanner.Close();
				_activeExtraBannerType = BannerTypes.None;
			}
		}

		if (_activeExtraBannerType == BannerTypes.WatchVideo)
		{
			// After a video, an unlock banner is offered if coins suffice for a ball; otherwise
			// the to-go banner is shown. With every ball unlocked, nothing is shown.
			if (BallData.instance.CountUnlockedBalls() < BallData.instance.GetBallCount())
			{
				if (Stats.instance.coinsBalance >= Defines.COINS_PER_BALL)
				{
					_bannerUnlock.disableTouch = false;
					_bannerUnlock.x = _bannerVideo.x;
					_bannerUnlock.y = _bannerVideo.y;
					_bannerUnlock.Open(false, 0.5f);
					AddStaticChild(_bannerUnlock);
				}
				else
				{
					_bannerToGo.UpdateContent();
					_bannerToGo.x = _bannerVideo.x;
					_bannerToGo.y = _bannerVideo.y;
					_bannerToGo.Open(false, 0.5f);
					AddStaticChild(_bannerToGo);
				}

				_activeExtraBanner.disableTouch = true;
				_activeExtraBanner.Close();
				// The coin balance is read again to pick the new active banner, so it must match
				// the test used just above when choosing which banner to open.
				if (Stats.instance.coinsBalance >= Defines.COINS_PER_BALL)
				{
					_activeExtraBanner = _bannerUnlock;
					_activeExtraBannerType = BannerTypes.Unlock;
				}
				else
				{
					_activeExtraBanner = _bannerToGo;
					_activeExtraBannerType = BannerTypes.ToGo;
				}
			}
			else
			{
				// Nothing to show now.
				_activeExtraBanner.disableTouch = true;
				_activeExtraBanner.Close();
				_activeExtraBannerType = BannerTypes.None;
			}
		}

		if (_activeExtraBannerType == BannerTypes.FreeGift)
		{
			// Same swap for the free gift, except that a coin shortfall shows the countdown to the
			// next gift instead of the to-go banner.
			if (BallData.instance.CountUnlockedBalls() < BallData.instance.GetBallCount())
			{
				if (Stats.instance.coinsBalance >= Defines.COINS_PER_BALL)
				{
					_bannerUnlock.disableTouch = false;
					_bannerUnlock.x = _bannerFreeGift.x;
					_bannerUnlock.y = _bannerFreeGift.y;
					_bannerUnlock.Open(false, 0.5f);
					AddStaticChild(_bannerUnlock);
				}
				else
				{
					_bannerTimeToFreeGift.UpdateContent();
					_bannerTimeToFreeGift.x = _bannerFreeGift.x;
					_bannerTimeToFreeGift.y = _bannerFreeGift.y;
					_bannerTimeToFreeGift.Open(false, 0.5f);
					AddStaticChild(_bannerTimeToFreeGift);
					FreeGiftManager.instance.TimeDisplayed();
				}

				_activeExtraBanner.disableTouch = true;
				_activeExtraBanner.Close();
				if (Stats.instance.coinsBalance >= Defines.COINS_PER_BALL)
				{
					_activeExtraBanner = _bannerUnlock;
					_activeExtraBannerType = BannerTypes.Unlock;
				}
				else
				{
					_activeExtraBanner = _bannerTimeToFreeGift;
					_activeExtraBannerType = BannerTypes.TimeToFreeGift;
				}
			}
			else
			{
				// Nothing to show now.
				_activeExtraBanner.disableTouch = true;
				_activeExtraBanner.Close();
				_activeExtraBannerType = BannerTypes.None;
			}
		}
	}

	/// <summary>
	/// Must be called every frame. It advances every banner child, and only while Opening or
	/// Closing does it fade the background and test whether all banners have reached the target
	/// state.
	/// </summary>
	public void Update(float time)
	{
		for (int n = 0; n < GetChildCount(); n++)
		{
			FNode child = GetChildAt(n);
			if (child is Banner)
			{
				Banner banner = child as Banner;
				banner.Update(time);
			}
		}

		if (_state == MenuStates.Opening)
		{
			_background.alpha = NMMath.Merge(_background.alpha, _backgroundAlpha, 1 * time);

			bool allOpen = true;
			for (int n = 0; n < GetChildCount(); n++)
			{
				FNode child = GetChildAt(n);
				if (child is Banner)
				{
					Banner banner = child as Banner;

					if (banner.state != BannerStates.Open)
					{
						allOpen = false;
						break;
					}
				}
			}

			// The state changes only when the background alpha equals the target exactly, so it
			// depends on Merge reaching its target value.
			if (allOpen == true && _background.alpha == _backgroundAlpha)
			{
				_state = MenuStates.Open;

				if (MenuOpened != null)
					MenuOpened();

				// The screenshot is requested after MenuOpened so handlers run before the image
				// starts loading.
				if (_bannerShare.stage != null && _checkForScreenshot)
					AddShareScreenshot();
			}
		}
		else if (_state == MenuStates.Closing)
		{
			_background.alpha = NMMath.Merge(_background.alpha, 0, 1 * time);

			bool allClosed = true;
			for (int n = 0; n < GetChildCount(); n++)
			{
				FNode child = GetChildAt(n);
				if (child is Banner)
				{
					Banner banner = child as Banner;

					if (banner.state != BannerStates.Closed)
					{
						allClosed = false;
						break;
					}
				}
			}

			// Closing completes only after every banner is Closed and the background has fully
			// faded. The medal and screenshot are then removed before MenuClosed fires.
			if (allClosed == true && _background.alpha == 0)
			{
				_state = MenuStates.Closed;

				Debug.Log("Menu closed!");
				RemoveMedal();
				RemoveScreenshot();

				if (MenuClosed != null)
					MenuClosed();
			}
		}

		// The screenshot advances each frame whatever the menu state.
		_screenshot.Update(time);
	}

	public bool checkForScreenshot
	{
		get { return _checkForScreenshot; }
		set { _checkForScreenshot = value; }
	}

	public MenuStates state
	{
		get { return _state; }
	}

	public Medal medal
	{
		get { return _medal; }
	}

	public delegate void MenuEventHandler();
}
