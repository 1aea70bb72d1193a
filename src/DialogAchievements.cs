/*
 * Shows the achievements as a vertical list: a header, a completion line, then one AchievementView
 * per achievement in a fixed order. Header and dialog backgrounds are sized from the laid-out
 * content. A scroller is created only when the dialog is taller than the screen. In that case
 * touches drag it, and a per-frame Update moves the whole dialog and keeps the close button and
 * header pinned near the top of the screen. On close the scroll position is stored in a static
 * field, so a later instance reopens at the same place.
 */
using System.Linq;
using UnityEngine;

public class DialogAchievements : Dialog, FCapturedTouchableInterface, FSingleTouchableInterface
{
	/// <summary>
	/// Starts at float.MaxValue, so the first opening is clamped to the scroller's upper bound.
	/// Because it is static, it is shared by every instance of this dialog.
	/// </summary>
	private static float _lastScrollPositionAchievements = float.MaxValue;

	private FLabelShadow _header;
	private FSliceSprite _dialog;
	private FSliceSprite _headerBackground;
	private FSprite _headerShadow;
	private FButtonScale _buttonClose;
	private FSprite _headerBar;
	private float _maxButtonCloseY;

	private RXScroller _scroller;
	private float _scrollSpeed;
	private float _scrollStartX;
	private float _scrollStartY;
	private float _scrollPreviousY;
	private float _boundsMin;
	private float _boundsMax;

	public DialogAchievements() : base("DialogAchievements")
	{
		_darkenBackground = true;
		_darkenColor = Defines.DIALOG_DARKEN_COLOR;
		_darkenConsumesClicks = false;

		FSpacer content = new FSpacer(FSpacerType.Vertical, false); // DO NOT CENTER
		content.spacing = Defines.GUI_SPACING;
		content.marginTop = 2 * Defines.GUI_SPACING;
		content.marginBottom = 0 * Defines.GUI_SPACING;
		content.marginLeft = Defines.GUI_SPACING * 2;
		content.marginRight = Defines.GUI_SPACING * 2;
		this.AddChild(content);

		float lineWidth = Futile.screen.width - Defines.GUI_SPACING * 8;

		_header = Effects.CreateHeader(TextManager.GetInstance().GetText("ACHIEVEMENTS"));
		content.AddChild(_header);
		FSprite empty = new FSprite("Empty");
		// Blank sprite that reserves the header's height plus the top margin and one and a half
		// spacings, so the first rows start below the header area.
		empty.height = _header.height + content.marginTop + Defines.GUI_SPACING * 1.5f;
		content.AddChild(empty);

		string completion = string.Format(TextManager.GetInstance().GetText("STATS_TRAY_GAME_COMPLETION"), LocalAchievements.instance.CalcCompletion().ToString("N1"));

		FLabel achievementsCompleted = new FLabel("Font", completion);
		achievementsCompleted.color = Defines.TEXT_COLOR;
		Effects.ScaleToFitWidth(achievementsCompleted, lineWidth);
		content.AddChild(achievementsCompleted);

		// Rows appear in exactly this call order. Each row reads its state from LocalAchievements
		// when it is created, so the list reflects progress at the moment the dialog is built.
		this.AddAchievementToSpacer(content, lineWidth, Achievements.Good_Start, false);
		this.AddAchievementToSpacer(content, lineWidth, Achievements.Bronze_Start, false);
		this.AddAchievementToSpacer(content, lineWidth, Achievements.Bronze_100, false);
		this.AddAchievementToSpacer(content, lineWidth, Achievements.Silver_Start, false);
		this.AddAchievementToSpacer(content, lineWidth, Achievements.Silver_100, false);
		this.AddAchievementToSpacer(content, lineWidth, Achievements.Gold_Start, false);
		this.AddAchievementToSpacer(content, lineWidth, Achievements.Gold_100, false);
		this.AddAchievementToSpacer(content, lineWidth, Achievements.Diamond_Start, false);
		this.AddAchievementToSpacer(content, lineWidth, Achievements.Diamond_100, false);
		this.AddAchievementToSpacer(content, lineWidth, Achievements.Pro, false);
		this.AddAchievementToSpacer(content, lineWidth, Achievements.Master, false);
		this.AddAchievementToSpacer(content, lineWidth, Achievements.Kaching, false);
		this.AddAchievementToSpacer(content, lineWidth, Achievements.One_K, false);
		this.AddAchievementToSpacer(content, lineWidth, Achievements.Gap_Hop, false);
		this.AddAchievementToSpacer(content, lineWidth, Achievements.Mind_The_Gap, false);
		this.AddAchievementToSpacer(content, lineWidth, Achievements.Gaptastic, false);
		this.AddAchievementToSpacer(content, lineWidth, Achievements.Gift, false);
		this.AddAchievementToSpacer(content, lineWidth, Achievements.Balls, false);
		this.AddAchievementToSpacer(content, lineWidth, Achievements.Baller, false);
		this.AddAchievementToSpacer(content, lineWidth, Achievements.Perfect_Run, false);
		this.AddAchievementToSpacer(content, lineWidth, Achievements.Million, false);

		content.UpdatePositions();

		_headerBackground = new FSliceSprite("Dialog", content.width + Defines.GUI_SPACING * 4, _header.height + content.marginTop + Defines.GUI_SPACING * 2, 10, 10, 10, 10);
		// Aligns the top edge of the header background with the top of the content:
		// content.height/2 minus half its own height.
		_headerBackground.y = content.height * 0.5f - _headerBackground.height * 0.5f;
		this.AddChild(_headerBackground);
		_headerBackground.MoveToBack();

		_headerShadow = new FSprite("Blank");
		_headerShadow.color = Color.black;
		_headerShadow.alpha = 0.1f;
		_headerShadow.width = content.width;
		_headerShadow.height = 8;
		// Places the thin shadow strip directly under the bottom edge of the header background.
		_headerShadow.y = _headerBackground.y - _headerBackground.height * 0.5f - _headerShadow.height * 0.5f;
		this.AddChild(_headerShadow);

		_dialog = new FSliceSprite("Dialog", content.width, content.height, 10, 10, 10, 10);
		this.AddChild(_dialog);
		_dialog.MoveToBack();

		// Include scroller
		if (_dialog.height > Futile.screen.height)
		{
			// Traced with halfHeight 480, dialog height 2000 and spacing 10, the last two
			// arguments are -540 and 540. A position of 540 gives this.y = -540 in Update, which
			// puts the dialog's top at -540 + 1000 = 460, two spacings below the screen top.
			_scroller = new RXScroller(0, Futile.screen.halfHeight - _dialog.height * 0.5f - Defines.GUI_SPACING * 2, -Futile.screen.halfHeight + _dialog.height * 0.5f + Defines.GUI_SPACING * 2);
			float scrollPos = DialogAchievements._lastScrollPositionAchievements;
			// Clamping turns the initial MaxValue, or any position stored from a taller list, into
			// a valid position for this scroller.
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
	}

	private void AddAchievementToSpacer(FSpacer spacer, float lineWidth, Achievements achievementId, bool hidden = false)
	{
		LocalAchievement achievement = LocalAchievements.instance.GetAchievement(achievementId);
		AchievementView view = new AchievementView(achievement, lineWidth, hidden);
		spacer.AddChild(view);
	}

	// CALLBACKS
	public override void Show(DialogAnimations animation)
	{
		base.Show(animation);
	}

	public override void HandleAddedToStage()
	{
		// Touch and per-frame updates are registered only when a scroller exists. Update and the
		// touch handlers depend on this, since they use _scroller without a null check.
		if (_scroller != null)
		{
			this.EnableSingleTouch();
			this.ListenForUpdate(Update);
		}

		_buttonClose.SignalRelease += HandleButtonRelease;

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
				// The position is saved before touch and updates are detached, so reopening
				// restores it.
				DialogAchievements._lastScrollPositionAchievements = _scroller.GetPos();
				this.DisableSingleTouch();
				this.RemoveListenForUpdate();
			}
			// The handler is detached so a second release during the hide animation is ignored.
			_buttonClose.SignalRelease -= HandleButtonRelease;
		}
	}

	public void Update()
	{
		_scroller.Update();

		this.x = 0;
		// Moves the dialog opposite to the scroll position.
		this.y = -_scroller.GetPos();

		// The -this.y term cancels the dialog offset, keeping the button at a fixed screen height:
		// half its height plus four spacings below the top. The Min below lets it stick there only
		// once the list has scrolled past its layout position.
		_buttonClose.y = -this.y + Futile.screen.halfHeight - _buttonClose.sprite.height * 0.5f - Defines.GUI_SPACING * 4;
		_buttonClose.y = Mathf.Min(_buttonClose.y, _maxButtonCloseY);

		_header.y = _buttonClose.y;
		_headerBar.y = _buttonClose.y;
		// The header bar fades in over the first 50 units the button sits below its layout height.
		// For example, 25 units gives Clamp01(0.5) and an alpha of 0.175.
		_headerBar.alpha = NMMath.Lerp(0f, 0.35f, Mathf.Clamp01((_maxButtonCloseY - _buttonClose.y) / 50f));
	}

	public bool HandleSingleTouchBegan(FTouch touch)
	{
		_scroller.BeginDrag(touch.position.y);

		// Returning true claims the touch, so the moved, ended and canceled callbacks follow for
		// it.
		return true;
	}

	public void HandleSingleTouchMoved(FTouch touch)
	{
		_scroller.UpdateDrag(touch.position.y);
	}

	public void HandleSingleTouchEnded(FTouch touch)
	{
		_scroller.EndDrag(touch.position.y);
	}

	public void HandleSingleTouchCanceled(FTouch touch)
	{
		// A canceled touch ends the drag the same way a release does.
		this.HandleSingleTouchEnded(touch);
	}
}
