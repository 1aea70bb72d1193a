// Stand-in for JsonFx's JsonReaderSettings and JsonWriterSettings (JsonFx.Json): hold the converters handed to Newtonsoft.Json.
using Newtonsoft.Json;

namespace JsonFx.Json
{
	public class JsonReaderSettings : JsonSettings
	{
	}

	public class JsonWriterSettings : JsonSettings
	{
	}

	public abstract class JsonSettings
	{
		// As JsonFx does: strings stay strings until a converter or a DateTime member reads them,
		// and a member's initial collection is replaced, not added to.
		internal JsonSerializerSettings newtonsoft = new JsonSerializerSettings
		{
			DateParseHandling = DateParseHandling.None,
			ObjectCreationHandling = ObjectCreationHandling.Replace
		};

		public void AddTypeConverter(JsonConverter converter)
		{
			newtonsoft.Converters.Add(converter);
		}
	}
}
