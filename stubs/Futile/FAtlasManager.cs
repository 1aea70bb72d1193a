// Stand-in for the Futile 2D framework's FAtlasManager: element names and sizes, and fonts, read from data files under Resources/.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class FAtlasManager
{
	private Dictionary<string, FAtlasElement> _elementsByName = new Dictionary<string, FAtlasElement>();
	private Dictionary<string, FFont> _fontsByName = new Dictionary<string, FFont>();

	internal FAtlasManager()
	{
		AddElement("Futile_White", new FAtlas(), 16, 16);
	}

	private void AddElement(string name, FAtlas atlas, float width, float height)
	{
		_elementsByName[name] = new FAtlasElement(name, atlas, width, height);
	}

	// Gives the words of each line of Resources/<path>.txt to readLine, which says whether it understood them;
	// empty lines and lines starting with # are skipped.
	internal static void ReadDataFile(string path, string what, Func<string[], bool> readLine)
	{
		TextAsset asset = Resources.Load<TextAsset>(path);
		if (asset == null)
		{
			throw new InvalidOperationException("Futile: no " + what + " data at Resources/" + path + ".txt");
		}
		string[] lines = asset.text.Replace("\r", "").Split('\n');
		for (int i = 0; i < lines.Length; i++)
		{
			string line = lines[i].Trim();
			if (line.Length > 0 && !line.StartsWith("#") && !readLine(line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)))
			{
				throw new FormatException("Futile: " + what + " data " + path + " line " + (i + 1) + " is not understood: " + line);
			}
		}
	}

	internal static bool TryParseNumber(string text, out float value)
	{
		return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
	}

	// Lines "NAME WIDTH HEIGHT".
	public FAtlas LoadAtlas(string atlasPath)
	{
		FAtlas atlas = new FAtlas();
		ReadDataFile(atlasPath, "atlas", parts =>
		{
			float width;
			float height;
			if (parts.Length != 3 || !TryParseNumber(parts[1], out width) || !TryParseNumber(parts[2], out height))
			{
				return false;
			}
			AddElement(parts[0], atlas, width, height);
			return true;
		});
		return atlas;
	}

	// One element of the texture's size; an element of that name already there is replaced.
	public FAtlas LoadAtlasFromTexture(string name, Texture texture)
	{
		FAtlas atlas = new FAtlas();
		AddElement(name, atlas, texture.width, texture.height);
		return atlas;
	}

	public FAtlasElement GetElementWithName(string elementName)
	{
		FAtlasElement element;
		if (_elementsByName.TryGetValue(elementName, out element))
		{
			return element;
		}
		throw new KeyNotFoundException("Futile: no atlas element named \"" + elementName + "\"");
	}

	public bool DoesContainElementWithName(string elementName)
	{
		return _elementsByName.ContainsKey(elementName);
	}

	public void LoadFont(string name, string elementName, string configPath, float offsetX, float offsetY, FTextParams textParams)
	{
		_fontsByName[name] = new FFont(configPath, textParams);
	}

	internal FFont GetFontWithName(string fontName)
	{
		FFont font;
		if (_fontsByName.TryGetValue(fontName, out font))
		{
			return font;
		}
		throw new KeyNotFoundException("Futile: no font named \"" + fontName + "\" (LoadFont it first)");
	}
}
