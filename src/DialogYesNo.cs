/*
 * Shows a general confirmation dialog with a header, wrapped body text and up to two buttons. A
 * button is created only for a label that is neither null nor empty. Handlers are attached in
 * Opened. The first press hides the dialog, stores the pressed button's data ("Yes" or "No") in
 * _lastPressedButtonData and detaches both handlers, so later taps are ignored.
 */
using UnityEngine;

public class DialogYesNo : Dialog {
	private FSliceSprite _dialog;
	private FSliceSprite _headerBackground;
	private FSprite _headerShadow;
	private FLabelShadow _header;
	private FLabelWrap _text;
	private FButtonScale _buttonNo;
	private FButtonScale _buttonYes;

	public DialogYesNo(string header, string text, string yes, string no) : base("DialogYesNo") {
		_darkenBackground = true;
		_darkenColor = Defines.DIALOG_DARKEN_COLOR;

		FSpacer spacer = new FSpacer(FSpacerType.Vertical, false);
		spacer.spacing = Defines.GUI_SPACING;
		spacer.marginTop = Defines.GUI_SPACING * 2.0f;
		spacer.marginBottom = Defines.GUI_SPACING * 3.0f;
		spacer.marginLeft = Defines.GUI_SPACING * 4.0f;
		spacer.marginRight = Defines.GUI_SPACING * 4.0f;
		AddChild(spacer);

		_header = Effects.CreateHeader(header);
		spacer.AddChild(_header);

		FSprite headerSpace = new FSprite("Empty");
		headerSpace.height = Defines.GUI_SPACING * 1.5f;
		spacer.AddChild(headerSpace);

		// Wraps at the screen width minus eight spacings, which matches the outer layout's
		// combined left and right margins.
		_text = new FLabelWrap("Font", text, Futile.screen.width - Defines.GUI_SPACING * 8.0f);
		_text.color = Defines.TEXT_COLOR;
		spacer.AddChild(_text);

		FSpacer buttonSpacer = new FSpacer(FSpacerType.Horizontal, false);
		buttonSpacer.spacing = Defines.GUI_SPACING;
		buttonSpacer.marginTop = Defines.GUI_SPACING;
		buttonSpacer.marginBottom = Defines.GUI_SPACING;
		spacer.AddChild(buttonSpacer);

		float maxButtonWidth = 0.0f;

		// The No button is added to the row before the Yes button. If neither label is given, the
		// row holds no buttons.
		if (no != null && !no.Equals(string.Empty)) {
			_buttonNo = Effects.CreateBigButton("Button_Red", no, null);
			_buttonNo.data = "No";
			maxButtonWidth = Mathf.Max(maxButtonWidth, _buttonNo.sprite.width);
			buttonSpacer.AddChild(_buttonNo);
		}
		if (yes != null && !yes.Equals(string.Empty)) {
			_buttonYes = Effects.CreateBigButton("Button_Green", yes, null);
			_buttonYes.data = "Yes";
			maxButtonWidth = Mathf.Max(maxButtonWidth, _buttonYes.sprite.width);
			buttonSpacer.AddChild(_buttonYes);
		}

		// Both buttons get the width of the wider one, so their sizes match. A single button keeps
		// its own width.
		if (_buttonNo != null) {
			_buttonNo.ResizeWidth(maxButtonWidth);
		}
		if (_buttonYes != null) {
			_buttonYes.ResizeWidth(maxButtonWidth);
		}

		buttonSpacer.UpdatePositions();

		spacer.UpdatePositions();

		// header background
		_headerBackground = new FSliceSprite("Dialog", spacer.width + Defines.GUI_SPACING * 4.0f, _header.height + spacer.marginTop + Defines.GUI_SPACING, 10, 10, 10, 10);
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
	}

	private void HandleButtonRelease(FButton button) {
		Hide(DialogAnimations.GrowShrinkAlpha);
		_lastPressedButtonData = button.data;
		if (_buttonYes != null) {
			_buttonYes.SignalRelease -= HandleButtonRelease;
		}
		if (_buttonNo != null) {
			_buttonNo.SignalRelease -= HandleButtonRelease;
		}
	}

	/// <summary>
	/// Handlers are attached in Opened rather than when the dialog is added, so the buttons only
	/// react once opening has finished. Each one is attached only if its button was created.
	/// </summary>
	public override void Opened() {
		if (_buttonYes != null) {
			_buttonYes.SignalRelease += HandleButtonRelease;
		}
		if (_buttonNo != null) {
			_buttonNo.SignalRelease += HandleButtonRelease;
		}
		base.Opened();
	}
}
