// Stand-in for the Unity engine's PlayerPrefs (UnityEngine): kept in PlayerPrefs.txt under persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private const string _fileName = "PlayerPrefs.txt";

		private static Dictionary<string, object> _values = new Dictionary<string, object>();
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
			Values()[key] = value ?? "";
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

		// One entry a line: "i" or "s", a tab, the key, a tab, the value (both escaped).
		public static void Save()
		{
			Dictionary<string, object> values = Values();
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in values)
			{
				sb.Append(pair.Value is int ? "i" : "s");
				sb.Append('\t').Append(Escape(pair.Key));
				sb.Append('\t').Append(Escape(pair.Value is int ? ((int)pair.Value).ToString(CultureInfo.InvariantCulture) : (string)pair.Value));
				sb.Append('\n');
			}
			string path = Path.Combine(_loadedFolder, _fileName);
			File.WriteAllText(path + ".tmp", sb.ToString());
			File.Move(path + ".tmp", path, true);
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
						if (parts.Length != 3)
						{
							continue;
						}
						string key = Unescape(parts[1]);
						string value = Unescape(parts[2]);
						int number;
						if (parts[0] == "i" && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
						{
							_values[key] = number;
						}
						else if (parts[0] == "s")
						{
							_values[key] = value;
						}
					}
				}
			}
			return _values;
		}

		private static string Escape(string text)
		{
			return text.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		private static string Unescape(string text)
		{
			StringBuilder sb = new StringBuilder(text.Length);
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (c == '\\' && i + 1 < text.Length)
				{
					i++;
					char next = text[i];
					sb.Append(next == 't' ? '\t' : next == 'n' ? '\n' : next == 'r' ? '\r' : next);
				}
				else
				{
					sb.Append(c);
				}
			}
			return sb.ToString();
		}
	}
}
