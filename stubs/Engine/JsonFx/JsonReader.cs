// Stand-in for JsonFx's JsonReader (JsonFx.Json): hands the work to Newtonsoft.Json.
using Newtonsoft.Json;

namespace JsonFx.Json
{
	public class JsonReader
	{
		private string _input;
		private JsonReaderSettings _settings;

		public JsonReader(string input, JsonReaderSettings settings)
		{
			_input = input;
			_settings = settings;
		}

		public static T Deserialize<T>(string value)
		{
			return JsonConvert.DeserializeObject<T>(value, JsonNewtonsoft.Settings(null));
		}

		public T Deserialize<T>()
		{
			JsonSerializerSettings settings = _settings != null ? _settings.ToNewtonsoft() : JsonNewtonsoft.Settings(null);
			return JsonConvert.DeserializeObject<T>(_input, settings);
		}
	}
}
