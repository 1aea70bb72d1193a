using System;
using System.Globalization;
using Newtonsoft.Json;

/// <summary>
/// DateTime values go out as round-trip ("o") strings and come back with their kind.
/// </summary>
public class DateTimeConverter : JsonFx.Json.JsonConverter
{
	public override bool CanConvert(Type objectType)
	{
		return objectType == typeof(DateTime);
	}

	public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
	{
		writer.WriteValue(((DateTime)value).ToString("o", CultureInfo.InvariantCulture));
	}

	/// <summary>
	/// The JSON readers leave dates as strings.
	/// </summary>
	public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
	{
		return DateTime.Parse((string)reader.Value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
	}
}
