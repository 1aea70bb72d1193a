using System.Collections.Generic;

/// <summary>
/// A label that breaks its text into lines no wider than maxLineWidth, at the spaces; the newlines
/// in the text are kept, and a single word wider than the width gets a line of its own.
/// </summary>
public class FLabelWrap : FLabel
{
	private string _unwrappedText;
	private float _maxLineWidth;

	public FLabelWrap(string fontName, string text, float maxWidth) : this(fontName, text, maxWidth, new FTextParams())
	{
	}

	public FLabelWrap(string fontName, string text, float maxWidth, FTextParams textParams) : base(fontName, text, textParams)
	{
		_maxLineWidth = maxWidth;
		this.text = text;
	}

	/// <summary>
	/// Reads back the text as shown, with the line breaks.
	/// </summary>
	public override string text
	{
		set
		{
			_unwrappedText = value;
			Wrap();
		}
	}

	public float maxLineWidth
	{
		set
		{
			_maxLineWidth = value;
			Wrap();
		}
	}

	private void Wrap()
	{
		List<string> lines = new List<string>();
		foreach (string paragraph in _unwrappedText.Split('\n'))
		{
			string line = "";
			foreach (string word in paragraph.Split(' '))
			{
				string candidate = line.Length == 0 ? word : line + " " + word;
				if (line.Length > 0 && MeasureLine(candidate) > _maxLineWidth)
				{
					lines.Add(line);
					line = word;
				}
				else
				{
					line = candidate;
				}
			}
			lines.Add(line);
		}
		base.text = string.Join("\n", lines);
	}

	private float MeasureLine(string line)
	{
		base.text = line;
		return textRect.width;
	}
}
