/*
 * Runs a gift-opening dialog in two modes: in UnlockedBall mode a row of ten boxes (five designs,
 * repeated) scrolls until the player pays coins to stop it on the box just left of centre, and in
 * FreeGift mode a single box holds a coin reward. The constructor builds layered containers so the
 * prize sits between box backs and box fronts, Opened subscribes the buttons, and
 * HandleButtonRelease saves the reward before starting a state machine. Update then moves through
 * Align (ball mode only), Shake, Pop_Lid, Raise_Gift, Drop_Box and Ready, and calls UpdateGifts
 * each frame so backs and lids follow the physics-driven fronts. A tap in Ready hides the dialog.
 */
using System.Collections.Generic;
using UnityEngine;

public class DialogGift : Dialog {

  //########################### PRIVATE PROPERTIES ############################
  private int _nrOfGifts;
  /// <summary>
  /// Scroll speed in units per second for the ball-mode row, applied in UpdateGifts while Waiting.
  /// </summary>
  private float _speed           = 500.0f;
  private DialogGiftModes _mode;

  //- Gfx -
  private int        _giftPickedIdx = -1;
  private FSliceSprite _dialog;
  private FSprite    _highlight;
  private FContainer          _giftBacksContainer;
  /// <summary>
  /// _giftBacks, _giftFronts and _giftLids are filled together by AddGift, so index i names the
  /// same box in all three lists.
  /// </summary>
  private List<FSprite>       _giftBacks;
  private FContainer          _giftContainer;
  private FSprite             _rays1;
  private FSprite             _rays2;
  private Ball                _ball;
  private FContainer          _giftFrontsContainer;
  private List<GravitySprite> _giftFronts;
  private FContainer          _giftLidsContainer;
  private List<GravitySprite> _giftLids;
  private BallInfo            _ballInfo;
  private FLabelShadow        _header;
  private FLabel       _labelTimeUntilNextGift;  
  private FLabel       _labelTapToContinue;
  private FButtonScale _buttonUnlock;
  private FButton      _buttonClose;
  private FButton      _buttonCloseCorner;
  private DialogGiftStates _giftState;
  /// <summary>
  /// Timer from 0 to 1 for the current state. Each state advances it at its own rate and resets it
  /// on transition.
  /// </summary>
  private float _giftProgress;
  /// <summary>
  /// Height of the prize container when Ready begins; the idle bob is centred on it.
  /// </summary>
  private float _ballBaseY;
  private float _totalWidth;
  private float _giftSpacing;
  /// <summary>
  /// Start and end x of the gift containers for the elastic Align tween.
  /// </summary>
  private float _alignStartX;
  private float _alignEndX;
  /// <summary>
  /// Local position of the picked lid when Shake starts. Jitter is always added to this fixed
  /// point, so the box trembles in place instead of drifting.
  /// </summary>
  private float _shakeBaseX;
  private float _shakeBaseY;
  /// <summary>
  /// Read before HandleButtonRelease marks the prize unlocked, so the dialog can still tell a
  /// duplicate prize from a new one.
  /// </summary>
  private bool  _ballWasAlreadyUnlocked;
  /// <summary>
  /// Read once in the constructor; the same value is shown on the label and credited on opening.
  /// </summary>
  private int   _giftAmount;

  //########################### PUBLIC PROPERTIES #############################
  public DialogGiftModes mode { get { return _mode; }}



  //############################# CONSTRUCTOR #################################
  public DialogGift(DialogGiftModes mode) : base("DialogGift") {
    _mode = mode;

    _darkenBackground = true;
    _darkenColor = Defines.DIALOG_DARKEN_COLOR;
    _darkenAlpha = 0.85f;

    //Light background
    if (mode == DialogGiftModes.UnlockedBall) {
      // Faint vertical strip behind the middle box, faded to 0.1 after half a second; its size is
      // set further down, once the lid width is known.
      _highlight = new FSprite("Blank");
      _highlight.alpha = 0.0f;
      Go.to(_highlight, 1.0f, 
        new TweenConfig()
          .setDelay(0.5f)
          .floatProp("alpha", 0.1f)
      ); 
      AddChild(_highlight);
    }

    _header = Effects.CreateHeader(
      mode == DialogGiftModes.UnlockedBall ? TextManager.GetInstance().GetText("PICK_A_GIFT") : TextManager.GetInstance().GetText("FREE_GIFT"));
    _header.y = Futile.screen.halfHeight * 0.5f;
    AddChild(_header);

    // Children are added in draw order: backs, then prize, then fronts, then lids. The ball or
    // coins therefore render inside the box, covered by its front and lid.
    _giftBacksContainer = new FContainer();
    AddChild(_giftBacksContainer);
    _giftBacks = new List<FSprite>();

    _giftContainer = new FContainer();
    AddChild(_giftContainer);

    // Two additive ray sprites start invisible and fade in when the prize appears; Update spins
    // them in opposite directions.
    _rays1 = new FSprite("Particles/Rays");
    _rays1.shader = FShader.Additive;
    _rays1.scale = 2.0f;
    _rays1.alpha = 0.0f;
    _giftContainer.AddChild(_rays1);

    _rays2 = new FSprite("Particles/Rays");
    _rays2.shader = FShader.Additive;
    _rays2.scale = 2.0f;
    _rays2.alpha = 0.0f;
    _giftContainer.AddChild(_rays2);

    if (_mode == DialogGiftModes.UnlockedBall) {
      _ballInfo = BallData.instance.GetRandomPrizeBall();
      
      _ballWasAlreadyUnlocked = _ballInfo.unlocked;

      _ball = new Ball();
      _ball.Reset(_ballInfo);
      _ball.y = -_ball.height*0.5f;
      _giftContainer.AddChild(_ball);
      _giftContainer.alpha = 0.0f;

      // With the ball at minus half its height, this puts the rays at the container origin.
      _rays1.y = _ball.y + _ball.height * 0.5f;
      _nrOfGifts = 5;

    } else {
      //_mode is FreeGift
      FSpacer spacer = new FSpacer(FSpacerType.Vertical, false);
      FSprite giftScore = new FSprite("Powerup_Score_Big");
      spacer.AddChild(giftScore);

      // The amount is fixed here, so the label and the credited coins cannot differ.
      _giftAmount = FreeGiftManager.instance.GetGiftAmount();
      FLabelShadow giftAmount = new FLabelShadow("Font", "x"+ _giftAmount.ToString());
      spacer.AddChild(giftAmount);
      spacer.UpdatePositions();

      _giftContainer.AddChild(spacer);

      _giftContainer.alpha = 0.0f;
      _rays1.y = spacer.y;

      _nrOfGifts = 1;
    }

    _giftFrontsContainer = new FContainer();
    AddChild(_giftFrontsContainer);
    _giftFronts = new List<GravitySprite>();

    _giftLidsContainer = new FContainer();
    AddChild(_giftLidsContainer);
    _giftLids = new List<GravitySprite>();
    FAtlasElement lid = Futile.atlasManager.GetElementWithName("Gifts/Gift_Lid_0");
    // The row spans the screen plus one box width, so boxes enter and leave fully off screen.
    _totalWidth = (Futile.screen.width + lid.sourceRect.width);
    // With five gifts the row has four gaps. For a 1024-wide screen and a 200-wide lid: total
    // 1224, spacing 306, and the ten boxes sit at x = 0, 306, …, 2754.
    _giftSpacing = _totalWidth/(_nrOfGifts-1);

    if (mode == DialogGiftModes.UnlockedBall) {
      // Two full sets of the five designs are built so the scrolling row can wrap without a
      // visible seam.
      for (int i=0; i<_nrOfGifts*2; i++) {
        AddGift(i*_giftSpacing, i % _nrOfGifts);
      }
      _giftBacksContainer.x = -Futile.screen.width;
    } else {
      // The single free box sits at the origin with a random design index.
      AddGift(0, NMRandom.Int(5));
      _giftBacksContainer.x = 0.0f;
    }

    if (_mode == DialogGiftModes.UnlockedBall) {
      _buttonUnlock = Effects.CreateBigButton("Button_Blue", string.Format (TextManager.GetInstance().GetText("OPEN"), Defines.COINS_PER_BALL), 
        "Powerup_Score");
    } else {
      _buttonUnlock = Effects.CreateBigButton("Button_Blue", TextManager.GetInstance().GetText ("OPEN_FREE"), null);
    }
    _buttonUnlock.y = -Futile.screen.halfHeight * 0.5f;
    AddChild(_buttonUnlock);


    // The labels are stacked where the unlock button sits. They fade in only after that button has
    // faded out.
    FSpacer labelContainer = new FSpacer(FSpacerType.Vertical, false);
    labelContainer.spacing = Defines.GUI_SPACING;

    if (mode == DialogGiftModes.FreeGift) {
      // Placeholder text; Ready rewrites it every frame with the time left until the next gift.
      _labelTimeUntilNextGift = new FLabel("Font", " ");
      _labelTimeUntilNextGift.color = Defines.TEXT_COLOR;
      _labelTimeUntilNextGift.alpha = 0.0f;
      labelContainer.AddChild(_labelTimeUntilNextGift);
    }

    _labelTapToContinue = new FLabel("Font", TextManager.GetInstance().GetText("TAP_TO_CONTINUE"));
    _labelTapToContinue.color = Defines.TEXT_COLOR;
    _labelTapToContinue.alpha = 0.0f;
    labelContainer.AddChild(_labelTapToContinue);
    labelContainer.UpdatePositions();
    labelContainer.y = _buttonUnlock.y;
    AddChild(labelContainer);

    // Invisible full-screen button. While Waiting any tap opens the box, and in Ready any tap
    // closes the dialog.
    _buttonClose = new FButton("Blank");
    _buttonClose.alpha = 0.0f;
    _buttonClose.sprite.width = Futile.screen.width;
    _buttonClose.sprite.height = Futile.screen.height;
    AddChild(_buttonClose);

    if (_highlight != null) {
      _highlight.width  = lid.sourceRect.width + Defines.GUI_SPACING*2;
      _highlight.height = Futile.screen.height;
    }

    if (_mode == DialogGiftModes.UnlockedBall) {
      // Only ball mode gets a corner close button, which leaves without paying.
      _buttonCloseCorner = new FButton("Button_Close");
      _buttonCloseCorner.SetColors(Defines.HEADER_TEXT_COLOR, Defines.TEXT_HIGHSCORE_HIGHLIGHT_COLOR);
      _buttonCloseCorner.hitRect = _buttonClose.hitRect.CloneWithExpansion(20.0f);
      _buttonCloseCorner.data = "Close";
      _buttonCloseCorner.x = Futile.screen.halfWidth - _buttonCloseCorner.sprite.width * 0.75f;
      _buttonCloseCorner.y = Futile.screen.halfHeight - _buttonCloseCorner.sprite.height * 0.75f;
      AddChild(_buttonCloseCorner);
    }

    // Lifts the unlock button above the full-screen _buttonClose, which was added after it.
    _buttonUnlock.MoveToFront();
    _giftState = DialogGiftStates.Waiting;

    ListenForUpdate(Update);
  } //End constructor



  //############################ PRIVATE METHODS ##############################
  private void AddGift(float x, int i) {
    // Builds one box from three sprites at the same x: a plain back, plus a front and a lid as
    // GravitySprites that Move can launch. Design index i picks the front and lid images.
    FSprite backSprite = new FSprite("Empty");
    backSprite.x = x;
    _giftBacksContainer.AddChild(backSprite);
    _giftBacks.Add(backSprite);

    GravitySprite gravityFront = new GravitySprite("Gifts/Gift_Front_"+i);
    gravityFront.x = x;
    _giftFrontsContainer.AddChild(gravityFront);
    _giftFronts.Add(gravityFront);

    GravitySprite gravityLid = new GravitySprite("Gifts/Gift_Lid_"+i);
    gravityLid.x = x;
    _giftLidsContainer.AddChild(gravityLid);
    _giftLids.Add(gravityLid);
  }


  /** Called when a button is released
  * @method Dialog#HandleButtonRelease
  * @param {FButton} button The button that fired off the signal.
  */
  private void HandleButtonRelease(FButton button) {
    // Only Waiting and Ready react. Taps during the animation states do nothing.
    switch (_giftState) {
      case DialogGiftStates.Waiting:
        if (button == _buttonUnlock || button == _buttonClose) {

          // The unlock and corner buttons are unsubscribed so a second tap cannot start another
          // opening. _buttonClose stays subscribed because it closes the dialog in Ready.
          _buttonUnlock.SignalRelease -= HandleButtonRelease; 

          if (_buttonCloseCorner != null) {
            _buttonCloseCorner.SignalRelease -= HandleButtonRelease; 
            Go.to(_buttonCloseCorner, 0.5f, 
              new TweenConfig()
                .floatProp("alpha", 0.0f)
                .removeWhenComplete()
            );
          }

          Go.to(_buttonUnlock, 0.5f, 
            new TweenConfig()
              .floatProp("alpha", 0.0f)
              .removeWhenComplete()
          );

          // Moves the full-screen button off screen so taps during the animation miss it. Drop_Box
          // puts it back at x = 0.
          _buttonClose.x = Futile.screen.width * 10.0f;



          if (_mode == DialogGiftModes.UnlockedBall) {

            // Fixes which box will open before the reward is saved.
            StartAlign();

            // Unlock, active ball and coin charge are all saved before any animation plays, so
            // closing early still keeps the prize. The charge must match the price shown on the
            // button text.
            _ballInfo.unlocked = true;
            _ballInfo.unlockedCount ++;
            BallData.instance.Save();

            Settings.instance.activeBall = _ballInfo.ballId;
            Settings.instance.Save();

            Stats.instance.coinsBalance -= Defines.COINS_PER_BALL;
            // Clamped so a balance below the price ends at zero rather than negative.
            if (Stats.instance.coinsBalance < 0) {
              Stats.instance.coinsBalance = 0;
            }

            // Counts consecutive duplicate prizes; a new ball resets the streak to 0.
            if (_ballWasAlreadyUnlocked) {
              Stats.instance.doubleBallUnlockStreak ++;
            } else {
              Stats.instance.doubleBallUnlockStreak = 0;
            }
            Stats.instance.Save();

          } else {
            // Free gift
            FreeGiftManager.instance.GiftOpened();

            Stats.instance.coinsBalance += _giftAmount;
            Stats.instance.freeGiftsClaimed ++;
            Stats.instance.Save();

            // The one free box already sits at the centre, so Align is skipped and Shake starts at
            // once on index 0.
            _giftPickedIdx = 0;
            _giftState = DialogGiftStates.Shake;
            _progress = 0.0f;

            Go.to(_header, 0.5f, 
              new TweenConfig()
                .floatProp("alpha", 0.0f)
            );

            SoundPlayer.instance.PlaySound("Drumroll");
          }

        } else if (button == _buttonCloseCorner) {
          // Leaves without opening a box or charging coins.
          _buttonUnlock.SignalRelease -= HandleButtonRelease; 
          _buttonClose.SignalRelease -= HandleButtonRelease; 
          
          if (_buttonCloseCorner != null) {
            _buttonCloseCorner.SignalRelease -= HandleButtonRelease; 
          }

          Hide(DialogAnimations.SlideUp);

          // Stored so code outside this dialog can see how it was closed.
          this._lastPressedButtonData = button.data;
        }
        break;

      case DialogGiftStates.Ready:
        // Only _buttonClose is still subscribed at this point.
        _buttonClose.SignalRelease -= HandleButtonRelease; 
        Hide(DialogAnimations.SlideUp); 
        this._lastPressedButtonData = button.data;
        break;
    }
  }

  /// <summary>
  /// Picks the box whose on-screen x lies in [-spacing, 0): with spacing 306 and the container at
  /// -700, the lid at 612 is at -88, so it is picked. The target container x becomes -612, which
  /// puts that box at 0.
  /// </summary>
  private void StartAlign() {
    for (int i=0; i<_nrOfGifts*2; i++) {
      GravitySprite lid = _giftLids[i];
      float x = _giftLidsContainer.x + lid.x;

      if (x < 0.0f && Mathf.Abs(x) < _giftSpacing) {
        _giftPickedIdx = i;
        _alignStartX = _giftLidsContainer.x;
        _alignEndX = _giftLidsContainer.x - x;
        break;
      }
    }
    _giftState = DialogGiftStates.Align;
    _giftProgress = 0.0f;
  }

  /// <summary>
  /// Buttons are subscribed only when the dialog has finished opening.
  /// </summary>
  public override void Opened() {
    //Listen to buttons
    _buttonUnlock.SignalRelease += HandleButtonRelease; 
    _buttonClose.SignalRelease  += HandleButtonRelease; 
    if (_buttonCloseCorner != null) {
      _buttonCloseCorner.SignalRelease += HandleButtonRelease; 
    }

    base.Opened();
  }

  public void UpdateGifts(float time) {
    //Move container if not raising
    if (_giftState == DialogGiftStates.Waiting && mode == DialogGiftModes.UnlockedBall) {
      // Scrolls right and wraps. With five gifts, total width plus spacing equals five spacings
      // (4×306 + 306 = 1530), one full set of designs, so jumping back that far looks identical.
      // With the numbers above, x cycles between -2142 and -612.
      _giftBacksContainer.x += _speed * time;
      if (_giftBacksContainer.x > -_totalWidth*0.5f) {
        _giftBacksContainer.x -= _totalWidth + _giftSpacing;
      }
    }

    for (int i=0; i<_giftFronts.Count; i++) {
      // Fronts and lids share the backs container's x, so all three layers scroll as one.
      _giftFrontsContainer.x = _giftBacksContainer.x;
      _giftLidsContainer.x = _giftBacksContainer.x;

      _giftLids[i].Update(time);
      _giftFronts[i].Update(time);

      // Fronts are the physics-driven master: backs copy them every frame, and lids copy them
      // except for the picked lid.
      _giftBacks[i].x = _giftFronts[i].x;
      _giftBacks[i].y = _giftFronts[i].y;

      if (i != _giftPickedIdx) {
        _giftLids[i].x  = _giftFronts[i].x;
        _giftLids[i].y  = _giftFronts[i].y;
      }
    }
  }

  private void ShakeGift(int idx) {
    // Each frame adds a fresh small random offset to the fixed base and copies it to all three
    // sprites of the box.
    _giftBacks[idx].x = _shakeBaseX + NMRandom.Range(-2, 2);
    _giftBacks[idx].y = _shakeBaseY + NMRandom.Range(-2, 2);
    _giftFronts[idx].x = _giftBacks[idx].x;
    _giftFronts[idx].y = _giftBacks[idx].y;
    _giftLids[idx].x = _giftBacks[idx].x;
    _giftLids[idx].y = _giftBacks[idx].y;
  }

  /// <summary>
  /// Scales back, front and lid together so the box keeps its shape.
  /// </summary>
  private void ScaleGift(int idx, float scl) {
    _giftBacks[idx].scale = scl;
    _giftFronts[idx].scale = scl;
    _giftLids[idx].scale = scl;
  }

  private void DropAllOtherGifts() {
    for (int i=0; i<_nrOfGifts*2; i++) {
      if (i != _giftPickedIdx) {
        // Launches the other fronts with random Move values. Their lids and backs follow them
        // through UpdateGifts.
        _giftFronts[i].Move(NMRandom.Range(-10, 10), NMRandom.Range(-200, -100), NMRandom.Range(-30, 30), 0.0f);
      }
    }
  }

  private void AskToEnableReminders() {
  }

  public void Update() {
    switch (_giftState) {
      case DialogGiftStates.Waiting:
        break;

      case DialogGiftStates.Align:
        // Lasts about one second and eases the row onto _alignEndX with an elastic overshoot.
        _giftProgress += QubesMain.time * 1.0f;
        _giftBacksContainer.x = NMMath.Lerp_ease(_alignStartX, _alignEndX, _giftProgress, EaseMethods.easeMethodOutElastic);
        if (_giftProgress >= 1.0f) {
          _shakeBaseX = _giftLids[_giftPickedIdx].x;
          _shakeBaseY = _giftLids[_giftPickedIdx].y;
          _giftState = DialogGiftStates.Shake;
          _giftProgress = 0.0f;

          Go.to(_header, 0.5f, 
            new TweenConfig()
              .floatProp("alpha", 0.0f)
          );

          SoundPlayer.instance.PlaySound("Drumroll");
        }
        break;

      case DialogGiftStates.Shake:
        // At rate 0.75 this lasts about 1.33 s, while the box grows from 1.0 to 1.4 with an
        // in-back ease.
        _giftProgress += QubesMain.time * 0.75f;
        ShakeGift(_giftPickedIdx);
        ScaleGift(_giftPickedIdx, NMMath.Lerp_ease(1.0f, 1.4f, _giftProgress, EaseMethods.easeMethodInBack));

        if (_giftProgress >= 1.0f) {
          // Launches the lid. Because its index is _giftPickedIdx, UpdateGifts no longer snaps it
          // back onto the front.
          _giftLids[_giftPickedIdx].Move(NMRandom.Range(-50, 50), NMRandom.Range(500, 1000), NMRandom.Range(-100, 100), 0.0f);

          _giftState = DialogGiftStates.Pop_Lid;

          // The celebration plays for every free gift, and for a ball only when it was not already
          // unlocked.
          if (!_ballWasAlreadyUnlocked || _mode == DialogGiftModes.FreeGift) {
            SoundPlayer.instance.PlaySound("New_Ball");
            QubesMain.instance.DoConfettiBurst(0.0f, 0.0f, 50.0f);
            QubesMain.instance.Flash();
          }
          SoundPlayer.instance.PlaySound("Pop");

          if (_mode == DialogGiftModes.UnlockedBall) {
            DropAllOtherGifts();
          }
        }
        break;

      case DialogGiftStates.Pop_Lid:
        // Short pause of about a third of a second after the lid pops, before the prize appears.
        _giftProgress += QubesMain.time * 3.0f;

        if (_giftProgress >= 1.0f) {
          _giftContainer.alpha = 1.0f;
          _giftState = DialogGiftStates.Raise_Gift;
          _giftProgress = 0.0f;

          if (_highlight != null) {
            Go.to(_highlight, 1.0f, 
              new TweenConfig()
                .floatProp("alpha", 0.0f)
            ); 
          }
        }
        break;

      case DialogGiftStates.Raise_Gift:
        // Over about a third of a second the prize rises 75 units per second, about 25 units in
        // total.
        _giftProgress += QubesMain.time * 3.0f;

        _giftContainer.y += 75.0f * QubesMain.time;

        if (_giftProgress >= 1.0f) {
          _giftState = DialogGiftStates.Drop_Box;
          _giftProgress = 0.0f;
          // Drops the box front away, leaving the prize in view.
          _giftFronts[_giftPickedIdx].Move(0, -100, NMRandom.Range(-30, 30), 0.0f);

          Go.to(_rays1, 0.3f, 
            new TweenConfig()
              .floatProp("alpha", 1.5f)
          ); 
          Go.to(_rays2, 0.3f, 
            new TweenConfig()
              .floatProp("alpha", 1.5f)
          ); 

          if (_mode == DialogGiftModes.UnlockedBall) {
            if (_ballWasAlreadyUnlocked) {
              // The header now reports whether the prize was a duplicate, using the flag captured
              // before unlocking.
              _header.text = TextManager.GetInstance().GetText("TOO_BAD");
            } else {
              _header.text = TextManager.GetInstance().GetText("NEW_BALL");
            }

            _header.scale = 0.0f;
            _header.alpha = 1.0f;
            Go.to(_header, 0.3f, 
              new TweenConfig()
                .floatProp("scale", 1.0f)
                .setEaseType(EaseType.BackOut)
            );

          }

        }
        break;

      case DialogGiftStates.Drop_Box:
        _giftProgress += QubesMain.time * 3.0f;

        // Keeps rising for another third of a second before settling.
        _giftContainer.y += 75.0f * QubesMain.time;

        if (_giftProgress >= 1.0f) {
          // Records the final height as the centre of the idle bob.
          _ballBaseY = _giftContainer.y;
          _giftState = DialogGiftStates.Ready;
          _giftProgress = 0.0f;

          // Puts the full-screen button back on screen so the next tap reaches the Ready case in
          // HandleButtonRelease.
          _buttonClose.x = 0.0f;

          if (_labelTimeUntilNextGift != null) {
            Go.to(_labelTimeUntilNextGift, 0.5f, 
              new TweenConfig()
                .setDelay(0.25f)
                .floatProp("alpha", 1.0f)
            );
          }
          Go.to(_labelTapToContinue, 0.5f, 
            new TweenConfig()
              .setDelay (3.0f)
              .floatProp("alpha", 1.0f)
          ); 

          //Achievements
          if (BallData.instance.CountUnlockedBalls() == 2) {
            LocalAchievements.instance.Check(false);
          }

          if (_mode == DialogGiftModes.FreeGift && FreeGiftManager.instance.nrOfGiftsClaimed == 3 && !Settings.instance.remindersOn) {
            AskToEnableReminders();
          }
        }
        break;

      case DialogGiftStates.Ready:
        _giftProgress += QubesMain.time * 2.0f;
        // Bobs 10 units up and down around _ballBaseY. At rate 2 the sine repeats about every 3.14
        // s.
        _giftContainer.y = _ballBaseY + Mathf.Sin(_giftProgress) * 10.0f;

        if (_labelTimeUntilNextGift != null) {
          _labelTimeUntilNextGift.text = 
            string.Format(TextManager.GetInstance().GetText("TIME_UNTIL_FREE_GIFT"), FreeGiftManager.instance.GetTimeUntilNextGift());
        }
        break;
    } //End switch

    // Runs after the state logic every frame, so the layer syncing in UpdateGifts applies after
    // any shake or Move.
    UpdateGifts(QubesMain.time);

    if (_ball != null) {
      _ball.ProgressColor();
      _ball.UpdateColor();
    }

    // The two ray layers turn at 20 and -50 degrees per second, so their overlap keeps changing.
    _rays1.rotation += 20.0f * QubesMain.time;
    _rays2.rotation -= 50.0f * QubesMain.time;
  } //End Update
} //End class
