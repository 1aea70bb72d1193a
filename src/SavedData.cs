using System;
using System.Text;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// A value kept in PlayerPrefs under a key: a string as it is, anything else as JSON.
/// </summary>
public class SavedData
{
	public readonly string decryptedData;

	private SavedData(string data)
	{
		decryptedData = data;
	}

	/// <summary>
	/// Null when nothing is saved under the key.
	/// </summary>
	public static SavedData Load(string key)
	{
		if (!PlayerPrefs.HasKey(key))
		{
			return null;
		}
		return new SavedData(PlayerPrefs.GetString(key));
	}

	/// <summary>
	/// The JSON saved under the key read back, or null when there is none or it does not read.
	/// </summary>
	public static T Load<T>(string key) where T : class
	{
		SavedData savedData = Load(key);
		if (savedData == null)
		{
			return null;
		}
		JsonReaderSettings readerSettings = new JsonReaderSettings();
		readerSettings.AddTypeConverter(new DateTimeConverter());
		try
		{
			return new JsonReader(savedData.decryptedData, readerSettings).Deserialize<T>();
		}
		catch (Exception e)
		{
			Debug.Log("" + e);
			return null;
		}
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
