using System.Collections.Generic;
using UnityEngine;

// The texts of one language, from Resources/Texts/<Language>.txt: lines KEY=VALUE, where \n in
// VALUE is a newline; empty lines and lines starting with # are skipped.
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

	// A language without a file leaves the loaded texts as they are.
	public void LoadLanguage(string language)
	{
		TextAsset asset = Resources.Load<TextAsset>("Texts/" + language);
		if (asset == null)
		{
			Debug.Log("No texts for language " + language);
			return;
		}

		Dictionary<string, string> texts = new Dictionary<string, string>();
		foreach (string rawLine in asset.text.Split('\n'))
		{
			string line = rawLine.TrimEnd('\r');
			if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
			{
				continue;
			}
			int separator = line.IndexOf('=');
			if (separator < 0)
			{
				continue;
			}
			string key = line.Substring(0, separator).Trim();
			string value = line.Substring(separator + 1).Replace("\\n", "\n");
			texts[key] = value;
		}
		_texts = texts;
	}

	// The key itself when the loaded language has no text for it.
	public string GetText(string key)
	{
		string text;
		if (key != null && _texts.TryGetValue(key, out text))
		{
			return text;
		}
		return key;
	}
}
