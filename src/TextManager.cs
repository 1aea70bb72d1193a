using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The texts of one language, from Resources/Texts/&lt;Language&gt;.txt: lines KEY=VALUE, where \n
/// in VALUE is a newline; empty lines and lines starting with # are skipped.
/// </summary>
public class TextManager
{
	private const string _defaultLanguage = "English";

	private static TextManager _instance;

	private Dictionary<string, string> _texts = new Dictionary<string, string>();

	public static TextManager GetInstance()
	{
		if (_instance == null)
		{
			_instance = new TextManager();
			_instance.LoadLanguage(_defaultLanguage);
		}
		return _instance;
	}

	public void LoadLanguage(string language)
	{
		_texts.Clear();
		foreach (string rawLine in Resources.Load<TextAsset>("Texts/" + language).text.Split('\n'))
		{
			string line = rawLine.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
			{
				continue;
			}
			int separator = line.IndexOf('=');
			_texts[line.Substring(0, separator)] = line.Substring(separator + 1).Replace("\\n", "\n");
		}
	}

	/// <summary>
	/// The key itself when the loaded language has no text for it.
	/// </summary>
	public string GetText(string key)
	{
		string text;
		return _texts.TryGetValue(key, out text) ? text : key;
	}
}
