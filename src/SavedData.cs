using System.Text;
using JsonFx.Json;
using UnityEngine;

// A value kept in PlayerPrefs under a key: a string as it is, anything else as JSON.
public class SavedData
{
	private string _decryptedData;

	private SavedData(string data)
	{
		_decryptedData = data;
	}

	public string decryptedData
	{
		get
		{
			return _decryptedData;
		}
	}

	// Null when nothing is saved under the key.
	public static SavedData Load(string key)
	{
		if (!PlayerPrefs.HasKey(key))
		{
			return null;
		}
		return new SavedData(PlayerPrefs.GetString(key));
	}

	public static void Save(object data, string key)
	{
		string text = data as string;
		if (text == null)
		{
			StringBuilder sb = new StringBuilder();
			JsonWriterSettings writerSettings = new JsonWriterSettings();
			writerSettings.AddTypeConverter(new DateTimeConverter());
			JsonWriter writer = new JsonWriter(sb, writerSettings);
			writer.Write(data);
			text = sb.ToString();
		}
		PlayerPrefs.SetString(key, text);
		PlayerPrefs.Save();
	}
}
