// Stand-in for the Futile 2D framework's FFont: a font's line height and character advances, read from a data file, to measure text.
using System;
using System.Collections.Generic;
using System.Globalization;

internal class FFont
{
	internal string name;
	internal FAtlasElement element;
	internal FTextParams textParams;
	internal float lineHeight;
	private Dictionary<int, float> _advances = new Dictionary<int, float>();

	internal FFont(string name, FAtlasElement element, string configText, string configPath, FTextParams textParams)
	{
		this.name = name;
		this.element = element;
		this.textParams = textParams ?? new FTextParams();

		string[] lines = configText.Replace("\r", "").Split('\n');
		for (int i = 0; i < lines.Length; i++)
		{
			string line = lines[i].Trim();
			if (line.Length == 0 || line.StartsWith("#"))
			{
				continue;
			}
			string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (parts[0] == "lineHeight" && parts.Length == 2)
			{
				lineHeight = ParseFloat(parts[1], configPath, i);
			}
			else if (parts[0] == "char" && parts.Length == 3)
			{
				_advances[(int)ParseFloat(parts[1], configPath, i)] = ParseFloat(parts[2], configPath, i);
			}
			else
			{
				throw new FormatException("Futile: font data " + configPath + " line " + (i + 1) + " is not understood: " + line);
			}
		}
	}

	private static float ParseFloat(string text, string configPath, int lineIndex)
	{
		float value;
		if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
		{
			throw new FormatException("Futile: font data " + configPath + " line " + (lineIndex + 1) + " has a bad number: " + text);
		}
		return value;
	}

	// A character the font lacks measures as '?'.
	internal float GetAdvance(char character)
	{
		float advance;
		if (_advances.TryGetValue(character, out advance))
		{
			return advance;
		}
		if (_advances.TryGetValue('?', out advance))
		{
			return advance;
		}
		return 0;
	}

	internal float MeasureLine(string line)
	{
		float width = 0;
		foreach (char character in line)
		{
			width += GetAdvance(character);
		}
		return width;
	}
}
