/*
 * Builds a scrollable grid of ball previews, three per row, where tapping an unlocked ball makes
 * it the active ball and a selector sprite marks it. BallView draws one preview: a cube with the
 * ball resting on it, dimmed and locked when the ball is not unlocked, and cycles the ball's color
 * on a timer. DialogBalls also offers a "random" checkbox that toggles and saves a setting.
 * Per-frame Update handles Escape, optional scrolling, pinning of the close button and header, and
 * animation of only the selected view. The scroll position survives between instances in a static
 * field.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// One grid cell, sized from the preview sprite plus one spacing of margin on each side. The cube,
/// ball and lock are static children, so they do not affect the cell size.
/// </summary>
public class BallView : FSpacer
{
	private BallInfo _ballInfo;
	private Ball _ball;
	private FSprite _cube;
	private float _progress;

	public BallView(BallInfo ballInfo) : base(FSpacerType.Horizontal, false)
	{
		this.marginTop = Defines.GUI_SPACING * 1;
		this.marginBottom = Defines.GUI_SPACING * 1;
		this.marginLeft = Defines.GUI_SPACING * 1;
		this.marginRight = Defines.GUI_SPACING * 1;
		this.spacing = Defines.GUI_SPACING;

		this.autoUpdate = false;

		_ballInfo = ballInfo;

		FSprite preview = new FSprite("Ball_Preview");
		preview.alpha = 0.35f;
		this.AddChild(preview);

		// Layout runs before the static children are added, so the cell size comes from the
		// preview sprite alone.
		this.UpdatePositions();

		_cube = new FSprite("Cube_Preview");
		_cube.anchorY = 0;
		_cube.y = -preview.height * 0.5f;
		this.AddStaticChild(_cube);

		_ball = new Ball();
		_ball.Reset(ballInfo);
		// The ball rests on the cube at 45% of the cube's height above the cube's bottom edge.
		_ball.y = _cube.y + _cube.height * 0.45f;
		this.AddStaticChild(_ball);

		if (_ball.y + _ball.height > preview.height * 0.5f)
		{
			// Fraction of the ball's height that fits under the preview's top edge, less 2 units.
			// For example, preview height 100, ball.y 20 and ball height 40 give (50 - 20 - 2) /
			// 40 = 0.7.
			float amount = (preview.height * 0.5f - _ball.y - 2) / _ball.height;
			_ball.WipeBallBottom(amount);
		}

		if (ballInfo.unlocked == false)
		{
			_ball.ballColorMode = BallColorMode.Locked;

			FSprite lock_ = new FSprite("Lock");
			lock_.anchorY = 0;
			lock_.y = _ball.y;
			this.AddStaticChild(lock_);
		}

		// _progress starts at 0, so this first call applies a color immediately instead of waiting
		// a full period.
		this.Update(0f);
	}

	public void Update(float time)
	{
		// _progress is a countdown in seconds. When it runs out, the next color step is applied
		// and the countdown restarts.
		_progress -= time;

		if (_progress <= 0f)
		{
			_ball.ProgressColor();
			_ball.UpdateColor();

			if (_ballInfo.unlocked)
			{
				_cube.color = _ball.GetCubeColor();
			}
			else
			{
				_cube.color = Color.white;
			}

			// Pick mode cycles every 0.1 seconds; every other mode cycles every 0.5 seconds.
			if (_ballInfo.colorModePath == BallColorModes.Pick)
			{
				_progress = 0.1f;
			}
			else
			{
				_progress = 0.5f;
			}
		}
	}

	public BallInfo ballInfo
	{
		get { return _ballInfo; }
	}
}

public class DialogBalls : Dialog, FCapturedTouchableInterface, FSingleTouchableInterface
{
	/// <summary>
	/// Starts at float.MaxValue, so the first opening is clamped to the scroller's upper bound. It
	/// is shared by all instances.
	/// </summary>
	private static float _lastScrollPosition = float.MaxValue;

	private FLabelShadow _header;
	private FSliceSprite _dialog;
	private FSliceSprite _headerBackground;
	private FSprite _headerShadow;
	private FButtonScale _buttonClose;
	private FButton _buttonRandom;
	private FSprite _headerBar;
	private float _maxButtonCloseY;

	/// <summary>
	/// Every created BallView, in creation order. This list is used for tap hit-testing and for
	/// finding the selected view.
	/// </summary>
	private List<BallView> _ballViews = new List<BallView>();
	private FSprite _ballSelector;
	private BallView _selectedBallView;

	private RXScroller _scroller;
	private float _scrollSpeed;
	private float _scrollStartX;
	private float _scrollStartY;
	private float _scrollPreviousY;
	private float _boundsMin;
	private float _boundsMax;

	public DialogBalls() : base("DialogBalls")
	{
		_darkenBackground = true;
		_darkenColor = Defines.DIALOG_DARKEN_COLOR;
		_darkenConsumesClicks = false;

		FSpacer content = new FSpacer(FSpacerType.Vertical, false); // DO NOT CENTER
		content.spacing = Defines.GUI_SPACING * 0;
		content.marginTop = 2 * Defines.GUI_SPACING;
		content.marginBottom = 2 * Defines.GUI_SPACING;
		content.marginLeft = Defines.GUI_SPACING * 2;
		content.marginRight = Defines.GUI_SPACING * 2;
		content.autoUpdate = false;
		this.AddChild(content);

		float lineWidth = Futile.screen.width - Defines.GUI_SPACING * 8;

		_header = Effects.CreateHeader(TextManager.GetInstance().GetText("BALLS"));
		content.AddChild(_header);
		FSprite empty = new FSprite("Empty");
		empty.height = Defines.GUI_SPACING * 4.5f;
		// Blank sprite that separates the header from the rest of the content by four and a half
		// spacings.
		content.AddChild(empty);

		string ballsUnlocked = TextManager.GetInstance().GetText("BALLS_UNLOCKED") + " " + BallData.instance.CountUnlockedBalls() + "/"
			+ BallData.instance.GetBallCount();

		FLabel ballsUnlockedLabel = new FLabel("Font", ballsUnlocked);
		ballsUnlockedLabel.scale = 0.8f;
		ballsUnlockedLabel.color = Defines.TEXT_COLOR;
		Effects.ScaleToFitWidth(ballsUnlockedLabel, lineWidth);
		content.AddChild(ballsUnlockedLabel);

		FSpacer slotRandom = new FSpacer(FSpacerType.Horizontal, false);
		slotRandom.spacing = Defines.GUI_SPACING * 2;
		FLabel randomLabel = new FLabel("Font", TextManager.GetInstance().GetText("RANDOM"));
		randomLabel.scale = 0.8f;
		randomLabel.color = Defines.TEXT_COLOR;
		slotRandom.AddChild(randomLabel);
		_buttonRandom = new FButton("Checkbox_On");
		_buttonRandom.sprite.color = Defines.TEXT_COLOR;
		slotRandom.AddChild(_buttonRandom);
		this.UpdateRandomButton();
		slotRandom.UpdatePositions();
		content.AddChild(slotRandom);


		BallInfo ball1 = null;
		BallInfo ball2 = null;
		BallInfo ball3 = null;
		// Groups balls into rows of three, padding the last row with nulls. For example, 7 balls
		// give rows (0,1,2), (3,4,5) and (6,null,null).
		for (int i = 0; i < BallData.instance.GetBallCount(); i += 3)
		{
			ball1 = BallData.instance.GetBallInfo(i);
			if (i + 1 < BallData.instance.GetBallCount())
			{
				ball2 = BallData.instance.GetBallInfo(i + 1);
			}
			else
			{
				ball2 = null;
			}
			if (i + 2 < BallData.instance.GetBallCount())
			{
				ball3 = BallData.instance.GetBallInfo(i + 2);
			}
			else
			{
				ball3 = null;
			}
			this.AddBallsToSpacer(content, lineWidth, ball1, ball2, ball3);
		}

		FSprite bottomSeparator = new FSprite("Blank");
		bottomSeparator.height = 10;
		bottomSeparator.alpha = 0;
		content.AddChild(bottomSeparator);

		content.UpdatePositions();

		_headerBackground = new FSliceSprite("Dialog", content.width + Defines.GUI_SPACING * 4, _header.height + content.marginTop + Defines.GUI_SPACING * 2, 10, 10, 10, 10);
		_headerBackground.y = content.height * 0.5f - _headerBackground.height * 0.5f;
		this.AddChild(_headerBackground);
		_headerBackground.MoveToBack();

		_headerShadow = new FSprite("Blank");
		_headerShadow.color = Color.black;
		_headerShadow.alpha = 0.1f;
		_headerShadow.width = content.width;
		_headerShadow.height = 8;
		_headerShadow.y = _headerBackground.y - _headerBackground.height * 0.5f - _headerShadow.height * 0.5f;
		this.AddChild(_headerShadow);

		// The content size is cast to int before sizing the dialog background.
		_dialog = new FSliceSprite("Dialog", (int)content.width, (int)content.height, 10, 10, 10, 10);
		this.AddChild(_dialog);
		_dialog.MoveToBack();

		// Include scroller
		if (_dialog.height > Futile.screen.height)
		{
			// Scrolling exists only when the dialog is taller than the screen. The remaining
			// members check _scroller for null instead of assuming it.
			_scroller = new RXScroller(0, Futile.screen.halfHeight - _dialog.height * 0.5f - Defines.GUI_SPACING * 2, -Futile.screen.halfHeight + _dialog.height * 0.5f + Defines.GUI_SPACING * 2);
			float scrollPos = DialogBalls._lastScrollPosition;
			scrollPos = Mathf.Min(scrollPos, _scroller.boundsMax);
			_scroller.SetPos(scrollPos);
		}

		_headerBar = new FSprite("Blank");
		_headerBar.color = Color.black;
		_headerBar.alpha = 0.3f;
		_headerBar.width = Futile.screen.width;
		_headerBar.height = _header.textRect.height + Defines.GUI_SPACING * 2;
		_headerBar.y = _header.y;
		content.AddStaticChild(_headerBar);

		_buttonClose = new FButtonScale("Button_Close", 20);
		_buttonClose.SetColors(Defines.HEADER_TEXT_COLOR, Defines.TEXT_HIGHSCORE_HIGHLIGHT_COLOR);
		_buttonClose.hitRect = _buttonClose.hitRect.CloneWithExpansion(20f);
		_buttonClose.data = "Close";
		_buttonClose.x = _dialog.width * 0.5f - _buttonClose.sprite.width * 0.5f;
		_buttonClose.y = _header.y;
		// Remembers the button's layout height. Update never lets the button or header rise above
		// it.
		_maxButtonCloseY = _buttonClose.y;
		content.AddStaticChild(_buttonClose);

		_header.MoveToFront();

		_ballSelector = new FSprite("Ball_Select");
		// Builds the selector only after all views exist, so it can attach to the view of the
		// currently active ball.
		this.UpdateBallSelector();
	}

	private void AddBallsToSpacer(FSpacer spacer, float lineWidth, BallInfo ball1, BallInfo ball2, BallInfo ball3)
	{
		float ballsWidth = 0;

		FSpacer ballSpacer = new FSpacer(FSpacerType.Horizontal, false);
		ballSpacer.spacing = 0;
		BallView ballView1 = null;
		BallView ballView2 = null;
		BallView ballView3 = null;
		if (ball1 != null)
		{
			ballView1 = new BallView(ball1);
			_ballViews.Add(ballView1);
			ballSpacer.AddChild(ballView1);
			ballsWidth += ballView1.width;
		}
		if (ball2 != null)
		{
			ballView2 = new BallView(ball2);
			_ballViews.Add(ballView2);
			ballSpacer.AddChild(ballView2);
			ballsWidth += ballView2.width;
		}
		if (ball3 != null)
		{
			ballView3 = new BallView(ball3);
			_ballViews.Add(ballView3);
			ballSpacer.AddChild(ballView3);
			ballsWidth += ballView3.width;
		}

		// When a row is wider than the screen minus six spacings, each view is scaled to a third
		// of that width, even in a short last row. For example, an available width of 600 gives
		// 200 per view, so a view 250 wide gets scale 0.8.
		float totalWidth = Futile.screen.width - Defines.GUI_SPACING * 6;
		if (ballsWidth > totalWidth)
		{
			float scaledWidth = totalWidth / 3;
			if (ballView1 != null)
			{
				ballView1.scale = scaledWidth / ballView1.width;
			}
			if (ballView2 != null)
			{
				ballView2.scale = scaledWidth / ballView2.width;
			}
			if (ballView3 != null)
			{
				ballView3.scale = scaledWidth / ballView3.width;
			}
		}

		ballSpacer.UpdatePositions();
		spacer.AddChild(ballSpacer);
	}

	private void AddEmptyRowToSpacer(FSpacer spacer, float lineWidth)
	{
		FSpacer slot = new FSpacer(FSpacerType.Horizontal, false);
		slot.marginTop = Defines.GUI_SPACING * 1;
		slot.marginBottom = Defines.GUI_SPACING * 1;
		slot.spacing = Defines.GUI_SPACING * 2;

		FSprite ball1 = new FSprite("Ball_Preview");
		ball1.color = Color.black;
		ball1.alpha = 0.35f;
		slot.AddChild(ball1);

		FSprite ball2 = new FSprite("Ball_Preview");
		ball2.color = Color.black;
		ball2.alpha = 0.35f;
		slot.AddChild(ball2);

		FSprite ball3 = new FSprite("Ball_Preview");
		ball3.color = Color.black;
		ball3.alpha = 0.35f;
		slot.AddChild(ball3);

		slot.UpdatePositions();
		spacer.AddChild(slot);
	}

	// CALLBACKS
	public override void Show(DialogAnimations animation)
	{
		base.Show(animation);
	}

	public override void HandleAddedToStage()
	{
		// Touch and updates are always registered here. Update must run even without a scroller,
		// for Escape, header pinning and the selector animation.
		this.EnableSingleTouch();
		this.ListenForUpdate(Update);

		_buttonClose.SignalRelease += HandleButtonRelease;
		_buttonRandom.SignalRelease += HandleButtonRelease;

		base.HandleAddedToStage();
	}

	void HandleButtonRelease(FButton button)
	{
		if (button == _buttonClose)
		{
			Hide(DialogAnimations.GrowShrinkAlpha);
			_lastPressedButtonData = button.data;
			if (_scroller != null)
			{
				// The position is saved only when a scroller exists; otherwise the previous stored
				// value stays.
				DialogBalls._lastScrollPosition = _scroller.GetPos();
			}
			this.DisableSingleTouch();
			this.RemoveListenForUpdate();
			// Both handlers are detached so releases during the hide animation are ignored.
			_buttonClose.SignalRelease -= HandleButtonRelease;
			_buttonRandom.SignalRelease -= HandleButtonRelease;
		}
		else if (button == _buttonRandom)
		{
			// Flips the setting and saves it at once, then refreshes the checkbox sprite to match.
			Settings.instance.randomizeBall = !Settings.instance.randomizeBall;
			Settings.instance.Save();

			this.UpdateRandomButton();

			SoundPlayer.instance.PlaySound("Button");
		}
	}

	public void UpdateBallSelector()
	{
		// Detaches the selector from whichever view held it. If no view matches the active ball,
		// it stays detached and _selectedBallView keeps its previous value.
		_ballSelector.RemoveFromContainer();
		foreach (BallView ball in _ballViews)
		{
			if (ball.ballInfo.ballId.Equals(BallData.instance.GetActiveBall()))
			{
				ball.AddStaticChild(_ballSelector);
				_selectedBallView = ball;
				break;
			}
		}
	}

	private void UpdateRandomButton()
	{
		if (Settings.instance.randomizeBall)
		{
			// The checkbox sprite swaps its atlas element rather than creating a new sprite.
			_buttonRandom.sprite.element = Futile.atlasManager.GetElementWithName("Checkbox_On");
		}
		else
		{
			_buttonRandom.sprite.element = Futile.atlasManager.GetElementWithName("Checkbox_Off");
		}
	}

	public void Update()
	{
		// Escape behaves as the close button.
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			// Escape runs the full close path, including saving the scroll position and detaching
			// handlers.
			this.HandleButtonRelease(_buttonClose);
		}

		if (_scroller != null)
		{
			_scroller.Update();

			this.x = 0;
			this.y = -_scroller.GetPos();
		}

		// The -this.y term cancels the dialog offset, keeping the button at a fixed screen height
		// below the top. The Min stops it from rising above its layout position.
		_buttonClose.y = -this.y + Futile.screen.halfHeight - _buttonClose.sprite.height * 0.5f - Defines.GUI_SPACING * 4;
		_buttonClose.y = Mathf.Min(_buttonClose.y, _maxButtonCloseY);

		_header.y = _buttonClose.y;
		_headerBar.y = _buttonClose.y;
		// The bar fades in over the first 50 units of pinning. For example, 25 units gives an
		// alpha of 0.175.
		_headerBar.alpha = NMMath.Lerp(0f, 0.35f, Mathf.Clamp01((_maxButtonCloseY - _buttonClose.y) / 50f));

		if (_selectedBallView != null)
		{
			// Only the selected view is animated; every other view keeps the color applied in its
			// constructor.
			_selectedBallView.Update(QubesMain.time);
		}
	}

	public bool HandleSingleTouchBegan(FTouch touch)
	{
		if (_scroller != null)
		{
			_scroller.BeginDrag(touch.position.y);
		}

		// Remembers where the touch started, so the ended handler can tell a tap from a drag.
		_scrollStartY = touch.position.y;

		return true;
	}

	public void HandleSingleTouchMoved(FTouch touch)
	{
		if (_scroller != null)
		{
			_scroller.UpdateDrag(touch.position.y);
		}
	}

	public void HandleSingleTouchEnded(FTouch touch)
	{
		Vector2 pos = touch.position;
		if (_scroller != null)
		{
			_scroller.EndDrag(touch.position.y);
		}

		// A touch counts as a tap only if it moved less than 10 units vertically. Longer moves are
		// treated as scrolling and select nothing.
		if (Mathf.Abs(_scrollStartY - touch.position.y) < 10f)
		{
			foreach (BallView ball in _ballViews)
			{
				if (ball.ballInfo.unlocked)
				{
					// Hit-tests the touch against the view's centered box in the view's local
					// coordinates, so scrolling and any row scaling are already accounted for.
					// Locked balls are skipped.
					if (ball.GlobalToLocal(pos).x > -ball.width * 0.5f)
					{
						if (ball.GlobalToLocal(pos).x < ball.width * 0.5f)
						{
							if (ball.GlobalToLocal(pos).y > -ball.height * 0.5f)
							{
								if (ball.GlobalToLocal(pos).y < ball.height * 0.5f)
								{
									// Ball selected!
									Settings.instance.activeBall = ball.ballInfo.ballId;
									Settings.instance.Save();
									// Re-attaches the selector through UpdateBallSelector, which
									// looks up the active ball via BallData.
									this.UpdateBallSelector();

									break;
								}
							}
						}
					}
				}
			}
		}
	}

	public void HandleSingleTouchCanceled(FTouch touch)
	{
		// A canceled touch runs the same code as a release, including the tap check.
		this.HandleSingleTouchEnded(touch);
	}
}
