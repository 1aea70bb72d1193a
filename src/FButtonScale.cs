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
	private float _restScale;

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
		FitSpriteToContent();
		return newLabel;
	}

	/// <summary>
	/// The badge sits right of the label, one spacing away; the two are centred together.
	/// </summary>
	public FLabel AddLabelAndBadge(string fontName, string text, string badgeElementName, Color color)
	{
		FLabel newLabel = AddLabel(fontName, text, color);
		_badge = new FSprite(badgeElementName);
		AddChild(_badge);
		FitSpriteToContent();
		return newLabel;
	}

	/// <summary>
	/// The label and badge stay centred on the new width.
	/// </summary>
	public void ResizeWidth(float width)
	{
		sprite.width = width;
		PlaceContent();
	}

	private float LabelWidth()
	{
		return label.textRect.width * label.scale;
	}

	private float ContentWidth()
	{
		return _badge == null ? LabelWidth() : LabelWidth() + Defines.GUI_SPACING + _badge.width;
	}

	private void FitSpriteToContent()
	{
		sprite.width = ContentWidth() + _expansion * 2;
		PlaceContent();
	}

	private void PlaceContent()
	{
		label.x = (LabelWidth() - ContentWidth()) * 0.5f;
		if (_badge != null)
		{
			_badge.x = (ContentWidth() - _badge.width) * 0.5f;
		}
	}

	/// <summary>
	/// A press always comes before its release.
	/// </summary>
	private void HandlePress(FButton button)
	{
		_restScale = scale;
		scale = _restScale * PRESSED_SCALE;
	}

	private void HandleRelease(FButton button)
	{
		scale = _restScale;
	}

	public FSprite badge
	{
		get { return _badge; }
	}
}
