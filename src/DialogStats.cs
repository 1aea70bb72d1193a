/*
 * Builds a statistics dialog that is filled in once, in the constructor, with a row of four
 * medals, a recent-scores graph and label/value rows for completion and score totals. Only the
 * close, info and optional share buttons respond to input. Their handlers are attached and
 * detached together through StartListening and StopListening. StopListening also mutes this dialog
 * while the achievements dialog it opens is on screen. Sharing runs across frames: a share fades
 * the info and close buttons out, and HandleUpdate drives SocialManager each frame until its state
 * returns to None, then fades them back in.
 */
using UnityEngine;

public class DialogStats : Dialog {
	private FSliceSprite _dialog;
	private FSliceSprite _headerBackground;
	private FSprite _headerShadow;
	private FButtonScale _buttonClose;
	private FButtonScale _buttonShare;
	private FButtonScale _buttonInfo;
	private bool _sharing;
	private FLabel _labelRankGlobal;
	private FLabel _labelRankFriends;
	private bool _rankUpdateNeeded;
	private float _rankUpdateTimer;

	public DialogStats() : base("DialogStats") {
		_darkenBackground = true;
		_darkenColor = Defines.DIALOG_DARKEN_COLOR;

		FSpacer spacer = new FSpacer(FSpacerType.Vertical, false);
		spacer.spacing = Defines.GUI_SPACING;
		spacer.marginTop = Defines.GUI_SPACING * 2.0f;
		spacer.marginBottom = Defines.GUI_SPACING * 3.0f;
		spacer.marginLeft = Defines.GUI_SPACING * 4.0f;
		spacer.marginRight = Defines.GUI_SPACING * 4.0f;
		AddChild(spacer);

		// This width is narrower than the one the settings dialog uses. It bounds the medal row,
		// the graph and every stat row below.
		float spacerWidth = Futile.screen.width - Defines.GUI_SPACING * 16.0f;

		// header
		FLabelShadow header = Effects.CreateHeader(TextManager.GetInstance().GetText("STATS"));
		spacer.AddChild(header);

		FSprite headerSpace = new FSprite("Empty");
		headerSpace.height = Defines.GUI_SPACING * 1.5f;
		spacer.AddChild(headerSpace);

		// medals
		FSpacer topSpacer = new FSpacer(FSpacerType.Horizontal, false);
		topSpacer.spacing = Defines.GUI_SPACING;
		// Automatic layout is off, so the single UpdatePositions call after the loop places all
		// four medals at once.
		topSpacer.autoUpdate = false;

		bool addedBanner = false;
		for (int i = 0; i < 4; i++) {
			// For each of the four medal indices, the rank state comes from Stats, a banner is
			// shown only when at least one medal was collected, and the medal sparkles once the
			// count reaches Medal.rankStatesValues[1].
			int rankState = Stats.instance.DetermineRankState(i);
			Medal medal = new Medal(i, rankState);
			int collected = Stats.instance.medalsCollected[i];
			if (collected > 0) {
				medal.AddBanner(collected, rankState);
				addedBanner = true;
			}
			if (collected >= Medal.rankStatesValues[1]) {
				medal.Sparkle();
			}
			topSpacer.AddChild(medal);
		}

		topSpacer.UpdatePositions();

		Effects.ScaleToFitWidth(topSpacer, spacerWidth);
		spacer.AddChild(topSpacer);

		if (addedBanner) {
			FSprite topSpacerExtender = new FSprite("Blank");
			topSpacerExtender.alpha = 0.0f;
			// An invisible filler half as tall as the Medal_Banner atlas element. It is added only
			// when some medal has a banner, so a dialog without banners does not get the extra
			// gap.
			topSpacerExtender.height = Futile.atlasManager.GetElementWithName("Medal_Banner").sourceRect.height * 0.5f;
			spacer.AddChild(topSpacerExtender);
		}

		FSpacer middleSpacer = new FSpacer(FSpacerType.Vertical, false);
		middleSpacer.marginTop = Defines.GUI_SPACING;
		middleSpacer.marginBottom = Defines.GUI_SPACING;

		// recent scores
		FLabel labelLast20 = new FLabel("Font", TextManager.GetInstance().GetText("STATS_RECENT_SCORES"));
		labelLast20.color = Defines.TEXT_COLOR;
		middleSpacer.AddChild(labelLast20);

		ScoresGraph graph = new ScoresGraph(spacerWidth, 75.0f);
		middleSpacer.AddChild(graph);

		middleSpacer.UpdatePositions();
		spacer.AddChild(middleSpacer);

		FSpacer bottomSpacer = new FSpacer(FSpacerType.Vertical, false);

		// game completion
		_buttonInfo = new FButtonScale("Button_Info", 20.0f);
		_buttonInfo.SetColors(Defines.TEXT_COLOR, Defines.TEXT_HIGHSCORE_HIGHLIGHT_COLOR);

		// "N1" prints the completion with one decimal place and the culture's group separator. The
		// info button is handed in so it is placed right after the label text.
		AddLineToSpacer(bottomSpacer, TextManager.GetInstance().GetText("STATS_GAME_COMPLETION"),
			LocalAchievements.instance.CalcCompletion().ToString("N1") + "%", spacerWidth, _buttonInfo);

		// best score
		AddLineToSpacer(bottomSpacer, TextManager.GetInstance().GetText("STATS_BEST_SCORE"),
			Stats.instance.scoreRecord.ToString("#,##0"), spacerWidth);

		// daily best
		AddLineToSpacer(bottomSpacer, TextManager.GetInstance().GetText("STATS_TODAYS_BEST"),
			Stats.instance.scoreDailyRecord.ToString("#,##0"), spacerWidth, null);

		// session best
		AddLineToSpacer(bottomSpacer, TextManager.GetInstance().GetText("STATS_SESSION_BEST"),
			Stats.instance.scoreSessionRecord.ToString("#,##0"), spacerWidth, null);

		// average score
		AddLineToSpacer(bottomSpacer, TextManager.GetInstance().GetText("STATS_AVERAGE_SCORE"),
			((int)Stats.instance.scoreAverage).ToString("#,##0"), spacerWidth, null);

		// total score
		AddLineToSpacer(bottomSpacer, TextManager.GetInstance().GetText("STATS_TOTAL_SCORE"),
			Stats.instance.scoreTotal.ToString("#,##0"), spacerWidth, null);

		// games played
		AddLineToSpacer(bottomSpacer, TextManager.GetInstance().GetText("STATS_GAMES_PLAYED"),
			Stats.instance.gamesPlayed.ToString("#,##0"), spacerWidth, null);

		bottomSpacer.UpdatePositions();
		spacer.AddChild(bottomSpacer);

		// share button
		if (SocialManager.instance.areSocialFeaturesAvailable) {
			_buttonShare = Effects.CreateBigButton("Button_Red", TextManager.GetInstance().GetText("SHARE"), null);
			spacer.AddChild(_buttonShare);
		}

		spacer.UpdatePositions();

		// header background
		_headerBackground = new FSliceSprite("Dialog", spacer.width + Defines.GUI_SPACING * 4.0f, header.height + spacer.marginTop + Defines.GUI_SPACING, 10, 10, 10, 10);
		_headerBackground.y = spacer.height * 0.5f - _headerBackground.height * 0.5f;
		AddChild(_headerBackground);
		_headerBackground.MoveToBack();

		// header shadow
		_headerShadow = new FSprite("Blank");
		_headerShadow.color = Color.black;
		_headerShadow.alpha = 0.1f;
		_headerShadow.width = spacer.width;
		_headerShadow.height = 8.0f;
		_headerShadow.y = _headerBackground.y - _headerBackground.height * 0.5f - _headerShadow.height * 0.5f;
		AddChild(_headerShadow);

		// dialog
		_dialog = new FSliceSprite("Dialog", spacer.width, spacer.height, 10, 10, 10, 10);
		AddChild(_dialog);
		_dialog.MoveToBack();

		// handle height
		FitToScreenHeight(spacer.height);

		// close button
		_buttonClose = new FButtonScale("Button_Close", 20.0f);
		_buttonClose.SetColors(Defines.HEADER_TEXT_COLOR, Defines.TEXT_HIGHSCORE_HIGHLIGHT_COLOR);
		_buttonClose.hitRect = _buttonClose.hitRect.CloneWithExpansion(20.0f);
		_buttonClose.data = "Close";
		_buttonClose.x = _dialog.width * 0.5f - _buttonClose.sprite.width * 0.5f;
		_buttonClose.y = _dialog.height * 0.5f - _buttonClose.sprite.height * 0.75f;
		spacer.AddStaticChild(_buttonClose);
	}

	public override void HandleAddedToStage() {
		StartListening();
		base.HandleAddedToStage();
	}

	public override void HandleRemovedFromStage() {
		StopListening();
		base.HandleRemovedFromStage();
	}

	private void StartListening() {
		if (_buttonShare != null) {
			_buttonShare.SignalRelease += HandleButtonRelease;
		}
		_buttonClose.SignalRelease += HandleButtonRelease;
		_buttonInfo.SignalRelease += HandleButtonRelease;
	}

	private void StopListening() {
		if (_buttonShare != null) {
			_buttonShare.SignalRelease -= HandleButtonRelease;
		}
		_buttonClose.SignalRelease -= HandleButtonRelease;
		_buttonInfo.SignalRelease -= HandleButtonRelease;
	}

	/// <summary>
	/// Adds one row with the label on the left and the value on the right, then returns the value
	/// label. Both layout branches turn off auto-update and set the row's width and height by hand,
	/// so the outer spacer sees a size of exactly lineWidth.
	/// </summary>
	private FLabel AddLineToSpacer(FSpacer spacer, string left, string right, float lineWidth, FButtonScale button = null) {
		FLabel labelLeft = new FLabel("Font", left);
		labelLeft.color = Defines.TEXT_COLOR;
		labelLeft.anchorX = 0;

		FLabel labelRight = new FLabel("Font", right);
		labelRight.color = Defines.TEXT_COLOR;
		labelRight.anchorX = 1;

		FSpacer lineSpacer = new FSpacer(FSpacerType.Vertical, false);
		// When the two texts together are too wide, they are stacked instead: the label goes above
		// centre and the value below, and each is shrunk to fit. For example, with lineWidth 500,
		// texts 320 and 220 wide give 540 > 500, so the row is stacked.
		if (labelLeft.textRect.width + labelRight.textRect.width > lineWidth) {
			lineSpacer.autoUpdate = false;

			Effects.ScaleToFitWidth(labelLeft, lineWidth);
			labelLeft.x = -lineWidth * 0.5f;
			labelLeft.y = labelLeft.textRect.height * 0.5f;
			lineSpacer.AddChild(labelLeft);

			Effects.ScaleToFitWidth(labelRight, lineWidth);
			labelRight.x = lineWidth * 0.5f;
			labelRight.y = -labelRight.textRect.height * 0.5f;
			lineSpacer.AddChild(labelRight);

			lineSpacer.width = lineWidth;
			lineSpacer.height = labelLeft.textRect.height + labelRight.textRect.height;
			spacer.AddChild(lineSpacer);
		} else {
			// Replaces the vertical spacer made above with a horizontal one. With anchors 0 and 1,
			// the label's left edge sits at -lineWidth/2 and the value's right edge at
			// +lineWidth/2.
			lineSpacer = new FSpacer(FSpacerType.Horizontal, false);
			lineSpacer.autoUpdate = false;
			labelLeft.x = -lineWidth * 0.5f;
			lineSpacer.AddChild(labelLeft);
			labelRight.x = lineWidth * 0.5f;
			lineSpacer.AddChild(labelRight);
			lineSpacer.width = lineWidth;
			lineSpacer.height = labelLeft.textRect.height;
			spacer.AddChild(lineSpacer);
		}

		if (button != null) {
			// Puts the button just to the right of the label text, using the scaled text width.
			button.x = labelLeft.x + labelLeft.textRect.width * labelLeft.scaleX + button.sprite.width * 0.5f;
			button.y = labelLeft.y;
			lineSpacer.AddStaticChild(button);
		}

		return labelRight;
	}

	private void StartSharing() {
		string text = TextManager.GetInstance().GetText("SHARE_TEXT_STATS");

		_sharing = true;
		// Both buttons fade out over 0.2 seconds while a share that takes a new screenshot is in
		// progress. HandleUpdate fades them back once SocialManager reports the state None.
		Go.to(_buttonInfo, 0.2f, new TweenConfig().floatProp("alpha", 0.0f, false));
		Go.to(_buttonClose, 0.2f, new TweenConfig().floatProp("alpha", 0.0f, false));
		Stats.instance.skipNextSessionReset = true;
		SocialManager.instance.Share(text, "qubes_stats.png", SocialManagerMode.Make_New_Screenshot);
	}

	private void HandleButtonRelease(FButton button) {
		if (button == _buttonClose) {
			Hide(DialogAnimations.GrowShrinkAlpha);
			_lastPressedButtonData = button.data;
			if (_buttonClose != null) {
				_buttonClose.SignalRelease -= HandleButtonRelease;
			}
		} else if (button == _buttonInfo) {
			// Detaches this dialog's handlers while the achievements dialog is open. Its
			// DialogClosed callback reattaches them and removes the child, so the two calls always
			// come in pairs.
			StopListening();
			Dialog dialogAchievements = new DialogAchievements();
			dialogAchievements.Show(DialogAnimations.GrowShrinkAlpha);
			dialogAchievements.DialogClosed += (dialog) => { StartListening(); dialog.RemoveFromContainer(); };
			AddChild(dialogAchievements);
		} else if (button == _buttonShare) {
			// When the player is not logged in, this handler only calls LogIn. It does not start
			// sharing afterwards, so sharing needs another press of the share button.
			if (SocialManager.instance.IsLoggedIn()) {
				StartSharing();
			} else {
				SocialManager.instance.LogIn();
			}
		}
	}

	public override void HandleUpdate() {
		if (_sharing) {
			// SocialManager is advanced here with QubesMain.time, but only while a share started
			// by this dialog is running.
			SocialManager.instance.Update(QubesMain.time);
			if (SocialManager.instance.state == SocialManagerState.None) {
				_sharing = false;
				Go.to(_buttonInfo, 0.2f, new TweenConfig().floatProp("alpha", 1.0f, false));
				Go.to(_buttonClose, 0.2f, new TweenConfig().floatProp("alpha", 1.0f, false));
			}
		}
		if (_rankUpdateNeeded) {
			_rankUpdateTimer -= QubesMain.time;
			if (_rankUpdateTimer <= 0) {
				_rankUpdateTimer = 0.25f;
			}
		}
		base.HandleUpdate();
	}
}
