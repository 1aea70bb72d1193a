using UnityEngine;

/// <summary>
/// A label drawn over a black copy of itself, the copy moved by the shadow offset and faded to
/// the shadow alpha. Both copies share the text and the anchors; the colour is the label's.
/// </summary>
public class FLabelShadow : FContainer
{
	private FLabel _shadow;
	private FLabel _label;

	public FLabelShadow(string fontName, string text) : base()
	{
		_shadow = new FLabel(fontName, text);
		_shadow.color = Color.black;
		_shadow.alpha = Defines.SHADOW_ALPHA;
		_shadow.x = 2;
		_shadow.y = -2;
		AddChild(_shadow);

		_label = new FLabel(fontName, text);
		AddChild(_label);
	}

	public string text
	{
		set
		{
			_label.text = value;
			_shadow.text = value;
		}
	}

	public float anchorX
	{
		set
		{
			_label.anchorX = value;
			_shadow.anchorX = value;
		}
	}

	public float anchorY
	{
		set
		{
			_label.anchorY = value;
			_shadow.anchorY = value;
		}
	}

	public Color color
	{
		set { _label.color = value; }
	}

	public Color textColor
	{
		set { _label.color = value; }
	}

	public float shadowAlpha
	{
		set { _shadow.alpha = value; }
	}

	public float shadowOffsetX
	{
		set { _shadow.x = value; }
	}

	public float shadowOffsetY
	{
		set { _shadow.y = value; }
	}

	/// <summary>
	/// The label's text rect, unscaled and without the shadow, as FLabel.textRect is.
	/// </summary>
	public Rect textRect
	{
		get { return _label.textRect; }
	}

	public float width
	{
		get { return _label.textRect.width; }
	}

	public float height
	{
		get { return _label.textRect.height; }
	}
}
