// Stand-in for the Futile 2D framework's FLabel: a line or lines of text in a font; measured for real from the font's data, nothing is drawn.
using UnityEngine;

public class FLabel : FNode
{
	private FFont _font;
	private string _text;
	private FTextParams _textParams;
	private float _anchorX = 0.5f;
	private float _anchorY = 0.5f;
	private Color _color = Color.white;

	public FLabel(string fontName, string text) : this(fontName, text, new FTextParams())
	{
	}

	public FLabel(string fontName, string text, FTextParams textParams) : base()
	{
		_font = Futile.atlasManager.GetFontWithName(fontName);
		_text = text ?? "";
		_textParams = textParams ?? new FTextParams();
	}

	public virtual string text
	{
		get { return _text; }
		set { _text = value ?? ""; }
	}

	public float anchorX
	{
		get { return _anchorX; }
		set { _anchorX = value; }
	}

	public float anchorY
	{
		get { return _anchorY; }
		set { _anchorY = value; }
	}

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	// In the label's own coordinates: the widest line by the lines' height, placed by the anchor.
	public Rect textRect
	{
		get
		{
			string[] lines = _text.Replace("\r", "").Split('\n');
			float width = 0;
			foreach (string line in lines)
			{
				width = System.Math.Max(width, _font.MeasureLine(line));
			}
			float lineSpacing = _font.textParams.lineHeightOffset + _textParams.lineHeightOffset;
			float height = lines.Length * _font.lineHeight + (lines.Length - 1) * lineSpacing;
			return new Rect(-_anchorX * width, -_anchorY * height, width, height);
		}
	}
}
