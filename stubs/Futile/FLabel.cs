// Stand-in for the Futile 2D framework's FLabel: a line or lines of text in a font; measured for real from the font's data, nothing is drawn.
using UnityEngine;

public class FLabel : FNode
{
	private FFont _font;
	private string _text;
	private FTextParams _textParams;

	public FLabel(string fontName, string text) : this(fontName, text, new FTextParams())
	{
	}

	public FLabel(string fontName, string text, FTextParams textParams)
	{
		_font = Futile.atlasManager.GetFontWithName(fontName);
		_text = text ?? "";
		_textParams = textParams;
	}

	public virtual string text
	{
		get { return _text; }
		set { _text = value ?? ""; }
	}

	public float anchorX { get; set; } = 0.5f;
	public float anchorY { get; set; } = 0.5f;
	public Color color { get; set; } = Color.white;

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
			return new Rect(-anchorX * width, -anchorY * height, width, height);
		}
	}
}
