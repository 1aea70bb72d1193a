/*
 * Runs the main game screen: a background, the game logic node, score and coin counters, and the
 * menu, all driven by a state machine. Its events come from HandleUpdate, touches and menu
 * callbacks. Each transition handler sets the next state and usually resets _progress, which
 * HandleUpdate then advances every frame to time the start fade, the end delay, the pause and the
 * resume countdown. At most one dialog is held in _dialog. While a dialog is open the game does
 * not update, the coin counter does not animate, and most menu actions are ignored. Scores, coins
 * and counters are read from and written to the Stats singleton, which is saved at the end of each
 * game and after ad rewards.
 */
using System;
using UnityEngine;

public class PageGame : Page, FCapturedTouchableInterface, FSingleTouchableInterface
{
	/// <summary>
	/// These ids index the state machine's table, and nrOfStates sizes it, so a new state must keep
	/// its id below that count.
	/// </summary>
	private class GamePageStates
	{
		public const int Idle = 0;
		public const int Starting = 1;
		public const int Playing = 2;
		public const int Tutorial = 3;
		public const int Ending = 4;
		public const int Sharing = 5;
		public const int Paused = 6;
		public const int Restarting = 7;
		
		public const int nrOfStates = 8;
	}
	
	/// <summary>
	/// As with the states, each event id must stay below nrOfEvents.
	/// </summary>
	private class GamePageEvents
	{
		public const int Touch = 0;
		public const int Done = 1;
		public const int Game_Over = 2;
		public const int Share = 3;
		public const int Pause_Requested = 4;
		
		public const int nrOfEvents = 5;
	}
	
	private StateMachine _stateMachine;
	/// <summary>
	/// Its meaning depends on the state. In Starting it rises from 0 to 1 at 2 per second, and in
	/// Ending and Paused it rises from 0 to 1 at 1 per second. In Restarting it falls from 3 to 0
	/// at 1.5 per second.
	/// </summary>
	private float _progress;
	private Background _background;
	private Game _game;
	// Containers
	private Dialog _dialog;
	private FSprite _cover; //fecho do ecrã durante a transição
	private Menu _menu;
	private bool _showGameResult;
	
	private FLabelShadow _labelScore; //mostra o score atual em jogo
	/// <summary>
	/// Trails Stats.instance.scoreGame one point per frame while playing.
	/// </summary>
	private int _displayedScore;
	
	private FSpacer _coinsSpacer;
	private FLabelShadow _labelCoins; //mostra o numero de qubes atual
	/// <summary>
	/// Steps toward Stats.instance.coinsBalance in HandleUpdate, so coin changes animate.
	/// </summary>
	private int _displayedCoinBalance;
	
	private FLabelShadow _labelPaused;
	/// <summary>
	/// The whole seconds left in the resume countdown, compared with the integer part of _progress.
	/// </summary>
	private int _pauseCountdown;
	
	private bool _leftReleased;
	private bool _rightReleased;
	private bool _spaceReleased;
	
	/// <summary>
	/// Checked and then cleared on every Playing frame, so a request only works if the ball is
	/// jumping on that frame.
	/// </summary>
	public bool pauseRequested;
	
	//##########################################################################
	// CONSTRUCTOR
	//##########################################################################
	#region constructor
	public PageGame() : base(PageTypes.GamePage)
	{
		// State Machine
		_stateMachine = new StateMachine(GamePageStates.nrOfStates, GamePageEvents.nrOfEvents);
		// Handlers are keyed by event and current state, and each handler sets the next state
		// itself.
		_stateMachine.AddEventHandler(GamePageEvents.Touch, GamePageStates.Idle, IdleToStarting);
		_stateMachine.AddEventHandler(GamePageEvents.Done, GamePageStates.Starting, StartingToPlaying);
		_stateMachine.AddEventHandler(GamePageEvents.Game_Over, GamePageStates.Playing, PlayingToEnding);
		
		// TutorialTouch is empty, so a touch in Tutorial only reaches a handler with no effect.
		_stateMachine.AddEventHandler(GamePageEvents.Touch, GamePageStates.Tutorial, TutorialTouch);
		_stateMachine.AddEventHandler(GamePageEvents.Done, GamePageStates.Ending, EndingToIdle);
		_stateMachine.AddEventHandler(GamePageEvents.Share, GamePageStates.Idle, IdleToSharing);
		
		_stateMachine.AddEventHandler(GamePageEvents.Done, GamePageStates.Sharing, SharingToIdle);
		_stateMachine.AddEventHandler(GamePageEvents.Pause_Requested, GamePageStates.Playing, PlayingToPaused);
		
		// A Paused touch comes from a real tap or from HandleUpdate after one second of pause.
		_stateMachine.AddEventHandler(GamePageEvents.Touch, GamePageStates.Paused, PausedToRestarting);
		_stateMachine.AddEventHandler(GamePageEvents.Done, GamePageStates.Restarting, RestartingToPlaying);
		
		// Nodes
		_background = new Background(); //altera consoante a secção
		AddChild(_background);
		
		_game = new Game(); //lógica de jogo
		AddChild(_game);

		// GUI
		_labelScore = new FLabelShadow("Font_Big", "0");
		_labelScore.color = RXColor.GetColorFromHex(0xFF8421);
		_labelScore.anchorX = 0.0f;
		_labelScore.anchorY = 1.0f;
		_labelScore.x = -Futile.screen.halfWidth + Defines.GUI_SPACING * 2.0f;
		_labelScore.y = +Futile.screen.halfHeight - Defines.GUI_SPACING * 2.0f;
		// Hidden until the first point is scored; HandleUpdate fades it in.
		_labelScore.alpha = 0.0f;
		QubesMain.stageGui.AddChild(_labelScore);
		
		// The menu is added to stageGui before the coin counter, so the counter draws in front of
		// it; EndingToIdle restores this order when it re-adds the menu.
		CreateMenu();
		
		_coinsSpacer = new FSpacer(FSpacerType.Horizontal, false);
		_coinsSpacer.spacing = 2.0f;
		FSprite coins = new FSprite("Powerup_Score");
		coins.scale = 0.7f;
		_coinsSpacer.AddChild(coins);
		_labelCoins = new FLabelShadow("Font", "x" + Stats.instance.coinsBalance.ToString("#,##0"));
		_displayedCoinBalance = Stats.instance.coinsBalance;
		_labelCoins.color = RXColor.GetColorFromHex(0xFF8421);
		_coinsSpacer.AddChild(_labelCoins);
		_coinsSpacer.alpha = 0.0f;
		_coinsSpacer.UpdatePositions();
		QubesMain.stageGui.AddChild(_coinsSpacer);
		
		// Fades the coin counter in after a one second delay.
		Go.to(_coinsSpacer, 0.3f, new TweenConfig().setDelay(1.0f).floatProp("alpha", 1.0f, false));
		
		// The spacer is centre-anchored, so half its width and height are subtracted to keep its
		// edge two spacings from the top-right corner.
		_coinsSpacer.x = Futile.screen.halfWidth - _coinsSpacer.width * 0.5f - Defines.GUI_SPACING * 2.0f;
		_coinsSpacer.y = Futile.screen.halfHeight - _coinsSpacer.height * 0.5f - Defines.GUI_SPACING * 2.0f;

		// Additional nodes
		_cover = new FSprite("Blank");
		_cover.color = Color.black;
		_cover.width = Futile.screen.width * 1.5f;
		_cover.height = Futile.screen.height * 1.5f;
		
		_labelPaused = new FLabelShadow("Font_Big", " ");
		_labelPaused.color = RXColor.GetColorFromHex(0xFF8421);

		//*   *   *   *   *   *   *   *   *   *   *   *   *   *   *   *   *   *   *

		Stats.instance.scoreLast = 0; //passa a zero o valor do score
		
		// Event handlers
		AdsManager.instance.IncentivizedAdSuccess +=
			delegate()
			{
				// The reward is saved at once, and then the menu banner is recomputed.
				Stats.instance.coinsBalance += Defines.COINS_PER_VIDEO;
				Stats.instance.Save();
				_menu.UpdateExtraBanner();
				_menu.AddCoinAward();
			};
		
		AdsManager.instance.IncentivizedAdFailed +=
			delegate()
			{
				_menu.UpdateExtraBanner();
				_menu.AddError();
			};
		
		TelbetorCrossSell.Show();
	}

	/// <summary>
	/// Later checks overwrite earlier ones, so the last match wins. From highest to lowest: a
	/// just-reached unlock, a free gift, the video, then the every-50, every-27 and every-17 game
	/// banners, the gift timer, and ToGo or Unlock. For example, at 54 games 54 % 3 == 0 skips ToGo
	/// and Unlock and 54 % 27 == 0 gives Rate, unless the user declined; an available video then
	/// replaces it.
	/// </summary>
	private BannerTypes DetermineExtraBannerType()
	{
		BannerTypes _result = BannerTypes.None;
		
		// Refreshes the free gift state before it is read below.
		FreeGiftManager.instance.Update();
		
		// The first two games (gamesPlayed 0 or 1) get nothing from this block.
		if (Stats.instance.gamesPlayed > 1)
		{
			// Every third game skips these banners, and they need at least one locked ball.
			if (Stats.instance.gamesPlayed % 3 != 0 && BallData.instance.CountUnlockedBalls() < BallData.instance.GetBallCount()) //mostra o banner de ToGo
			{
				if (Stats.instance.coinsBalance < Defines.COINS_PER_BALL)
				{
					// A zero balance shows no ToGo banner.
					if (Stats.instance.coinsBalance > 0)
					{
						_result = BannerTypes.ToGo;
					}
				}
				else
				{
					_result = BannerTypes.Unlock;
				}
			}
			
			if (FreeGiftManager.instance.ShouldTimeBeDisplayed() && FreeGiftManager.instance.ShouldTimeBeDisplayed()) //mostra o banner do tempo até à oferta
			{
				_result = BannerTypes.TimeToFreeGift;
			}
			
			if (Stats.instance.gamesPlayed % 17 == 0) //mostra o banner do botão do facebook: gamesPlayed % 17 == 0
			{
				_result = BannerTypes.Facebook;
			}
			
			if (Stats.instance.gamesPlayed % 27 == 0 && !AdsManager.instance.UserDeclinedToRate()) //mostra o pedido para dar rate: gamesPlayed % 27 == 0
			{
				_result = BannerTypes.Rate;
			}
			
			if (Stats.instance.gamesPlayed % 50 == 0) //mostra o banner para o jump_car: gamesPlayed % 50 == 0
			{
				_result = BannerTypes.JumpCar;
			}
		}
		
		if (AdsManager.instance.IncentivizedAdAvailable()) //mostra o vídeo se o banner de video estiver disponível
		{
			_result = BannerTypes.WatchVideo;
		}
		
		// A free gift needs a non-Waiting gift state and a positive session record. It replaces
		// any earlier choice, but replaces a video only when the current gift has not been
		// offered.
		if (FreeGiftManager.instance.state != FreeGiftStates.Waiting && Stats.instance.scoreSessionRecord > 0)
		{
			if (_result == BannerTypes.WatchVideo)
			{
				if (!FreeGiftManager.instance.currentGiftHasBeenOffered) //mostra o free_gift se o anterior não tiver sido oferecido
				{
					_result = BannerTypes.FreeGift;
				}
			}
			else //mostra o free_gift se não estiver com nenhuma outra oferta
			{
				_result = BannerTypes.FreeGift;
			}
		}
		
		// Fires when the balance now covers a ball but did not before this game's coins were
		// added, and a ball is still locked.
		if (Stats.instance.coinsBalance >= Defines.COINS_PER_BALL && Stats.instance.coinsBalance - Stats.instance.coinsCollectedGame < Defines.COINS_PER_BALL && BallData.instance.CountUnlockedBalls() < BallData.instance.GetBallCount())
		{
			_result = BannerTypes.Unlock; //mostrar se faltarem menos do que 250 qubes antes de um jogo para depois desbloquear um novo personagem do jogo
		}
		
		return _result;
	}
	#endregion
	//##########################################################################
	// Menu
	//##########################################################################
	#region Menu
	private void CreateMenu()
	{
		_menu = new Menu();
		// Built closed; Start opens it.
		_menu.Setup(false, Stats.instance.scoreRecord > 0, false, DetermineExtraBannerType());
		_menu.Close(true);
		QubesMain.stageGui.AddChild(_menu);
		
		//////////////////////// Menu Event Handlers ////////////////////////
		
		_menu.ScorePressed +=
			delegate()
		{
			PrepDialogOpen();
			
			_dialog = new DialogStats();
			_dialog.Show(DialogAnimations.GrowShrinkAlpha);
			QubesMain.stageGui.AddChild(_dialog);
			// HandleDialogClosed unsubscribes this handler and clears _dialog.
			_dialog.DialogClosed += this.HandleDialogClosed;
		};
		
		_menu.RecordPressed +=
			delegate()
		{
			// Set before leaving for the leaderboard, as IdleToSharing also does.
			Stats.instance.skipNextSessionReset = true;
			ScoresAndAchievementsManager.instance.ShowLeaderboard(Leaderboards.Best_Score);
		};
		
		_menu.SharePressed +=
			delegate()
		{
			if (_dialog == null)
			{
				if (SocialManager.instance.IsLoggedIn())
				{
					// The Share event has a handler only in Idle.
					_stateMachine.HandleEvent(GamePageEvents.Share);
				}
				else
				{
					SocialManager.instance.LogIn();
				}
			}
		};
		
		_menu.BallsPressed +=
			delegate()
		{
			if (_dialog == null)
			{
				PrepDialogOpen();
				
				_dialog = new DialogBalls();
				_dialog.Show(DialogAnimations.GrowShrinkAlpha);
				QubesMain.stageGui.AddChild(_dialog);
				_dialog.DialogClosed += this.HandleDialogClosed;
			}
		};
		
		_menu.FacebookPressed +=
			delegate()
		{
			OpenFacebookPage();
		};
		
		_menu.RatePressed +=
			delegate()
		{
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.telbetor.qubes");
		};
		
		_menu.ToGoPressed +=
			delegate()
		{
			if (_dialog == null)
			{
				PrepDialogOpen();
				
				_dialog = new DialogBalls();
				_dialog.Show(DialogAnimations.GrowShrinkAlpha);
				QubesMain.stageGui.AddChild(_dialog);
				_dialog.DialogClosed += this.HandleDialogClosed;
			}
		};
		
		_menu.UnlockPressed +=
			delegate()
		{
			// Rechecks the balance, because the banner may be older than a coin change.
			if (_dialog == null && Stats.instance.coinsBalance >= Defines.COINS_PER_BALL)
			{
				PrepDialogOpen();
				
				_dialog = new DialogGift(DialogGiftModes.UnlockedBall);
				_dialog.animationSpeed = 1.5f;
				_dialog.Show(DialogAnimations.SlideUp);
				QubesMain.stageGui.AddChild(_dialog);
				_dialog.DialogClosed += this.HandleDialogClosed;
			}
		};
		
		_menu.VideoPressed +=
			delegate()
		{
			if (_dialog == null)
			{
				AdsManager.instance.ShowIncentivizedAd();
			}
		};
		
		_menu.MenuPressed +=
			delegate()
		{
			if (_dialog == null)
			{
				PrepDialogOpen();
				
				_dialog = new DialogSettings();
				_dialog.Show(DialogAnimations.GrowShrinkAlpha);
				QubesMain.stageGui.AddChild(_dialog);
				_dialog.DialogClosed += this.HandleDialogClosed;
			}
		};
		
		_menu.FreeGiftPressed +=
			delegate()
		{
			if (_dialog == null)
			{
				PrepDialogOpen();
				
				_dialog = new DialogGift(DialogGiftModes.FreeGift);
				_dialog.animationSpeed = 1.5f;
				_dialog.Show(DialogAnimations.SlideUp);
				QubesMain.stageGui.AddChild(_dialog);
				_dialog.DialogClosed += this.HandleDialogClosed;
			}
		};
		
		_menu.JumpCarPressed +=
			delegate()
		{
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.telbetor.jumpcar");
		};

		_menu.TapPressed +=
			delegate()
		{
			// A tap starts a game only from Idle with no dialog open.
			if (_stateMachine.state == GamePageStates.Idle && _dialog == null)
			{
				_stateMachine.HandleEvent(GamePageEvents.Touch);
			}
		};
	}

	private void OpenFacebookPage()
	{
		float _startTime = Time.timeSinceLevelLoad;
		Application.OpenURL("fb://page/000000000000000");
		
		// The web page is opened when the time read after the first OpenURL is within one second
		// of the start.
		if (Time.timeSinceLevelLoad - _startTime <= 1.0f)
		{
			Application.OpenURL("http://www.facebook.com/examplestudio");
		}
	}
	#endregion
	//##########################################################################
	// Container To
	//##########################################################################
	#region Container
	public override void Start()
	{
		// Puts the page back to Idle and starts a fresh game behind the opened menu.
		_stateMachine.state = GamePageStates.Idle;
		_progress = 0.0f;
		
		_background.Reset();
		_game.StartNewGame();
		_menu.Open(false);
		
		base.Start();
	}

	public override void Begin()
	{
		base.Begin();
	}
	
	public override void Destroy()
	{
		base.Destroy();
	}
	
	public override void HandleAddedToStage()
	{
		// Touches reach this page only while it is on stage; removal unregisters it.
		Futile.touchManager.AddSingleTouchTarget(this);
		
		base.HandleAddedToStage();
	}
	
	public override void HandleRemovedFromStage()
	{
		Futile.touchManager.RemoveSingleTouchTarget(this);
		
		base.HandleRemovedFromStage();
	}
	#endregion
	//##########################################################################
	// Dialog
	//##########################################################################
	#region Dialog
	private void PrepDialogOpen()
	{
		// Paired with HandleDialogClosed, which turns the rate prompt back on and recreates the
		// banner.
		AdsManager.instance.uniRatePromptAllowed = false;
		AdsManager.instance.DestroyBanner();
	}
	
	private void HandleDialogClosed(Dialog dialog)
	{
		AdsManager.instance.uniRatePromptAllowed = true;
		AdsManager.instance.CreateBanner();
		
		// Gift dialogs can change coins or gift state, so the extra banner is recomputed.
		if (_dialog.dialogId.Equals("DialogGift"))
		{
			_menu.UpdateExtraBanner();
		}
		
		_dialog.DialogClosed -= this.HandleDialogClosed;
		_dialog.RemoveFromContainer();
		// Clearing this resumes game updates and lets the menu open dialogs again.
		_dialog = null;
	}
	#endregion
	//##########################################################################
	// State Machine - Actions
	//##########################################################################
	#region State Machine
	private void IdleToStarting() //idle - go to startingPage
	{
		TelbetorCrossSell.SetAllowAd(false);
		
		AdsManager.instance.uniRatePromptAllowed = false;
		
		if (!AdsManager.instance.bannersActive)
		{
			AdsManager.instance.CreateBanner();
		}
		
		AdsManager.instance.FetchIncentivizedAd();
		
		// PlayingToEnding lowers this count once per game; it restarts at 5 after reaching zero.
		if (Stats.instance.nextIncentivizedAdCount <= 0)
		{
			Stats.instance.nextIncentivizedAdCount = 5;
		}
		
		SoundPlayer.instance.PauseMusic();
		
		_labelScore.text = "0";
		_displayedScore = 0;
		
		// Snaps the counter to the real balance so no count animation runs at game start.
		_labelCoins.text = "x" + Stats.instance.coinsBalance.ToString("#,##0");
		_displayedCoinBalance = Stats.instance.coinsBalance;
		
		_coinsSpacer.UpdatePositions();
		_coinsSpacer.x = Futile.screen.halfWidth - _coinsSpacer.width * 0.5f - Defines.GUI_SPACING * 2.0f;
		_coinsSpacer.y = Futile.screen.halfHeight - _coinsSpacer.height * 0.5f - Defines.GUI_SPACING * 2.0f;
		
		_stateMachine.state = GamePageStates.Starting;
		_progress = 0.0f;
		
		// Starts transparent; HandleUpdate fades it in during Starting.
		_cover.alpha = 0.0f;
		QubesMain.stageTransition.AddChild(_cover);
	}
	
	private void StartingToPlaying() //startingPage - go to gamePage
	{
		_cover.RemoveFromContainer();
		
		pauseRequested = false;
		
		_stateMachine.state = GamePageStates.Playing;
		_progress = 0.0f;
	}
	
	private void PlayingToEnding() //gamePage - go to endingPage
	{
		// scorePrevious must take the old scoreLast before scoreLast is overwritten. Averages and
		// records are updated before Save so this game is persisted.
		Stats.instance.gamesPlayed++;
		
		Stats.instance.nextIncentivizedAdCount--;
		Stats.instance.nextInterstitialAdCount--;
		
		Stats.instance.scorePrevious = Stats.instance.scoreLast;
		Stats.instance.scoreLast = Stats.instance.scoreGame;
		Stats.instance.UpdateAverage();
		Stats.instance.UpdateRecords();
		Stats.instance.Save();

		ScoresAndAchievementsManager.instance.ReportScore(Stats.instance.scoreLast, Leaderboards.Best_Score);

		SoundPlayer.instance.PauseMusic();
		
		AdsManager.instance.uniRatePromptAllowed = true;
		
		_stateMachine.state = GamePageStates.Ending;
		_progress = 0.0f;
	}
	
	private void EndingToIdle() //endingPage - back to idle
	{
		_cover.RemoveFromContainer();
		
		LocalAchievements.instance.Check(false);
		
		bool _adShown = false;
		
		// Shows an interstitial only if the session scored and no rewarded video is available.
		if (Stats.instance.scoreSessionRecord > 0 && !AdsManager.instance.IncentivizedAdAvailable())
		{
			_adShown = AdsManager.instance.ShowInterstitial();
		}
		
		_showGameResult = true;
		
		// The menu was removed during Starting, so it is re-added and the coin counter is moved
		// back in front.
		if (_menu.stage == null)
		{
			QubesMain.stageGui.AddChild(_menu);
			_coinsSpacer.MoveInFrontOfOtherNode(_menu);
		}
		
		BannerTypes _extraBannerType = DetermineExtraBannerType();
		
		_menu.Setup(true, Stats.instance.scoreRecord > 0, true, _extraBannerType);
		_menu.Open(false);
		
		if (_showGameResult)
		{
			_menu.checkForScreenshot = true;
			_menu.AddMedal();
		}
		
		// The rate event is logged only when no interstitial showed and the Rate banner was not
		// chosen.
		if (!_adShown && _extraBannerType != BannerTypes.Rate)
		{
			AdsManager.instance.LogUniRateEvent();
		}
		
		if (Settings.instance.randomizeBall)
		{
			BallData.instance.RandomizeBall();
		}
		
		_stateMachine.state = GamePageStates.Idle;
		_progress = 0.0f;
	}
	
	private void TutorialTouch()
	{
	}
	
	private void IdleToSharing() //idle - go to sharingPage
	{
		Stats.instance.skipNextSessionReset = true;
		
		// With a score banner the last score is shared using a screenshot the share waits for;
		// otherwise the record is shared with a new screenshot.
		if (_menu.hasScoreBanner)
		{
			string _text = string.Format(TextManager.GetInstance().GetText("SHARE_TEXT_SCORE"), Stats.instance.scoreLast.ToString("#,##0"));
			SocialManager.instance.Share(_text, "qubes.png", SocialManagerMode.Wait_For_Screenshot);
		}
		else
		{
			string _text = string.Format(TextManager.GetInstance().GetText("SHARE_TEXT_RECORD"), Stats.instance.scoreRecord.ToString("#,##0"));
			SocialManager.instance.Share(_text, "qubes.png", SocialManagerMode.Make_New_Screenshot);
		}

		// HandleUpdate polls SocialManager here until it returns to Idle.
		_stateMachine.state = GamePageStates.Sharing;
	}
	
	private void SharingToIdle() //sharingPage - back to idle
	{
		_stateMachine.state = GamePageStates.Idle;
	}
	
	private void PlayingToPaused() //gamePage - go to pausedPage
	{
		// At half alpha the cover dims the game; here it goes on stageGui, while Starting uses
		// stageTransition.
		_cover.alpha = 0.5f;
		QubesMain.stageGui.AddChild(_cover);
		
		_labelPaused.text = TextManager.GetInstance().GetText("PAUSED");
		_labelPaused.scale = 1.0f;
		_labelPaused.alpha = 1.0f;
		QubesMain.stageGui.AddChild(_labelPaused);
		
		_progress = 0.0f;
		
		_stateMachine.state = GamePageStates.Paused;
	}
	
	private void PausedToRestarting() //pausedPage - go to restartingPage
	{
		Go.to(_cover, 0.25f, new TweenConfig().floatProp("alpha", 0.0f, false).removeWhenComplete());
		
		// Starting at 3 matches _pauseCountdown so the countdown in HandleUpdate steps from 3
		// down.
		_progress = 3.0f;
		
		_pauseCountdown = 3;
		_labelPaused.text = "" + _pauseCountdown;
		Go.to(_labelPaused, 0.4f, new TweenConfig().floatProp("scale", 1.2f, false).setEaseType(EaseType.BackOut));
		
		_stateMachine.state = GamePageStates.Restarting;
	}
	
	private void RestartingToPlaying() //restartingPage - back to gamePage
	{
		Go.to(_labelPaused, 0.25f, new TweenConfig().floatProp("alpha", 0.0f, false).removeWhenComplete());
		
		_stateMachine.state = GamePageStates.Playing;
	}
	#endregion
	//##########################################################################
	// UPDATE
	//##########################################################################
	#region Update
	public override void HandleUpdate()
	{
		// The game is frozen while a dialog is open and while paused or counting down.
		if (_dialog == null && _stateMachine.state != GamePageStates.Paused && _stateMachine.state != GamePageStates.Restarting)
		{
			_game.Update(QubesMain.time);
		}
		
		if (_menu.stage != null)
		{
			_menu.Update(QubesMain.time);
		}
		
		_background.offsetY = _game.offsetY;
		// Integer division maps the ball's layer to a background section.
		_background.SwitchToSection(_game.ball.cube.layerId / Defines.SECTION_SIZE);
		_background.Update(QubesMain.time);

		switch (_stateMachine.state)
		{
		case GamePageStates.Idle:
			break;
			
		case GamePageStates.Starting:
			float _prevProgress = _progress;
			_progress += 2.0f * QubesMain.time;
			
			_cover.alpha = NMMath.Lerp(0.0f, 1.0f, NMMath.C_curve(_progress));
			
			// Checking the crossing makes this run once, halfway into the fade (0.25 s at 2 per
			// second). The game is then restarted behind the cover and the menu is removed; Done
			// follows at 1.0.
			if (_prevProgress < 0.5f && _progress >= 0.5f)
			{
				_background.Reset();
				_game.StartNewGame();
				_game.Intro();
				_menu.Close(true);
				_menu.RemoveFromContainer();
			}
			
			if (_progress >= 1.0f)
			{
				_stateMachine.HandleEvent(GamePageEvents.Done);
			}
			break;
			
		case GamePageStates.Playing:
			// Update display score
			if (Stats.instance.scoreGame != _displayedScore)
			{
				// Counts up one point per frame, so a 10-point gain takes 10 frames to show.
				_displayedScore += 1;
				_labelScore.text = _displayedScore.ToString("#,##0");
			}
			
			if (_game.state == GameStates.Game_Over)
			{
				_stateMachine.HandleEvent(GamePageEvents.Game_Over);
			}
			
			if (pauseRequested && _game.ball.state == BallStates.Jumping)
			{
				_stateMachine.HandleEvent(GamePageEvents.Pause_Requested);
			}
			pauseRequested = false;
			break;
			
		case GamePageStates.Tutorial:
			break;
			
		case GamePageStates.Ending:
			_progress += QubesMain.time;
			
			// Remove GUI
			if (_progress > 0.5 && _labelScore.alpha > 0.0f)
			{
				_labelScore.alpha = _labelScore.alpha.Merge(0.0f, 10.0f * QubesMain.time);
			}

			if (_progress >= 1.0f)
			{
				_stateMachine.HandleEvent(GamePageEvents.Done);
			}
			break;
			
		case GamePageStates.Sharing:
			SocialManager.instance.Update(QubesMain.time);
			
			if (SocialManager.instance.state == SocialManagerState.Idle)
			{
				_stateMachine.HandleEvent(GamePageEvents.Done);
			}
			break;
			
		case GamePageStates.Paused:
			_progress += QubesMain.time;
			
			// After one second of pause the game resumes by itself, as if tapped.
			if (_progress >= 1.0f)
			{
				_stateMachine.HandleEvent(GamePageEvents.Touch);
			}
			break;
			
		case GamePageStates.Restarting:
			_progress -= QubesMain.time * 1.5f;
			
			// On the first frame (int)2.99 is 2, so the countdown becomes 2, the label shows 3 and
			// the scale is 1.3. Below 2.0 (after about 0.67 s) it shows 2 at 1.6, and below 1.0 it
			// shows 1 at 1.9. Done comes after 2 s. Only one step happens per frame.
			if ((int)_progress != _pauseCountdown)
			{
				_pauseCountdown--;
				_labelPaused.text = "" + (_pauseCountdown + 1);
				Go.to(_labelPaused, 0.4f, new TweenConfig().floatProp("scale", 1.0f + (3 - _pauseCountdown) * 0.3f, false).setEaseType(EaseType.BackOut));
			}
			
			if (_progress <= 0.0f)
			{
				_stateMachine.HandleEvent(GamePageEvents.Done);
			}
			break;
		}
		
		// Update display coins
		if (Stats.instance.coinsBalance != _displayedCoinBalance && _dialog == null)
		{
			if (_displayedCoinBalance < Stats.instance.coinsBalance)
			{
				// Moves by 5 while more than 5 away, then by 1. For example, 100 toward 112 goes
				// 105, 110, 111, 112.
				if (_displayedCoinBalance < Stats.instance.coinsBalance - 5)
				{
					_displayedCoinBalance += 5;
				}
				else
				{
					_displayedCoinBalance += 1;
				}
			}
			else if (_displayedCoinBalance > Stats.instance.coinsBalance + 5)
			{
				_displayedCoinBalance -= 5;
			}
			else
			{
				_displayedCoinBalance -= 1;
			}
			
			_labelCoins.text = "x" + _displayedCoinBalance.ToString("#,##0");
			
			_coinsSpacer.UpdatePositions();
			_coinsSpacer.x = Futile.screen.halfWidth - _coinsSpacer.width * 0.5f - Defines.GUI_SPACING * 2.0f;
			_coinsSpacer.y = Futile.screen.halfHeight - _coinsSpacer.height * 0.5f - Defines.GUI_SPACING * 2.0f;
		}
		
		// Show GUI
		if (_stateMachine.state == GamePageStates.Playing && Stats.instance.scoreGame >= 1 && _labelScore.alpha < 1.0f)
		{
			_labelScore.alpha = _labelScore.alpha.Merge(1.0f, 10.0f * QubesMain.time);
			if (_labelScore.alpha > _coinsSpacer.alpha)
			{
				_coinsSpacer.alpha = _labelScore.alpha;
			}
		}
	}
	#endregion
	//##########################################################################
	// Capture touch
	//##########################################################################
	#region Touch
	public bool HandleSingleTouchBegan(FTouch touch)
	{
		if (_stateMachine.state == GamePageStates.Playing)
		{
			// Jumps alternate: if the last jump's x direction was 1, the next goes left, otherwise
			// right.
			if (_game.GetLastJumpDirX() == 1)
			{
				_game.JumpLeft();
			}
			else
			{
				_game.JumpRight();
			}
		}
		
		if (_stateMachine.state == GamePageStates.Paused)
		{
			_stateMachine.HandleEvent(GamePageEvents.Touch);
		}

		// Returning true claims every touch for this page.
		return true;
	}
	
	public void HandleSingleTouchMoved(FTouch touch)
	{
	}
	
	public void HandleSingleTouchEnded(FTouch touch)
	{
	}
	
	public void HandleSingleTouchCanceled(FTouch touch)
	{
	}
	#endregion
}
