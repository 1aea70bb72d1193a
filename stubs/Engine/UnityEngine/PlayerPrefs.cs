// Stand-in for the Unity engine's PlayerPrefs (UnityEngine): kept in PlayerPrefs.txt under persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private const string _fileName = "PlayerPrefs.txt";

		private static Dictionary<string, object> _values;
		private static string _loadedFolder;

		public static void SetInt(string key, int value)
		{
			Values()[key] = value;
		}

		public static int GetInt(string key)
		{
			object value;
			if (Values().TryGetValue(key, out value) && value is int)
			{
				return (int)value;
			}
			return 0;
		}

		public static void SetString(string key, string value)
		{
			Values()[key] = value;
		}

		public static string GetString(string key)
		{
			object value;
			if (Values().TryGetValue(key, out value) && value is string)
			{
				return (string)value;
			}
			return "";
		}

		public static bool HasKey(string key)
		{
			return Values().ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Values().Remove(key);
		}

		// One entry a line: "i" or "s", a tab, the key, a tab, the value (both escaped as Regex.Unescape reads them).
		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in Values())
			{
				sb.Append(pair.Value is int ? "i" : "s");
				sb.Append('\t').Append(Escape(pair.Key));
				sb.Append('\t').Append(Escape(Convert.ToString(pair.Value, CultureInfo.InvariantCulture)));
				sb.Append('\n');
			}
			// In this stub only this call writes values to disk, while Unity also writes
			// PlayerPrefs when the application quits.
			File.WriteAllText(Path.Combine(_loadedFolder, _fileName), sb.ToString());
		}

		private static Dictionary<string, object> Values()
		{
			string folder = Application.persistentDataPath;
			if (folder != _loadedFolder)
			{
				_loadedFolder = folder;
				_values = new Dictionary<string, object>();
				string path = Path.Combine(folder, _fileName);
				if (File.Exists(path))
				{
					foreach (string line in File.ReadAllLines(path))
					{
						string[] parts = line.Split('\t');
						string value = Regex.Unescape(parts[2]);
						_values[Regex.Unescape(parts[1])] = parts[0] == "i" ? int.Parse(value, CultureInfo.InvariantCulture) : value;
					}
				}
			}
			return _values;
		}

		private static string Escape(string text)
		{
			return text.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}
	}
}
