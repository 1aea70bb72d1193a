/*
 * Shows a fixed credits panel: a header, a vertical list of role and name lines, a close button in
 * the top-right corner and a faint build label in the bottom-right corner. Backgrounds are sized
 * from the laid-out content, and the dialog is fitted to the screen height. The close handler is
 * attached when the dialog is added to the stage and detached on close and on removal from the
 * stage.
 */
using UnityEngine;

public class DialogCredits : Dialog
{
	private FSliceSprite _dialog;
	private FSliceSprite _headerBackground;
	private FSprite _headerShadow;
	private FButtonScale _buttonClose;

	public DialogCredits() : base("DialogCredits")
	{
		_darkenBackground = true;
		_darkenColor = Defines.DIALOG_DARKEN_COLOR;

		FSpacer content = new FSpacer(FSpacerType.Vertical, false); // DO NOT CENTER
		content.spacing = Defines.GUI_SPACING;
		content.marginTop = 2 * Defines.GUI_SPACING;
		content.marginBottom = 3 * Defines.GUI_SPACING;
		// The wider side margins of four spacings are used, rather than the two used by the
		// scrolling dialogs.
		content.marginLeft = Defines.GUI_SPACING * 4;
		content.marginRight = Defines.GUI_SPACING * 4;
		this.AddChild(content);

		FLabelShadow header = Effects.CreateHeader(TextManager.GetInstance().GetText("CREDITS"));
		content.AddChild(header);
		FSprite empty = new FSprite("Empty");
		// Blank sprite that leaves one and a half spacings between the header and the first credit
		// line.
		empty.height = Defines.GUI_SPACING * 1.5f;
		content.AddChild(empty);

		AddLineToSpacer(content, TextManager.GetInstance().GetText("CREDITS_DEVELOPED_BY"), "Sample Studio", null);
		AddLineToSpacer(content, TextManager.GetInstance().GetText("CREDITS_PUBLISHED_BY"), "Example Publisher", null);
		AddLineToSpacer(content, TextManager.GetInstance().GetText("CREDITS_GRAPHIC_DESIGN"), "Alex Artist", null);
		AddLineToSpacer(content, TextManager.GetInstance().GetText("CREDITS_MADE_IN_UNITY"), TextManager.GetInstance().GetText("CREDITS_WITH_FUTILE"), null);
		// Passing null for the name and URL makes a single-label line. The line with a single
		// space at the end adds bottom padding.
		AddLineToSpacer(content, "(c) Sample Studio 2015", null, null);
		AddLineToSpacer(content, " ", null, null);

		content.UpdatePositions();

		// The header background spans the content width plus four spacings, with a height of the
		// header plus the top margin and one spacing.
		_headerBackground = new FSliceSprite("Dialog", content.width + Defines.GUI_SPACING * 4, header.height + content.marginTop + Defines.GUI_SPACING, 10, 10, 10, 10);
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

		_dialog = new FSliceSprite("Dialog", content.width, content.height, 10, 10, 10, 10);
		this.AddChild(_dialog);
		_dialog.MoveToBack();

		// Fitting uses the content height measured after layout.
		this.FitToScreenHeight(content.height);

		_buttonClose = new FButtonScale("Button_Close", 20);
		_buttonClose.SetColors(Defines.HEADER_TEXT_COLOR, Defines.TEXT_HIGHSCORE_HIGHLIGHT_COLOR);
		_buttonClose.hitRect = _buttonClose.hitRect.CloneWithExpansion(20f);
		_buttonClose.data = "Close";
		_buttonClose.x = _dialog.width * 0.5f - _buttonClose.sprite.width * 0.5f;
		// Places the close button in the top-right corner, inset by a quarter of its height from
		// the top.
		_buttonClose.y = _dialog.height * 0.5f - _buttonClose.sprite.height * 0.75f;
		content.AddStaticChild(_buttonClose);

		// Space left for the header beside the close button: the dialog width minus 2.75 button
		// widths. For example, a dialog 600 wide with a button 40 wide gives 490.
		float maxLeftWidth = _dialog.width - _buttonClose.sprite.width * 2 - _buttonClose.sprite.width * 0.75f;
		if (header.width > maxLeftWidth)
		{
			// Only the horizontal scale shrinks, so an overlong header is narrowed but keeps its
			// height.
			header.scaleX = maxLeftWidth / header.width;
		}

		FLabel buildNumber = new FLabel("Font", "1.0");
		// Anchors the label by its text size to the bottom-right corner, two spacings in from each
		// edge.
		buildNumber.x = _dialog.width * 0.5f - buildNumber.textRect.width * 0.5f - Defines.GUI_SPACING * 2;
		buildNumber.y = -_dialog.height * 0.5f + buildNumber.textRect.height * 0.5f + Defines.GUI_SPACING * 2;
		buildNumber.color = Defines.CREDIT_TEXT_COLOR;
		buildNumber.alpha = 0.35f;
		content.AddStaticChild(buildNumber);
	}

	private void AddLineToSpacer(FSpacer spacer, string job, string name, string url)
	{
		// Each credit stacks up to three labels vertically: role, name and URL. Any null argument
		// omits its label.
		FSpacer slot = new FSpacer(FSpacerType.Vertical, false);

		FLabel jobLabel = new FLabel("Font", job);
		jobLabel.color = Defines.CREDIT_TEXT_COLOR;
		slot.AddChild(jobLabel);

		if (name != null)
		{
			FLabel nameLabel = new FLabel("Font", name);
			nameLabel.color = Defines.TEXT_COLOR;
			slot.AddChild(nameLabel);
		}

		if (url != null)
		{
			FLabel urlLabel = new FLabel("Font", url);
			urlLabel.color = Defines.URL_TEXT_COLOR;
			slot.AddChild(urlLabel);
		}

		spacer.AddChild(slot);
		slot.UpdatePositions();
	}

	// CALLBACKS
	public override void HandleAddedToStage()
	{
		_buttonClose.SignalRelease += HandleButtonRelease;

		base.HandleAddedToStage();
	}

	public override void HandleRemovedFromStage()
	{
		// Detaching again here covers removal without a close press. The close handler has already
		// detached it otherwise.
		_buttonClose.SignalRelease -= HandleButtonRelease;

		base.HandleRemovedFromStage();
	}

	private void HandleButtonRelease(FButton button)
	{
		if (button == _buttonClose)
		{
			Hide(DialogAnimations.GrowShrinkAlpha);
			_lastPressedButtonData = button.data;
			// The handler detaches itself after the first close, so repeated presses during the
			// hide animation are ignored.
			if (_buttonClose != null)
			{
				_buttonClose.SignalRelease -= HandleButtonRelease;
			}
		}
	}
}
