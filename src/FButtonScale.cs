using UnityEngine;

/// <summary>
/// A button whose sprite is stretched to fit its label (and badge), with expansion points of room
/// on either side, and that grows while it is pressed.
/// </summary>
public class FButtonScale : FButton
{
	private const float PRESSED_SCALE = 1.1f;

	private float _expansion;
	private FSprite _badge;
	private float _restScale = 1;
	private bool _isPressed;

	public FButtonScale(string elementName, float expansion) : base(elementName)
	{
		_expansion = expansion;
		SignalPress += HandlePress;
		SignalRelease += HandleRelease;
		SignalReleaseOutside += HandleRelease;
	}

	public override FLabel AddLabel(string fontName, string text, Color color)
	{
		FLabel newLabel = base.AddLabel(fontName, text, color);
		if (_badge != null)
		{
			_badge.RemoveFromContainer();
			_badge = null;
		}
		FitSpriteToContent();
		return newLabel;
	}

	// The badge sits right of the label, one spacing away; the two are centred together.
	public FLabel AddLabelAndBadge(string fontName, string text, string badgeElementName, Color color)
	{
		FLabel newLabel = AddLabel(fontName, text, color);
		_badge = new FSprite(badgeElementName);
		AddChild(_badge);
		FitSpriteToContent();
		return newLabel;
	}

	// The label and badge stay centred on the new width.
	public void ResizeWidth(float width)
	{
		sprite.width = width;
		PlaceContent();
	}

	private float LabelWidth()
	{
		return label != null ? label.textRect.width * label.scale : 0;
	}

	private float ContentWidth()
	{
		float width = LabelWidth();
		if (_badge != null)
		{
			width += Defines.GUI_SPACING + _badge.width;
		}
		return width;
	}

	private void FitSpriteToContent()
	{
		sprite.width = ContentWidth() + _expansion * 2;
		PlaceContent();
	}

	private void PlaceContent()
	{
		float left = -ContentWidth() * 0.5f;
		if (label != null)
		{
			label.x = left + LabelWidth() * 0.5f;
		}
		if (_badge != null)
		{
			_badge.x = left + LabelWidth() + Defines.GUI_SPACING + _badge.width * 0.5f;
		}
	}

	private void HandlePress(FButton button)
	{
		if (!_isPressed)
		{
			_isPressed = true;
			_restScale = scale;
			scale = _restScale * PRESSED_SCALE;
		}
	}

	private void HandleRelease(FButton button)
	{
		if (_isPressed)
		{
			_isPressed = false;
			scale = _restScale;
		}
	}

	public FSprite badge
	{
		get { return _badge; }
	}
}
