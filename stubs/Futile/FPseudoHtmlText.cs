// Stand-in for the published Futile extension FPseudoHtmlText: text with its tags dropped, wrapped at a width and centred, as one label.
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

public enum PseudoHtmlTextAlign
{
	center
}

public class FPseudoHtmlText : FContainer
{
	private FLabel _label;

	public FPseudoHtmlText(string fontName, string text, FTextParams textParams, float maxWidth, PseudoHtmlTextAlign align, float lineHeightDelta, object data) : base()
	{
		this.data = data;
		FFont font = Futile.atlasManager.GetFontWithName(fontName);
		string plain = Regex.Replace(text ?? "", "<[^>]*>", "");
		_label = new FLabel(fontName, Wrap(font, plain, maxWidth), textParams);
		AddChild(_label);
	}

	private static string Wrap(FFont font, string text, float maxWidth)
	{
		List<string> lines = new List<string>();
		foreach (string paragraph in text.Replace("\r", "").Split('\n'))
		{
			StringBuilder line = new StringBuilder();
			foreach (string word in paragraph.Split(' '))
			{
				if (word.Length == 0)
				{
					continue;
				}
				string candidate = line.Length == 0 ? word : line + " " + word;
				if (line.Length > 0 && font.MeasureLine(candidate) > maxWidth)
				{
					lines.Add(line.ToString());
					line.Clear();
					line.Append(word);
				}
				else
				{
					line.Clear();
					line.Append(candidate);
				}
			}
			lines.Add(line.ToString());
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
