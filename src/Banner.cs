/*
 * Builds and animates a tilted, full-width banner strip whose artwork, content, button and effects
 * depend on the BannerTypes value passed to the constructor. Open and Close only set a state and a
 * timer. Update(time) then moves the banner through DelayForOpen, Opening and Open, or
 * DelayForClose, Closing and Closed, by scaling it vertically. Update also drives the blinking
 * icon, the text colour pulse, the Share badge gap, the countdown text, the random shine sweeps
 * and the Reward coin burst. BannerPressed is raised from the invisible button's release handler.
 */
using System;
using UnityEngine;

public class Banner : FSpacer
{
    public delegate void BannerEventHandler();
    /// <summary>
    /// Raised only from the button's release handler while disableTouch is false, after the button
    /// sound has played.
    /// </summary>
    public event BannerEventHandler BannerPressed;

    /// <summary>
    /// Sets the height of the banner, the shine and the button. Its alpha is 0, so it is never
    /// visible.
    /// </summary>
    private FSprite _background;
    private FSliceSprite _banner;
    /// <summary>
    /// Created only by AddShine; when it is null, all shine logic in Open, Shine and Update is
    /// skipped.
    /// </summary>
    private FSprite _shine;
    private bool _shining;
    private float _shineProgress;
    /// <summary>
    /// Counts down before a sweep starts; Shine and Open overwrite it.
    /// </summary>
    private float _shineDelay;
    private FSpacer _content;
    /// <summary>
    /// Current stage of the open/close state machine; Update advances it.
    /// </summary>
    private BannerStates _state;
    /// <summary>
    /// Has two uses: in the Delay states it counts seconds down to zero, and in Opening/Closing it
    /// rises from 0 to 1.
    /// </summary>
    private float _progress;
    private BannerTypes _bannerType;
    /// <summary>
    /// Node animated according to _blinkType; null means nothing blinks.
    /// </summary>
    private FNode _blinker;
    private BlinkTypes _blinkType;
    private float _blinkerProgress;
    private FLabel _text;
    /// <summary>
    /// When true, Update pulses _text's colour and scale; when false, it resets them every frame.
    /// </summary>
    public bool colorShiftText;
    private float _colorShiftProgress;
    /// <summary>
    /// Extra gap at the Share banner's visible end, eased from _badgeSpaceStart to _badgeSpaceDest
    /// by Update.
    /// </summary>
    private float _badgeSpace;
    private float _badgeSpaceStart;
    private float _badgeSpaceDest;
    private float _badgeSpaceProgress;
    /// <summary>
    /// When true, button presses neither squash the banner nor raise BannerPressed.
    /// </summary>
    public bool disableTouch;

    /// <summary>
    /// Non-null only for Reward banners; Open and Update check it before doing coin work.
    /// </summary>
    private ObjectPool<Coin> _coins;

	/// <summary>
	/// Builds every child up front; nothing is rebuilt later except the text in UpdateContent.
	/// </summary>
	public Banner(BannerTypes type) : base(FSpacerType.Vertical, false) {
        _bannerType = type;

        // Layout is not rerun automatically; the constructor and UpdateContent call
        // UpdatePositions explicitly after changing content.
        autoUpdate =  false;

        _background = new FSprite("Blank");
        _background.color = Color.black;
        _background.alpha = 0f;
        // 1.2 times the screen width, so the strip extends past both screen edges.
        _background.width = Futile.screen.width * 1.2f;
        _background.x = 4;
        _background.y = -4;
        AddStaticChild(_background);

        _banner = new FSliceSprite("Blank", Futile.screen.width, 100, 10, 10, 10, 10);
        _banner.width = Futile.screen.width * 1.2f;
        AddChild(_banner);

        _content = new FSpacer(FSpacerType.Vertical, false);
        _content.autoUpdate = false;
        _content.spacing = Defines.GUI_SPACING;
        _content.marginTop = Defines.GUI_SPACING;
        _content.marginBottom = Defines.GUI_SPACING;

        // Set by every type that should respond to touch; when true, AddButton is called at the
        // end of the constructor.
        bool buttonize = false;
        switch(type) {
        case BannerTypes.Logo:
            _content.spacing = Defines.GUI_SPACING * 1.5f;
            _content.marginTop = Defines.GUI_SPACING * 1f;
            _content.marginBottom = Defines.GUI_SPACING * 1f;
            
            _banner.SetElementByName("Banner_Blue");
            _content.type = FSpacerType.Horizontal;

            FSprite logo = new FSprite("Logo");
            _content.AddChild(logo);

            FSprite logoShadow = new FSprite("Logo");
            logoShadow.color = Color.black;
            logoShadow.alpha = Defines.SHADOW_ALPHA;
            logoShadow.x = 2;
            logoShadow.y = -2;
            // Added to the banner itself rather than _content, so the shadow is not laid out and
            // keeps its 2,-2 offset behind the logo position.
            AddStaticChild(logoShadow);

            break;

        case BannerTypes.Score:
            _banner.SetElementByName("Banner_Orange_2");
            // The "#,##0" format adds group separators, so 12345 becomes "12,345" in a culture
            // that uses commas.
            FLabel scoreLabel = new FLabel("Font", TextManager.GetInstance().GetText("SCORE") + " " + Stats.instance.scoreLast.ToString("#,##0"));
            _content.AddChild(scoreLabel);

            FSprite scoreImage = new FSprite("Stats");
            scoreImage.alpha = 0.5f;
            // Places the icon one icon-width in from the left screen edge; as a static child, the
            // layout does not move it.
            scoreImage.x = -Futile.screen.halfWidth + scoreImage.width;
            _content.AddStaticChild(scoreImage);

            _text = scoreLabel;
            buttonize = true;
            break;

        case BannerTypes.Record:
            _banner.SetElementByName("Banner_Orange_1");
            FLabel recordLabel = new FLabel("Font", TextManager.GetInstance().GetText("BEST") + " " + Stats.instance.scoreRecord.ToString("#,##0"));
            _content.AddChild(recordLabel);

            FSprite recordImage = new FSprite("Leaderboards");
            recordImage.alpha = 0.5f;
            recordImage.x = -Futile.screen.halfWidth + recordImage.width;
            _content.AddStaticChild(recordImage);

            _text = recordLabel;
            buttonize = true;
            break;

        case BannerTypes.Share:
            _banner.SetElementByName("Banner_Blue");
            FLabel shareLabel = new FLabel("Font", TextManager.GetInstance().GetText("SHARE"));
            // Shifts the strip left so that its right end lies labelWidth + 4 spacings in from the
            // left screen edge. For screen 640, strip 768, label 100 and spacing 10: x = -384 -
            // 320 + 100 + 40 = -564, so the right end is at -180. The label is centred at -250,
            // ending 20 short of the strip's end.
            _banner.x = -_banner.width * 0.5f - Futile.screen.halfWidth + shareLabel.textRect.width + Defines.GUI_SPACING * 4;
            shareLabel.x = _banner.x + _banner.width * 0.5f - shareLabel.textRect.width * 0.5f - Defines.GUI_SPACING * 2;
            _background.x = _banner.x + 4;

            _content.AddChild(shareLabel);
            _text = shareLabel;

            buttonize = true;
            break;

        case BannerTypes.Balls:
            _banner.SetElementByName("Banner_Blue");
            FLabel ballsLabel = new FLabel("Font", TextManager.GetInstance().GetText("BALLS"));
            // Mirror of the Share case: the strip's left end lies labelWidth + 4 spacings in from
            // the right screen edge, and the label sits 2 spacings inside it.
            _banner.x = _banner.width * 0.5f + Futile.screen.halfWidth - ballsLabel.textRect.width - Defines.GUI_SPACING * 4;
            ballsLabel.x = _banner.x - _banner.width * 0.5f + ballsLabel.textRect.width * 0.5f + Defines.GUI_SPACING * 2;
            _background.x = _banner.x + 4;
            _content.AddChild(ballsLabel);
            _text = ballsLabel;

            buttonize = true;
            break;

        case BannerTypes.Facebook:
            _banner.SetElementByName("Banner_Orange_0");

            _content.type = FSpacerType.Horizontal;

            FSprite facebookLogo = new FSprite("Like");
            _content.AddChild(facebookLogo);

            FLabel facebookText = new FLabel("Font", TextManager.GetInstance().GetText("LIKE_US"));
            _content.AddChild(facebookText);

            _text = facebookText;
            buttonize = true;

            // The shine's height is set further down, once _background's height is known.
            AddShine();

            break;

        case BannerTypes.Rate:
            _banner.SetElementByName("Banner_Orange_0");

            FSprite rateText = new FSprite("Rate");
            _content.AddChild(rateText);

            buttonize = true;
            AddShine();
            break;

        case BannerTypes.ToGo:
            _banner.SetElementByName("Banner_Orange_0");

            _content.type = FSpacerType.Horizontal;

            FSprite coinsToGoImage = new FSprite("Powerup_Score");
            _content.AddChild(coinsToGoImage);

            FLabel coinsToGoText = new FLabel("Font", TextManager.GetInstance().GetText("COINS_TO_GO"));
            _content.AddChild(coinsToGoText);

            _text = coinsToGoText;
            buttonize = true;

            break;

        case BannerTypes.Unlock:
            _banner.SetElementByName("Banner_Orange_0");

            _content.type = FSpacerType.Horizontal;

            FLabel unlockText = new FLabel("Font", TextManager.GetInstance().GetText("WIN_A_PRIZE"));
            _content.AddChild(unlockText);

            FSprite unlockImage = new FSprite("Gift");
            _content.AddChild(unlockImage);

            _text = unlockText;
            _blinker = unlockImage;
            _blinkType = BlinkTypes.ColorShift;

            buttonize = true;
            AddShine();

            break;
        case BannerTypes.WatchVideo:
            _banner.SetElementByName("Banner_Orange_0");
            
            _content.type = FSpacerType.Horizontal;
            
            FLabel watchVideoText = new FLabel("Font", TextManager.GetInstance().GetText("WATCH_VIDEO"));
            _content.AddChild(watchVideoText);
            
            FSprite watchVideoImage = new FSprite("Powerup_Score");
            _content.AddChild(watchVideoImage);

            // An invisible sprite used only to add a GUI_SPACING gap in the horizontal row.
            FSprite spacer = new FSprite("Blank");
            spacer.alpha = 0f;
            spacer.width = Defines.GUI_SPACING;
            _content.AddChild(spacer);

            FSprite watchVideoImage2 = new FSprite("Video");
            _content.AddChild(watchVideoImage2);
            
            _text = watchVideoText;
            _blinker = watchVideoImage2;
            _blinkType = BlinkTypes.ColorShift;
            
            buttonize = true;
            AddShine();

            break;

        case BannerTypes.Reward:
            _banner.SetElementByName("Banner_Orange_0");
            
            _content.type = FSpacerType.Horizontal;

            FSprite watchVideoImage3 = new FSprite("Powerup_Score");
            _content.AddChild(watchVideoImage3);

            // The localized string is a format whose argument is the number of coins awarded per
            // video.
            FLabel coinsEarnedText = new FLabel("Font", String.Format(TextManager.GetInstance().GetText("COINS_EARNED"), Defines.COINS_PER_VIDEO));
            _content.AddChild(coinsEarnedText);
            
            _text = coinsEarnedText;

            AddShine();
            _shineDelay = 0.25f;

            // The pool starts empty; coins are created on demand when Open launches them.
            _coins = new ObjectPool<Coin>(delegate {
                return new Coin();
            }, 0);

            break;

        case BannerTypes.Error:
            _banner.SetElementByName("Banner_Grey");
            
            _content.type = FSpacerType.Horizontal;
            
            FLabel errorText = new FLabel("Font", TextManager.GetInstance().GetText("ERROR"));
            _content.AddChild(errorText);
            
            _text = errorText;

            break;

        case BannerTypes.TimeToFreeGift:
            _banner.SetElementByName("Banner_Orange_0");
            
            _content.type = FSpacerType.Horizontal;

            // Formatted once here; Update calls UpdateContent every frame while the banner is on
            // stage, which keeps the text current.
            FLabel timeToFreeGiftText = new FLabel("Font", String.Format(TextManager.GetInstance().GetText("TIME_UNTIL_FREE_GIFT"), FreeGiftManager.instance.GetTimeUntilNextGift()));
            _content.AddChild(timeToFreeGiftText);
            
            _text = timeToFreeGiftText;

            break;

        case BannerTypes.FreeGift:
            _banner.SetElementByName("Banner_Orange_0");
            
            _content.type = FSpacerType.Horizontal;
            
            FLabel freeGiftText = new FLabel("Font", TextManager.GetInstance().GetText("FREE_GIFT"));
            _content.AddChild(freeGiftText);
            
            FSprite freeGiftImage = new FSprite("Gift");
            _content.AddChild(freeGiftImage);
            
            _text = freeGiftText;
            _blinker = freeGiftImage;
            _blinkType = BlinkTypes.ColorShift;
                        
            buttonize = true;
            AddShine();
            
            break;

        case BannerTypes.JumpCar:
            _banner.SetElementByName("Banner_Orange_0");
            
            _content.type = FSpacerType.Horizontal;

            FLabel jumpCarText = new FLabel("Font", TextManager.GetInstance().GetText("JUMP_CAR"));
            _content.AddChild(jumpCarText);

            FSprite spacer2 = new FSprite("Blank");
            spacer2.alpha = 0f;
            spacer2.width = Defines.GUI_SPACING;
            _content.AddChild(spacer2);

            FSprite jumpCarImage = new FSprite("Jump_Car");
            _content.AddChild(jumpCarImage);

            _text = jumpCarText;
            _blinker = jumpCarImage;
            _blinkType = BlinkTypes.Bounce;
            
            buttonize = true;
            AddShine();
            
            break;

        case BannerTypes.TapToStart:
            _banner.SetElementByName("Banner_Green");
            
            _content.type = FSpacerType.Horizontal;

            FLabel startText = new FLabel("Font", TextManager.GetInstance().GetText("PLAY"));
            FSprite startImage = new FSprite("Play");
            _content.AddChild(startText);
            _content.AddChild(startImage);
            
            // The whole content row is the blinker, so the label and the icon blink together.
            _blinker = _content;
            _blinkType = BlinkTypes.OnOff;
            _text = startText;
            buttonize = true;

            break;

        case BannerTypes.Menu:
            _banner.SetElementByName("Banner_Blue");
            FLabel menuLabel = new FLabel("Font", TextManager.GetInstance().GetText("MENU"));
            _banner.x = _banner.width * 0.5f + Futile.screen.halfWidth - menuLabel.textRect.width - Defines.GUI_SPACING * 4;
            menuLabel.x = _banner.x - _banner.width * 0.5f + menuLabel.textRect.width * 0.5f + Defines.GUI_SPACING * 2;
            _background.x = _banner.x + 4;
            _content.AddChild(menuLabel);
            _text = menuLabel;

            buttonize = true;
            break;
        }

        // Lays out the content first, so _content.height is valid for sizing below.
        _content.UpdatePositions();

        AddStaticChild(_content);

        // Rounded up, with 4 units of padding: a content height of 61.3 gives ceil(65.3) = 66.
        _background.height = Mathf.CeilToInt(_content.height + 4);
        _banner.height = _background.height;
        if(_shine != null) {
            _shine.height = _background.height;
        }

        UpdatePositions();

        // These offsets are applied after both layout calls, so they are the final positions of
        // the strip and the text.
        _banner.y = -4;

        if(_text != null) {
            _text.y = -3;
        }
        if(buttonize) {
            // Added last, so the button is the topmost child covering the strip.
            AddButton();
        }

        // Tilts the whole banner by -4 degrees.
        rotation = -4;
    }
	
    /// <summary>
    /// Puts the sweep sprite directly in front of the strip; _content is added later, so the
    /// content still draws above it. Alpha 0 keeps it hidden until a sweep runs.
    /// </summary>
    private void AddShine() {
        _shine = new FSprite("Shine");
        _shine.alpha = 0;
        AddStaticChild(_shine);
        _shine.MoveInFrontOfOtherNode(_banner);
    }

    /// <summary>
    /// Recomputes the constructor's Share layout with _badgeSpace added. The strip moves right by
    /// _badgeSpace and the label term subtracts it again, so the label stays still while the
    /// strip's end gains a gap of that width.
    /// </summary>
    private void UpdateElementPositions() {
        if(_bannerType == BannerTypes.Share) {
            _banner.x = -_banner.width * 0.5f - Futile.screen.halfWidth + text.textRect.width + Defines.GUI_SPACING * 4 + _badgeSpace;
            text.x = _banner.x + _banner.width * 0.5f - text.textRect.width * 0.5f - Defines.GUI_SPACING * 2 - _badgeSpace;
            _background.x = _banner.x + 4;
        }
    }

    /// <summary>
    /// The button's width is the strip's width plus 80, and its height is the strip's height. Alpha
    /// 0 makes it invisible, so the red colour never shows.
    /// </summary>
    private void AddButton() {
        FButton button = new FButton("Blank");
        button.sprite.color = Color.red;
        button.x = _banner.x;
        button.y = 0;
        button.sprite.width = _banner.width + 80;
        button.sprite.height = _banner.height;
        button.alpha = 0;
        AddStaticChild(button);

        button.SignalPress += delegate(FButton sender) {
            if(!disableTouch) {
                // Squashes the banner vertically as press feedback; both release handlers restore
                // it.
                scaleY = 0.9f;
            }
        };
        button.SignalRelease += delegate(FButton sender) {
            if(!disableTouch) {
                scaleY = 1;
                // The button sound plays only when a handler is attached to BannerPressed.
                if(BannerPressed != null) {
                    SoundPlayer.instance.PlaySound("Button");
                    BannerPressed();
                }
            }
        };
        // Releasing outside restores the scale without raising BannerPressed.
        button.SignalReleaseOutside += delegate(FButton sender) {
            if(!disableTouch) {
                scaleY = 1;
            }
        };
    }
	
    /// <summary>
    /// Any pending badge gap is dropped on every Open, so set badgeSpaceDest after opening.
    /// </summary>
    public void Open(bool instant, float delay = 0) {
        _badgeSpace = 0;
        _badgeSpaceStart = 0;
        _badgeSpaceDest = 0;
        _badgeSpaceProgress = 0;

        UpdateElementPositions();

        if(instant) {
            _scaleY = 1;
            _state = BannerStates.Open;
        }
        else {
            _scaleY = 0;
            // The delay is counted down in Update before Opening begins.
            _progress = delay;
            _state = BannerStates.DelayForOpen;

            if(_shine != null) {
                // Opening lasts about 0.67 s (1 / 1.5), so the sweep starts 0.5 s after the delay,
                // while the banner is still growing.
                Shine(delay + 0.5f);
            }
        }

        if(_coins != null) {
            // Returns every coin still in flight. The loop ends only once PutObject has taken each
            // coin out of objects.
            while(_coins.objects.Count != 0) {
                var coin = _coins.objects[0];
                RemoveStaticChild(coin);
                _coins.PutObject(coin);
            }
            // Launches a fresh burst of 25 coins at random x positions across the screen, with
            // random rotations, random Move arguments and a random 0–1 timing value.
            for(int ii = 0; ii < 25; ++ii) {
                var coin = _coins.GetObject();
                coin.obsolete = false;
                coin.x = NMRandom.Range(-Futile.screen.halfWidth, Futile.screen.halfWidth);
                coin.y = 0;
                AddStaticChild(coin);
                // Coins start behind the strip; Update moves each one in front of the content once
                // it starts falling.
                coin.MoveBehindOtherNode(_banner);
                coin.rotation = NMRandom.Range(-30, 30);
                float time = NMRandom.Range(0, 1f);
                coin.Move(NMRandom.Range(-100, 100), NMRandom.Range(350, 550), NMRandom.Range(-30, 30), time);
            }

            for(int ii = 0; ii < 11; ++ii) {
                // Plays 11 coin sounds about 0.1 s apart (0, 0.1 … 1.0), each shifted by up to
                // ±0.025 s.
                SoundPlayer.instance.PlaySoundDelayed("Coin", ii * 0.1f + NMRandom.Range(-0.025f, 0.025f));
            }
        }
    }

    public void Close(bool instant = false, float delay = 0) {
        if(instant) {
            scaleY = 0;
            _state = BannerStates.Closed;
        }
        else {
            // Forces full height first, so a non-instant close always shrinks from 1.
            scaleY = 1;
            _progress = delay;
            _state = BannerStates.DelayForClose;
        }
    }

    /// <summary>
    /// Does nothing for banners without a shine sprite; otherwise it restarts the sweep after the
    /// given delay.
    /// </summary>
    public void Shine(float delay) {
        if(_shine != null) {
            _shining = true;
            _shineProgress = 0;
            _shineDelay = delay;
        }
    }

    /// <summary>
    /// Only ToGo and TimeToFreeGift have text that changes; the other types are left as built.
    /// </summary>
    public void UpdateContent() {
        switch(_bannerType) {
        case BannerTypes.ToGo:
            if(_text != null) {
                // Shows the coins still needed: with 100 per ball and a balance of 30, it shows
                // 70.
                _text.text = String.Format(TextManager.GetInstance().GetText("COINS_TO_GO"), Defines.COINS_PER_BALL - Stats.instance.coinsBalance);
                _content.UpdatePositions();
            }
            break;
        case BannerTypes.TimeToFreeGift:
            if(_text != null) {
                _text.text = String.Format(TextManager.GetInstance().GetText("TIME_UNTIL_FREE_GIFT"), FreeGiftManager.instance.GetTimeUntilNextGift());
                _content.UpdatePositions();
            }
            break;
        }
    }
	
	/// <summary>
	/// Must be called every frame with the elapsed seconds. Open and Close have no effect until
	/// this advances _state.
	/// </summary>
	public void Update(float time) {
        if(_blinker != null) {
            switch(_blinkType) {
            case BlinkTypes.OnOff:
                // Counts down QubesMain.time rather than the time argument, toggling visibility
                // every 0.4 s.
                _blinkerProgress -= QubesMain.time;
                if(_blinkerProgress <= 0) {
                    _blinker.isVisible = !_blinker.isVisible;
                    _blinkerProgress = 0.4f;
                }
                break;
            case BlinkTypes.ColorShift:
                // The phase advances 5 rad per second, so one cycle takes about 1.26 s. Color.Lerp
                // clamps its parameter, so the colour stays at the base colour while the sine is
                // negative. The scale swings between 0.95 and 1.05. Only FSprite blinkers are
                // affected.
                _blinkerProgress += time * 5;
                if(_blinker is FSprite) {
                    (_blinker as FSprite).color = Color.Lerp(Defines.TEXT_HIGHSCORE_COLOR, Defines.TEXT_HIGHSCORE_HIGHLIGHT_COLOR, Mathf.Sin(_blinkerProgress));
                    _blinker.scale = 1f + Mathf.Sin(_blinkerProgress) * 0.05f;
                }
                break;
            case BlinkTypes.Bounce:
                _blinkerProgress += time * 5;
                // Bounce scales between 1.4 and 1.6 around an enlarged base size.
                _blinker.scale = 1.5f + Mathf.Sin(_blinkerProgress) * 0.1f;
                break;
            }
        }

        if(_text != null) {
            if(colorShiftText) {
                // Same 5 rad/s pulse as ColorShift, but with a gentler scale swing of 0.975 to
                // 1.025.
                _colorShiftProgress += time * 5;
                _text.color = Color.Lerp(Defines.TEXT_HIGHSCORE_COLOR, Defines.TEXT_HIGHSCORE_HIGHLIGHT_COLOR, Mathf.Sin(_colorShiftProgress));
                _text.scale = 1f + Mathf.Sin(_colorShiftProgress) * 0.025f;
            }
            else {
                _text.color = Defines.TEXT_HIGHSCORE_COLOR;
                _text.scale = 1f;
            }
        }

        switch(_state) {
        case BannerStates.DelayForOpen:
            _progress -= time;
            if(_progress <= 0) {
                _state = BannerStates.Opening;
                _progress = 0;
            }
            break;
        case BannerStates.DelayForClose:
            _progress -= time;
            if(_progress <= 0) {
                _state = BannerStates.Closing;
                _progress = 0;
            }
            break;
        case BannerStates.Opening:
            // Rises at 1.5 per second, so opening takes about 0.67 s. The eased value can
            // overshoot, so the final frame snaps scaleY to exactly 1.
            _progress += time * 1.5f;
            float lerpResultOpen = NMMath.EaseOutBack(_progress);
            scaleY = Mathf.Sin(NMMath.Lerp(0, Mathf.PI / 2f * lerpResultOpen, lerpResultOpen));
            if(_progress >= 1f) {
                scaleY = 1;
                _state = BannerStates.Open;
                if(_bannerType == BannerTypes.Reward || _bannerType == BannerTypes.Error) {
                    // Reward and Error banners close themselves 2 s after they finish opening.
                    Close(false, 2f);
                }
            }
            break;
        case BannerStates.Closing:
            _progress += time * 1.5f;
            // Runs the same curve on 1 - progress, so closing mirrors opening; the final frame
            // snaps to 0.
            float lerpResultClose = NMMath.EaseOutBack(1f - _progress);
            scaleY = Mathf.Sin(NMMath.Lerp(0, Mathf.PI / 2f * lerpResultClose, lerpResultClose));
            if(_progress >= 1f) {
                scaleY = 0;
                _state = BannerStates.Closed;

            }
            break;
        }

        // Eases the Share gap at 3 per second (about 0.33 s) and snaps to the target at the end,
        // which makes the inequality false on later frames.
        if(_bannerType == BannerTypes.Share && _badgeSpace != _badgeSpaceDest) {
            _badgeSpaceProgress += 3 * time;
            _badgeSpace = NMMath.Lerp_ease(_badgeSpaceStart, _badgeSpaceDest, _badgeSpaceProgress, EaseMethods.easeMethodOutBack);
            if(_badgeSpaceProgress >= 1) {
                _badgeSpace = _badgeSpaceDest;
            }
            UpdateElementPositions();
        }

        // Refreshes the countdown every frame, but only while the banner is on stage.
        if(_bannerType == BannerTypes.TimeToFreeGift && stage != null) {
            UpdateContent();
        }

        if(_shine != null) {
            if(_shining) {
                _shineDelay -= time;
                if(_shineDelay <= 0) {
                    // A sweep moves the shine from one screen-width left to one screen-width right
                    // in about 0.67 s at alpha 0.3, then hides it again.
                    _shineProgress += time * 1.5f;
                    _shine.alpha = 0.3f;
                    _shine.x = NMMath.Lerp(-Futile.screen.width, Futile.screen.width, _shineProgress);
                    _shine.y = _banner.y;
                    if(_shineProgress >= 1) {
                        _shine.alpha = 0;
                        _shining = false;
                    }
                }
            }
            else {
                // When idle, a sweep starts on any frame where NMRandom.Int(1000) falls below 4
                // for Unlock and FreeGift banners, or below 1 for the others.
                if(NMRandom.Int(1000) < ((_bannerType == BannerTypes.Unlock || _bannerType == BannerTypes.FreeGift) ? 4 : 1)) {
                    Shine(0);
                }
            }
        }

        if(_coins != null) {
            // Walks backwards, so coins returned to the pool during the loop do not shift the
            // entries still to be visited.
            for(int ii = _coins.objects.Count - 1; ii >= 0; --ii) {
                var coin = _coins.objects[ii];
                float yspeed = coin.ySpeed;
                coin.Update(time);
                // Catches the frame in which a coin's vertical speed turns from positive to
                // non-positive, the top of its arc, and draws it above the content from then on.
                if(yspeed > 0 && coin.ySpeed <= 0) {
                    coin.MoveInFrontOfOtherNode(_content);
                }
                if(coin.obsolete) {
                    RemoveStaticChild(coin);
                    _coins.PutObject(coin);
                }
            }
        }
    }

    /// <summary>
    /// Starts a new ease from the current gap to the value. Only the Share banner animates it, and
    /// the next Open resets it.
    /// </summary>
    public float badgeSpaceDest {
        set {
            _badgeSpaceStart = _badgeSpace;
            _badgeSpaceDest = value;
            _badgeSpaceProgress = 0;
        }
    }

    public BannerTypes bannerType {
        get {return _bannerType;}
    }

    public FLabel text {
        get {return _text;}
    }

    public BannerStates state {
        get {return _state;}
    }
}
