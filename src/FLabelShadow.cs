using UnityEngine;

/// <summary>
/// A label drawn over a black copy of itself, the copy moved by the shadow offset and faded to
/// the shadow alpha. Both copies share the text and the anchors; the colour is the label's.
/// </summary>
public class FLabelShadow : FContainer
{
	private FLabel _shadow;
	private FLabel _label;
	private float _shadowAlpha = Defines.SHADOW_ALPHA;
	private float _shadowOffsetX = 2;
	private float _shadowOffsetY = -2;

	public FLabelShadow(string fontName, string text) : base()
	{
		_shadow = new FLabel(fontName, text);
		_shadow.color = Color.black;
		_shadow.alpha = _shadowAlpha;
		_shadow.x = _shadowOffsetX;
		_shadow.y = _shadowOffsetY;
		AddChild(_shadow);

		_label = new FLabel(fontName, text);
		AddChild(_label);
	}

	public string text
	{
		get { return _label.text; }
		set
		{
			_label.text = value;
			_shadow.text = value;
		}
	}

	public float anchorX
	{
		get { return _label.anchorX; }
		set
		{
			_label.anchorX = value;
			_shadow.anchorX = value;
		}
	}

	public float anchorY
	{
		get { return _label.anchorY; }
		set
		{
			_label.anchorY = value;
			_shadow.anchorY = value;
		}
	}

	public Color color
	{
		get { return _label.color; }
		set { _label.color = value; }
	}

	public Color textColor
	{
		get { return _label.color; }
		set { _label.color = value; }
	}

	public float shadowAlpha
	{
		get { return _shadowAlpha; }
		set
		{
			_shadowAlpha = value;
			_shadow.alpha = value;
		}
	}

	public float shadowOffsetX
	{
		get { return _shadowOffsetX; }
		set
		{
			_shadowOffsetX = value;
			_shadow.x = value;
		}
	}

	public float shadowOffsetY
	{
		get { return _shadowOffsetY; }
		set
		{
			_shadowOffsetY = value;
			_shadow.y = value;
		}
	}

	// The label's text rect, unscaled and without the shadow, as FLabel.textRect is.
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
