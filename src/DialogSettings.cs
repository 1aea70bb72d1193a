/*
 * Builds the settings menu as one vertical layout: a sound-effects checkbox, a graphics quality
 * selector with two levels, and a stack of buttons that open the stats, leaderboards, achievements
 * and credits screens. The header and body backgrounds are then sized from the finished layout.
 * Button handlers are attached when the dialog enters the stage and detached when it leaves. One
 * shared release handler works out which button fired. Each toggle writes to Settings.instance,
 * saves at once and then refreshes its widget, so the display follows the stored value.
 */
using UnityEngine;

public class DialogSettings : Dialog {
	private FSliceSprite _dialog;
	private FSliceSprite _headerBackground;
	private FSprite _headerShadow;
	private FButtonScale _buttonClose;
	private FButton _buttonSoundFx;
	private FButton _buttonReminders;
	private FButtonScale _buttonLeaderboards;
	private FButtonScale _buttonAchievements;
	private FButtonScale _buttonReplays;
	private FButtonScale _buttonStats;
	private FButtonScale _buttonReset;
	private FButtonScale _buttonCredits;
	private FSpacer _qualitySpacer;
	private FButtonScale _buttonPrevQuality;
	private FLabel _labelQuality;
	private FButtonScale _buttonNextQuality;

	public DialogSettings() : base("DialogSettings") {
		_darkenBackground = true;
		_darkenColor = Defines.DIALOG_DARKEN_COLOR;

		// The left and right margins of four spacings each add up to the eight spacings subtracted
		// when spacerWidth is computed below, so content sized to spacerWidth fits inside the
		// margins.
		FSpacer spacer = new FSpacer(FSpacerType.Vertical, false);
		spacer.spacing = Defines.GUI_SPACING;
		spacer.marginTop = Defines.GUI_SPACING * 2.0f;
		spacer.marginBottom = Defines.GUI_SPACING * 3.0f;
		spacer.marginLeft = Defines.GUI_SPACING * 4.0f;
		spacer.marginRight = Defines.GUI_SPACING * 4.0f;
		AddChild(spacer);

		// header
		FLabelShadow header = Effects.CreateHeader(TextManager.GetInstance().GetText("MENU"));
		spacer.AddChild(header);

		FSprite headerSpace = new FSprite("Empty");
		headerSpace.height = Defines.GUI_SPACING * 1.5f;
		spacer.AddChild(headerSpace);

		// sound fxs
		FSpacer soundFxSpacer = new FSpacer(FSpacerType.Horizontal, false);
		soundFxSpacer.spacing = Defines.GUI_SPACING * 2.0f;
		FLabel labelSoundFx = new FLabel("Font", TextManager.GetInstance().GetText("SOUND_FXS"));
		labelSoundFx.scale = 0.8f;
		labelSoundFx.color = Defines.TEXT_COLOR;
		soundFxSpacer.AddChild(labelSoundFx);
		_buttonSoundFx = new FButton("Checkbox_On");
		_buttonSoundFx.sprite.color = Defines.TEXT_COLOR;
		soundFxSpacer.AddChild(_buttonSoundFx);
		// Runs before the row is laid out, so the checkbox shows the saved state and the saved
		// volume is applied as soon as the dialog is built, not only after the first tap.
		UpdateSoundFxButton();
		soundFxSpacer.UpdatePositions();
		spacer.AddChild(soundFxSpacer);

		// gfx
		float spacerWidth = Futile.screen.width - Defines.GUI_SPACING * 8.0f;
		FSprite lineSprite = new FSprite("Blank");
		lineSprite.width = spacerWidth * 0.75f;
		lineSprite.height = 2.0f;
		lineSprite.alpha = 0.3f;
		spacer.AddChild(lineSprite);

		FLabel gfxQualityLabel = new FLabel("Font", TextManager.GetInstance().GetText("GFX_QUALITY"));
		gfxQualityLabel.scale = 0.8f;
		gfxQualityLabel.color = Defines.TEXT_COLOR;
		// Shrinks the label only when its text is wider than the content area, so long
		// translations stay inside the dialog.
		Effects.ScaleToFitWidth(gfxQualityLabel, spacerWidth);
		spacer.AddChild(gfxQualityLabel);

		_qualitySpacer = new FSpacer(FSpacerType.Horizontal, false);
		_qualitySpacer.spacing = Defines.GUI_SPACING;
		_buttonPrevQuality = new FButtonScale("Button_Prev", 0);
		_qualitySpacer.AddChild(_buttonPrevQuality);
		// Starts empty; UpdateQuality below fills in the text and lays the row out again, because
		// the label's width changes with the text.
		_labelQuality = new FLabel("Font", string.Empty);
		_labelQuality.color = Defines.TEXT_COLOR;
		_qualitySpacer.AddChild(_labelQuality);
		_buttonNextQuality = new FButtonScale("Button_Next", 0);
		_qualitySpacer.AddChild(_buttonNextQuality);
		_qualitySpacer.UpdatePositions();
		spacer.AddChild(_qualitySpacer);
		UpdateQuality();

		// lower quality spacer
		lineSprite = new FSprite("Blank");
		lineSprite.width = spacerWidth * 0.75f;
		lineSprite.height = 2.0f;
		lineSprite.alpha = 0.3f;
		spacer.AddChild(lineSprite);

		// buttons
		float maxButtonWidth = 0.0f;
		FSpacer buttonsSpacer = new FSpacer(FSpacerType.Vertical, false);
		buttonsSpacer.marginTop = Defines.GUI_SPACING;
		buttonsSpacer.spacing = Defines.GUI_SPACING * 2.0f;
		spacer.AddChild(buttonsSpacer);
		_buttonStats = Effects.CreateBigButton("Button_Orange_0", TextManager.GetInstance().GetText("STATS"), null);
		maxButtonWidth = Mathf.Max(maxButtonWidth, _buttonStats.sprite.width);
		buttonsSpacer.AddChild(_buttonStats);
		_buttonLeaderboards = Effects.CreateBigButton("Button_Orange_1", TextManager.GetInstance().GetText("LEADERBOARDS"), null);
		maxButtonWidth = Mathf.Max(maxButtonWidth, _buttonLeaderboards.sprite.width);
		buttonsSpacer.AddChild(_buttonLeaderboards);
		_buttonAchievements = Effects.CreateBigButton("Button_Orange_2", TextManager.GetInstance().GetText("ACHIEVEMENTS"), null);
		maxButtonWidth = Mathf.Max(maxButtonWidth, _buttonAchievements.sprite.width);
		buttonsSpacer.AddChild(_buttonAchievements);
		_buttonCredits = Effects.CreateBigButton("Button_Orange_3", TextManager.GetInstance().GetText("CREDITS"), null);
		maxButtonWidth = Mathf.Max(maxButtonWidth, _buttonCredits.sprite.width);
		buttonsSpacer.AddChild(_buttonCredits);

		// Resizing happens after every button has been measured but before
		// buttonsSpacer.UpdatePositions, so the layout uses the final widths.
		_buttonStats.ResizeWidth(maxButtonWidth);
		_buttonLeaderboards.ResizeWidth(maxButtonWidth);
		_buttonAchievements.ResizeWidth(maxButtonWidth);
		if (_buttonReset != null) {
			_buttonReset.ResizeWidth(maxButtonWidth);
		}
		_buttonCredits.ResizeWidth(maxButtonWidth);

		buttonsSpacer.UpdatePositions();

		// The outer layout has to be final here, because the backgrounds, shadow and close button
		// below read spacer.width and spacer.height.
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
		// Places the 8-pixel shadow just under the band. With the band at y 350 and height 100,
		// its bottom is at 300, so the shadow centre is at 300 - 4 = 296.
		_headerShadow.y = _headerBackground.y - _headerBackground.height * 0.5f - _headerShadow.height * 0.5f;
		AddChild(_headerShadow);

		// dialog
		_dialog = new FSliceSprite("Dialog", spacer.width, spacer.height, 10, 10, 10, 10);
		AddChild(_dialog);
		// Both backgrounds are moved to the back, and this call comes second, so the body panel
		// ends up behind the header band. The shadow was added after the layout and is never
		// moved, so it draws above the layout.
		_dialog.MoveToBack();

		// handle height
		FitToScreenHeight(spacer.height);

		// close button
		_buttonClose = new FButtonScale("Button_Close", 20.0f);
		_buttonClose.SetColors(Defines.HEADER_TEXT_COLOR, Defines.TEXT_HIGHSCORE_HIGHLIGHT_COLOR);
		_buttonClose.hitRect = _buttonClose.hitRect.CloneWithExpansion(20.0f);
		_buttonClose.data = "Close";
		// Puts the button's right edge on the dialog's right edge. The y places the top of the
		// sprite a quarter of its height below the dialog's top edge.
		_buttonClose.x = _dialog.width * 0.5f - _buttonClose.sprite.width * 0.5f;
		_buttonClose.y = _dialog.height * 0.5f - _buttonClose.sprite.height * 0.75f;
		spacer.AddStaticChild(_buttonClose);

		// trim if necessary
		float headerWidthMax = _dialog.width - _buttonClose.sprite.width * 2.0f - _buttonClose.sprite.width * 0.75f;
		if (header.width > headerWidthMax) {
			header.scaleX = headerWidthMax / header.width;
		}
	}

	/// <summary>
	/// Subscriptions are added here and removed one for one in HandleRemovedFromStage, so taking
	/// the dialog off the stage and putting it back does not stack duplicate handlers. Null-checked
	/// buttons are subscribed only when they exist.
	/// </summary>
	public override void HandleAddedToStage() {
		_buttonSoundFx.SignalRelease += HandleButtonRelease;
		if (_buttonReminders != null) {
			_buttonReminders.SignalRelease += HandleButtonRelease;
		}
		_buttonCredits.SignalRelease += HandleButtonRelease;
		_buttonLeaderboards.SignalRelease += HandleButtonRelease;
		_buttonAchievements.SignalRelease += HandleButtonRelease;
		if (_buttonReplays != null) {
			_buttonReplays.SignalRelease += HandleButtonRelease;
		}
		_buttonStats.SignalRelease += HandleButtonRelease;
		if (_buttonReset != null) {
			_buttonReset.SignalRelease += HandleButtonRelease;
		}
		if (_buttonPrevQuality != null) {
			_buttonPrevQuality.SignalRelease += HandleButtonRelease;
		}
		if (_buttonNextQuality != null) {
			_buttonNextQuality.SignalRelease += HandleButtonRelease;
		}
		// The close button may already have removed this handler itself. Removing a delegate that
		// is not attached does nothing, so the matching call in HandleRemovedFromStage stays
		// harmless.
		_buttonClose.SignalRelease += HandleButtonRelease;
		base.HandleAddedToStage();
	}

	public override void HandleRemovedFromStage() {
		_buttonSoundFx.SignalRelease -= HandleButtonRelease;
		if (_buttonReminders != null) {
			_buttonReminders.SignalRelease -= HandleButtonRelease;
		}
		_buttonCredits.SignalRelease -= HandleButtonRelease;
		_buttonLeaderboards.SignalRelease -= HandleButtonRelease;
		_buttonAchievements.SignalRelease -= HandleButtonRelease;
		if (_buttonReplays != null) {
			_buttonReplays.SignalRelease -= HandleButtonRelease;
		}
		_buttonStats.SignalRelease -= HandleButtonRelease;
		if (_buttonReset != null) {
			_buttonReset.SignalRelease -= HandleButtonRelease;
		}
		if (_buttonPrevQuality != null) {
			_buttonPrevQuality.SignalRelease -= HandleButtonRelease;
		}
		if (_buttonNextQuality != null) {
			_buttonNextQuality.SignalRelease -= HandleButtonRelease;
		}
		_buttonClose.SignalRelease -= HandleButtonRelease;
		base.HandleRemovedFromStage();
	}

	private void HandleButtonRelease(FButton button) {
		if (button == _buttonReset) {
			Heyzap.HeyzapAds.showMediationTestSuite();
		} else if (button == _buttonCredits) {
			// The credits and stats dialogs are added as children of this dialog, and each removes
			// itself from its container when closed.
			Dialog dialogCredits = new DialogCredits();
			dialogCredits.Show(DialogAnimations.GrowShrinkAlpha);
			dialogCredits.DialogClosed += (dialog) => { dialog.RemoveFromContainer(); };
			AddChild(dialogCredits);
		} else if (button == _buttonLeaderboards) {
			// Sets the Stats flag to skip the next session reset before the leaderboard or
			// achievements screen is shown. The same happens in the achievements branch.
			Stats.instance.skipNextSessionReset = true;
			ScoresAndAchievementsManager.instance.ShowLeaderboard(Leaderboards.Best_Score);
		} else if (button == _buttonAchievements) {
			Stats.instance.skipNextSessionReset = true;
			ScoresAndAchievementsManager.instance.ShowAchievements();
		} else if (button == _buttonStats) {
			Dialog dialogStats = new DialogStats();
			dialogStats.Show(DialogAnimations.GrowShrinkAlpha);
			dialogStats.DialogClosed += (dialog) => { dialog.RemoveFromContainer(); };
			AddChild(dialogStats);
		} else if (button == _buttonSoundFx) {
			// Flips the stored flag and saves it. UpdateSoundFxButton then swaps the checkbox
			// image and applies the new volume before the click sound is played.
			Settings.instance.soundFxOn = !Settings.instance.soundFxOn;
			Settings.instance.Save();
			UpdateSoundFxButton();
			SoundPlayer.instance.PlaySound("Button");
		} else if (button == _buttonReminders) {
			Settings.instance.remindersOn = !Settings.instance.remindersOn;
			Settings.instance.Save();
			UpdateRemindersButton();
			SoundPlayer.instance.PlaySound("Button");
		} else if (button == _buttonClose) {
			// Records the button data for the dialog result, then detaches this handler so further
			// taps during the hide animation cannot call Hide again.
			Hide(DialogAnimations.GrowShrinkAlpha);
			_lastPressedButtonData = button.data;
			if (_buttonClose != null) {
				_buttonClose.SignalRelease -= HandleButtonRelease;
			}
		} else if (button == _buttonNextQuality || button == _buttonPrevQuality) {
			// Both arrow buttons do the same thing because there are only two levels: Low becomes
			// High, and any other value becomes Low. Each level sets its own Unity quality index
			// and target frame rate (60 for High, 30 for Low). The second argument asks Unity to
			// apply expensive changes immediately.
			if (Settings.instance.qualityLevel == QualityLevel.Low) {
				Settings.instance.qualityLevel = QualityLevel.High;
				QualitySettings.SetQualityLevel(2, true);
				Application.targetFrameRate = 60;
			} else {
				Settings.instance.qualityLevel = QualityLevel.Low;
				QualitySettings.SetQualityLevel(0, true);
				Application.targetFrameRate = 30;
			}
			Settings.instance.Save();
			UpdateQuality();
		}
	}

	/// <summary>
	/// Picks the checkbox atlas element from the stored flag and sets the "Sound FXs" volume to 1
	/// or 0, so the image and the audio always change together.
	/// </summary>
	private void UpdateSoundFxButton() {
		if (Settings.instance.soundFxOn) {
			_buttonSoundFx.sprite.element = Futile.atlasManager.GetElementWithName("Checkbox_On");
		} else {
			_buttonSoundFx.sprite.element = Futile.atlasManager.GetElementWithName("Checkbox_Off");
		}
		SoundPlayer.instance.SetVolume("Sound FXs", Settings.instance.soundFxOn ? 1.0f : 0.0f);
	}

	private void UpdateRemindersButton() {
		if (Settings.instance.remindersOn) {
			_buttonReminders.sprite.element = Futile.atlasManager.GetElementWithName("Checkbox_On");
			FreeGiftManager.instance.AskForNotificationPermission();
		} else {
			_buttonReminders.sprite.element = Futile.atlasManager.GetElementWithName("Checkbox_Off");
			FreeGiftManager.instance.ClearNotifications();
		}
	}

	/// <summary>
	/// A value other than Low or High leaves the label text unchanged. The row is laid out again in
	/// every case so the arrows move to fit the new text width.
	/// </summary>
	private void UpdateQuality() {
		switch (Settings.instance.qualityLevel) {
			case QualityLevel.Low:
				_labelQuality.text = TextManager.GetInstance().GetText("LOW");
				break;
			case QualityLevel.High:
				_labelQuality.text = TextManager.GetInstance().GetText("HIGH");
				break;
		}
		_qualitySpacer.UpdatePositions();
	}
}
