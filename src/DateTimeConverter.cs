using System;
using System.Globalization;
using Newtonsoft.Json;

// DateTime values go out as round-trip ("o") strings and come back with their kind.
public class DateTimeConverter : JsonFx.Json.JsonConverter
{
	public override bool CanConvert(Type objectType)
	{
		return objectType == typeof(DateTime) || objectType == typeof(DateTime?);
	}

	public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
	{
		if (value == null)
		{
			writer.WriteNull();
			return;
		}
		writer.WriteValue(((DateTime)value).ToString("o", CultureInfo.InvariantCulture));
	}

	public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
	{
		if (reader.TokenType == JsonToken.Null)
		{
			if (objectType == typeof(DateTime?))
			{
				return null;
			}
			return default(DateTime);
		}
		if (reader.Value is DateTime)
		{
			return (DateTime)reader.Value;
		}
		return DateTime.Parse(Convert.ToString(reader.Value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
	}
}
