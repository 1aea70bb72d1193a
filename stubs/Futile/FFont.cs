// Stand-in for the Futile 2D framework's FFont: a font's line height and character advances, read from a data file, to measure text.
using System.Collections.Generic;

internal class FFont
{
	internal FTextParams textParams;
	internal float lineHeight;
	private Dictionary<int, float> _advances = new Dictionary<int, float>();

	// Lines "lineHeight H" and "char CODE ADVANCE".
	internal FFont(string configPath, FTextParams textParams)
	{
		this.textParams = textParams;
		FAtlasManager.ReadDataFile(configPath, "font", parts =>
		{
			float code;
			float value;
			if (parts.Length == 2 && parts[0] == "lineHeight" && FAtlasManager.TryParseNumber(parts[1], out value))
			{
				lineHeight = value;
				return true;
			}
			if (parts.Length == 3 && parts[0] == "char" && FAtlasManager.TryParseNumber(parts[1], out code) && FAtlasManager.TryParseNumber(parts[2], out value))
			{
				_advances[(int)code] = value;
				return true;
			}
			return false;
		});
	}

	// A character the font lacks measures as '?'.
	internal float MeasureLine(string line)
	{
		float width = 0;
		foreach (char character in line)
		{
			float advance;
			if (_advances.TryGetValue(character, out advance) || _advances.TryGetValue('?', out advance))
			{
				width += advance;
			}
		}
		return width;
	}
}
