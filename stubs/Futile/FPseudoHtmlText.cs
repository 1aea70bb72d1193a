// Stand-in for the published Futile extension FPseudoHtmlText: text with its tags dropped, wrapped at a width and centred, as one label.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public enum PseudoHtmlTextAlign
{
	center
}

public class FPseudoHtmlText : FContainer
{
	private FLabel _label;

	/// <summary>
	/// This stub ignores align and lineHeightDelta, which the published class uses to place and
	/// space its lines.
	/// </summary>
	public FPseudoHtmlText(string fontName, string text, FTextParams textParams, float maxWidth, PseudoHtmlTextAlign align, float lineHeightDelta, object data)
	{
		this.data = data;
		FFont font = Futile.atlasManager.GetFontWithName(fontName);
		string plain = Regex.Replace(text, "<[^>]*>", "");
		_label = new FLabel(fontName, Wrap(font, plain, maxWidth), textParams);
		AddChild(_label);
	}

	private static string Wrap(FFont font, string text, float maxWidth)
	{
		List<string> lines = new List<string>();
		foreach (string paragraph in text.Replace("\r", "").Split('\n'))
		{
			string line = "";
			foreach (string word in paragraph.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string candidate = line.Length == 0 ? word : line + " " + word;
				if (line.Length > 0 && font.MeasureLine(candidate) > maxWidth)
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
		return string.Join("\n", lines);
	}

	public float width
	{
		get { return _label.textRect.width * scaleX; }
	}

	public float height
	{
		get { return _label.textRect.height * scaleY; }
	}
}
