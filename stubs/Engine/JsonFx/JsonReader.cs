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
			return new JsonReader(value, new JsonReaderSettings()).Deserialize<T>();
		}

		public T Deserialize<T>()
		{
			// Parsing is Newtonsoft.Json's, not JsonFx's own reader.
			return JsonConvert.DeserializeObject<T>(_input, _settings.newtonsoft);
		}
	}
}
