// Stand-in for JsonFx's JsonReaderSettings and JsonWriterSettings (JsonFx.Json): hold the converters handed to Newtonsoft.Json.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace JsonFx.Json
{
	public class JsonReaderSettings
	{
		internal List<JsonConverter> converters = new List<JsonConverter>();

		public void AddTypeConverter(JsonConverter converter)
		{
			converters.Add(converter);
		}

		internal JsonSerializerSettings ToNewtonsoft()
		{
			return JsonNewtonsoft.Settings(converters);
		}
	}

	public class JsonWriterSettings
	{
		internal List<JsonConverter> converters = new List<JsonConverter>();

		public void AddTypeConverter(JsonConverter converter)
		{
			converters.Add(converter);
		}

		internal JsonSerializerSettings ToNewtonsoft()
		{
			return JsonNewtonsoft.Settings(converters);
		}
	}

	internal static class JsonNewtonsoft
	{
		// As JsonFx does: strings stay strings until a converter or a DateTime member reads them,
		// and a member's initial collection is replaced, not added to.
		internal static JsonSerializerSettings Settings(List<JsonConverter> converters)
		{
			JsonSerializerSettings settings = new JsonSerializerSettings();
			settings.DateParseHandling = DateParseHandling.None;
			settings.ObjectCreationHandling = ObjectCreationHandling.Replace;
			if (converters != null)
			{
				foreach (JsonConverter converter in converters)
				{
					settings.Converters.Add(converter);
				}
			}
			return settings;
		}
	}
}
