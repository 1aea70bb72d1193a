// Stand-in for the Futile 2D framework's FAtlasManager: element names and sizes, and fonts, read from data files under Resources/.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class FAtlasManager
{
	private Dictionary<string, FAtlasElement> _elementsByName = new Dictionary<string, FAtlasElement>();
	private Dictionary<string, FFont> _fontsByName = new Dictionary<string, FFont>();
	private List<FAtlas> _atlases = new List<FAtlas>();

	internal FAtlasManager()
	{
		FAtlas whiteAtlas = new FAtlas("Futile_White");
		AddElement(whiteAtlas, new FAtlasElement("Futile_White", whiteAtlas, 16, 16));
		_atlases.Add(whiteAtlas);
	}

	private void AddElement(FAtlas atlas, FAtlasElement element)
	{
		atlas.elements.Add(element);
		_elementsByName[element.name] = element;
	}

	private static string LoadText(string path, string what)
	{
		TextAsset asset = Resources.Load<TextAsset>(path);
		if (asset == null)
		{
			throw new InvalidOperationException("Futile: no " + what + " data at Resources/" + path + ".txt");
		}
		return asset.text;
	}

	// Lines "NAME WIDTH HEIGHT"; empty lines and lines starting with # are skipped.
	public FAtlas LoadAtlas(string atlasPath)
	{
		string text = LoadText(atlasPath, "atlas");
		FAtlas atlas = new FAtlas(atlasPath);
		string[] lines = text.Replace("\r", "").Split('\n');
		for (int i = 0; i < lines.Length; i++)
		{
			string line = lines[i].Trim();
			if (line.Length == 0 || line.StartsWith("#"))
			{
				continue;
			}
			string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			float width;
			float height;
			if (parts.Length != 3
				|| !float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out width)
				|| !float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out height))
			{
				throw new FormatException("Futile: atlas data " + atlasPath + " line " + (i + 1) + " is not NAME WIDTH HEIGHT: " + line);
			}
			AddElement(atlas, new FAtlasElement(parts[0], atlas, width, height));
		}
		_atlases.Add(atlas);
		return atlas;
	}

	// One element of the texture's size; an element of that name already there is replaced.
	public FAtlas LoadAtlasFromTexture(string name, Texture texture)
	{
		FAtlas atlas = new FAtlas(name);
		AddElement(atlas, new FAtlasElement(name, atlas, texture.width, texture.height));
		_atlases.Add(atlas);
		return atlas;
	}

	public FAtlasElement GetElementWithName(string elementName)
	{
		FAtlasElement element;
		if (elementName != null && _elementsByName.TryGetValue(elementName, out element))
		{
			return element;
		}
		throw new KeyNotFoundException("Futile: no atlas element named \"" + elementName + "\"");
	}

	public bool DoesContainElementWithName(string elementName)
	{
		return elementName != null && _elementsByName.ContainsKey(elementName);
	}

	public void LoadFont(string name, string elementName, string configPath, float offsetX, float offsetY, FTextParams textParams)
	{
		FAtlasElement element = GetElementWithName(elementName);
		string text = LoadText(configPath, "font");
		_fontsByName[name] = new FFont(name, element, text, configPath, textParams);
	}

	internal FFont GetFontWithName(string fontName)
	{
		FFont font;
		if (fontName != null && _fontsByName.TryGetValue(fontName, out font))
		{
			return font;
		}
		throw new KeyNotFoundException("Futile: no font named \"" + fontName + "\" (LoadFont it first)");
	}
}
